/*
 * Swarm commander encounter. It sets a white-fogged swarm look, makes sure the sector holds the
 * commander ship when the player enters, and tracks on the master client whether the swarm is
 * free. That state is kept as the strings "false" and "true" under one key in the encounter's
 * persistent misc data.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLSwarmCommanderEncounter : PLPersistantEncounterInstance
{
	public PLSwarmCommanderEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		this.m_AmbientColor = new Color(1f, 1f, 1f) * 0.3f;
		RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SwarmSkybox;
		this.m_FogColor = new Color(1f, 1f, 1f);
		this.m_FogAmt = 5f;
		this.m_FogMaxAmt = 0.1f;
		this.m_FogMultiplier = 0.3f;
		PLGameShip plgameShip = PLNetworkManager.Instance.CurrentGame as PLGameShip;
		if (plgameShip != null && plgameShip.DirectionalLight_Exterior != null)
		{
			plgameShip.DirectionalLight_ExteriorColor = this.m_FogColor;
		}
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	public override void Update()
	{
		base.Update();
		if (PhotonNetwork.isMasterClient && this.PlayerInEncounter)
		{
			// The first tick only creates the key as "false". Counting starts on later ticks, and
			// once the value is "true" no more checks run.
			if (!this.MyPersistantData.MiscPersistantData.ContainsKey("SwarmIsFree"))
			{
				this.MyPersistantData.MiscPersistantData.Add("SwarmIsFree", "false");
			}
			else if (this.MyPersistantData.MiscPersistantData["SwarmIsFree"] == "false" && Time.time - this.LastCheckTime > 1f)
			{
				this.LastCheckTime = Time.time;
				// At most once per second, counts destroyed swarm keepers across every persistent
				// ship, not only this sector. For example, one destroyed keeper leaves the flag at
				// "false", and a second sets it to "true".
				int num = 0;
				foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
				{
					if (plpersistantShipInfo.Type == EShipType.E_SWARM_KEEPER && plpersistantShipInfo.IsShipDestroyed)
					{
						num++;
					}
				}
				if (num >= 2)
				{
					this.MyPersistantData.MiscPersistantData["SwarmIsFree"] = "true";
				}
			}
		}
	}

	private void EnforceShip()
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
			// If the sector's first ship is not the commander, every ship there is removed and one
			// new commander is added, so the player enters with a commander present.
			if (list.Count == 0 || list[0].Type != EShipType.E_SWARM_CMDR)
			{
				foreach (PLPersistantShipInfo item in list)
				{
					PLServer.Instance.AllPSIs.Remove(item);
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_SWARM_CMDR, 1, sectorWithID, 0, false, false, false, -1, -1));
			}
		}
	}

	public override void PlayerEnter(int inHubID)
	{
		this.EnforceShip();
		base.PlayerEnter(inHubID);
	}

	private float LastCheckTime;
}
