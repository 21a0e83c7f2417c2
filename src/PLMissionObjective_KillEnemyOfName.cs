/// <summary>
/// Counts deaths of non-crew pawns whose name matches EnemyName, optionally only inside sectors of
/// one visual type. The static OnPawnDeath increments every matching open objective, and
/// CheckIfCompleted completes it once AmountNeeded is reached.
/// </summary>
public class PLMissionObjective_KillEnemyOfName : PLMissionObjective
{
	private string EnemyName;

	private ESectorVisualIndication SectorTypeOptional;

	public PLMissionObjective_KillEnemyOfName(string inName, int inAmountNeeded = 1, ESectorVisualIndication inSectorType = ESectorVisualIndication.NONE)
	{
		this.EnemyName = inName;
		this.AmountNeeded = inAmountNeeded;
		this.SectorTypeOptional = inSectorType;
		if (this.AmountNeeded > 1)
		{
			this.m_ObjectiveText = PLLocalize.Localize("Kill", false) + " " + this.AmountNeeded.ToString() + " " + inName;
			return;
		}
		this.m_ObjectiveText = PLLocalize.Localize("Kill", false) + " " + inName;
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		if (this.AmountCompleted >= this.AmountNeeded)
		{
			this.IsCompleted = true;
		}
	}

	protected override string CustomPostString()
	{
		return " (" + this.AmountCompleted.ToString() + "/" + this.AmountNeeded.ToString() + ")";
	}

	public static void OnPawnDeath(PLPawnBase inPawn)
	{
		// A pawn with no player, or with a player whose TeamID is not 0, qualifies. Deaths of
		// team-0 players never count.
		if (inPawn != null && (inPawn.GetPlayer() == null || (int)inPawn.GetPlayer().TeamID != 0))
		{
			foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
			{
				if (objective != null && !objective.IsCompleted)
				{
					PLMissionObjective_KillEnemyOfName killObjective = objective as PLMissionObjective_KillEnemyOfName;
					// The pawn matches if its own name or its player's name equals EnemyName. A
					// sector filter of NONE accepts any sector; otherwise the current sector's
					// VisualIndication must equal the filter.
					if (killObjective != null && (killObjective.EnemyName == inPawn.GetName() || (inPawn.GetPlayer() != null && inPawn.GetPlayer().GetPlayerName(false) == killObjective.EnemyName)) && (killObjective.SectorTypeOptional == ESectorVisualIndication.NONE || (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == killObjective.SectorTypeOptional)))
					{
						killObjective.AmountCompleted++;
					}
				}
			}
		}
	}
}
