/// <summary>
/// A planet encounter that passes its arguments on and fixes LevelID at 20.
/// </summary>
public class PLMedicalSuppliesMissionPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLMedicalSuppliesMissionPlanetEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 20;
	}
}
