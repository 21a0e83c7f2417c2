/// <summary>
/// A race encounter built on PLRaceEncounterBase with LevelID fixed at 106.
/// </summary>
public class PLRace2Encounter : PLRaceEncounterBase
{
	public PLRace2Encounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 106;
	}
}
