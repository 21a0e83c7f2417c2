/// <summary>
/// A planet encounter that passes its arguments on and fixes LevelID at 23.
/// </summary>
public class PLMissionBanditBase1 : PLPersistantPlanetEncounterInstance
{
	public PLMissionBanditBase1(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 23;
	}
}
