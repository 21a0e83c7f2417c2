/*
 * Planet encounter whose asteroid and planet creation overrides are empty, so neither is built
 * here.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PLWDStartingLocation : PLPersistantPlanetEncounterInstance
{
	public PLWDStartingLocation(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 10;
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}
}
