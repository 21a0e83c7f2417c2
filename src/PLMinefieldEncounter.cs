/// <summary>
/// A non-planet encounter instance that fixes LevelID at 35.
/// </summary>
public class PLMinefieldEncounter : PLPersistantEncounterInstance
{
	public PLMinefieldEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 35;
	}
}
