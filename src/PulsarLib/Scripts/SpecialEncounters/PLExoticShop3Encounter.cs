/*
 * A space encounter for level 6 whose empty overrides stop the base from creating asteroids or a
 * planet.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLExoticShop3Encounter : PLPersistantEncounterInstance
{
	public PLExoticShop3Encounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 6;
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}
}
