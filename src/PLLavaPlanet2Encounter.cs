/// <summary>
/// A planet encounter with LevelID 40 and the lava ambience sound event.
/// </summary>
public class PLLavaPlanet2Encounter : PLPersistantPlanetEncounterInstance
{
	public PLLavaPlanet2Encounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 40;
		m_PlanetAmbienceSFXEvent = "sx_planet_lava_ambience";
	}
}
