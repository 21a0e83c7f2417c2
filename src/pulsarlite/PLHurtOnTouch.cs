/*
 * Damages any pawn in contact at 25 points per second, applied only by the client that owns that
 * pawn.
 */
using UnityEngine;

public class PLHurtOnTouch : MonoBehaviour
{
	private void OnCollisionStay(Collision collisionInfo)
	{
		PLPawn componentInParent = collisionInfo.collider.GetComponentInParent<PLPawn>();
		if (componentInParent != null && componentInParent.photonView.isMine)
		{
			// Scaling by Time.deltaTime makes the rate per second; checking isMine keeps other
			// clients from applying the same damage again.
			componentInParent.TakeDamage(Time.deltaTime * 25f, false, -1);
		}
	}
}
