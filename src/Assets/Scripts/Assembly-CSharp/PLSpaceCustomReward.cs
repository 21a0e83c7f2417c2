/*
 * Unity component carrying only an Acquired flag, false until something sets it.
 */
using UnityEngine;

public class PLSpaceCustomReward : MonoBehaviour
{
	public bool Acquired;
}
