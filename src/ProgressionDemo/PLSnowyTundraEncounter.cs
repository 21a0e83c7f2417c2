/// <summary>
/// Planet encounter for level 51 that plays the snow ambience sound event.
/// </summary>
public class PLSnowyTundraEncounter : PLPersistantPlanetEncounterInstance
{
	public PLSnowyTundraEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 51;
		m_PlanetAmbienceSFXEvent = "sx_planet_snow_ambience";
	}
}
