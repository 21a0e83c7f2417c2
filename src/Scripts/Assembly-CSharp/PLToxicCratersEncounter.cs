/*
 * Planet encounter that only sets its level ID and a crater ambience sound in inherited fields.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PLToxicCratersEncounter : PLPersistantPlanetEncounterInstance
{
	public PLToxicCratersEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 83;
		this.m_PlanetAmbienceSFXEvent = "planet_toxiccraters_craters_ambience";
	}
}
