/*
 * Picks targets for a faction guardian turret and registers with that turret on Start. Besides
 * flagged ships and player ships with low reputation, it attacks ships of other factions when
 * FactionID is 4 or higher. It occasionally switches to a background ship for up to five seconds,
 * or until it fires on one.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLSpaceTurretTargeting_FactionGuardian : PLSpaceTurretTargeting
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

	public override void FireOnTarget(PLSpaceTarget inTarget)
	{
		// A single shot at a background ship ends the background-attack mode.
		if (this.AttackBGShip && inTarget as PLBGShip != null)
		{
			this.AttackBGShip = false;
		}
	}

	public override void UpdateTurretTargeting(PLSpaceTurret spaceTurret)
	{
		base.UpdateTurretTargeting(spaceTurret);
		if (this.RandomlyAttackBGShipsRate > 0f && !this.AttackBGShip && Time.time - this.LastCheckedAttackBGRate > 1f)
		{
			this.LastCheckedAttackBGRate = Time.time;
			// This roll runs at most once a second, and its range shrinks as the rate rises. At
			// rate 1 the range is 0 to 50, so the chance is 0.025/50, or 1 in 2000. At rate 0.5
			// the range is 0 to 425, or about 1 in 17000.
			if (UnityEngine.Random.Range(0f, 800f - this.RandomlyAttackBGShipsRate * 750f) < 0.025f)
			{
				this.AttackBGShip = true;
				this.TimeStartedToBeAttackBGShip = Time.time;
			}
		}
		if (UnityEngine.Random.Range(0, 20) == 0)
		{
			this.target = null;
			this.targetDist = this.Range * this.Range;
			this.altTarget = null;
			this.altTargetDist = this.Range * this.Range;
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null && plshipInfoBase.ExteriorTransformCached != null)
				{
					float sqrMagnitude = (plshipInfoBase.ExteriorTransformCached.position - spaceTurret.transform.position).sqrMagnitude;
					bool flag = false;
					if (this.AttackFlaggedShips && plshipInfoBase.IsFlagged)
					{
						flag = true;
					}
					else if (plshipInfoBase.GetIsPlayerShip() && PLServer.Instance.IsCrewRepRevealed && PLServer.Instance.RepLevels.Length > this.FactionID && (int)PLServer.Instance.RepLevels[this.FactionID] < this.FactionIDMinValueForPeace)
					{
						flag = true;
					}
					else if (plshipInfoBase.FactionID != this.FactionID && this.FactionID >= 4)
					{
						flag = true;
					}
					if (base.DoesTargetHaveRecentLOSFailure(plshipInfoBase, 0.5f))
					{
						sqrMagnitude *= 10f;
					}
					if (flag && sqrMagnitude < this.targetDist)
					{
						this.target = plshipInfoBase;
						this.targetDist = sqrMagnitude;
					}
					if (sqrMagnitude < this.altTargetDist)
					{
						this.altTarget = plshipInfoBase;
						this.altTargetDist = sqrMagnitude;
					}
				}
			}
			if (this.AttackBGShip && Time.time - this.TimeStartedToBeAttackBGShip > 5f)
			{
				this.AttackBGShip = false;
			}
			// Background ships replace the regular pick only when there is none or it failed sight
			// within the last 2 seconds. Resetting targetDist lets any background ship beat the
			// regular pick.
			if (this.AttackBGShip && (this.target == null || base.DoesTargetHaveRecentLOSFailure(this.target, 2f)))
			{
				this.targetDist = float.MaxValue;
				foreach (PLBGShip plbgship in PLGameStatic.Instance.AllBGShips)
				{
					if (plbgship != null)
					{
						float sqrMagnitude2 = (plbgship.transform.position - spaceTurret.transform.position).sqrMagnitude;
						// A failure within the last second passes both tests below, for a factor
						// of 100; one between 1 and 3 seconds old gets a factor of 10.
						if (base.DoesTargetHaveRecentLOSFailure(plbgship, 3f))
						{
							sqrMagnitude2 *= 10f;
						}
						if (base.DoesTargetHaveRecentLOSFailure(plbgship, 1f))
						{
							sqrMagnitude2 *= 10f;
						}
						if (sqrMagnitude2 < this.targetDist)
						{
							this.target = plbgship;
							this.targetDist = sqrMagnitude2;
						}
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

	public float RandomlyAttackBGShipsRate;

	private float LastCheckedAttackBGRate;

	private bool AttackBGShip;

	private float TimeStartedToBeAttackBGShip;

	private PLSpaceTarget target;

	private float targetDist;

	private PLSpaceTarget altTarget;

	private float altTargetDist;

	public bool AttackFlaggedShips = true;
}
