/*
 * A planet encounter whose level ID comes from a constructor argument that defaults to 11, so
 * subclasses can pick another level. Its overrides only call the base methods.
 */
using UnityEngine;
using UnityEngine.XR;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLDesertPlanet01Encounter : PLPersistantPlanetEncounterInstance
{
	public PLDesertPlanet01Encounter(PLEncounter inEncounter, int inScenarioID, int inLevelID = 11) : base(inEncounter, inScenarioID)
	{
		this.LevelID = inLevelID;
	}

	public override void PlayerEnter(int inID)
	{
		base.PlayerEnter(inID);
	}

	public override void PlayerLeave()
	{
		base.PlayerLeave();
	}

	public override void Update()
	{
		base.Update();
	}
}
