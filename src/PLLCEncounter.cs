/// <summary>
/// An encounter instance that passes its arguments to the base and fixes LevelID at 121.
/// </summary>
public class PLLCEncounter : PLPersistantPlanetEncounterInstance
{
	public PLLCEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 121;
	}
}
