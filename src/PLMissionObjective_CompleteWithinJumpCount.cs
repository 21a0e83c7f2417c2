public class PLMissionObjective_CompleteWithinJumpCount : PLMissionObjective
{
}
