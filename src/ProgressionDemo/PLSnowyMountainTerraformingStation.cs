/// <summary>
/// Planet encounter for level 16 that also plays the snow ambience sound event.
/// </summary>
public class PLSnowyMountainTerraformingStation : PLPersistantPlanetEncounterInstance
{
	public PLSnowyMountainTerraformingStation(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 16;
		m_PlanetAmbienceSFXEvent = "sx_planet_snow_ambience";
	}
}
