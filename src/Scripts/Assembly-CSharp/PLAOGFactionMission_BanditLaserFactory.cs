/// <summary>
/// Persistent planet encounter that differs from its base only by setting LevelID to 96 when
/// constructed.
/// </summary>
public class PLAOGFactionMission_BanditLaserFactory : PLPersistantPlanetEncounterInstance
{
	public PLAOGFactionMission_BanditLaserFactory(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 96;
	}
}
