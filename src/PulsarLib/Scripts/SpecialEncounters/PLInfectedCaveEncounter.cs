/*
 * A space encounter that only sets LevelID to 39.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLInfectedCaveEncounter : PLPersistantEncounterInstance
{
	public PLInfectedCaveEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 39;
	}
}
