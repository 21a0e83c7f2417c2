/// <summary>
/// Sets level 17 and overrides setup, asteroid creation and planet creation with empty bodies, so
/// none runs.
/// </summary>
public class PLWarpStationEncounter : PLPersistantEncounterInstance
{
	public PLWarpStationEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 17;
	}

	public override void Setup(int inHubID)
	{
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}
}
