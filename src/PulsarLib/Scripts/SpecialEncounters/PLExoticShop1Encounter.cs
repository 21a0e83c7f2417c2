/*
 * A space encounter for level 4 whose empty overrides stop the base from creating asteroids or a
 * planet.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLExoticShop1Encounter : PLPersistantEncounterInstance
{
	public PLExoticShop1Encounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 4;
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}
}
