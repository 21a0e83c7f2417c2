/*
 * Swarm keeper encounter. It sets a grey-fogged look, and on the first Update with a server
 * present it makes sure the sector's first ship is a swarm keeper. It then keeps a special fog
 * object centered on the ship the local view follows. The fog object is found in the custom load
 * step, so the fog-following block is skipped until that step runs.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Pathfinding;
using UnityEngine;

public class PLSwarmKeeperEncounter : PLPersistantEncounterInstance
{
	public PLSwarmKeeperEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 79;
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[2];
		this.m_FogColor = new Color(0.4f, 0.4f, 0.4f);
		this.m_FogAmt = 5f;
		this.m_FogMaxAmt = 0.45f;
		this.m_FogMultiplier = 0.3f;
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	public override void PlayerEnter(int inHubID)
	{
		base.PlayerEnter(inHubID);
	}

	public void EnforceShip()
	{
		PLSectorInfo sectorWithID = PLServer.GetSectorWithID(base.GetSectorID());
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
			// If the sector's first ship is not a keeper, all its ships are removed and one new
			// keeper is added. The copy list lets AllPSIs be changed once its enumeration has
			// ended.
			if (list.Count == 0 || list[0].Type != EShipType.E_SWARM_KEEPER)
			{
				foreach (PLPersistantShipInfo item in list)
				{
					PLServer.Instance.AllPSIs.Remove(item);
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_SWARM_KEEPER, 1, sectorWithID, 0, false, false, false, -1, -1));
			}
		}
	}

	public override void Update()
	{
		base.Update();
		// The flag makes this a one-time check, run as soon as PLServer.Instance exists.
		if (!this.enforcedShipFirst && PLServer.Instance != null)
		{
			this.enforcedShipFirst = true;
			this.EnforceShip();
		}
		if (this.SpecialFog != null && this.PlayerInEncounter)
		{
			PLShipInfoBase plshipInfoBase = null;
			// Uses the viewed pawn's current ship when a pawn is viewed, and otherwise the
			// player's ship.
			if (PLNetworkManager.Instance.ViewedPawn == null)
			{
				plshipInfoBase = PLEncounterManager.Instance.PlayerShip;
			}
			else
			{
				plshipInfoBase = PLNetworkManager.Instance.ViewedPawn.CurrentShip;
			}
			if (plshipInfoBase != null && plshipInfoBase.Exterior != null)
			{
				this.SpecialFog.transform.position = plshipInfoBase.Exterior.transform.position;
			}
		}
	}

	public override void InitGameCustomLoadFunction(int data0, int data1)
	{
		base.InitGameCustomLoadFunction(data0, data1);
		this.SpecialFog = GameObject.Find("SpecialFog_Keeper");
	}

	private GameObject SpecialFog;

	private bool enforcedShipFirst;
}
