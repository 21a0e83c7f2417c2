/// <summary>
/// Counts repairs of planet objects whose ScriptName equals TargetName, and completes when
/// AmountNeeded is reached. The static OnPlanetObjectRepaired increments each matching open
/// objective. VisualName is used only for the display text.
/// </summary>
public class PLMissionObjective_RepairPlanetObject : PLMissionObjective
{
	private string TargetName;

	private string VisualName;

	public PLMissionObjective_RepairPlanetObject(string inTargetName, string inVisualName, int inAmountNeeded = 1)
	{
		this.TargetName = inTargetName;
		this.VisualName = inVisualName;
		this.AmountNeeded = inAmountNeeded;
		this.m_ObjectiveText = PLLocalize.Localize("Repair", false) + " " + this.VisualName;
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

	public static void OnPlanetObjectRepaired(PLDamageablePlanetObject inDPO)
	{
		if (inDPO != null)
		{
			foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
			{
				if (objective != null && !objective.IsCompleted)
				{
					PLMissionObjective_RepairPlanetObject repairObjective = objective as PLMissionObjective_RepairPlanetObject;
					// There is no fallback for an empty TargetName here, so an empty name matches
					// only an object whose ScriptName is also empty.
					if (repairObjective != null && repairObjective.TargetName == inDPO.ScriptName)
					{
						repairObjective.AmountCompleted++;
					}
				}
			}
		}
	}
}
