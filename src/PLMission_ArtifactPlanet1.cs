/// <summary>
/// A planet encounter that passes its arguments on and fixes LevelID at 25.
/// </summary>
public class PLMission_ArtifactPlanet1 : PLPersistantPlanetEncounterInstance
{
	public PLMission_ArtifactPlanet1(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 25;
	}
}
