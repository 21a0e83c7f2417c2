/*
 * Base targeting component for space turrets, which keeps a list of targets whose line of sight
 * recently failed. Subclasses override UpdateTurretTargeting and FireOnTarget, and the shared list
 * lets them penalize targets the turret could not see.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class LOSFailureInfo
{
	public LOSFailureInfo(PLSpaceTarget target, float time)
	{
		this.Target = target;
		this.Time = time;
	}

	public PLSpaceTarget Target;

	public float Time;
}
public class PLSpaceTurretTargeting : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (UnityEngine.Random.Range(0, 100) == 0)
		{
			// Pruning runs on roughly one frame in a hundred. It drops entries whose target is
			// destroyed or whose failure is more than one second old.
			this.RecentlyFailedLOSTargets.RemoveAll((LOSFailureInfo item) => item.Target == null || Time.time - item.Time > 1f);
		}
	}

	public virtual void UpdateTurretTargeting(PLSpaceTurret spaceTurret)
	{
	}

	public virtual void FireOnTarget(PLSpaceTarget inTarget)
	{
	}

	public bool DoesTargetHaveRecentLOSFailure(PLSpaceTarget target, float minTimeAgo = 0.5f)
	{
		foreach (LOSFailureInfo losfailureInfo in this.RecentlyFailedLOSTargets)
		{
			if (losfailureInfo != null && losfailureInfo.Target == target)
			{
				return Time.time - losfailureInfo.Time < minTimeAgo;
			}
		}
		return false;
	}

	public virtual void AddLOSFailureForTarget(PLSpaceTarget target)
	{
		// Each target keeps at most one entry; a repeated failure only refreshes its time.
		foreach (LOSFailureInfo losfailureInfo in this.RecentlyFailedLOSTargets)
		{
			if (losfailureInfo != null && losfailureInfo.Target == target)
			{
				losfailureInfo.Time = Time.time;
				return;
			}
		}
		this.RecentlyFailedLOSTargets.Add(new LOSFailureInfo(target, Time.time));
	}

	public float Range = 1000f;

	private List<LOSFailureInfo> RecentlyFailedLOSTargets = new List<LOSFailureInfo>();
}
