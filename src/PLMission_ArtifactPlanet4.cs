/// <summary>
/// A planet encounter that passes its arguments on and fixes LevelID at 74.
/// </summary>
public class PLMission_ArtifactPlanet4 : PLPersistantPlanetEncounterInstance
{
	public PLMission_ArtifactPlanet4(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 74;
	}
}
