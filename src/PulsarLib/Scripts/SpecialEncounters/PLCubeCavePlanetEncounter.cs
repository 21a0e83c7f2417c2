/*
 * A planet encounter that only sets LevelID to 46; all other behaviour comes from the planet base
 * class.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLCubeCavePlanetEncounter : PLPersistantPlanetEncounterInstance
{
	public PLCubeCavePlanetEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 46;
	}
}
