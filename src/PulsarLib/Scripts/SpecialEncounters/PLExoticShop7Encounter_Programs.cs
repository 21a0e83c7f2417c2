/*
 * A space encounter for level 125 with no asteroids and no planet. On every player entry, it
 * removes all persistent ships in the sector before calling the base.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLExoticShop7Encounter_Programs : PLPersistantEncounterInstance
{
	public PLExoticShop7Encounter_Programs(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 125;
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}

	public override void PlayerEnter(int inID)
	{
		PLSectorInfo sectorWithID = PLServer.GetSectorWithID(inID);
		if (sectorWithID != null)
		{
			// The matching ships are gathered into their own list first, because AllPSIs cannot be
			// modified while it is being enumerated.
			List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
			foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
			{
				if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == sectorWithID)
				{
					list.Add(plpersistantShipInfo);
				}
			}
			foreach (PLPersistantShipInfo item in list)
			{
				PLServer.Instance.AllPSIs.Remove(item);
			}
		}
		// The base sees a sector with no persistent ships; it also runs when the sector ID is
		// unknown.
		base.PlayerEnter(inID);
	}
}
