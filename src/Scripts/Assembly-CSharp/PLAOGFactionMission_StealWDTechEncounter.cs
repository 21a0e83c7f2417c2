/*
 * Sets up a space encounter for the player's sector. PlayerEnter deletes every persistent ship
 * info in that sector and replaces them with a destroyer carrying one cargo component override
 * plus two drones. It does this before base.PlayerEnter runs, so the base sees the new roster.
 * GetEmptyLocationForEnemy then places every non-destroyer ship on a sphere of radius 80 around
 * the spawned destroyer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLAOGFactionMission_StealWDTechEncounter : PLPersistantEncounterInstance
{
	/// <summary>
	/// Kept so GetEmptyLocationForEnemy can place other ships around this ship's spawned instance.
	/// </summary>
	private PLPersistantShipInfo CruiserPSI;

	public PLAOGFactionMission_StealWDTechEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
	}

	public override void PlayerEnter(int inHubID)
	{
		PLSectorInfo sectorWithID = PLServer.GetSectorWithID(inHubID);
		if (sectorWithID != null)
		{
			// Matches are collected first and removed in a second pass, so AllPSIs is not changed
			// while it is being enumerated.
			List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
			foreach (PLPersistantShipInfo allPSI in PLServer.Instance.AllPSIs)
			{
				if (allPSI != null && allPSI.MyCurrentSector == sectorWithID)
				{
					list.Add(allPSI);
				}
			}
			foreach (PLPersistantShipInfo item in list)
			{
				PLServer.Instance.AllPSIs.Remove(item);
			}
			CruiserPSI = new PLPersistantShipInfo(EShipType.E_DESTROYER, 2, sectorWithID, 0, false, false, false, -1, -1);
			// One component override, flagged as cargo, is attached to the destroyer's info before
			// that info is added to AllPSIs.
			ComponentOverrideData componentOverrideData = new ComponentOverrideData();
			componentOverrideData.CompType = 23;
			componentOverrideData.CompSubType = 11;
			componentOverrideData.IsCargo = true;
			CruiserPSI.CompOverrides.Add(componentOverrideData);
			PLServer.Instance.AllPSIs.Add(CruiserPSI);
			PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 2, sectorWithID, 2, false, false, false, -1, -1));
			PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, 2, sectorWithID, 2, false, false, false, -1, -1));
		}
		base.PlayerEnter(inHubID);
	}

	protected override Vector3 GetEmptyLocationForEnemy(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, int shipSeed)
	{
		// Until the destroyer instance exists, and for the destroyer itself, the base placement is
		// used with a fresh random seed. There is no overlap check on the 80-unit point.
		if (inEnemyShipType != EShipType.E_DESTROYER && CruiserPSI != null && CruiserPSI.ShipInstance != null)
		{
			return CruiserPSI.ShipInstance.Exterior.transform.position + Random.onUnitSphere * 80f;
		}
		return base.GetEmptyLocationForEnemy(inEnemyShipType, inPSI, Random.Range(0, 1000000));
	}
}
