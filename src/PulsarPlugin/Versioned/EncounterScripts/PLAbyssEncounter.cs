/*
 * Runs the abyss encounter at level 136 with ship-based music off, a black sky and fog, a fixed
 * start point and a fixed enemy spawn point. InitGame caches the AboveGroundVolume box. Update
 * checks the abyss ship against that box each frame: past the factor-1 test, the master client
 * resets the ship with a fade; past only the 0.9 test, a warning is posted at most every two
 * seconds. Update also flags ships for close-range combat, and the clip-range overrides shorten
 * draw distances while no video plays.
 */
using System;
using UnityEngine;

public class PLAbyssEncounter : PLPersistantEncounterInstance
{
	public PLAbyssEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 136;
		PlayShipBasedMusic = false;
	}

	public override bool UseVolLightCamera()
	{
		// The volumetric light camera is used only when no video is playing and the abyss map is
		// not shown on screen; a missing abyss ship or map counts as not shown.
		return !PLCameraSystem.Instance.IsVideoPlayer_Playing() && (PLAbyssShipInfo.Instance == null || PLAbyssShipInfo.Instance.Map == null || !PLAbyssShipInfo.Instance.Map.ShowOnScreen);
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
		m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[2];
		m_FogColor = new Color(0f, 0f, 0f);
		m_FogColor2 = new Color(0f, 0f, 0f);
		m_DirFog1Pow = 4f;
		m_FogAmt = 7f;
		m_FogMaxAmt = 0.9f;
		m_FogMultiplier = 2f;
		// GameObject.Find returns null when the scene has no object of this name, and GetComponent
		// would then throw, so the level must contain it.
		this.AboveGroundVolume = GameObject.Find("AboveGroundVolume").GetComponent<PLAABB>();
	}

	public override void Update()
	{
		base.Update();
		if (PlayerInEncounter)
		{
			// Internal builds only: the number keys 5 through 0 move the player ship's exterior to
			// fixed coordinates.
			if (PLNetworkManager.Instance.IsInternalBuild && PLEncounterManager.Instance.PlayerShip != null)
			{
				if (Input.GetKeyDown(KeyCode.Alpha5))
				{
					PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = new Vector3(-504f, 1096.4f, 1018.2f);
				}
				if (Input.GetKeyDown(KeyCode.Alpha6))
				{
					PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = new Vector3(-109f, 349f, -3f);
				}
				if (Input.GetKeyDown(KeyCode.Alpha7))
				{
					PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = new Vector3(-504f, -1490f, -1963f);
				}
				if (Input.GetKeyDown(KeyCode.Alpha8))
				{
					PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = new Vector3(2445.2f, -2137.2f, 904.4f);
				}
				if (Input.GetKeyDown(KeyCode.Alpha9))
				{
					PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = new Vector3(-1986f, -2018f, 1783f);
				}
				if (Input.GetKeyDown(KeyCode.Alpha0))
				{
					PLEncounterManager.Instance.PlayerShip.Exterior.transform.position = new Vector3(-80f, -1910f, -6f);
				}
			}
			if (PLAbyssShipInfo.Instance != null && PLAbyssShipInfo.Instance.Exterior != null && this.AboveGroundVolume != null)
			{
				// flag means the ship fails the factor-1 containment test and flag2 means it fails
				// the 0.9 test; a ship below the box's minimum y counts as in bounds for both.
				bool flag = true;
				bool flag2 = true;
				if (this.AboveGroundVolume.Contains(PLAbyssShipInfo.Instance.Exterior.transform.position, 1f) || 
					PLAbyssShipInfo.Instance.Exterior.transform.position.y < this.AboveGroundVolume.GetMin(1f).y)
				{
					flag = false;
				}
				if (this.AboveGroundVolume.Contains(PLAbyssShipInfo.Instance.Exterior.transform.position, 0.9f) || 
					PLAbyssShipInfo.Instance.Exterior.transform.position.y < this.AboveGroundVolume.GetMin(0.9f).y)
				{
					flag2 = false;
				}
				// The factor-1 case takes priority: a ship outside it is reset and gets no
				// warning. Only a ship that passes the 1 test but fails the 0.9 test is warned.
				if (flag)
				{
					// Only the master client sends the reset, addressed to all clients, so it is
					// not issued once per player.
					if (PhotonNetwork.isMasterClient)
					{
						PLAbyssShipInfo.Instance.photonView.RPC("ResetPositionWithFade", PhotonTargets.All, new object[0]);
					}
				}
				else if (flag2 && Time.time - this.LastBoundsNotificationTime > 2f && PLServer.Instance != null)
				{
					this.LastBoundsNotificationTime = Time.time;
					PLServer.Instance.AddNotification("Outside of research area, return to source of signal", -1, PLServer.Instance.GetEstimatedServerMs() + 1800, false);
				}
			}
			// Every ship in the encounter is flagged each frame, and the player's game loses
			// interior light whenever a player ship is among them.
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null)
				{
					plshipInfoBase.FlagForCloseRangeCombat();
					if (plshipInfoBase.GetIsPlayerShip() && PLNetworkManager.Instance.CurrentGame != null)
					{
						PLNetworkManager.Instance.CurrentGame.FlagForNoInteriorLight();
					}
				}
			}
		}
	}

	public override void GetMainCameraLayerClipRanges(out float outNearPlane, out float outFarPlane)
	{
		base.GetMainCameraLayerClipRanges(out outNearPlane, out outFarPlane);
		if (!PLCameraSystem.Instance.IsVideoPlayer_Playing())
		{
			// Halves the far plane, for example from 10000 to 5000; the base value is kept while a
			// video plays.
			outFarPlane *= 0.5f;
		}
	}

	public override void GetLocalPawnLayerClipRanges(out float outNearPlane, out float outFarPlane)
	{
		base.GetLocalPawnLayerClipRanges(out outNearPlane, out outFarPlane);
		if (!PLCameraSystem.Instance.CurrentCameraMode.ShouldShowInterior() && !PLCameraSystem.Instance.IsVideoPlayer_Playing())
		{
			// Outside interior camera modes the near plane is tripled and the far plane cut to
			// 15%, for example 0.1–1000 becomes 0.3–150.
			outNearPlane *= 3f;
			outFarPlane *= 0.15f;
		}
	}

	public override Vector3 GetPlayerStartLoc()
	{
		return new Vector3(-872f, 1521f, 3577.4f);
	}
	protected override Vector3 GetEmptyLocationForEnemy(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, int shipSeed)
	{
		return new Vector3(-2188f, -52f, 757f);
	}
	protected override void CreateAsteroids(int inHubID)
	{
	}

	/// <summary>
	/// Set in InitGame; while it is null, Update skips all bounds checks.
	/// </summary>
	private PLAABB AboveGroundVolume;

	/// <summary>
	/// Time.time of the last out-of-bounds warning; it starts at 0.
	/// </summary>
	private float LastBoundsNotificationTime;
}
