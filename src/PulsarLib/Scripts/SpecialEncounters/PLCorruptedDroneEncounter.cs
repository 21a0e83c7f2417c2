/*
 * A space encounter with no asteroids and no planet. InitGame applies green fog, sky and light
 * colours and moves the player's ship to a fixed start point. PlayerEnter rewrites the server's
 * persistent ship list so that the sector always starts with a corrupted drone, and then calls the
 * base. MusicUpdate starts and stops a looping drone track based on CorruptedDroneShipInfo's alert
 * level and the playingDroneMusic flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLCorruptedDroneEncounter : PLPersistantEncounterInstance
{
	public PLCorruptedDroneEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
	}

	/// <summary>
	/// The empty overrides here and in CreatePlanet stop the base class from creating asteroids or
	/// a planet in this sector.
	/// </summary>
	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}

	public override void InitGame(int inHubID)
	{
		// The base runs first, so the values assigned below replace any that the base sets for the
		// same fields.
		base.InitGame(inHubID);
		RenderSettings.ambientSkyColor = new Color(0.025f, 0.05f, 0.025f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[2];
		this.m_FogColor = new Color(0f, 0.3f, 0f);
		this.m_FogAmt = 1.5f;
		this.m_FogMaxAmt = 0.7f;
		PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = new Color(0.1f, 0.2f, 0.1f);
		// The ship is moved only if a player ship exists; otherwise the visual setup still
		// applies.
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = new Vector3(-2000f, -1000f, 0f);
		}
	}

	protected override Vector3 GetEmptyLocationForEnemy(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, int shipSeed)
	{
		// Every enemy gets this same point, whatever its type, persistent info or seed.
		return new Vector3(800f, 600f, 0f);
	}

	public override void MusicUpdate()
	{
		if (PlayerInEncounter)
		{
			bool flag = false;
			// If no drone info is set, this counts as not alerted, so the music stays off.
			if (this.CorruptedDroneShipInfo != null && this.CorruptedDroneShipInfo.AlertLevel >= 1)
			{
				flag = true;
			}
			// Checking playingDroneMusic means PlayMusic and StopCurrentMusic each run once per
			// state change, not on every update.
			if (!this.playingDroneMusic && flag)
			{
				this.playingDroneMusic = true;
				PLMusic.Instance.PlayMusic("mx_corrupteddrone_lp2", true, false, true, true);
			}
			if (!flag && this.playingDroneMusic)
			{
				this.playingDroneMusic = false;
				PLMusic.Instance.StopCurrentMusic();
				return;
			}
		}
		else if (this.playingDroneMusic)
		{
			// When the player leaves the encounter, any drone track that this class started is
			// stopped.
			this.playingDroneMusic = false;
			PLMusic.Instance.StopCurrentMusic();
		}
	}

	public override void PlayerEnter(int inID)
	{
		PLSectorInfo sectorWithID = PLServer.GetSectorWithID(inID);
		if (sectorWithID != null)
		{
			// The matches are gathered into a separate list and removed afterwards, so AllPSIs is
			// not changed while it is being enumerated.
			List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
			foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
			{
				if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == sectorWithID)
				{
					list.Add(plpersistantShipInfo);
				}
			}
			// The list is rebuilt if the sector has no ships or its first ship is not a corrupted
			// drone. For example, a sector holding [fighter, drone] loses both ships and gets one
			// new drone, while [drone, fighter] is left as it is.
			if (list.Count == 0 || list[0].Type != EShipType.E_CORRUPTED_DRONE)
			{
				foreach (PLPersistantShipInfo item in list)
				{
					PLServer.Instance.AllPSIs.Remove(item);
				}
				PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_CORRUPTED_DRONE, 5, sectorWithID, 0, false, false, false, -1, -1));
			}
		}
		// The base is called after the rewrite, so it sees the adjusted ship list; it also runs
		// when the sector ID is not found.
		base.PlayerEnter(inID);
	}

	/// <summary>
	/// MusicUpdate reads this field's AlertLevel; while it is null, the drone music never plays.
	/// </summary>
	public PLCorruptedDroneShipInfo CorruptedDroneShipInfo;

	/// <summary>
	/// This is true while the drone track started by MusicUpdate is playing.
	/// </summary>
	private bool playingDroneMusic;
}
