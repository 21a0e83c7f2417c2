public class PLMissionObjective
{
}
