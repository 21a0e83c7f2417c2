/*
 * A desert planet encounter that passes level 11 to its base constructor, then overwrites LevelID
 * with 26.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLCrashedShipEncounter : PLDesertPlanet01Encounter
{
	public PLCrashedShipEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID, 11)
	{
		this.LevelID = 26;
	}
}
