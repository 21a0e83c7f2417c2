/*
 * A space encounter for level 5 whose empty overrides stop the base from creating asteroids or a
 * planet.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLExoticShop2Encounter : PLPersistantEncounterInstance
{
	public PLExoticShop2Encounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 5;
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}
}
