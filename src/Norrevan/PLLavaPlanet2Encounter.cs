public class PLLavaPlanet2Encounter : PLPersistantPlanetEncounterInstance
{
	public PLLavaPlanet2Encounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
	}
}
