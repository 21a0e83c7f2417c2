/// <summary>
/// Fails a mission that takes too many warps. AmountNeeded holds the jump limit, and no completion
/// message is shown. CheckIfCompleted always marks the objective complete. OnShipWarp counts one
/// warp for each such objective whose mission is unfinished. With a limit of 3, the text reads "(2
/// left)" after one warp, and failure is reported after the fourth.
/// </summary>
public class PLMissionObjective_CompleteWithinJumpCount : PLMissionObjective
{
	public PLMissionObjective_CompleteWithinJumpCount(int inJumpCount)
	{
		this.AmountNeeded = inJumpCount;
		this.m_ShowCompletedMessage = false;
		this.m_ObjectiveText = PLLocalize.Localize("Complete within", false) + " " + this.AmountNeeded.ToString() + " " + PLLocalize.Localize("jumps", false);
	}

	public override void CheckIfCompleted()
	{
		this.IsCompleted = true;
	}

	public override bool CheckForInstantMissionFailure()
	{
		return this.AmountCompleted > this.AmountNeeded;
	}

	protected override string CustomPostString()
	{
		return " (" + (this.AmountNeeded - this.AmountCompleted).ToString() + " " + PLLocalize.Localize("left", false) + ")";
	}

	public static void OnShipWarp()
	{
		foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
		{
			if (objective is PLMissionObjective_CompleteWithinJumpCount && !objective.MyMissionIsCompleted)
			{
				objective.AmountCompleted++;
			}
		}
	}
}
