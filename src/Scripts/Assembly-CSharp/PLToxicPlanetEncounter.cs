/*
 * Toxic planet encounter that only assigns a level ID and the toxic ambience sound.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PLToxicPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLToxicPlanetEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 29;
		this.m_PlanetAmbienceSFXEvent = "sx_planet_toxic_ambience";
	}
}
