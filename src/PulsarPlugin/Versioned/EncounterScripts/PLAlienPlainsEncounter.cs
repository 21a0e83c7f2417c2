/// <summary>
/// Planet encounter with alien-plains ambience; the level defaults to 69, but a caller or subclass
/// can pass another.
/// </summary>
public class PLAlienPlainsEncounter : PLPersistantPlanetEncounterInstance
{
	public PLAlienPlainsEncounter(PLEncounter inEncounter, int inScenarioID, int inLevel = 69) : base(inEncounter, inScenarioID)
	{
		base.LevelID = inLevel;
		m_PlanetAmbienceSFXEvent = "sx_planet_ambience_alienplains";
	}
}
