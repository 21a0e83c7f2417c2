/*
 * Each frame, checks every PLEnergySphere against this point. The first time one comes within
 * Radius, it marks the dropoff done and notifies the mission objective; after that, Update returns
 * at once.
 */
using UnityEngine;

public class PLWarpCoreDropoff : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (this.DropoffCompleted)
		{
			return;
		}
		foreach (PLEnergySphere plenergySphere in PLEnergySphere.All)
		{
			// Squared distances are compared to avoid a square root. A Radius of 10 tests against
			// 100.
			if (plenergySphere != null && Vector3.SqrMagnitude(plenergySphere.transform.position - base.transform.position) < this.Radius * this.Radius)
			{
				this.DropoffCompleted = true;
				PLMissionObjective_CompleteWarpDropoff.OnWarpDropoffCompleted(this);
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(base.transform.position, this.Radius);
	}

	private bool DropoffCompleted;

	public float Radius = 10f;

	public string ScriptName = "";
}
