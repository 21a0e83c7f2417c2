/*
 * Saved state of one mission. The objective arrays are parallel, indexed by objective position,
 * and PLMissionBase.SetupObjectives copies them back into live objectives by that index.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionDataBlock
{
	public ObscuredInt MissionID;

	public bool Abandoned;

	public bool Ended;

	public bool[] ObjectivesCompleted;

	public ObscuredInt[] ObjectivesAmountCompleted;

	public ObscuredInt[] ObjectivesAmountNeeded;

	public bool[] ObjectivesShownCompletedMessage;

	public bool IsPickupMission;

	public bool RanStartRewards;
}
