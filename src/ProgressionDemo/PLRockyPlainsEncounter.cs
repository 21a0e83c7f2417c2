/// <summary>
/// Planet encounter whose level ID defaults to 70 but can be passed in.
/// </summary>
public class PLRockyPlainsEncounter : PLPersistantPlanetEncounterInstance
{
	public PLRockyPlainsEncounter(PLEncounter inEncounter, int inScenarioID, int inLevel = 70)
		: base(inEncounter, inScenarioID)
	{
		LevelID = inLevel;
	}
}
