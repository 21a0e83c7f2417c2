/*
 * A planet encounter that only sets LevelID to 99 and inherits everything else.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLFluffyFactoryEncounter_01 : PLPersistantPlanetEncounterInstance
{
	public PLFluffyFactoryEncounter_01(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 99;
	}
}
