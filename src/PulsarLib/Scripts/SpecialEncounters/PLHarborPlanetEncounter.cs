/*
 * A planet encounter that sets level 50 and the desert ambience sound event; everything else is
 * inherited.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLHarborPlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLHarborPlanetEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 50;
		this.m_PlanetAmbienceSFXEvent = "planet_desert_ambience";
	}
}
