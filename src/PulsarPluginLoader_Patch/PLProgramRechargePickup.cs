/*
 * Runs on the master client only: it recharges the warp-drive programs of a ship that comes close,
 * then destroys itself across the network. It keeps a cached list of ships within 1300 units,
 * which it rebuilds from time to time. Each frame it tests only those ships against the smaller
 * pickup range, and the first ship in range that has a warp drive uses up the pickup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLProgramRechargePickup : PLMonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (!PhotonNetwork.isMasterClient || this.photonView == null)
		{
			return;
		}
		// The rebuild happens at least 2 seconds after the previous one, and even then only on a
		// 3% roll each frame, so the gaps between rebuilds vary.
		if (Time.time - this.LastUpdateNearbyShipsTime > 2f && UnityEngine.Random.Range(0, 100) < 3)
		{
			this.LastUpdateNearbyShipsTime = Time.time;
			this.NearbyShips.Clear();
			foreach (PLShipInfoBase pLShipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (!(pLShipInfoBase == null) && !(pLShipInfoBase.Exterior == null) && Vector3.SqrMagnitude(pLShipInfoBase.Exterior.transform.position - base.transform.position) < this.NearbyShips_MinDistSq)
				{
					this.NearbyShips.Add(pLShipInfoBase);
				}
			}
		}
		foreach (PLShipInfoBase PLSI in this.NearbyShips)
		{
			if (!(PLSI == null) && this.ShipWithinPickupRange(PLSI))
			{
				PLWarpDrive shipComponent = PLSI.MyStats.GetShipComponent<PLWarpDrive>(ESlotType.E_COMP_WARP, false);
				if (shipComponent != null)
				{
					shipComponent.ChargePrograms(true, -1);
					// The crew warning is broadcast only when the recharged ship is the player
					// ship.
					if (PLSI == PLEncounterManager.Instance.PlayerShip)
					{
						PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
						{
							"PROGRAMS RECHARGED",
							Color.blue,
							0,
							"RACE"
						});
					}
					PhotonNetwork.Destroy(base.gameObject);
					// The loop stops once this object is destroyed. A ship in range that has no
					// warp drive does not use up the pickup.
					break;
				}
			}
		}
	}

	private bool ShipWithinPickupRange(PLShipInfoBase ship)
	{
		// Compares squared distances. The default range of 200 gives a threshold of 40000.
		return ship.Exterior != null && Vector3.SqrMagnitude(ship.Exterior.transform.position - base.transform.position) < this.PickupRange * this.PickupRange;
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(base.transform.position, this.PickupRange);
	}

	private float LastUpdateNearbyShipsTime;

	public float PickupRange = 200f;

	private List<PLShipInfoBase> NearbyShips = new List<PLShipInfoBase>();

	private float NearbyShips_MinDistSq = 1690000f;
}
