/*
 * Toxic planet encounter with its own level ID and the toxic ambience sound.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PLToxicPlanet3Encounter : PLPersistantPlanetEncounterInstance
{
	public PLToxicPlanet3Encounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 44;
		this.m_PlanetAmbienceSFXEvent = "sx_planet_toxic_ambience";
	}
}
