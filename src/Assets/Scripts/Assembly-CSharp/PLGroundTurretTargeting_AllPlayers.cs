/*
 * Picks the nearest class-assigned team-0 player pawn that the turret has recently seen and that
 * is within lock-on range.
 */
using UnityEngine;

public class PLGroundTurretTargeting_AllPlayers : PLGroundTurretTargeting
{
	public override void UpdateTurretTargeting(PLGroundTurret groundTurret)
	{
		base.UpdateTurretTargeting(groundTurret);
		groundTurret.Target = null;
		PLPawnBase pLPawnBase = null;
		// Starts the search at the squared lock-on range, so only pawns closer than that can win.
		// Each closer pawn shrinks the bound, and on equal distances the earlier pawn is kept.
		float num = groundTurret.TargetLockOnRange * groundTurret.TargetLockOnRange;
		foreach (PLPawnBase allPawnBase in PLGameStatic.Instance.AllPawnBases)
		{
			if (!(allPawnBase != null) || !(allPawnBase.MyPlayer != null) || allPawnBase.IsDead || allPawnBase.PreviewPawn || allPawnBase.Cloaked)
			{
				continue;
			}
			bool flag = false;
			if ((int)allPawnBase.MyPlayer.GetClassID() != -1 && (int)allPawnBase.MyPlayer.TeamID == 0)
			{
				flag = true;
			}
			if (flag)
			{
				flag &= groundTurret.HadRecentLOSSuccessToTarget(allPawnBase);
			}
			if (flag)
			{
				// Distance is measured from this component's own transform, not the turret's.
				float num2 = Vector3.SqrMagnitude(allPawnBase.transform.position - base.transform.position);
				if (num2 < num)
				{
					pLPawnBase = allPawnBase;
					num = num2;
				}
			}
		}
		groundTurret.Target = pLPawnBase;
	}
}
