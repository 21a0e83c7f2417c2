/*
 * Pushes the player ship along a tunnel from Beginning toward this object whenever the ship is
 * within Range of that segment and past the Beginning end.
 */
using UnityEngine;

public class PLVentTunnel : MonoBehaviour
{
	public Transform Beginning;

	public float Range = 40f;

	public float Force = 1f;

	private Vector3 Dir;

	private void Start()
	{
		// Cached once at start, so moving either transform later does not change the push
		// direction.
		Dir = (base.transform.position - Beginning.position).normalized;
	}

	private void FixedUpdate()
	{
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			float num = PLGlobal.ClosestSqDistBetweenSegmentAndPoint(Beginning.position, base.transform.position, PLEncounterManager.Instance.PlayerShip.Exterior.transform.position);
			// The dot product equals (ship - Beginning)·(end - Beginning), which is positive only
			// when the ship lies on the tunnel side of Beginning. The squared distance avoids a
			// square root.
			if (Vector3.Dot(Beginning.position - PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, Beginning.position - base.transform.position) > 0f && num < Range * Range)
			{
				// Force is applied on every physics step. With Force 1 that is a push of 10 along
				// Dir.
				PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.AddForce(Dir * 10f * Force);
			}
		}
	}

	private void OnDrawGizmos()
	{
		if (Beginning != null)
		{
			Gizmos.DrawLine(base.transform.position, Beginning.position);
			Gizmos.DrawWireSphere(Beginning.position, Range);
		}
		Gizmos.DrawWireSphere(base.transform.position, Range);
	}
}
