/// <summary>
/// Planet encounter that sets level 42 and its planet ambience sound event.
/// </summary>
public class PLWastePlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLWastePlanetEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 42;
		this.m_PlanetAmbienceSFXEvent = "planet_waste_ambience";
	}
}
