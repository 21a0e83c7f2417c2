/// <summary>
/// Counts destroyed ships whose name exactly equals TargetShipName. The static OnShipDeath
/// increments every matching open objective, and CheckIfCompleted completes it when AmountNeeded is
/// reached.
/// </summary>
public class PLMissionObjective_KillShipOfName : PLMissionObjective
{
	private string TargetShipName;

	public PLMissionObjective_KillShipOfName(string inName, int inAmountNeeded = 1)
	{
		this.TargetShipName = inName;
		this.AmountNeeded = inAmountNeeded;
		// Needing 3 gives "Destroy 3 <name>"; needing 1 gives "Destroy the <name>".
		if (this.AmountNeeded > 1)
		{
			this.m_ObjectiveText = PLLocalize.Localize("Destroy", false) + " " + this.AmountNeeded.ToString() + " " + this.ShipName();
			return;
		}
		this.m_ObjectiveText = PLLocalize.Localize("Destroy the", false) + " " + this.ShipName();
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
		// Progress is shown only when more than one ship is needed. A single-target objective gets
		// no suffix.
		if (this.AmountNeeded > 1)
		{
			return " (" + this.AmountCompleted.ToString() + "/" + this.AmountNeeded.ToString() + ")";
		}
		return "";
	}

	private string ShipName()
	{
		return this.TargetShipName;
	}

	public static void OnShipDeath(PLShipInfoBase inShip)
	{
		if (inShip != null)
		{
			foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
			{
				if (objective != null && !objective.IsCompleted)
				{
					PLMissionObjective_KillShipOfName killObjective = objective as PLMissionObjective_KillShipOfName;
					// The comparison is ordinal string equality, so any difference in case or
					// spacing means the ship does not count.
					if (killObjective != null && killObjective.TargetShipName == inShip.ShipNameValue)
					{
						killObjective.AmountCompleted++;
					}
				}
			}
		}
	}
}
