/*
 * A space encounter for level 9 whose empty overrides stop the base from creating asteroids or a
 * planet.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLGentlemenStartingLocation : PLPersistantEncounterInstance
{
	public PLGentlemenStartingLocation(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 9;
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}
}
