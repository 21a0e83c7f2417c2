public class PLMissionObjective_DestroyPlanetObject : PLMissionObjective
{
}
