/*
 * Sets up a player ship's interior when the ship object wakes and holds the state behind its
 * interior screens, warp effects, cargo display and Liars Dice seating. Awake gives each interior
 * a location ID (on the master client only), collects doors, lights, room areas, ammo refills and
 * seat markers from the ship hierarchy, and fills the visible and hidden cargo display lists. It
 * then starts SetupInteriorPosition, which waits until the ID is known and stacks the interior
 * copies 400 units apart along negative Y. SetupCOD later fills a cargo slot with a spawned visual
 * and moves players standing on that slot to the first teleporter. Boot and warp-prime times are
 * scaled by the ship's StartupSpeed stat whenever they are read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using RestSharp;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
#pragma warning disable CS0618 // Suppress warnings about deprecated Unity APIs

public partial class PLShipInfo : PLShipInfoBase
{
	private bool hasPlayedFlash = false;
	private int timesPlayedFlash = 0;
	private bool isPlayingLockingOn_SensorDishSFX = false;
	private bool hasPlayedReady = false;

	public UnityEngine.Object[] Spawners;
	public GameObject InteriorStatic;
	public GameObject InteriorDynamic;
	public Transform BridgeCameraTransform;
	public PLAtrium MyAtrium;

	private bool m_BlockingCombatTargetOnboard = false;
	public PLWarpFuelBoostLever WarpFuelBoostLever;

	[HideInInspector]
	public PLHullHealSwitch HullHealSwitch;

	[HideInInspector]
	private bool isPlayingCloakingFailingSFX = false;

	[HideInInspector]
	private bool isPlayingCloakingPowerSFX = false;

	public PLStartupSwitchBoard StartupSwitchBoard;
	public SaveGameData CreatedFromSaveData;

	private float[] AllInteriorShipLightIntensities;

	private Color[] AllInteriorShipLightColors;

	public float[] AllInteriorShipLightModIntensities;

	public PLPathNode CaptainNode;

	public PLPathNode PilotNode;

	public GameObject[] Alarms;

	public PLSensorDish MySensorDish;

	private AudioSource[] MyAudioSources;

	public MeshRenderer ExteriorMeshRenderer;

	public List<MeshRenderer> ExteriorRenderers;

	public List<MeshRenderer> InteriorRenderers;

	private bool m_EndGameSequenceSFXActive = false;

	private bool m_EndGamePowerdownSFXPlayed = false;

	private bool m_EndGameSFXFinished = false;

	private bool m_EndGameSequenceActive = false;

	private float m_EndGameSequenceAlpha = 0f;

	/// <summary>
	/// End-game sequence times that bound when the shutdown lights run.
	/// </summary>
	private float EndGameSequence_StartShutdownLightsTime = 7.2f;

	private float EndGameSequence_EndShutdownLightsTime = 14.75f;

	/// <summary>
	/// Starts at -999 so the first extraction attempt sees a large gap since the last one;
	/// LastLocalCompUpgradeAttemptTime below does the same for upgrades.
	/// </summary>
	private float LastLocalExtractionAttemptTime = -999f;

	private float LastLocalCompUpgradeAttemptTime = -999f;

	[HideInInspector]
	public Quaternion SensorDishRotation;

	[HideInInspector]
	public Quaternion TractorBeamRotation;
	public PLReactorInstance ReactorInstance;
	public PLReactorCoreEjectStation CoreEjectStation;

	public PLPathNetwork ShipPathNetwork;

	private float colorLerpForAlertLevels_smoothAlpha = 0f;
	public Transform NukeProjPoint;

	/// <summary>
	/// Starts below -1, the smallest dot product of two unit vectors, so any real warp target
	/// compared against it scores higher.
	/// </summary>
	private float closestWarpTargetDot = -9.9f;

	public Transform DialogueWorldRoot_Text;

	public Transform DialogueWorldRoot_Choices;

	private Transform LiarsDiceRoot;

	private GameObject Toggle_Hide_ForLiars_Dice;

	private PLLiarsDiceGame LiarsDice;

	[HideInInspector]
	public float LastHullHealAttemptFailedTime;

	[HideInInspector]
	public float LastHullHealAttemptSuccessTime;

	public Transform SalvageOpUIWorldRoot;

	public Transform SalvageOpSHIPUIWorldRoot_Override;

	public Transform EngUpgradeUIWorldRoot;

	private GameObject EngUpgradeUIRoot;

	public PLRoomArea EngUpgradeUI_RoomArea;

	public GameObject EngUpgradeVisualGameObject;

	public Transform WeapUpgradeUIWorldRoot;

	private GameObject WeapUpgradeUIRoot;

	public PLRoomArea WeapUpgradeUI_RoomArea;

	public GameObject WeapUpgradeVisualGameObject;

	private uint m_WeapUpgrade_PawnItemInLockerHash;

	private int m_WeapUpgrade_EquipID;

	private uint WeapUpgrade_PawnItemInLockerHash_Internal;

	public Transform[] CloakingScreenUIWorldRoots;

	public Transform ResearchWorldRoot;

	public PLRoomArea ResearchWorldRoot_RoomArea;

	public Transform ResearchLockerWorldRoot;

	public PLRoomArea ResearchLockerWorldRoot_RoomArea;

	public BoxCollider ResearchLockerCollider;

	public Animation ResearchLockerAnimator;

	private MeshRenderer ResearchLockerFrame;

	public Image[] DialogueGlitchImages;

	private int DialogueTextChangedTime;

	private GameObject DialogueChoiceBGObj;

	private Image DialogueChoiceBG;

	private Image DialogueChoiceBG_Timer;

	private Image DialogueTextBG;

	private Text DialogueText;

	private Text DialogueTextRight;

	private Text DialogueTitle;

	private Text DialogueChoice_PageLabel;

	private Button DialogueChoice_Left;

	private Button DialogueChoice_Right;

	private int DialogueChoicePage = 0;

	private string lastDisplayedDialogueLeftHash = "";

	private string lastDisplayedDialogueRightHash = "";

	/// <summary>
	/// -1 never equals a real cache length, so the first comparison against it always counts as a
	/// change; the right-hand field below works the same way.
	/// </summary>
	private int lastDisplayedDialogueLeftCacheLength = -1;

	private int lastDisplayedDialogueRightCacheLength = -1;

	private float TimeWithoutDialogueChoices = 0f;

	public PLNukeActivator NukeActivator;

	public Transform CaptainsChairPivot;

	public float TimeLinedUpToSingleWarpTarget = 0f;

	public Transform ShipLogStation;

	private PLLocker[] Lockers;

	public PLSystemInstance[] RepairableSystemInstances;

	[HideInInspector]
	public PLRoomArea[] AllRoomAreas;

	public ParticleSystem StarsSpeed;

	/// <summary>
	/// -1 means no hub target is set.
	/// </summary>
	private int targetHubID = -1;

	public Transform InteriorTransformCached;

	public bool Abandoned = false;

	private float LastWarpTargetCheckTime;

	private float LastDiscoveredSectorTime;

	public PLScreenHubBase MyScreenBase;

	public GameObject[] CargoBases;

	public GameObject[] HiddenCargoBases;

	[HideInInspector]
	public float TimeWithoutHailTarget;

	private bool m_IsGodModeActive;

	private GameObject m_WarpObject;

	private GameObject m_WarpBlocker;

	public float WarpObjectAlpha;

	private ParticleSystem[] WarpPSs;

	private Renderer[] WarpObjectChildRenderers;

	private Renderer WarpObjectRenderer;

	private Renderer WarpBlockerObjectRenderer;

	private float[] WarpPSEmissionRateDefault;

	private ParticleSystem.MinMaxGradient[] WarpPSColorDefault;

	private Color WarpObjectCurColor = Color.black;

	private bool SpawnedStartingBots = false;

	private float TimePassed = 0f;

	/// <summary>
	/// Static, so one render texture is shared by every ship instance;
	/// LateResetShipNameRenderTexture releases it for all of them.
	/// </summary>
	private static RenderTexture ShipRenderTexture;

	private float LastBlindJumpMetalCreakTime = -999f;

	private int m_LastStartWarpPrime;

	private int m_LastStartBootTime;

	private bool m_IsShipOSBootingUp;

	private bool m_IsPrimingWarpDrive;

	private int m_StartupStepIndex;

	private int lastDisplayedCostInMats;

	private int lastCurrentUpgradeMats;

	public Renderer[] ShipNameRenderers;

	[HideInInspector]
	public PLExosuitVisualAsset[] ExosuitVisualAssets;

	private bool HasSetupSubHubID;

	public PLHailTarget CurrentHailTargetSelection;

	private int TargetHailTargetID = -1;

	[HideInInspector]
	public bool BlindJumpUnlocked = false;

	public Transform ScienceLabInstUIRoot;

	public Transform WeaponsInstUIRoot;

	public Transform EngInstUIRoot;

	public Transform LifeSupportInstUIRoot;

	public PLAmmoRefill[] MyAmmoRefills;

	public PLShipInfoBase SensorDishCurrentTarget;

	public PLSpaceScrap SensorDishCurrentSecondaryTarget_Scrap;

	public float CollectingScrapTimer;

	public float SensorDish_ControllerLocalChangeTime;

	private PLSpaceScrap cachedTractorBeamCurrentSecondaryTarget_Scrap;

	private float LastSensorDishChargeEmptyTime;

	protected const string ANY_ENDING_MUST_BE_COMPLETED_STRING = "Must complete Find the Lost Colony campaign";

	private Text ResearchDesc;

	private Image ResearchRightBG;

	private Button ResearchButton;

	private Text ResearchNoOptionsText;

	private Button ProcessLockerButton;

	private Text ProcessButtonText;

	private GameObject ResearchInProgressRoot;

	private Text ResearchInProgressText;

	private Text ResearchInProgressTextBelow;

	private Image[] ResearchMaterialTypeBGs;

	private Text[] ResearchMaterialTypeCounters;

	private Text ResearchChoice_PageLabel;

	private Button ResearchChoice_Left;

	private Button ResearchChoice_Right;

	private GameObject ResearchLockerWorldRootBGObj;

	private GameObject ResearchWorldRootBGObj;

	private Image[] SelectedTalent_ResearchMaterialTypeBGs;

	private Text[] SelectedTalent_ResearchMaterialTypeText;

	private Image TalentResearchProgressBG;

	private Image TalentResearchProgressBar;

	private Image TalentResearchProgressBarMotion;

	private RectTransform TalentResearchProgressBar_Rect;

	private RectTransform TalentResearchProgressBarMotion_Rect;

	private int ResearchChoicePage = 0;

	private Image ResearchWorldRootBG;

	[HideInInspector]
	public Canvas worldUiCanvas;

	private Button RevealCrewRepButton;

	private Image RevealCrewRep;

	private Text RevealCrewRepText;

	private Image SysHealthBar_Science;

	private Image SysHealthBar_Weapons;

	private Image SysHealthBar_Eng;

	private Image SysHealthBar_LifeSupport;

	private RectTransform SysHealthBar_Science_Rect;

	private RectTransform SysHealthBar_Weapons_Rect;

	private RectTransform SysHealthBar_Eng_Rect;

	private RectTransform SysHealthBar_LifeSupport_Rect;

	private Text Salvage_ShipCompName;

	private Text Salvage_ShipCompDesc;

	private Text Salvage_ShipCompStatLeft;

	private Text Salvage_ShipCompStatRight;

	private Text Salvage_ShipCompExtraLeft;

	private Text Salvage_ShipCompExtraRight;

	private Text Salvage_ShipName;

	private Button Salvage_CompRightBtn;

	private Button Salvage_CompLeftBtn;

	private RawImage Salvage_CompIconImage;

	private GameObject SalvageUIRoot;

	private GameObject SalvageShipUIRoot;

	private Text Salvage_PercentLabel;

	private Text Salvage_ExtractorName;

	private Image ExtractBtnImage;

	private PLExtractor lastDisplayedExtractor;

	private int SalvageComp_ID;

	private PLShipInfoBase cachedTargetSalvageShip;

	private float lastTargetSalvageShipSetTime;

	private float m_lastCachedUpgradableComponentsTime;

	private int UpgradeComp_ID;

	private PLShipComponent EngUpgrade_PreviewStatsComp;

	private PLShipComponent EngUpgrade_PreviewStatsCompBefore;

	private uint EngUpgrade_PreviewStatsComp_BaseCompHash;

	private Text EngUpgrade_ScreenTitle;

	private Text EngUpgrade_ShipCompName;

	private Text EngUpgrade_CostLabel;

	private Image EngUpgrade_CostLabelImage;

	private Text EngUpgrade_CurrentUpgradeMatsLabel;

	private Text EngUpgrade_ShipCompStatType;

	private Text EngUpgrade_ShipCompStatBefore;

	private Text EngUpgrade_ShipCompStatAfter;

	private RawImage EngUpgrade_CompIconImage;

	private Image EngUpgradeBtnImage;

	private Button EngUpgradeBtn;

	private Button EngUpgrade_CompRightBtn;
	
	private Button EngUpgrade_CompLeftBtn;

	private PLPawnItem m_WeapUpgrade_PreviewItem;

	private PLPawnItem m_WeapUpgrade_BaseItem;

	private Text WeapUpgrade_ScreenTitle;

	private Text WeapUpgrade_ItemName;

	private Text WeapUpgrade_CostLabel;

	private Image WeapUpgrade_CostLabelImage;

	private Text WeapUpgrade_CurrentUpgradeMatsLabel;

	private Text WeapUpgrade_ShipCompStatType;

	private Text WeapUpgrade_ShipCompStatBefore;

	private Text WeapUpgrade_ShipCompStatAfter;

	private Text WeapUpgrade_Message;

	private bool cachedWeapUpgradeMessage_displayCompInfo;

	private bool cachedWeapUpgradeMessage_HasNoUpgradeMats;

	private Image WeapUpgradeBtnImage;

	private Button WeapUpgradeBtn;

	private GameObject m_WeapUpgrade_VisualPreviewObject;

	private PLShipComponent lastDisplayedComp_SalvageUI;

	private PLShipInfoBase lastDisplayedSelectedShip_SalvageUI;

	private float LastTime_WeapItemUpgrade_Performed;

	private float LastTime_EngCompUpgrade_Performed;

	private float m_lastCachedSalvageableComponentsTime;

	private DisplayResearchTalentChoice selectedDRTC;

	private bool ResearchLockerAnimator_IsOpen = false;

	private bool ResearchLockerAnimator_ShouldBeOpen = false;

	private float LastResearchTextUpdateTime;

	private bool IsPlayingResearchProgressSFX;

	private float LastOnHailChoiceSelectedTime;

	private float LastAttemptSendSysIntPowerChangesTime;

	private bool warpMode;

	private float lastDisableAITractorBeamTime;

	private float lastSendNetUpdateTime;

	public float SensorLockProgress;

	public bool SensorLockInProgress;

	public PLShipInfoBase SensorLockInProgressTarget;

	private float LastSensorLockDisableTime;

	private GameObject SensorDishEffectExterior;

	private Image CloakingScreenBG;

	private Image CloakingScreenStatusFillCircle;

	private Image[] CloakingScreenStatusFillCircle_BGCircles;

	private Text CloakingScreenStatusLabel;

	private float LastShipSparksConsiderTime;

	private bool reflection_AppliedToShipWorldUI;

	private PLHailTarget LastDisplayedHailTarget;

	private bool CrewDeath_Processed;

	[HideInInspector]
	public float LastClaimRemovedTime = -99f;

	public PLLiarsDiceGame GetLiarsDice()
	{
		return LiarsDice;
	}

	public void SetLiarsDice(PLLiarsDiceGame liarsDice)
	{
		LiarsDice = liarsDice;
	}

	/// <summary>
	/// For a Liars Dice game with no ship, or whose ship has no dynamic interior, human players all
	/// map to seat 0 and bots keep their class ID. Otherwise the player's class ID picks the seat
	/// directly.
	/// </summary>
	public Transform GetSitRefForPlayer(PLPlayer player, PLLiarsDiceGame optionalLiarsDiceGame)
	{
		if (optionalLiarsDiceGame != null && (optionalLiarsDiceGame.MyShip == null || optionalLiarsDiceGame.MyShip.InteriorDynamic == null))
		{
			return GetSitRefForClassID((!player.IsBot) ? 0 : player.GetClassID(), optionalLiarsDiceGame);
		}
		return GetSitRefForClassID(player.GetClassID(), optionalLiarsDiceGame);
	}

	/// <summary>
	/// In a game with no ship interior the seat comes from the game's own seat transforms.
	/// Otherwise the class ID indexes LiarsDice_SitPositions, which Awake fills in hierarchy order.
	/// A negative ID or one past the end of that list returns null: class 5 with four seats found
	/// gives null.
	/// </summary>
	public Transform GetSitRefForClassID(int classID, PLLiarsDiceGame optionalLiarsDiceGame)
	{
		if (optionalLiarsDiceGame != null && (optionalLiarsDiceGame.MyShip == null || optionalLiarsDiceGame.MyShip.InteriorDynamic == null))
		{
			return optionalLiarsDiceGame.PlanetGame_SeatTransforms[classID];
		}
		if (classID >= 0 && LiarsDice_SitPositions.Count > classID)
		{
			return LiarsDice_SitPositions[classID];
		}
		return null;
	}

	public void ResetShipNameRenderTexture()
	{
		StartCoroutine(LateResetShipNameRenderTexture());
	}

	/// <summary>
	/// The release waits for two end-of-frame points, so rendering already queued for those frames
	/// still finds the texture valid. Clearing LastShipRenderedName alongside it means no name
	/// counts as rendered anymore.
	/// </summary>
	private IEnumerator LateResetShipNameRenderTexture()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		ShipRenderTexture.Release();
		ShipRenderTexture = null;
		LastShipRenderedName = "";
	}

	public int LastStartWarpPrime
	{
		get
		{
			return m_LastStartWarpPrime;
		}
		set
		{
			m_LastStartWarpPrime = value;
		}
	}

	public virtual Transform GetSecretPoster()
	{
		return null;
	}

	public List<PLFakeWall> GetFakeWalls()
	{
		return m_FakeWalls;
	}

	public List<PLHailTarget> GetAllHailTargets()
	{
		return m_AllHailingTargets;
	}

	public int LastStartBootTime
	{
		get
		{
			return m_LastStartBootTime;
		}
		set
		{
			m_LastStartBootTime = value;
		}
	}

	/// <summary>
	/// Returns the stored time divided by StartupSpeed and rounded: 10000 ms with StartupSpeed 2
	/// reads as 5000. The setter stores the unscaled value, so reading back what was written gives
	/// the same number only when StartupSpeed is 1.
	/// </summary>
	public int NormalBootTimeMs
	{
		get
		{
			return Mathf.RoundToInt((float)m_NormalBootTimeMs / MyStats.StartupSpeed);
		}
		set
		{
			m_NormalBootTimeMs = value;
		}
	}

	public bool IsShipOSBootingUp
	{
		get
		{
			return m_IsShipOSBootingUp;
		}
		set
		{
			m_IsShipOSBootingUp = value;
		}
	}

	/// <summary>
	/// Scaled the same way as NormalBootTimeMs: the stored value is divided by StartupSpeed on
	/// every read.
	/// </summary>
	public int NormalWarpPrimeTimeMs
	{
		get
		{
			return Mathf.RoundToInt((float)m_NormalWarpPrimeTimeMs / MyStats.StartupSpeed);
		}
		set
		{
			m_NormalWarpPrimeTimeMs = value;
		}
	}

	public bool IsPrimingWarpDrive
	{
		get
		{
			return m_IsPrimingWarpDrive;
		}
		set
		{
			m_IsPrimingWarpDrive = value;
		}
	}

	public int StartupStepIndex
	{
		get
		{
			return m_StartupStepIndex;
		}
		set
		{
			m_StartupStepIndex = value;
		}
	}

	public bool IsGodModeActive
	{
		get
		{
			return m_IsGodModeActive;
		}
		set
		{
			m_IsGodModeActive = value;
		}
	}

	/// <summary>
	/// -1 means not yet assigned; SetupInteriorPosition polls until this changes.
	/// </summary>
	public int InteriorLocID
	{
		get
		{
			return m_InteriorLocID;
		}
		set
		{
			m_InteriorLocID = value;
		}
	}

	public uint WeapUpgrade_PawnItemInLockerHash
	{
		get
		{
			return m_WeapUpgrade_PawnItemInLockerHash;
		}
		set
		{
			m_WeapUpgrade_PawnItemInLockerHash = value;
		}
	}

	public PLPawnItem WeapUpgrade_PreviewItem
	{
		get
		{
			return m_WeapUpgrade_PreviewItem;
		}
		set
		{
			m_WeapUpgrade_PreviewItem = value;
		}
	}

	public PLPawnItem WeapUpgrade_BaseItem
	{
		get
		{
			return m_WeapUpgrade_BaseItem;
		}
		set
		{
			m_WeapUpgrade_BaseItem = value;
		}
	}

	public int FBCrateSupply
	{
		get
		{
			return fBCrateSupply;
		}
		set
		{
			fBCrateSupply = value;
		}
	}

	public int FBCrateSupplyMax
	{
		get
		{
			return fBCrateSupplyMax;
		}
		set
		{
			fBCrateSupplyMax = value;
		}
	}

	public bool BlockingCombatTargetOnboard
	{
		get
		{
			return m_BlockingCombatTargetOnboard;
		}
		set
		{
			m_BlockingCombatTargetOnboard = value;
		}
	}

	public GameObject WarpObject
	{
		get
		{
			return m_WarpObject;
		}
		set
		{
			m_WarpObject = value;
		}
	}

	public GameObject WarpBlocker
	{
		get
		{
			return m_WarpBlocker;
		}
		set
		{
			m_WarpBlocker = value;
		}
	}

	public bool EndGameSequenceActive
	{
		get
		{
			return m_EndGameSequenceActive;
		}
		set
		{
			m_EndGameSequenceActive = value;
		}
	}

	public float EndGameSequenceAlpha
	{
		get
		{
			return m_EndGameSequenceAlpha;
		}
		set
		{
			m_EndGameSequenceAlpha = value;
		}
	}

	protected override void Awake()
	{
		// IsShipInfoBase is set to false after base.Awake runs, marking this instance as a ship
		// that has an interior.
		base.Awake();
		IsShipInfoBase = false;
		AutoTarget = true;
		WarpObjectCurColor = Color.black;
		// The scan runs before this ship adds itself to AllShipInfosWithInteriors, so only other
		// ships with a static interior are counted. With IDs 1 and 3 present, the master assigns
		// 4.
		int highestLocID = 0;
		foreach (PLShipInfo shipInfo in AllShipInfosWithInteriors)
		{
			if (shipInfo != null && shipInfo.InteriorStatic != null && shipInfo.InteriorLocID > highestLocID)
			{
				highestLocID = shipInfo.InteriorLocID;
			}
		}
		// Each of the five turret controller slots starts at -1.
		CurrentTurretControllerPlayerID[0] = -1;
		CurrentTurretControllerPlayerID[1] = -1;
		CurrentTurretControllerPlayerID[2] = -1;
		CurrentTurretControllerPlayerID[3] = -1;
		CurrentTurretControllerPlayerID[4] = -1;
		// Only the master client picks the ID. Other clients hold -1, and the positioning
		// coroutine waits until a real ID is assigned.
		if (PhotonNetwork.isMasterClient)
		{
			InteriorLocID = highestLocID + 1;
		}
		else
		{
			InteriorLocID = -1;
		}
		AllShipInfosWithInteriors.Add(this);
		if (ShipRoot != null)
		{
			// Includes inactive children, so components on disabled parts of the ship are also
			// linked to it.
			PLDisableLight[] disableLights = ShipRoot.GetComponentsInChildren<PLDisableLight>(true);
			PLDisableObject[] disableObjects = ShipRoot.GetComponentsInChildren<PLDisableObject>(true);
			PLDoor[] doors = ShipRoot.GetComponentsInChildren<PLDoor>(true);
			// Read from InteriorStatic rather than ShipRoot, so this line needs InteriorStatic to
			// be set whenever ShipRoot is.
			AllRoomAreas = InteriorStatic.GetComponentsInChildren<PLRoomArea>(true);
			ExosuitVisualAssets = ShipRoot.GetComponentsInChildren<PLExosuitVisualAsset>(true);
			WarpFuelBoostLever = ShipRoot.GetComponentInChildren<PLWarpFuelBoostLever>(true);
			Transform[] interiorTransforms = InteriorStatic.GetComponentsInChildren<Transform>(true);
			// Matches interior children by exact name. Each seat marker is appended in hierarchy
			// traversal order, not by the number in its name, and GetSitRefForClassID indexes that
			// list by class ID, so the hierarchy order decides which class gets which seat.
			foreach (Transform child in interiorTransforms)
			{
				switch (child.gameObject.name)
				{
				case "LiarsDiceRoot":
					LiarsDiceRoot = child.transform;
					break;
				case "Toglge_Hide_ForLiars_Dice":
				case "Toggle_Hide_ForLiars_Dice":
				case "Toggle_Hide_For_Liars_Dice":
					Toggle_Hide_ForLiars_Dice = child.gameObject;
					break;
				case "SitRef 1":
				case "SitRef 2":
				case "SitRef 3":
				case "SitRef 4":
				case "SitRef 5":
					LiarsDice_SitPositions.Add(child.transform);
					break;
				}
			}
			// The academy gathers ammo refills from the whole scene, and FindObjectsOfType returns
			// active objects only. Every other ship type takes refills under its own root,
			// inactive ones included.
			if (ShipTypeID == EShipType.E_ACADEMY)
			{
				MyAmmoRefills = UnityEngine.Object.FindObjectsOfType<PLAmmoRefill>();
			}
			else
			{
				MyAmmoRefills = ShipRoot.GetComponentsInChildren<PLAmmoRefill>(true);
			}
			foreach (PLAmmoRefill ammoRefill in MyAmmoRefills)
			{
				// A refill that already has a TLI keeps it; only unassigned refills are bound to
				// this ship's TLI.
				if (ammoRefill.MyTLI == null)
				{
					ammoRefill.MyTLI = MyTLI;
				}
			}
			foreach (PLDoor door in doors)
			{
				door.MyShipInfo = this;
			}
			foreach (PLDisableLight disableLight in disableLights)
			{
				disableLight.IsOnShip = true;
			}
			foreach (PLDisableObject disableObject in disableObjects)
			{
				disableObject.IsOnShip = true;
			}
			if (MyAtrium == null)
			{
				MyAtrium = ShipRoot.GetComponentInChildren<PLAtrium>(true);
			}
		}
		// Started before the cargo setup, so interior placement proceeds even when the method
		// returns early below.
		StartCoroutine(SetupInteriorPosition());
		// With no CargoBases, the hidden cargo list is not built either.
		if (CargoBases == null)
		{
			return;
		}
		// Visible and hidden displays are counted separately, each from 0, so the same index can
		// appear in both lists.
		int index = 0;
		foreach (GameObject cargoBase in CargoBases)
		{
			CargoObjectDisplay cargoObjectDisplay = new CargoObjectDisplay();
			cargoObjectDisplay.DisplayedItem = null;
			cargoObjectDisplay.DisplayObj = null;
			cargoObjectDisplay.RootObj = cargoBase;
			cargoObjectDisplay.Index = index;
			cargoObjectDisplay.Hidden = false;
			CargoObjectDisplays.Add(cargoObjectDisplay);
			index++;
		}
		index = 0;
		foreach (GameObject hiddenCargoBase in HiddenCargoBases)
		{
			CargoObjectDisplay hiddenCargoObjectDisplay = new CargoObjectDisplay();
			hiddenCargoObjectDisplay.DisplayedItem = null;
			hiddenCargoObjectDisplay.DisplayObj = null;
			hiddenCargoObjectDisplay.RootObj = hiddenCargoBase;
			hiddenCargoObjectDisplay.Index = index;
			hiddenCargoObjectDisplay.Hidden = true;
			HiddenCargoObjectDisplays.Add(hiddenCargoObjectDisplay);
			index++;
		}
	}

	private IEnumerator SetupInteriorPosition()
	{
		// Polls every 0.2 seconds, so a non-master client's interior stays in place until its ID
		// arrives.
		while (InteriorLocID == -1)
		{
			yield return new WaitForSeconds(0.2f);
		}
		float interiorSpacing = 400f;
		// Each location ID moves the interior 400 units down: ID 3 puts it at y = -1200.
		Vector3 interiorOffset = new Vector3(0f, (float)InteriorLocID * (0f - interiorSpacing), 0f);
		if (InteriorStatic != null)
		{
			// The PLShipConnection component lets scripts on the interior reach this ship through
			// MyShip.
			PLShipConnection staticConnection = InteriorStatic.AddComponent<PLShipConnection>();
			staticConnection.MyShip = this;
			InteriorStatic.gameObject.layer = 11;
			// The interior is detached from the ship before it is moved. localPosition then acts
			// as a world position, and DontDestroyOnLoad applies only to root objects.
			InteriorStatic.transform.parent = null;
			// Academy interiors keep their authored position and are not offset.
			if (ShipTypeID != EShipType.E_ACADEMY)
			{
				InteriorStatic.transform.localPosition = interiorOffset;
			}
			UnityEngine.Object.DontDestroyOnLoad(InteriorStatic);
		}
		// The dynamic interior gets the same connection, layer, detach and offset as the static
		// one, so both stay aligned.
		if (InteriorDynamic != null)
		{
			PLShipConnection dynamicConnection = InteriorDynamic.AddComponent<PLShipConnection>();
			dynamicConnection.MyShip = this;
			InteriorDynamic.gameObject.layer = 11;
			InteriorDynamic.transform.parent = null;
			if (ShipTypeID != EShipType.E_ACADEMY)
			{
				InteriorDynamic.transform.localPosition = interiorOffset;
			}
			UnityEngine.Object.DontDestroyOnLoad(InteriorDynamic);
		}
	}

	public List<CargoObjectDisplay> GetCODs()
	{
		return CargoObjectDisplays;
	}

	public List<CargoObjectDisplay> GetHiddenCODs()
	{
		return HiddenCargoObjectDisplays;
	}

	public virtual void OnLiarsDiceGameJoin(PLPlayer player, PLLiarsDiceGame game)
	{
	}

	public virtual void OnLiarsDiceGameWin(PLPlayer player, PLLiarsDiceGame game)
	{
	}

	public override bool IsAbandoned()
	{
		return Abandoned;
	}

	public override void SetAbandoned(bool inAbandoned)
	{
		Abandoned = inAbandoned;
	}

	/// <summary>
	/// Marked as a Photon RPC, so the captain can switch auto-targeting remotely.
	/// </summary>
	[PunRPC]
	public override void Captain_SetAutoMode(bool inAutoMode)
	{
		AutoTarget = inAutoMode;
	}

	/// <summary>
	/// Does nothing without a TLI or when the TLI has no teleporter instances.
	/// </summary>
	private void TeleportNearbyPlayers(Transform inTransform)
	{
		if (MyTLI == null || MyTLI.AllTTIs.Length == 0)
		{
			return;
		}
		foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
		{
			// Only pawns that have a player and are currently in this ship's TLI are considered.
			if (!(pawn != null) || !(pawn.GetPlayer() != null) || !(pawn.MyCurrentTLI == MyTLI))
			{
				continue;
			}
			// A squared distance under 2 means within about 1.41 units. Such pawns are moved to
			// the first teleporter, raised 0.2 units.
			if ((pawn.transform.position - inTransform.position).sqrMagnitude < 2f)
			{
				pawn.transform.position = MyTLI.AllTTIs[0].transform.position + Vector3.up * 0.2f;
			}
		}
	}

	private void SetupCOD(CargoObjectDisplay cod, PLShipComponent shipComp, bool hidden)
	{
		if (shipComp != null)
		{
			// Clears players off the slot before a visual appears in it.
			TeleportNearbyPlayers(cod.RootObj.transform);
		}
		// The old visual is destroyed only when the displayed component changes. A new visual is
		// instantiated on every call either way.
		if (cod.DisplayedItem != shipComp)
		{
			UnityEngine.Object.Destroy(cod.DisplayObj);
			cod.DisplayObj = null;
		}
		cod.DisplayedItem = shipComp;
		// CargoVisualPrefabID counts from 1, so ID 1 selects the first prefab in the array.
		cod.DisplayObj = UnityEngine.Object.Instantiate(PLGlobal.Instance.CargoVisualPrefabs[shipComp.CargoVisualPrefabID - 1], cod.RootObj.transform.position, cod.RootObj.transform.rotation);
		cod.DisplayObj.layer = 11;
		Transform displayTransform = cod.DisplayObj.transform;
		// Only direct children are moved to layer 11; deeper descendants keep their own layer.
		foreach (Transform child in displayTransform)
		{
			child.gameObject.layer = 11;
		}
		// After parenting, the local transform is reset so the visual sits exactly on the root
		// object at unit scale.
		cod.DisplayObj.transform.parent = cod.RootObj.transform;
		cod.DisplayObj.transform.localPosition = Vector3.zero;
		cod.DisplayObj.transform.localScale = Vector3.one;
		cod.DisplayObj.transform.localRotation = Quaternion.identity;
		// Cached for later use; inactive child renderers are included.
		cod.DisplayObjRenderers = cod.DisplayObj.GetComponentsInChildren<Renderer>(true);
		cod.RootObjRenderer = cod.RootObj.GetComponent<Renderer>();
	}
}
