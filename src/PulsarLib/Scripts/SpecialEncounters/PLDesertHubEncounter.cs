/*
 * A planet encounter that sets level 95 and the waste ambience sound event; everything else is
 * inherited.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLDesertHubEncounter : PLPersistantPlanetEncounterInstance
{
	public PLDesertHubEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 95;
		this.m_PlanetAmbienceSFXEvent = "planet_waste_ambience";
	}
}
