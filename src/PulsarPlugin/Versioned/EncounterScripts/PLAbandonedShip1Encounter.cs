/*
 * On player entry, makes sure the sector's persistent ship list starts with an abandoned destroyer
 * before the base entry logic runs. It collects the sector's persistent ships. If there are none,
 * or the first is another type, it removes all of them from the server list and adds a single
 * destroyer entry for the sector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLAbandonedShip1Encounter : PLPersistantEncounterInstance
{
	public PLAbandonedShip1Encounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 2;
	}

	public override void PlayerEnter(int inHubID)
	{
		PLSectorInfo sectorWithID = PLServer.GetSectorWithID(inHubID);
		if (sectorWithID != null)
		{
			List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
			foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
			{
				if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == sectorWithID)
				{
					list.Add(plpersistantShipInfo);
				}
			}
			// Only the first match is tested, so a sector whose first ship is already the
			// destroyer keeps all its other ships too.
			if (list.Count == 0 || list[0].Type != EShipType.E_ABANDONED_SHIP_DESTROYER)
			{
				using (List<PLPersistantShipInfo>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLPersistantShipInfo item = enumerator.Current;
						PLServer.Instance.AllPSIs.Remove(item);
					}
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ABANDONED_SHIP_DESTROYER, 0, sectorWithID, 0, false, false, false, -1, -1));
			}
		}
		base.PlayerEnter(inHubID);
	}
}
