/*
 * A planet encounter that only sets LevelID to 101 and inherits everything else.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLFluffyFactoryEncounter_03 : PLPersistantPlanetEncounterInstance
{
	public PLFluffyFactoryEncounter_03(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 101;
	}
}
