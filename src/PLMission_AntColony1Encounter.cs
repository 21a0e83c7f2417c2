/// <summary>
/// A planet encounter that passes its arguments on and fixes LevelID at 24.
/// </summary>
public class PLMission_AntColony1Encounter : PLPersistantPlanetEncounterInstance
{
	public PLMission_AntColony1Encounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 24;
	}
}
