/// <summary>
/// Objective to deliver to a warp dropoff. The static OnWarpDropoffCompleted adds one to each
/// unfinished dropoff objective whose DropoffName is empty, which matches any dropoff, or equals
/// the dropoff's ScriptName. CheckIfCompleted runs the base logic and then completes once
/// AmountCompleted reaches AmountNeeded. With the default of 1, the first matching dropoff is
/// enough.
/// </summary>
public class PLMissionObjective_CompleteWarpDropoff : PLMissionObjective
{
	private string DropoffName;

	public PLMissionObjective_CompleteWarpDropoff(string inDropoffName, string inVisualName)
	{
		this.DropoffName = inDropoffName;
		this.m_ObjectiveText = PLLocalize.Localize("Deliver to", false) + " " + inVisualName;
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		if (this.AmountCompleted >= this.AmountNeeded)
		{
			this.IsCompleted = true;
		}
	}

	public static void OnWarpDropoffCompleted(PLWarpCoreDropoff inDropoff)
	{
		if (inDropoff != null)
		{
			foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
			{
				if (objective != null && !objective.IsCompleted)
				{
					PLMissionObjective_CompleteWarpDropoff dropoffObjective = objective as PLMissionObjective_CompleteWarpDropoff;
					if (dropoffObjective != null && (dropoffObjective.DropoffName == "" || dropoffObjective.DropoffName == inDropoff.ScriptName))
					{
						dropoffObjective.AmountCompleted++;
					}
				}
			}
		}
	}
}
