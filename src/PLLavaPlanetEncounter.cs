/// <summary>
/// A planet encounter with LevelID 30 and the lava ambience sound event.
/// </summary>
public class PLLavaPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLLavaPlanetEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 30;
		m_PlanetAmbienceSFXEvent = "sx_planet_lava_ambience";
	}
}
