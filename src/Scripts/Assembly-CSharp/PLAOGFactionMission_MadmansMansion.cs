/// <summary>
/// Persistent planet encounter that differs from its base only by setting LevelID to 117 when
/// constructed.
/// </summary>
public class PLAOGFactionMission_MadmansMansion : PLPersistantPlanetEncounterInstance
{
	public PLAOGFactionMission_MadmansMansion(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 117;
	}
}
