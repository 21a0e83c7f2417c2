public class PLMissionObjective_CompleteWarpDropoff : PLMissionObjective
{
}
