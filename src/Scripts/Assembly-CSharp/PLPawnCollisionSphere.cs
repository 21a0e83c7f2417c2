/*
 * Holds a pawn collision sphere's radius, default 0.5, and whether it is the head.
 */
using UnityEngine;

public class PLPawnCollisionSphere : MonoBehaviour
{
	public float Radius = 0.5f;

	public bool IsHead;
}
