/// <summary>
/// Planet encounter bound to level 45 with waste-planet ambience.
/// </summary>
public class PLCUFarmPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLCUFarmPlanetEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 45;
		m_PlanetAmbienceSFXEvent = "planet_waste_ambience";
	}
}
