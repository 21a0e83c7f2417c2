/*
 * Ties a running game scene to the networked session and shared UI. Awake registers the instance
 * as the network manager's current game. Start leaves the pre-game state, switches the camera to
 * local-pawn mode and caches the exterior light's intensity. Each frame, Update eases
 * InteriorLightAlpha toward 0 or 1 depending on how recently FlagForNoInteriorLight was called,
 * and OnGUI keeps the class selection menu open until the local player has a class and has
 * started. Virtual hooks such as IsOnShip and GetSpawnTransformForClass return neutral defaults
 * for subclasses to override.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLGame : PLMonoBehaviour
{
	protected float DirectionalLight_Exterior_OriginalIntensity = 1f;

	public PLPlayerController MyPlayerController;

	public GameObject PawnPrefab;

	public GameObject RiftPawnPrefab;

	public GUIStyle guiStyleSystemText;

	public Texture2D crosshairDefault;

	public Texture2D WhitePixel;

	public Material ColoredMaterial;

	public GameObject SpiderPrefab;

	public bool IsCommandHUDActive;

	public PLPawn LookingAtPawn;

	public Light DirectionalLight_Exterior;

	public Quaternion DirectionalLight_ExteriorRotation;

	public Color DirectionalLight_ExteriorColor;

	public Color Alt_FogColor;

	public Color Alt_FogColor2;

	public float Alt_FogAmt;

	public float Alt_FogMaxAmt;

	public float Alt_FogMultiplier = 250f;

	public bool Alt_DirFogEnabled;

	public float Alt_DirFog1Scale = 1f;

	public float Alt_DirFog1Pow = 1f;

	public float Alt_DirFog2Scale = 1f;

	public float Alt_FogColor2DepthMin = 1f;

	public float Alt_FogColorAmbientBrightness = 1f;

	public bool Alt_DirFog_OverrideDirection;

	public Vector3 Alt_DirFog_Direction = Vector3.forward;

	public PLBoardableSpaceObject[] ManualBoardableSpaceObjects;

	private List<Light> dirLights = new List<Light>();

	private float m_Lifetime;

	private bool HasDoneSetup;

	public ProFlare SpaceStarFlare;

	public ProFlare SurfaceDayFlare;

	public ProFlare SurfaceNightFlare;

	public bool ShouldTintStarFlare = true;

	/// <summary>
	/// Starts far in the past so the first frames count as unflagged and the interior light fades
	/// in.
	/// </summary>
	private int LastFrameFlaggedForNoInteriorLight = -10000;

	protected float InteriorLightAlpha = 1f;

	protected override void Awake()
	{
		base.Awake();
		PLNetworkManager.Instance.CurrentGame = this;
	}

	protected override void Start()
	{
		base.Start();
		PLEncounterManager.Instance.IsInPreGame = false;
		// Pilot, turret, sensor dish and local-pawn camera modes are left alone; any other mode is
		// replaced.
		if ((bool)PLCameraSystem.Instance && PLCameraSystem.Instance.GetModeString() != "Pilot" && PLCameraSystem.Instance.GetModeString() != "Turret" && PLCameraSystem.Instance.GetModeString() != "SensorDish" && PLCameraSystem.Instance.GetModeString() != "LocalPawn")
		{
			PLCameraSystem.Instance.ChangeCameraMode(new PLCameraMode_LocalPawn());
		}
		if ((bool)DirectionalLight_Exterior)
		{
			// The default of 1 stays in place when no exterior light is assigned.
			DirectionalLight_Exterior_OriginalIntensity = DirectionalLight_Exterior.intensity;
		}
	}

	public void FlagForNoInteriorLight()
	{
		// One call suppresses interior light for 25 frames, so callers must call it repeatedly to
		// keep the light faded out.
		LastFrameFlaggedForNoInteriorLight = Time.frameCount;
	}

	public virtual bool IsOnShip()
	{
		return false;
	}

	protected virtual void SpawnBots()
	{
	}

	/// <summary>
	/// Spawns the networked pawn just above the ground below pos, links pawn and player to each
	/// other, puts the player on team 1 and attaches a bot controller that drives it.
	/// </summary>
	public void SpawnSimpleCombatBotAtTransformForPlayer(Vector3 pos, PLPlayer newPlayer, string pawnPrefabString)
	{
		newPlayer.OnPlanet = !IsOnShip();
		Debug.Log("spawning bot pawn - PID: " + newPlayer.GetPlayerID());
		Ray ray = new Ray();
		ray.origin = pos + Vector3.up;
		ray.direction = new Vector3(0f, -1f, 0f);
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 position = pos;
		// The ray starts 1 unit above pos and reaches 7 units, so it finds ground down to 6 below
		// pos. For example, pos.y = 10 with ground at y = 9 spawns at y = 11.5; with no hit, pos
		// is used unchanged.
		if (Physics.Raycast(ray, out hitInfo, 7f))
		{
			position = hitInfo.point + Vector3.up * 2.5f;
		}
		GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/" + pawnPrefabString, position, Quaternion.identity, 0);
		PLPawn pLPawn = (PLPawn)(object)gameObject.GetComponent(typeof(PLPawn));
		pLPawn.SetPlayerID(newPlayer.GetPlayerID());
		pLPawn.MyInterior = newPlayer.CurrentInterior;
		newPlayer.SetPawn(pLPawn);
		newPlayer.SpawnedPrefabName = pawnPrefabString;
		newPlayer.TeamID = 1;
		pLPawn.MyController = gameObject.AddComponent<PLBotController>();
		pLPawn.MyController.MyPawn = pLPawn;
		((PLBotController)(object)pLPawn.MyController).MyBot = newPlayer.MyBot;
	}

	public virtual Transform GetSpawnTransformForClass(int classID, PLShipInfo shipInfo)
	{
		return null;
	}

	public virtual void Update()
	{
		m_Lifetime += Time.deltaTime;
		// Once set, HasDoneSetup is never cleared here.
		if (m_Lifetime > 1f && !HasDoneSetup && (bool)PLNetworkManager.Instance.LocalPlayer && PLEncounterManager.Instance.GetCPEI() != null)
		{
			HasDoneSetup = true;
		}
		if (Time.frameCount > LastFrameFlaggedForNoInteriorLight + 25)
		{
			// A factor of deltaTime × 0.2 is about 0.0033 per frame at 60 fps, so alpha moves
			// toward its target slowly and exponentially.
			InteriorLightAlpha = Mathf.Lerp(InteriorLightAlpha, 1f, Time.deltaTime * 0.2f);
		}
		else
		{
			InteriorLightAlpha = Mathf.Lerp(InteriorLightAlpha, 0f, Time.deltaTime * 0.2f);
		}
	}

	public virtual void InitAtHubID(int inHubID)
	{
	}

	/// <summary>
	/// True while no video plays and a local player exists whose class is still -1 or who hasn't
	/// started.
	/// </summary>
	public bool ShouldShowClassSelectionScreen()
	{
		if (!PLCameraSystem.Instance.IsVideoPlayer_Playing() && (bool)PLNetworkManager.Instance.LocalPlayer)
		{
			if (PLNetworkManager.Instance.LocalPlayer.GetClassID() != -1)
			{
				return !PLNetworkManager.Instance.LocalPlayer.GetHasStarted();
			}
			return true;
		}
		return false;
	}

	public virtual void OnGUI()
	{
		// Enter runs only when the menu first becomes visible, but Activate runs on every GUI
		// pass.
		if (ShouldShowClassSelectionScreen() && !PLUIPawnAppearanceMenu.Instance.Visuals.activeSelf)
		{
			if (!PLUIClassSelectionMenu.Instance.Visuals.activeSelf)
			{
				PLUIClassSelectionMenu.Instance.Enter();
			}
			PLUIClassSelectionMenu.Instance.Activate();
		}
	}
}
