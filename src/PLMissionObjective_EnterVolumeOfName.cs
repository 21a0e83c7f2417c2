/// <summary>
/// Completes once a player is reported inside a volume whose name equals VolumeName. The static
/// PlayerInVolumeOfName sets the count on each matching open objective, and CheckIfCompleted
/// compares it with AmountNeeded.
/// </summary>
public class PLMissionObjective_EnterVolumeOfName : PLMissionObjective
{
	private string VolumeName;

	public PLMissionObjective_EnterVolumeOfName(string inVolumeName)
	{
		this.VolumeName = inVolumeName;
	}

	public override void CheckIfCompleted()
	{
		this.IsCompleted = (this.AmountCompleted >= this.AmountNeeded);
	}

	public static void PlayerInVolumeOfName(string inName)
	{
		foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
		{
			if (objective != null && !objective.IsCompleted)
			{
				PLMissionObjective_EnterVolumeOfName volumeObjective = objective as PLMissionObjective_EnterVolumeOfName;
				// The objective only moves from 0 to 1, so entering the same volume again never
				// pushes the count past 1.
				if (volumeObjective != null && volumeObjective.AmountCompleted == 0 && volumeObjective.VolumeName == inName)
				{
					volumeObjective.AmountCompleted = 1;
				}
			}
		}
	}
}
