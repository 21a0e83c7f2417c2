/// <summary>
/// Objective advanced by named script events. OnCustomObjEvent adds one to each unfinished custom
/// objective whose ScriptName matches the event. It completes when the count reaches AmountNeeded.
/// Progress such as "(1/3)" is shown only when more than one is needed.
/// </summary>
public class PLMissionObjective_Custom : PLMissionObjective
{
	public PLMissionObjective_Custom(int inAmountNeeded = 1)
	{
		this.AmountNeeded = inAmountNeeded;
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
		if (this.AmountNeeded > 1)
		{
			return " (" + this.AmountCompleted.ToString() + "/" + this.AmountNeeded.ToString() + ")";
		}
		return "";
	}

	public static void OnCustomObjEvent(string inObjName)
	{
		foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
		{
			if (objective != null && !objective.IsCompleted && objective is PLMissionObjective_Custom && objective.ScriptName == inObjName)
			{
				objective.AmountCompleted++;
			}
		}
	}
}
