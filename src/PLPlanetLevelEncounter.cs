/// <summary>
/// A general planet encounter whose level id and ambience sound event come from the constructor's
/// arguments.
/// </summary>
public class PLPlanetLevelEncounter : PLPersistantPlanetEncounterInstance
{
	public PLPlanetLevelEncounter(PLEncounter inEncounter, int inScenarioID, int inLevelID, string inPlanetAmbienceSFXEvent)
		: base(inEncounter, inScenarioID)
	{
		LevelID = inLevelID;
		m_PlanetAmbienceSFXEvent = inPlanetAmbienceSFXEvent;
	}
}
