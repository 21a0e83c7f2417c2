/*
 * Aims a space turret at the nearest uncloaked player ship. Start registers this component with
 * the turret on the same object, and each update may rescan all ships, otherwise keeping the
 * previous choice.
 */
using System;
using UnityEngine;

public class PLSpaceTurretTargeting_Playership : PLSpaceTurretTargeting
{
	public override void Start()
	{
		base.Start();
		PLSpaceTurret turret = GetComponent<PLSpaceTurret>();
		if (turret != null)
		{
			turret.MyTargetingComponent = this;
		}
	}

	public override void UpdateTurretTargeting(PLSpaceTurret spaceTurret)
	{
		base.UpdateTurretTargeting(spaceTurret);
		// The integer Range excludes 20, so a rescan happens on about one call in twenty.
		if (UnityEngine.Random.Range(0, 20) == 0)
		{
			target = null;
			// Distances are compared squared, so ships beyond Range are never picked.
			targetDist = Range * Range;
			altTarget = null;
			altTargetDist = Range * Range;
			foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
			{
				if (ship != null && !ship.GetIsCloakingSystemActive() && ship.GetIsPlayerShip())
				{
					float sqrDist = (ship.ExteriorTransformCached.position - spaceTurret.transform.position).sqrMagnitude;
					if (DoesTargetHaveRecentLOSFailure(ship, 0.5f))
					{
						// A recent line-of-sight failure makes a ship seem ten times farther
						// (squared), so visible ships win.
						sqrDist *= 10f;
					}
					if (sqrDist < targetDist)
					{
						target = ship;
						targetDist = sqrDist;
					}
				}
			}
		}
		if (target != null)
		{
			spaceTurret.ActiveTarget = target;
			spaceTurret.ShouldFireOnActiveTarget = true;
			return;
		}
		// Here target is null, so this clears the turret's target and stops firing.
		spaceTurret.ActiveTarget = target;
		spaceTurret.ShouldFireOnActiveTarget = false;
	}

	public PLSpaceTurretTargeting_Playership()
	{
	}

	private PLSpaceTarget target;
	private float targetDist;
	private PLSpaceTarget altTarget;
	private float altTargetDist;
}
