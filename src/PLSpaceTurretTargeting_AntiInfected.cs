/*
 * Chooses targets for the turret on the same object, and registers itself as that turret's
 * targeting component in Start. About one call in twenty rescans all ships within Range. The
 * results persist in fields, so the other calls reapply the last choice.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLSpaceTurretTargeting_AntiInfected : PLSpaceTurretTargeting
{
	public override void Start()
	{
		base.Start();
		PLSpaceTurret component = base.GetComponent<PLSpaceTurret>();
		if (component != null)
		{
			component.MyTargetingComponent = this;
		}
	}

	public override void UpdateTurretTargeting(PLSpaceTurret spaceTurret)
	{
		base.UpdateTurretTargeting(spaceTurret);
		if (UnityEngine.Random.Range(0, 20) == 0)
		{
			this.target = null;
			this.targetDist = this.Range * this.Range;
			this.altTarget = null;
			this.altTargetDist = this.Range * this.Range;
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null)
				{
					float sqrMagnitude = (plshipInfoBase.ExteriorTransformCached.position - spaceTurret.transform.position).sqrMagnitude;
					bool flag = false;
					// The hostility tests run in order and stop at the first match. The reputation
					// test is skipped when FactionID lies outside the RepLevels array.
					if (this.AttackFlaggedShips && plshipInfoBase.IsFlagged)
					{
						flag = true;
					}
					else if (plshipInfoBase.GetIsPlayerShip() && PLServer.Instance.RepLevels.Length > this.FactionID && (int)PLServer.Instance.RepLevels[this.FactionID] < this.FactionIDMinValueForPeace)
					{
						flag = true;
					}
					else if (plshipInfoBase.IsInfected)
					{
						flag = true;
					}
					if (base.DoesTargetHaveRecentLOSFailure(plshipInfoBase, 0.5f))
					{
						// A recent sight failure multiplies the squared distance by 10, which
						// roughly triples the effective distance, so a visible hostile a little
						// farther away wins.
						sqrMagnitude *= 10f;
					}
					if (flag && sqrMagnitude < this.targetDist)
					{
						this.target = plshipInfoBase;
						this.targetDist = sqrMagnitude;
					}
					// The nearest ship of any kind becomes the fallback, which the turret tracks
					// without firing.
					if (sqrMagnitude < this.altTargetDist)
					{
						this.altTarget = plshipInfoBase;
						this.altTargetDist = sqrMagnitude;
					}
				}
			}
		}
		if (this.target != null)
		{
			spaceTurret.ActiveTarget = this.target;
			spaceTurret.ShouldFireOnActiveTarget = true;
			return;
		}
		if (this.altTarget != null)
		{
			spaceTurret.ActiveTarget = this.altTarget;
			spaceTurret.ShouldFireOnActiveTarget = false;
		}
	}

	public int FactionID;

	public int FactionIDMinValueForPeace;

	private float LastCheckedAttackBGRate;

	private PLSpaceTarget target;

	private float targetDist;

	private PLSpaceTarget altTarget;

	private float altTargetDist;

	public bool AttackFlaggedShips = true;
}
