/// <summary>
/// Planet encounter bound to level 31 with no other changes.
/// </summary>
public class PLBarrenPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLBarrenPlanetEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 31;
	}
}
