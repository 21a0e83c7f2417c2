/*
 * Heats the reactors of ships near this volume. Every enabled volume sits in the static All list.
 * Every two seconds Update rebuilds NearbyShips from all encounter ships within twice the radius.
 * Each frame it then adds heat to those listed ships that are inside the radius itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLSpaceHeatVolume : MonoBehaviour
{
	public static List<PLSpaceHeatVolume> All = new List<PLSpaceHeatVolume>();

	public float Radius = 500f;

	public float HeatScale = 1f;

	public List<PLShipInfoBase> NearbyShips = new List<PLShipInfoBase>();

	/// <summary>
	/// Starting at float.MinValue makes the first Update see a huge gap and build the list at once.
	/// </summary>
	private float LastUpdateNearbyShipsTime = float.MinValue;

	private void OnEnable()
	{
		All.Add(this);
	}

	private void OnDisable()
	{
		All.Remove(this);
	}

	public float GetRadius()
	{
		// The radius scales with the transform's x scale, so 500 at scale 2 gives 1000.
		return Radius * base.transform.lossyScale.x;
	}

	private void Update()
	{
		float radius = GetRadius();
		if (Time.time - LastUpdateNearbyShipsTime > 2f)
		{
			LastUpdateNearbyShipsTime = Time.time;
			NearbyShips.Clear();
			foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
			{
				// Comparing against radius² × 4 keeps ships within 2 × radius, so ships just
				// outside the heating range stay listed between refreshes.
				if (ship != null && ship.Exterior != null && (ship.Exterior.transform.position - base.transform.position).sqrMagnitude < radius * radius * 4f)
				{
					NearbyShips.Add(ship);
				}
			}
		}
		foreach (PLShipInfoBase nearbyShip in NearbyShips)
		{
			if (nearbyShip != null && nearbyShip.Exterior != null && (nearbyShip.Exterior.transform.position - base.transform.position).sqrMagnitude < radius * radius)
			{
				// With HeatScale 1 a ship gains 200 reactor heat per second.
				nearbyShip.MyStats.ReactorTempCurrent += Time.deltaTime * 200f * HeatScale;
			}
		}
	}
}
