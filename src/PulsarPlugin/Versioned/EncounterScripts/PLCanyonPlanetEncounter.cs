/// <summary>
/// Desert planet variant that passes 11 to the parent constructor and then overwrites the level
/// with 18.
/// </summary>
public class PLCanyonPlanetEncounter : PLDesertPlanet01Encounter
{
	public PLCanyonPlanetEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID, 11)
	{
		base.LevelID = 18;
	}
}
