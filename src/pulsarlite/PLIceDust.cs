/*
 * Cools the reactor of every ship whose exterior lies inside the ellipsoid of a particle system's
 * shape. Update refreshes a cached list of candidate ships from the encounter manager's ship list,
 * and tests only those each frame. The candidate radius comes from the shape's size plus a 300
 * unit margin. OnDrawGizmos recomputes that radius, so edits in the editor show at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLIceDust : MonoBehaviour
{
	private void Start()
	{
		this.UpdateNearbyShips_MinDistSq();
	}

	private void UpdateNearbyShips_MinDistSq()
	{
		// The longest shape axis plus 300, squared: radius 100 with a largest scale of 2 gives 500
		// squared, or 250000.
		this.NearbyShips_MinDistSq = Mathf.Pow(300f + this.MyPS.shape.radius * Mathf.Max(new float[]
		{
			this.MyPS.shape.scale.x,
			this.MyPS.shape.scale.y,
			this.MyPS.shape.scale.z
		}), 2f);
	}

	private void Update()
	{
		// The list is refreshed on a 5% roll per frame: every frame while attached to a ship,
		// otherwise only once 2 seconds have passed since the last refresh.
		if (this.AttachedTo_Ship != null || Time.time - this.LastUpdateNearbyShipsTime > 2f)
		{
			if (UnityEngine.Random.Range(0, 100) < 5)
			{
				this.LastUpdateNearbyShipsTime = Time.time;
				this.NearbyShips.Clear();
				foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
				{
					if (ship != null && ship.Exterior != null && Vector3.SqrMagnitude(ship.Exterior.transform.position - base.transform.position) < this.NearbyShips_MinDistSq)
					{
						this.NearbyShips.Add(ship);
					}
				}
			}
		}
		if (this.AttachedTo_Ship != null)
		{
			ParticleSystem.MainModule main = this.MyPS.main;
			// World space leaves emitted particles behind as the ship moves instead of carrying
			// them along.
			main.simulationSpace = ParticleSystemSimulationSpace.World;
		}
		foreach (PLShipInfoBase nearbyShip in this.NearbyShips)
		{
			if (nearbyShip != null && this.ShipWithinDust(nearbyShip))
			{
				// Removes 200 degrees per second, and the clamp keeps the reactor temperature from
				// going below zero.
				nearbyShip.MyStats.ReactorTempCurrent -= Time.deltaTime * 200f;
				nearbyShip.MyStats.ReactorTempCurrent = Mathf.Clamp(nearbyShip.MyStats.ReactorTempCurrent, 0f, float.MaxValue);
			}
		}
	}

	private bool ShipWithinDust(PLShipInfoBase ship)
	{
		// Rotating the offset into the cloud's frame lets the test use axis-aligned semi-axes:
		// with radius 10 and scale (2,1,1) the semi-axes are 20, 10 and 10, and a local offset of
		// (10,5,0) scores 0.25 + 0.25 = 0.5, which is inside.
		Vector3 localPos = Quaternion.Inverse(base.transform.rotation) * (ship.Exterior.transform.position - base.transform.position);
		float radiusX = this.MyPS.shape.scale.x * this.MyPS.shape.radius;
		float radiusY = this.MyPS.shape.scale.y * this.MyPS.shape.radius;
		float radiusZ = this.MyPS.shape.scale.z * this.MyPS.shape.radius;
		return Mathf.Pow(localPos.x / radiusX, 2f) + Mathf.Pow(localPos.y / radiusY, 2f) + Mathf.Pow(localPos.z / radiusZ, 2f) <= 1f;
	}

	private void OnDrawGizmos()
	{
		this.UpdateNearbyShips_MinDistSq();
		if (this.MyPS != null)
		{
			Gizmos.matrix = Matrix4x4.TRS(this.MyPS.transform.position + this.MyPS.shape.position, Quaternion.Euler(this.MyPS.shape.rotation), this.MyPS.shape.scale);
			Gizmos.DrawWireSphere(Vector3.zero, this.MyPS.shape.radius);
			Gizmos.matrix = Matrix4x4.identity;
		}
		Gizmos.DrawWireSphere(base.transform.position, Mathf.Sqrt(this.NearbyShips_MinDistSq));
	}

	public ParticleSystem MyPS;

	public PLShipInfoBase AttachedTo_Ship;

	private List<PLShipInfoBase> NearbyShips = new List<PLShipInfoBase>();

	private float LastUpdateNearbyShipsTime;

	private float NearbyShips_MinDistSq;
}
