/*
 * Turns a steam vent into a cone-shaped hazard for ships. Update rebuilds a list of ships within
 * 800 units at random moments at least 2 seconds apart, recomputes the cone threshold, and burns
 * ships close inside the cone. FixedUpdate pushes listed ships in the cone away along the vent
 * direction, using the threshold last set by Update. The cone origin and axis come from the
 * particle system when one is set, otherwise from this transform. The loop sound starts in Start
 * and stops in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLSteamVentObstacle : MonoBehaviour
{
	public ParticleSystem MyPS;

	public float ConeAngle = 30f;

	public float ConeRange = 800f;

	public float PushForce = 1f;

	public float DamageFactor = 1f;

	public string WwisePlayEvent = "play_sx_env_steam_vent_loop";

	public string WwiseStopEvent = "stop_sx_env_steam_vent_loop";

	private List<PLShipInfoBase> NearbyShips = new List<PLShipInfoBase>();

	/// <summary>
	/// 800 squared, so ships closer than 800 units are listed.
	/// </summary>
	private float NearbyShips_MinDistSq = 640000f;

	private float MinDotProductBasedOnConeAngle = 1f;

	private float LastUpdateNearbyShipsTime;

	private void Start()
	{
		if (this.MyPS != null)
		{
			PLMusic.RegisterAkGameObjForExternalSpaceListener(this.MyPS.gameObject);
			PLMusic.PostEvent(this.WwisePlayEvent, this.MyPS.gameObject);
		}
	}

	private void Update()
	{
		// Beyond the 2 second gap, each frame has a 3 in 500 chance to rebuild the list, so the
		// list can be several seconds old.
		if (Time.time - this.LastUpdateNearbyShipsTime > 2f && UnityEngine.Random.Range(0, 500) < 3)
		{
			this.LastUpdateNearbyShipsTime = Time.time;
			this.NearbyShips.Clear();
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null && plshipInfoBase.Exterior != null && Vector3.SqrMagnitude(plshipInfoBase.Exterior.transform.position - base.transform.position) < this.NearbyShips_MinDistSq)
				{
					this.NearbyShips.Add(plshipInfoBase);
				}
			}
		}
		Vector3 vector = base.transform.position;
		Vector3 vector2 = base.transform.forward;
		if (this.MyPS != null)
		{
			vector = this.MyPS.transform.position;
			vector2 = this.MyPS.transform.forward;
		}
		// A ship is in the cone when the dot product of the vent axis and the direction to the
		// ship exceeds this value; with ConeAngle 30 it is 1 - 15 / 90, about 0.83.
		this.MinDotProductBasedOnConeAngle = 1f - Mathf.Clamp01(this.ConeAngle * 0.5f / 90f);
		foreach (PLShipInfoBase plshipInfoBase2 in this.NearbyShips)
		{
			if (plshipInfoBase2 != null && plshipInfoBase2.Exterior != null && Vector3.Dot(Vector3.Normalize(plshipInfoBase2.Exterior.transform.position - vector), vector2) > this.MinDotProductBasedOnConeAngle)
			{
				float num = Vector3.Magnitude(plshipInfoBase2.Exterior.transform.position - vector);
				if (num < this.ConeRange)
				{
					// Closeness runs from 1 at the vent to 0 at ConeRange; above 0.75 means the
					// nearest quarter, under 200 units for a range of 800, and damage grows with
					// closeness and frame time.
					float num2 = 1f - Mathf.Clamp01(num / this.ConeRange);
					if (num2 > 0.75f)
					{
						plshipInfoBase2.TakeDamage(Time.deltaTime * 200f * num2 * this.DamageFactor, false, EDamageType.E_FIRE, 0f, -1, null, -1);
					}
				}
			}
		}
	}

	private void FixedUpdate()
	{
		Vector3 vector = base.transform.position;
		Vector3 vector2 = base.transform.forward;
		if (this.MyPS != null)
		{
			vector = this.MyPS.transform.position;
			vector2 = this.MyPS.transform.forward;
		}
		foreach (PLShipInfoBase plshipInfoBase in this.NearbyShips)
		{
			if (plshipInfoBase != null && plshipInfoBase.Exterior != null)
			{
				Vector3 vector3 = Vector3.Normalize(plshipInfoBase.Exterior.transform.position - vector);
				if (Vector3.Dot(vector3, vector2) > this.MinDotProductBasedOnConeAngle)
				{
					float num = Vector3.Magnitude(plshipInfoBase.Exterior.transform.position - vector);
					if (num < this.ConeRange)
					{
						float num2 = 1f - Mathf.Clamp01(num / this.ConeRange);
						// Pushing needs closeness above 0.3, that is inside 70 percent of the
						// range, and the force scales with closeness.
						if (num2 > 0.3f && plshipInfoBase.ExteriorRigidbody != null)
						{
							plshipInfoBase.ExteriorRigidbody.AddForce(vector3 * num2 * 18000f * this.PushForce);
						}
					}
				}
			}
		}
	}

	private void OnDrawGizmos()
	{
		Vector3 vector = base.transform.position;
		Vector3 vector2 = base.transform.forward;
		if (this.MyPS != null)
		{
			vector = this.MyPS.transform.position;
			vector2 = this.MyPS.transform.forward;
		}
		Gizmos.DrawLine(vector, vector + vector2 * this.ConeRange);
		// 0.017453292 converts degrees to radians; the four edge lines tilt the axis by ConeAngle
		// toward up, down, right and left.
		Gizmos.DrawLine(vector, vector + Vector3.RotateTowards(vector2, base.transform.up, this.ConeAngle * 0.017453292f, 0f) * this.ConeRange);
		Gizmos.DrawLine(vector, vector + Vector3.RotateTowards(vector2, -base.transform.up, this.ConeAngle * 0.017453292f, 0f) * this.ConeRange);
		Gizmos.DrawLine(vector, vector + Vector3.RotateTowards(vector2, base.transform.right, this.ConeAngle * 0.017453292f, 0f) * this.ConeRange);
		Gizmos.DrawLine(vector, vector + Vector3.RotateTowards(vector2, -base.transform.right, this.ConeAngle * 0.017453292f, 0f) * this.ConeRange);
	}

	private void OnDestroy()
	{
		if (this.MyPS != null)
		{
			PLMusic.PostEvent(this.WwiseStopEvent, this.MyPS.gameObject);
		}
	}
}
