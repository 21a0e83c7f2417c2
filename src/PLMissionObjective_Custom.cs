public class PLMissionObjective_Custom : PLMissionObjective
{
}
