/// <summary>
/// Space encounter at level 33 with black-hole ambience; asteroid and planet creation are both
/// overridden to do nothing.
/// </summary>
public class PLBlackHoleEncounter : PLPersistantEncounterInstance
{
	public PLBlackHoleEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 33;
		SpaceAmbienceSFX = "sx_space_ambience_blackhole";
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}
	protected override void CreatePlanet()
	{
	}
}
