/*
 * Targets the nearest pawn the arena spawned, picking only while the arena is not active.
 */
using UnityEngine;

public class PLGroundTurretTargeting_BurrowArena : PLGroundTurretTargeting
{
	public PLBurrowArena MyArena;

	public override void UpdateTurretTargeting(PLGroundTurret groundTurret)
	{
		base.UpdateTurretTargeting(groundTurret);
		groundTurret.Target = null;
		// The target is cleared first, so the turret stays idle whenever ArenaIsActive is true.
		if (MyArena.ArenaIsActive)
		{
			return;
		}
		PLPawnBase pLPawnBase = null;
		// Nearest-pawn search bounded by the squared lock-on range. A strict comparison keeps the
		// first pawn found when distances are equal.
		float num = groundTurret.TargetLockOnRange * groundTurret.TargetLockOnRange;
		foreach (PLPawnBase spawnedPawn in MyArena.SpawnedPawns)
		{
			if (spawnedPawn != null && !spawnedPawn.IsDead && !spawnedPawn.PreviewPawn && !spawnedPawn.Cloaked && groundTurret.HadRecentLOSSuccessToTarget(spawnedPawn))
			{
				float num2 = Vector3.SqrMagnitude(spawnedPawn.transform.position - base.transform.position);
				if (num2 < num)
				{
					pLPawnBase = spawnedPawn;
					num = num2;
				}
			}
		}
		groundTurret.Target = pLPawnBase;
	}
}
