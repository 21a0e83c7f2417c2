/// <summary>
/// A planet encounter that passes its arguments on and fixes LevelID at 21.
/// </summary>
public class PLMission_BanditMission1Encounter : PLPersistantPlanetEncounterInstance
{
	public PLMission_BanditMission1Encounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 21;
	}
}
