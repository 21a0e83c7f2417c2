/// <summary>
/// Planet encounter with cave ambience; the level defaults to 13, and a caller can pass another.
/// </summary>
public class PLCavePlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLCavePlanetEncounter(PLEncounter inEncounter, int inScenarioID, int inLevel = 13) : base(inEncounter, inScenarioID)
	{
		base.LevelID = inLevel;
		m_PlanetAmbienceSFXEvent = "sx_planet_cave_ambience";
	}
}
