/*
 * Before the base entry logic runs, makes sure the entered sector's first persistent ship is an
 * infected fighter, and replaces whatever ships were there otherwise.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLWDMission_FindInfectedFighter : PLPersistantEncounterInstance
{
	public PLWDMission_FindInfectedFighter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 2;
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
			// Only the first ship in the sector is checked, so a sector whose first ship is
			// another type is cleared even if a fighter follows it.
			if (list.Count == 0 || list[0].Type != EShipType.E_INFECTED_FIGHTER)
			{
				// Removal walks the separate list, because removing from AllPSIs inside its own
				// foreach would break that enumeration.
				foreach (PLPersistantShipInfo item in list)
				{
					PLServer.Instance.AllPSIs.Remove(item);
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER, 4, sectorWithID, 0, false, false, false, -1, -1));
			}
		}
		base.PlayerEnter(inHubID);
	}
}
