/*
 * Holds a gun beam's owning pawn and whether it is currently firing.
 */
using UnityEngine;

public class PLGunBeam : MonoBehaviour
{
	public PLPawn MyOwner;

	public bool IsFiring;
}
