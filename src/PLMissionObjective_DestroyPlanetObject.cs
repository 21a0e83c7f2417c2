/// <summary>
/// Objective to destroy planet objects. OnPlanetObjectDestroyed adds one to each unfinished
/// objective of this kind whose TargetName equals the destroyed object's ScriptName.
/// CheckIfCompleted runs the base logic and then completes at AmountNeeded. The text always shows
/// progress, unlike the custom objective. With 2 needed, it reads "Destroy" plus the visual name
/// and "(1/2)" after one kill, and it completes on the second.
/// </summary>
public class PLMissionObjective_DestroyPlanetObject : PLMissionObjective
{
	private string TargetName;

	private string VisualName;

	public PLMissionObjective_DestroyPlanetObject(string inTargetName, string inVisualName, int inAmountNeeded = 1)
	{
		this.TargetName = inTargetName;
		this.VisualName = inVisualName;
		this.AmountNeeded = inAmountNeeded;
		this.m_ObjectiveText = PLLocalize.Localize("Destroy", false) + " " + this.VisualName;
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

	public static void OnPlanetObjectDestroyed(PLDamageablePlanetObject inDPO)
	{
		if (inDPO != null)
		{
			foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
			{
				if (objective != null && !objective.IsCompleted)
				{
					PLMissionObjective_DestroyPlanetObject destroyObjective = objective as PLMissionObjective_DestroyPlanetObject;
					if (destroyObjective != null && destroyObjective.TargetName == inDPO.ScriptName)
					{
						destroyObjective.AmountCompleted++;
					}
				}
			}
		}
	}
}
