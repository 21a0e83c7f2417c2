/*
 * Ties level 94 to a single tentacle-eye ship. Before the base entry runs, EnforceShip replaces
 * the sector's persistent ships with one tentacle-eye entry unless the first one is already that
 * type. Music is one fixed track whatever ship type is passed, enemies spawn at one fixed point,
 * and no asteroids are created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLAlienTentacleCreatureEncounter : PLPersistantEncounterInstance
{
	public PLAlienTentacleCreatureEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 94;
	}

	private void EnforceShip()
	{
		// Finds the sector from this encounter's own GetSectorID rather than a passed hub ID; if
		// no sector matches, the list is left untouched.
		PLSectorInfo sectorWithID = PLServer.GetSectorWithID(this.GetSectorID());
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
			if (list.Count == 0 || list[0].Type != EShipType.E_ALIEN_TENTACLE_EYE)
			{
				using (List<PLPersistantShipInfo>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLPersistantShipInfo item = enumerator.Current;
						PLServer.Instance.AllPSIs.Remove(item);
					}
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ALIEN_TENTACLE_EYE, 1, sectorWithID, 0, false, false, false, -1, -1));
			}
		}
	}

	public override void PlayMusicBasedOnShipType(EShipType inType, bool combat)
	{
        // Ignores inType; only the combat flag reaches the music call.
        PLMusic.Instance.PlayMusic("mx_infected_commander", combat, false, false, false);
    }
	protected override Vector3 GetEmptyLocationForEnemy(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, int shipSeed)
	{
		return new Vector3(-555f, -106f, 438f);
	}

	public override void PlayerEnter(int inHubID)
	{
		// Runs before base.PlayerEnter so that the base entry logic already sees the enforced ship
		// list.
		this.EnforceShip();
		base.PlayerEnter(inHubID);
	}
	protected override void CreateAsteroids(int inHubID)
	{
	}
}
