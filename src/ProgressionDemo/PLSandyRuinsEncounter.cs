/// <summary>
/// Desert planet encounter that passes 11 to its base, then sets level ID 19.
/// </summary>
public class PLSandyRuinsEncounter : PLDesertPlanet01Encounter
{
	public PLSandyRuinsEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID, 11)
	{
		LevelID = 19;
	}
}
