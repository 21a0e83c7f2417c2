/*
 * Builds a bandit encounter around one Intrepid. On entry, if the sector's first persistent ship
 * is not an Intrepid, all sector ships are removed and a single Intrepid entry is added before the
 * base entry runs. When the base spawns that Intrepid, it is renamed, its reactor, shield and
 * turret are raised to at least level 4 and its hull to at least level 3, and its hull health is
 * reset from a level-scaled share of maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLBanditShipEncounter : PLPersistantEncounterInstance
{
	public PLBanditShipEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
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
			// A sector that already starts with an Intrepid keeps its whole ship list unchanged.
			if (list.Count == 0 || list[0].Type != EShipType.E_INTREPID)
			{
				using (List<PLPersistantShipInfo>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PLPersistantShipInfo item = enumerator.Current;
						PLServer.Instance.AllPSIs.Remove(item);
					}
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INTREPID, 1, sectorWithID, 0, false, true, false, -1, -1));
			}
		}
		base.PlayerEnter(inHubID);
	}

	public override PLShipInfoBase SpawnEnemyShip(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, Vector3 spawnPos = default(Vector3), Quaternion spawnRot = default(Quaternion))
	{
		PLShipInfoBase plshipInfoBase = base.SpawnEnemyShip(inEnemyShipType, inPSI, spawnPos, spawnRot);
		// Only Intrepids are altered; other types, and a null result from the base spawn, are
		// returned as they are.
		if (plshipInfoBase != null && inEnemyShipType == EShipType.E_INTREPID)
		{
			plshipInfoBase.ShipNameValue = "Resolution";
			foreach (PLShipComponent plshipComponent in plshipInfoBase.MyStats.AllComponents)
			{
				if (plshipComponent != null)
				{
					switch (plshipComponent.ActualSlotType)
					{
					case ESlotType.E_COMP_REACTOR:
						// Max only raises: a level 6 reactor stays at 6, while a level 2 reactor
						// becomes 4.
						plshipComponent.Level = Mathf.Max(4, plshipComponent.Level);
						break;
					case ESlotType.E_COMP_SHLD:
						plshipComponent.Level = Mathf.Max(4, plshipComponent.Level);
						break;
					case ESlotType.E_COMP_TURRET:
						plshipComponent.Level = Mathf.Max(4, plshipComponent.Level);
						break;
					case ESlotType.E_COMP_HULL:
						plshipComponent.Level = Mathf.Max(3, plshipComponent.Level);
						PLHull plhull = plshipComponent as PLHull;
						if (plhull != null)
						{
							// Tick runs after the level is raised and before Max is read, so
							// anything it refreshes is in place for the health set below.
							plhull.Tick();
							// Replaces whatever health the spawn gave with Max scaled by
							// LevelMultiplier(0.2f, 1f).
							plhull.Current = plhull.Max * plhull.LevelMultiplier(0.2f, 1f);
						}
						break;
					}
				}
			}
		}
		return plshipInfoBase;
	}
}
