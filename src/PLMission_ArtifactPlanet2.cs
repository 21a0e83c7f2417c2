/// <summary>
/// A planet encounter that passes its arguments on and fixes LevelID at 34.
/// </summary>
public class PLMission_ArtifactPlanet2 : PLPersistantPlanetEncounterInstance
{
	public PLMission_ArtifactPlanet2(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 34;
	}
}
