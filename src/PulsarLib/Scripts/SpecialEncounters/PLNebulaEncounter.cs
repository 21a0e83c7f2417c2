/// <summary>
/// Persistent encounter that passes its arguments to the base and sets LevelID to 32.
/// </summary>
public class PLNebulaEncounter : PLPersistantEncounterInstance
{
	public PLNebulaEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 32;
	}
}
