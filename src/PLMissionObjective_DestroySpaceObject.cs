/// <summary>
/// Counts destroyed space objects that match this objective, and completes when the count reaches
/// AmountNeeded. Whenever an object is destroyed, the static OnSpaceObjectDestroyed walks every
/// open objective of this type and increments each one that matches. CheckIfCompleted only compares
/// the stored count.
/// </summary>
public class PLMissionObjective_DestroySpaceObject : PLMissionObjective
{
	private string TargetName;

	private string VisualName;

	public PLMissionObjective_DestroySpaceObject(string inTargetName, string inVisualName, int inAmountNeeded = 1)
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

	public static void OnSpaceObjectDestroyed(PLDamageableSpaceObject inDSO)
	{
		if (inDSO != null)
		{
			foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
			{
				// Completed objectives are skipped, so their counts stop rising once done.
				if (objective != null && !objective.IsCompleted)
				{
					PLMissionObjective_DestroySpaceObject destroyObjective = objective as PLMissionObjective_DestroySpaceObject;
					if (destroyObjective != null)
					{
						// A non-empty TargetName is matched against the object's ScriptName. When
						// TargetName is empty, the objective's own ScriptName is compared with the
						// object's ScriptName instead.
						if (destroyObjective.TargetName != "")
						{
							if (destroyObjective.TargetName == inDSO.ScriptName)
							{
								destroyObjective.AmountCompleted++;
							}
						}
						else if (destroyObjective.ScriptName == inDSO.ScriptName)
						{
							destroyObjective.AmountCompleted++;
						}
					}
				}
			}
		}
	}
}
