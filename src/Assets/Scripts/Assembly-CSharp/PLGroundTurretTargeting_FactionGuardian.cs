/*
 * Guards a faction by targeting the nearest hostile pawn in range. A pawn counts as hostile if it
 * has no player, has no class, is on another team, or attacked the turret. When the faction's
 * reputation is below FactionIDMinValueForPeace, team-0 players count as hostile too. Attackers
 * are recorded through OnSuccessfulBoltDamage, which the turret forwards to this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLGroundTurretTargeting_FactionGuardian : PLGroundTurretTargeting
{
	/// <summary>
	/// Holds each attacker ID once. Entries stay for the life of the component.
	/// </summary>
	private List<int> targetsThatHaveAttackedUs = new List<int>();

	public int FactionID;

	public int FactionIDMinValueForPeace;

	public override void UpdateTurretTargeting(PLGroundTurret groundTurret)
	{
		base.UpdateTurretTargeting(groundTurret);
		groundTurret.Target = null;
		PLPawnBase pLPawnBase = null;
		float num = groundTurret.TargetLockOnRange * groundTurret.TargetLockOnRange;
		foreach (PLPawnBase allPawnBase in PLGameStatic.Instance.AllPawnBases)
		{
			if (!(allPawnBase != null) || allPawnBase.IsDead || allPawnBase.PreviewPawn || allPawnBase.Cloaked)
			{
				continue;
			}
			bool flag = false;
			// With OnlyTargetPlayers set, every pawn other than a class-assigned team-0 player is
			// skipped before the hostility checks.
			if (OnlyTargetPlayers && !(allPawnBase.MyPlayer != null && (int)allPawnBase.MyPlayer.GetClassID() != -1 && (int)allPawnBase.MyPlayer.TeamID == 0))
			{
				continue;
			}
			if (allPawnBase.MyPlayer == null)
			{
				flag = true;
			}
			else if ((int)allPawnBase.MyPlayer.GetClassID() == -1)
			{
				flag = true;
			}
			else if ((int)allPawnBase.MyPlayer.TeamID != 0 || (int)PLServer.Instance.RepLevels[FactionID] < FactionIDMinValueForPeace)
			{
				flag = true;
			}
			else if (targetsThatHaveAttackedUs.Contains(allPawnBase.CombatTargetID))
			{
				flag = true;
			}
			if (flag)
			{
				flag &= groundTurret.HadRecentLOSSuccessToTarget(allPawnBase);
			}
			if (flag)
			{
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

	public override void OnSuccessfulBoltDamage(int combatTargetID)
	{
		base.OnSuccessfulBoltDamage(combatTargetID);
		if (!targetsThatHaveAttackedUs.Contains(combatTargetID))
		{
			targetsThatHaveAttackedUs.Add(combatTargetID);
		}
	}
}
