/*
 * On player entry, makes sure the sector's persistent ships start with an alchemist ship before
 * the base entry logic runs. If the sector has no ships, or its first ship is another type, every
 * sector ship is removed from the server list. A single alchemist entry is then added, created
 * with 1 and true as its second and sixth constructor arguments.
 */
using System;
using System.Collections.Generic;

public class PLAlchemistEncounter : PLPersistantEncounterInstance
{
	public PLAlchemistEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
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
			// Only the first collected ship's type is checked; the others are left in place when
			// it matches.
			if (list.Count == 0 || list[0].Type != EShipType.E_ALCHEMIST)
			{
				using (List<PLPersistantShipInfo>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLPersistantShipInfo item = enumerator.Current;
						PLServer.Instance.AllPSIs.Remove(item);
					}
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ALCHEMIST, 1, sectorWithID, 0, false, true, false, -1, -1));
			}
		}
		base.PlayerEnter(inHubID);
	}
}
