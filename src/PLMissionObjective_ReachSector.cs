/// <summary>
/// Completes once the server's current hub ID equals SectorToReach. The display text shows that
/// sector number.
/// </summary>
public class PLMissionObjective_ReachSector : PLMissionObjective
{
	public int SectorToReach;

	public PLMissionObjective_ReachSector(int inSectorToReach)
	{
		this.SectorToReach = inSectorToReach;
		this.m_ObjectiveText = PLLocalize.Localize("Reach Sector", false) + " " + this.SectorToReach.ToString();
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		if (PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() == this.SectorToReach)
		{
			this.IsCompleted = true;
		}
	}
}
