/// <summary>
/// Counts conversations with NPCs whose actor type equals ActorTypeID. The static OnTalkToNPC
/// increments each matching open objective. AmountNeeded is left at whatever the base class sets,
/// and CheckIfCompleted completes the objective when that is reached.
/// </summary>
public class PLMissionObjective_TalkToNPC : PLMissionObjective
{
	private string ActorTypeID;

	public PLMissionObjective_TalkToNPC(string inActorTypeID)
	{
		this.ActorTypeID = inActorTypeID;
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		if (this.AmountCompleted >= this.AmountNeeded)
		{
			this.IsCompleted = true;
		}
	}

	public static void OnTalkToNPC(string inActorType)
	{
		foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
		{
			if (objective != null && !objective.IsCompleted)
			{
				PLMissionObjective_TalkToNPC talkObjective = objective as PLMissionObjective_TalkToNPC;
				if (talkObjective != null && talkObjective.ActorTypeID == inActorType)
				{
					talkObjective.AmountCompleted++;
				}
			}
		}
	}
}
