/*
 * Desert planet variant that passes 11 to its base and sets its own level ID and planet ambience
 * sound.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PLTerraformingStationEncounter : PLDesertPlanet01Encounter
{
	public PLTerraformingStationEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID, 11)
	{
		this.LevelID = 12;
		this.m_PlanetAmbienceSFXEvent = "planet_desert_ambience";
	}
}
