/// <summary>
/// Planet encounter bound to level 48 with no other changes.
/// </summary>
public class PLAsteroidRefineryEncounter : PLPersistantPlanetEncounterInstance
{
	public PLAsteroidRefineryEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 48;
	}
}
