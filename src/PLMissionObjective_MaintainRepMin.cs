/// <summary>
/// Always reports completed; the objective's only effect is instant failure while the server's
/// reputation with FactionID is below RepValue.
/// </summary>
public class PLMissionObjective_MaintainRepMin : PLMissionObjective
{
	private int FactionID;

	private int RepValue;

	public PLMissionObjective_MaintainRepMin(int inFactionID, int inRepValue)
	{
		this.FactionID = inFactionID;
		this.RepValue = inRepValue;
	}

	public override void CheckIfCompleted()
	{
		this.IsCompleted = true;
	}

	public override bool CheckForInstantMissionFailure()
	{
		// RepLevels is indexed directly by FactionID.
		return PLServer.Instance != null && (int)PLServer.Instance.RepLevels[this.FactionID] < this.RepValue;
	}
}
