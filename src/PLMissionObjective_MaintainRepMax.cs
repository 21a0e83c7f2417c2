/// <summary>
/// Always reports completed; the objective's only effect is instant failure once the server's
/// reputation with FactionID reaches RepValue or more.
/// </summary>
public class PLMissionObjective_MaintainRepMax : PLMissionObjective
{
	private int FactionID;

	private int RepValue;

	public PLMissionObjective_MaintainRepMax(int inFactionID, int inRepValue)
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
		// Failure requires a live server; with none, this returns false.
		return PLServer.Instance != null && (int)PLServer.Instance.RepLevels[this.FactionID] >= this.RepValue;
	}
}
