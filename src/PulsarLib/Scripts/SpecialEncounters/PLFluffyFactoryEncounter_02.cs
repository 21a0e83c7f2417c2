/*
 * A planet encounter that only sets LevelID to 100 and inherits everything else.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLFluffyFactoryEncounter_02 : PLPersistantPlanetEncounterInstance
{
	public PLFluffyFactoryEncounter_02(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 100;
	}
}
