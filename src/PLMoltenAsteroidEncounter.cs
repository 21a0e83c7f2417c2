/// <summary>
/// A non-planet encounter instance that fixes LevelID at 41.
/// </summary>
public class PLMoltenAsteroidEncounter : PLPersistantEncounterInstance
{
	public PLMoltenAsteroidEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 41;
	}
}
