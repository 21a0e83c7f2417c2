/// <summary>
/// A planet encounter that passes its arguments on and fixes LevelID at 28.
/// </summary>
public class PLMissionFrozenPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLMissionFrozenPlanetEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 28;
	}
}
