/*
 * A space encounter with no asteroids. On each player entry, it makes sure the sector's persistent
 * ship list starts with a death seeker drone, and then defers to the base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLDeathSeekerSCEncounter : PLPersistantEncounterInstance
{
	public PLDeathSeekerSCEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	public override void PlayerEnter(int inHubID)
	{
		PLSectorInfo sectorWithID = PLServer.GetSectorWithID(inHubID);
		if (sectorWithID != null)
		{
			// The matches are collected first and removed in a second pass, so AllPSIs is never
			// changed during its own enumeration.
			List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
			foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
			{
				if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == sectorWithID)
				{
					list.Add(plpersistantShipInfo);
				}
			}
			// If the sector is empty, or its first ship is anything other than this drone, every
			// ship in the sector is removed and exactly one drone is added.
			if (list.Count == 0 || list[0].Type != EShipType.E_DEATHSEEKER_DRONE_SC)
			{
				foreach (PLPersistantShipInfo item in list)
				{
					PLServer.Instance.AllPSIs.Remove(item);
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_DEATHSEEKER_DRONE_SC, 2, sectorWithID, 0, false, true, false, -1, -1));
			}
		}
		// The base runs after the list changes, and also when the sector lookup returns null.
		base.PlayerEnter(inHubID);
	}
}
