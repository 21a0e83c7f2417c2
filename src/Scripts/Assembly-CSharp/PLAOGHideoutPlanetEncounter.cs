/// <summary>
/// Persistent planet encounter that loads level 49 and sets its ambience event to
/// planet_desert_ambience.
/// </summary>
public class PLAOGHideoutPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLAOGHideoutPlanetEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 49;
		m_PlanetAmbienceSFXEvent = "planet_desert_ambience";
	}
}
