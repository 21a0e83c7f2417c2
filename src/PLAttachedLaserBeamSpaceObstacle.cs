/*
 * Casts a damaging beam forward from Caster. Each frame it measures how far the beam reaches,
 * stretches the beam visual to match, and places the end visual. Now and then it rebuilds the list
 * of ships within 500 units. Every frame it applies damage, scaled by frame time, to listed ships
 * that the segment from Caster to the end visual crosses. Start and OnDestroy post the play and
 * stop sound events on the end visual.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLAttachedLaserBeamSpaceObstacle : MonoBehaviour
{
	public Transform Beam;

	public Transform Caster;

	public GameObject EndVisual;

	public float VisualBeamScale = 1f;

	public string WwisePlayEvent = "play_sx_env_mining_laser_burn";

	public string WwiseStopEvent = "stop_sx_env_mining_laser_burn";

	public float MaxDist = 1000f;

	private float Dist = 1000f;

	private List<PLShipInfoBase> NearbyShips = new List<PLShipInfoBase>();

	/// <summary>
	/// This is 500 squared; ships closer than 500 units are collected.
	/// </summary>
	private float NearbyShips_MinDistSq = 250000f;

	private float LastUpdateNearbyShipsTime;

	private void Start()
	{
		PLMusic.PostEvent(WwisePlayEvent, EndVisual);
	}

	private void Update()
	{
		RaycastHit hitInfo;
		// Layer mask 1 restricts the hit test to layer 0.
		bool flag = Physics.Raycast(new Ray(Caster.position, Caster.forward), out hitInfo, MaxDist, 1);
		if (flag)
		{
			Dist = (hitInfo.point - base.transform.position).magnitude;
		}
		else
		{
			Dist = MaxDist;
		}
		// For example, a hit 300 units away at scale 1 gives a beam y-scale of 300, with the end
		// visual at local z 600.
		Dist *= VisualBeamScale;
		Beam.transform.localScale = new Vector3(90f, Dist, 90f);
		Beam.transform.localPosition = new Vector3(0f, 0f, Dist);
		if (EndVisual != null)
		{
			// The end visual is shown only when something was hit more than 100 units away.
			PLGlobal.SafeGameObjectSetActive(EndVisual, flag && Dist > 100f);
			EndVisual.transform.localPosition = new Vector3(0f, 0f, Dist * 2f);
		}
		// The list is refreshed only after more than 2 s, and then with a 3-in-500 chance per
		// frame, so it can go stale for longer.
		if (Time.time - LastUpdateNearbyShipsTime > 2f && Random.Range(0, 500) < 3)
		{
			LastUpdateNearbyShipsTime = Time.time;
			NearbyShips.Clear();
			foreach (PLShipInfoBase value in PLEncounterManager.Instance.AllShips.Values)
			{
				if (value != null && value.Exterior != null && Vector3.SqrMagnitude(value.Exterior.transform.position - base.transform.position) < NearbyShips_MinDistSq)
				{
					NearbyShips.Add(value);
				}
			}
		}
		foreach (PLShipInfoBase nearbyShip in NearbyShips)
		{
			if (nearbyShip != null && ShipInLine(nearbyShip, Caster.position, EndVisual.transform.position, 50f, 5))
			{
				// 4500 damage per second, split across frames.
				nearbyShip.TakeDamage(Time.deltaTime * 4500f, false, EDamageType.E_BEAM, 0f, -1, null, -1);
			}
		}
	}

	/// <summary>
	/// Tests one ray straight from aPos toward bPos, then up to numVolumeCasts parallel rays whose
	/// origins are jittered within positionOffsetRadius of aPos. It returns on the first hit
	/// against the ship's exterior mesh collider. It returns false if the ship has no such
	/// collider.
	/// </summary>
	public static bool ShipInLine(PLShipInfoBase ship, Vector3 aPos, Vector3 bPos, float positionOffsetRadius, int numVolumeCasts = 5)
	{
		if (ship.GetExteriorMeshCollider() != null)
		{
			RaycastHit hitInfo;
			float magnitude = (aPos - bPos).magnitude;
			Vector3 direction = (bPos - aPos).normalized;
			if (ship.GetExteriorMeshCollider().Raycast(new Ray(aPos, direction), out hitInfo, magnitude))
			{
				return true;
			}
			for (int i = 0; i < numVolumeCasts; i++)
			{
				Vector3 rayOrigin = aPos + Random.insideUnitSphere * positionOffsetRadius;
				float maxDistance = (rayOrigin - bPos).magnitude;
				if (ship.GetExteriorMeshCollider().Raycast(new Ray(rayOrigin, direction), out hitInfo, maxDistance))
				{
					return true;
				}
			}
		}
		return false;
	}

	private void OnDestroy()
	{
		PLMusic.PostEvent(WwiseStopEvent, EndVisual);
	}
}
