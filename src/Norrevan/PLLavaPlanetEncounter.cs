public class PLLavaPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLLavaPlanetEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
	}
}
