/// <summary>
/// Counts pawn deaths of one EPawnType, optionally restricted to sectors of one visual type. The
/// static OnPawnDeath increments every matching open objective, and CheckIfCompleted completes it
/// when AmountNeeded is reached. EnemyNameFromType supplies the localized plural used in the text.
/// </summary>
public class PLMissionObjective_KillEnemyOfType : PLMissionObjective
{
	private EPawnType EnemyType;

	private ESectorVisualIndication SectorTypeOptional;

	public PLMissionObjective_KillEnemyOfType(EPawnType inType, int inAmountNeeded = 1, ESectorVisualIndication inSectorType = ESectorVisualIndication.NONE)
	{
		this.EnemyType = inType;
		this.AmountNeeded = inAmountNeeded;
		this.SectorTypeOptional = inSectorType;
		// The count is always included, even for one, for example "Kill 1 crewmen".
		this.m_ObjectiveText = PLLocalize.Localize("Kill", false) + " " + this.AmountNeeded.ToString() + " " + this.EnemyNameFromType(this.EnemyType);
	}

	private string EnemyNameFromType(EPawnType inType)
	{
		switch (inType)
		{
		case EPawnType.E_CREWMAN:
			return PLLocalize.Localize("crewmen", false);
		case EPawnType.E_METAL_BANDIT:
			return PLLocalize.Localize("metal bandits", false);
		case EPawnType.E_HEAVY_METAL_BANDIT:
			return PLLocalize.Localize("heavy metal bandits", false);
		case EPawnType.E_LAND_DRONE:
			return PLLocalize.Localize("land drones", false);
		case EPawnType.E_CRYSTAL:
			return PLLocalize.Localize("crystals", false);
		// Types not listed yield an empty name, so the text ends after the number, as in "Kill 3
		// ".
		default:
			return "";
		}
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
		// Unlike the name-based objective, there is no team filter here. Any dying pawn of the
		// matching type counts, whichever side it is on.
		if (inPawn != null)
		{
			foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
			{
				if (objective != null && !objective.IsCompleted)
				{
					PLMissionObjective_KillEnemyOfType killObjective = objective as PLMissionObjective_KillEnemyOfType;
					// A filter of NONE accepts any sector. Otherwise a null current sector never
					// matches.
					if (killObjective != null && killObjective.EnemyType == inPawn.PawnType && (killObjective.SectorTypeOptional == ESectorVisualIndication.NONE || (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == killObjective.SectorTypeOptional)))
					{
						killObjective.AmountCompleted++;
					}
				}
			}
		}
	}
}
