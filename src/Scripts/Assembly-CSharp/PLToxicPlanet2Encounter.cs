/*
 * Toxic planet encounter that sets its level ID and the toxic ambience sound.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PLToxicPlanet2Encounter : PLPersistantPlanetEncounterInstance
{
	public PLToxicPlanet2Encounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 43;
		this.m_PlanetAmbienceSFXEvent = "sx_planet_toxic_ambience";
	}
}
