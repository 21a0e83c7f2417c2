/*
 * Base for planet-surface encounters. While the viewed pawn's player is on the planet, it
 * overrides camera culling, clip planes, skybox and fog with the current game's Alt_ values, or
 * with the player's current interior. Otherwise it defers to the space-encounter base. Setup,
 * CreateAsteroids and CreatePlanet are left empty. Update posts "play_"/"stop_" ambience events
 * only when ShouldPlayPlanetAmbience changes. On the master client it also makes one attempt to
 * network-spawn a perimeter worm after 5 seconds in the encounter, and PlayerLeave destroys that
 * worm. The subclasses shown set LevelID and m_PlanetAmbienceSFXEvent in their constructors.
 */
using UnityEngine;

public class PLPersistantPlanetEncounterInstance : PLPersistantEncounterInstance
{
	/// <summary>
	/// Last ambience state posted to PLMusic. Update compares against it so play and stop are each
	/// posted only on a change.
	/// </summary>
	private bool m_IsPlayingPlanetAmbience;

	/// <summary>
	/// Set by subclass constructors. An empty string turns ambience off, since Update requires a
	/// non-empty name.
	/// </summary>
	protected string m_PlanetAmbienceSFXEvent;

	/// <summary>
	/// Worm created by the master client in Update and destroyed in PlayerLeave.
	/// </summary>
	private PLPerimieterWorm m_Worm;

	/// <summary>
	/// Once set, no further worm attempts happen for this instance, even if no spawner was found.
	/// It is never reset here.
	/// </summary>
	private bool attemptedWormSpawn;

	public PLPersistantPlanetEncounterInstance(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		m_PlanetAmbienceSFXEvent = "";
	}

	public override bool ShouldOverrideMainCameraCullingLayer()
	{
		// Overrides only while the viewed player is on the planet. In ACADEMY sectors the result
		// is replaced by whether the camera mode is "LocalPawn", whether or not the player is on
		// the planet.
		bool result = PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet;
		if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ACADEMY)
		{
			result = PLCameraSystem.Instance.GetModeString() == "LocalPawn";
		}
		return result;
	}

	public override bool ShouldOverrideLocalPawnCameraCullingLayer()
	{
		return PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet;
	}

	public override int LocalPawnCameraCullingLayerOverride()
	{
		// As a culling mask, this has only bit 24 set (1 << 24).
		return 16777216;
	}

	public override int MainCameraCullingLayerOverride()
	{
		// As a culling mask, this has bits 8, 10, 14 and 31 set.
		return -2147465984;
	}

	/// <summary>
	/// Left empty, along with CreateAsteroids and CreatePlanet below, so the base versions do not
	/// run for planet encounters unless a subclass overrides them again.
	/// </summary>
	public override void Setup(int inHubID)
	{
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}

	public override void GetMainCameraLayerClipRanges(out float outNearPlane, out float outFarPlane)
	{
		// On the planet, the near plane is 0.2 with XR enabled and 0.1 otherwise, and the far
		// plane is 35000.
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
		{
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				outNearPlane = 0.2f;
			}
			else
			{
				outNearPlane = 0.1f;
			}
			outFarPlane = 35000f;
		}
		else
		{
			base.GetMainCameraLayerClipRanges(out outNearPlane, out outFarPlane);
		}
	}

	protected virtual bool ShouldPlayPlanetAmbience()
	{
		// Needs a viewed player on the planet, a player in the encounter, and LocalPlayer (not the
		// viewed player) outside any interior.
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && (bool)PlayerInEncounter && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
		{
			return PLNetworkManager.Instance.LocalPlayer.CurrentInterior == null;
		}
		return false;
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		PLGamePlanet pLGamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
		if (pLGamePlanet != null)
		{
			// True only when the current game is a PLGamePlanet that has an ExteriorPlanet.
			hasPlanetVisuals = pLGamePlanet.ExteriorPlanet != null;
		}
		else
		{
			hasPlanetVisuals = false;
		}
		if ((bool)PLNetworkManager.Instance.IsInternalBuild)
		{
			Debug.Log("hasPlanetVisuals: " + hasPlanetVisuals);
		}
	}

	public override void PlayerEnter(int inID)
	{
		base.PlayerEnter(inID);
	}

	public override Material GetSkyboxMaterial()
	{
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
		{
			PLGamePlanet pLGamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
			// The planet skybox is used only after GameInitWithHubID is set, choosing night or day
			// by IsNighttime. Otherwise the base skybox is used.
			if (pLGamePlanet != null && GameInitWithHubID)
			{
				if (pLGamePlanet.IsNighttime)
				{
					return pLGamePlanet.PlanetSkyboxMaterial_Night;
				}
				return pLGamePlanet.PlanetSkyboxMaterial_Day;
			}
		}
		return base.GetSkyboxMaterial();
	}

	protected override void SetupExteriorLightRotation(PLRand rand)
	{
		PLGamePlanet pLGamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
		if (pLGamePlanet != null && pLGamePlanet.DirectionalLight_Exterior != null)
		{
			// The light colour is the fog colour moved 20% toward white.
			pLGamePlanet.DirectionalLight_ExteriorColor = Color.Lerp(m_FogColor, Color.white, 0.2f);
			// Each angle takes two draws, one for its size and one for its sign. At night the
			// pitch size is 40 to 60 and the yaw size 95 to 115 (by day both are 45 to 75), if
			// NextFloat returns 0 to 1. For example, draws 0.5, 0.2, 0.25 and 0.9 give pitch -50
			// and yaw 100.
			if (pLGamePlanet.IsNighttime)
			{
				pLGamePlanet.DirectionalLight_ExteriorRotation = Quaternion.Euler((40f + rand.NextFloat() * 20f) * Mathf.Sign(rand.NextFloat() - 0.5f), (95f + rand.NextFloat() * 20f) * Mathf.Sign(rand.NextFloat() - 0.5f), 0f);
			}
			else
			{
				pLGamePlanet.DirectionalLight_ExteriorRotation = Quaternion.Euler((45f + rand.NextFloat() * 30f) * Mathf.Sign(rand.NextFloat() - 0.5f), (45f + rand.NextFloat() * 30f) * Mathf.Sign(rand.NextFloat() - 0.5f), 0f);
			}
		}
	}

	public override float GetFogMultiplier(bool isLateFog)
	{
		// Late-fog requests always go to the base. Otherwise the player's interior values come
		// first, then the game's Alt_ values when on the planet. GetFogColor, GetFogAmt and
		// GetFogMaxAmt follow the same order.
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior != null)
			{
				return PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior.FogMultiplier;
			}
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
			{
				return PLNetworkManager.Instance.CurrentGame.Alt_FogMultiplier;
			}
		}
		return base.GetFogMultiplier(isLateFog);
	}

	public override Color GetFogColor2(bool isLateFog)
	{
		// Unlike the interior-aware fog getters, this getter and the directional ones below ignore
		// CurrentInterior and use Alt_ values whenever the player is on the planet.
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
		{
			return PLNetworkManager.Instance.CurrentGame.Alt_FogColor2;
		}
		return base.GetFogColor2(isLateFog);
	}

	public override bool GetIsDirFogEnabled(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
		{
			return PLNetworkManager.Instance.CurrentGame.Alt_DirFogEnabled;
		}
		return base.GetIsDirFogEnabled(isLateFog);
	}

	public override float GetDirFog1Scale(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
		{
			return PLNetworkManager.Instance.CurrentGame.Alt_DirFog1Scale;
		}
		return base.GetDirFog1Scale(isLateFog);
	}

	public override float GetDirFog1Pow(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
		{
			return PLNetworkManager.Instance.CurrentGame.Alt_DirFog1Pow;
		}
		return base.GetDirFog1Pow(isLateFog);
	}

	public override float GetDirFog2Scale(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
		{
			return PLNetworkManager.Instance.CurrentGame.Alt_DirFog2Scale;
		}
		return base.GetDirFog2Scale(isLateFog);
	}

	public override Vector3 GetFogColorDir(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
		{
			// Direction priority: the override direction, then the enabled day flare, then the
			// enabled night flare, then Alt_DirFog_Direction. Flare directions point from the
			// viewed pawn toward the flare.
			if (PLNetworkManager.Instance.CurrentGame.Alt_DirFog_OverrideDirection && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
			{
				return PLNetworkManager.Instance.CurrentGame.Alt_DirFog_Direction.normalized;
			}
			if (PLNetworkManager.Instance.CurrentGame.SurfaceDayFlare != null && PLNetworkManager.Instance.CurrentGame.SurfaceDayFlare.enabled)
			{
				return (PLNetworkManager.Instance.CurrentGame.SurfaceDayFlare.transform.position - PLNetworkManager.Instance.ViewedPawn.transform.position).normalized;
			}
			if (PLNetworkManager.Instance.CurrentGame.SurfaceNightFlare != null && PLNetworkManager.Instance.CurrentGame.SurfaceNightFlare.enabled)
			{
				return (PLNetworkManager.Instance.CurrentGame.SurfaceNightFlare.transform.position - PLNetworkManager.Instance.ViewedPawn.transform.position).normalized;
			}
			return PLNetworkManager.Instance.CurrentGame.Alt_DirFog_Direction.normalized;
		}
		return base.GetFogColorDir(isLateFog);
	}

	public override float GetFogColor2DepthMin(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
		{
			return PLNetworkManager.Instance.CurrentGame.Alt_FogColor2DepthMin;
		}
		return base.GetFogColor2DepthMin(isLateFog);
	}

	public override float GetFogColorAmbientBrightness(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
		{
			return PLNetworkManager.Instance.CurrentGame.Alt_FogColorAmbientBrightness;
		}
		return base.GetFogColorAmbientBrightness(isLateFog);
	}

	public override Color GetFogColor(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior != null)
			{
				return PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior.FogColor;
			}
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
			{
				return PLNetworkManager.Instance.CurrentGame.Alt_FogColor;
			}
		}
		return base.GetFogColor(isLateFog);
	}

	public override float GetFogAmt(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior != null)
			{
				return PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior.FogAmt;
			}
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
			{
				return PLNetworkManager.Instance.CurrentGame.Alt_FogAmt;
			}
		}
		return base.GetFogAmt(isLateFog);
	}

	public override float GetFogMaxAmt(bool isLateFog)
	{
		if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior != null)
			{
				return PLNetworkManager.Instance.ViewedPawn.GetPlayer().CurrentInterior.FogMaxAmt;
			}
			if (PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet && PLNetworkManager.Instance.CurrentGame != null)
			{
				return PLNetworkManager.Instance.CurrentGame.Alt_FogMaxAmt;
			}
		}
		return base.GetFogMaxAmt(isLateFog);
	}

	public override void Update()
	{
		base.Update();
		if (PLNetworkManager.Instance != null)
		{
			// For the desert subclass the posted events become "play_planet_desert_ambience" and
			// "stop_planet_desert_ambience".
			bool flag = ShouldPlayPlanetAmbience() && m_PlanetAmbienceSFXEvent != "";
			if (flag != m_IsPlayingPlanetAmbience)
			{
				if (flag)
				{
					PLMusic.PostEvent("play_" + m_PlanetAmbienceSFXEvent, PLNetworkManager.Instance.gameObject);
				}
				else
				{
					PLMusic.PostEvent("stop_" + m_PlanetAmbienceSFXEvent, PLNetworkManager.Instance.gameObject);
				}
				m_IsPlayingPlanetAmbience = flag;
			}
		}
		if ((bool)PlayerInEncounter && PhotonNetwork.isMasterClient && PLNetworkManager.Instance.CurrentGame != null)
		{
			PLGamePlanet pLGamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
			// The worm is tried only on the master client, after init, more than 5 s into the
			// encounter, with a planet root, and with no earlier attempt.
			if (GameInitWithHubID && TimePlayerInEncounter > 5f && m_Worm == null && pLGamePlanet != null && pLGamePlanet.PlanetRoot != null && !attemptedWormSpawn)
			{
				attemptedWormSpawn = true;
				PLWormSpawner componentInChildren = pLGamePlanet.PlanetRoot.GetComponentInChildren<PLWormSpawner>();
				if (componentInChildren != null)
				{
					// PhotonNetwork.Instantiate creates the worm on all clients. Only the master's
					// copy gets MySpawner assigned here.
					GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/SpecialObjects/PerimeterWorm", Vector3.zero, Quaternion.identity, 0);
					m_Worm = gameObject.GetComponent<PLPerimieterWorm>();
					m_Worm.MySpawner = componentInChildren;
				}
			}
		}
	}

	public override void PlayerLeave()
	{
		base.PlayerLeave();
		// Only the master client destroys the networked worm. attemptedWormSpawn stays set, so
		// returning to this instance does not spawn another.
		if (PhotonNetwork.isMasterClient && m_Worm != null)
		{
			PhotonNetwork.Destroy(m_Worm.gameObject);
		}
	}
}
