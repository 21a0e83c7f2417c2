/*
 * Serves as the game's long-lived global hub: a scene component that publishes itself through the
 * static Instance, holds inspector-assigned assets and GUI styles, and offers many static helpers
 * for geometry, line of sight, talents, factions and text formatting. Awake registers the
 * singleton and keeps several root objects and cameras alive across scene loads; Start then parses
 * the general-info XML into AllGeneralInfos. Each Update first runs AIDataUpdate, which drops and
 * reloads the crew AI settings whenever the local player's role changes, syncs the AI file with
 * Steam Cloud, autosaves it for a captain, and lazily builds the default and enemy priority trees
 * through SetupClassDefaultData. Update then times the scanner camera, toggles the water sound
 * filter, expires the bottom info label, and handles the tab key for the star map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// MonoBehaviour whose live copy is reached through the static Instance; most static helpers below
/// are pure functions, while the instance methods share the AI data, bottom-label and caching
/// fields declared here.
/// </summary>
public class PLGlobal : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and again at the start of every Update. Static helpers such as
    /// GetSkyboxIndex, GetStarColor and GetColorBGForWare read it without a null check, so they
    /// must not run before Awake.
    /// </summary>
    public static PLGlobal Instance;

    public Font MainFont;

    public Font MainFontBold;

    public Font AlienFont1;

    /// <summary>
    /// AI settings in use for the session. AIDataUpdate sets it to null whenever the cached role
    /// snapshot changes, and OnReadFileNameCompleted_AIData does the same after Steam Cloud
    /// delivers a newer file, so the next update reloads it; readers must handle null.
    /// </summary>
    public AIData LoadedAIData;

    /// <summary>
    /// Built once by AIDataUpdate, the first time LoadedAIData is non-null: four class entries
    /// where index i holds class i + 1, generated with enemyAI false so captain's-order overrides
    /// are kept.
    /// </summary>
    public AIData DefaultAIData;

    /// <summary>
    /// Same shape as DefaultAIData, but built with enemyAI true, so the guarded captain's-order
    /// overrides are left out and enemy-only custom overrides are added instead.
    /// </summary>
    public AIData DefaultENEMYAIData;

    /// <summary>
    /// One-shot handoff: LoadLatestAIDataFromFile prefers it to the file on disk, copies it into
    /// LoadedAIData and clears it. DeleteAIFile and ResetLoadedAIDataToDefaults also clear it.
    /// </summary>
    public AIData LastLoadedFromMainSaveFileAIData;

    /// <summary>
    /// Becomes true only when SteamCloud_SyncFileName_KeepLatest returns true; until then
    /// AIDataUpdate retries at most once every 5 seconds.
    /// </summary>
    private bool InitialSteamCloudSyncComplete_AIData;

    [HideInInspector]
    public Font NormalFont;

    [HideInInspector]
    public Font NormalBoldFont;

    [HideInInspector]
    public Font SmallFont;

    public Font ComputerFont;

    public GameObject ScreenSparksPrefab;

    [HideInInspector]
    public float CreditsTestNum;

    public Sprite[] ManualPages_Images_Intro;

    public Sprite[] ManualPages_Images_Captain;

    public Sprite[] ManualPages_Images_Pilot;

    public Sprite[] ManualPages_Images_Scientist;

    public Sprite[] ManualPages_Images_Weapons;

    public Sprite[] ManualPages_Images_Engineer;

    public Sprite[] ManualPages_Images_Galaxy;

    public Sprite[] ManualPages_Images_CrewAI;

    public Color ExperimentalItemColor;

    public Color ImportantItemColor;

    public Sprite UpgradeMaterialIconSprite;

    [HideInInspector]
    public Sprite TabMenu_SmallPlus;

    [HideInInspector]
    public Sprite TabMenu_SmallMinus;

    public GameObject OverheatPSPrefab;

    public GameObject DefaultStarFlare;

    public GameObject ShipRaceLightningPS;

    public GameObject ShockLinePS;

    public GameObject HullDamageEffectPrefab;

    public Material QuickShotLaserMat;

    public Texture2D CloakActive_Bump;

    public Texture2D CloakDisabled_Bump;

    public GameObject ScrapPickupEffect;

    public Sprite CloakingStatusFillCircle;

    public GameObject MoveOrderPreviewPrefab;

    public GameObject IceDustPrefab;

    public VideoClip GameIntroVideo;

    public VideoClip GameIntroVideo_VP8;

    public VideoClip PTIntroVideo;

    public VideoClip PTIntroVideo_VP8;

    public VideoClip AbyssIntroVideo;

    public VideoClip AbyssIntroVideo_VP8;

    public VideoClip AbyssEndingVideo;

    public VideoClip AbyssEndingVideo_VP8;

    public Material LCWSErrorMat;

    public Material LCWSNoErrorMat;

    public Material LCWSBrokenMat;

    [HideInInspector]
    public GameObject ShieldEffectLightPrefab;

    [HideInInspector]
    public GameObject UIRootPrefab;

    public GameObject ScannerRootObject;

    public Camera ScannerRootObjectCamera;

    [HideInInspector]
    public Sprite TabFillSprite;

    [HideInInspector]
    public Sprite TabShadowSprite;

    public Sprite WaypointLineSprite;

    public Sprite SwarmKeeperLineSprite;

    public Sprite TriangleSprite;

    public Sprite OutlineSprite;

    public Sprite PlayerShipViewSprite;

    public Sprite RadarLineSprite;

    public Sprite DialogueChoiceBG_Timer;

    public Sprite CloseCommsSprite;

    public Sprite InvestigateBtnSprite;

    public Texture2D BlindJumpLocked;

    [HideInInspector]
    public int LastSlowdownFrame;

    [HideInInspector]
    public Sprite CircleSprite;

    public Sprite LargeCircleSprite;

    public Material InvertFontMaterial;

    [HideInInspector]
    public Sprite LeftArrowSprite;

    [HideInInspector]
    public Sprite RightArrowSprite;

    public Material SpriteZTestOffMaterial;

    public Material TextZTestOffMaterial;

    public Material CloakedShieldMaterial;

    public Material CloakedShieldMaterialFast;

    [HideInInspector]
    public Texture2D[] GeothermalImages;

    /// <summary>
    /// Bottom label text. Only SetBottomInfo writes it, and Update blanks it and its siblings once
    /// more than 10 frames pass without an accepted set.
    /// </summary>
    private string m_BottomInfoLabelString;

    private string m_BottomInfoLabelString_InputAction;

    private string m_BottomInfoLabelStringTop;

    private string m_BottomInfoLabelStringTop_InputAction;

    /// <summary>
    /// Holds a Time.frameCount value, not seconds. SetBottomInfo uses it to throttle writes and
    /// Update uses it to expire the label.
    /// </summary>
    private int m_LastBottomInfoLabelStringSetTime;

    /// <summary>
    /// Set only when the loaded AI data's version equals 41. While false, Update repeats the check
    /// each frame on the main menu, and it stays quiet while the version menu is already showing.
    /// </summary>
    public bool AIVersionCheckCompleted;

    public GameObject StarmapRootObject;

    public GameObject GalaxyRootObject;

    public PLGalaxy Galaxy;

    [HideInInspector]
    public UIAtlas CurvedThemeAtlas;

    [HideInInspector]
    public UIAtlas SquareThemeAtlas;

    [HideInInspector]
    public UIAtlas CornerThemeAtlas;

    [HideInInspector]
    public Material ScreenControlFGMat;

    [HideInInspector]
    public Material ScreenControlBGMat;

    [HideInInspector]
    public UIAtlas TopLinksAtlas;

    [HideInInspector]
    public Texture2D[] SystemIcon;

    [HideInInspector]
    public Texture2D Static32;

    [HideInInspector]
    public Texture2D HeatCriticalTexture;

    [HideInInspector]
    public Texture2D WaypointTexture;

    [HideInInspector]
    public Texture2D ScreenLeftArrow;

    [HideInInspector]
    public Texture2D ScreenRightArrow;

    [HideInInspector]
    public Texture2D ScreenSmallCircle_Outline;

    [HideInInspector]
    public Texture2D ScreenSmallCircle_Fill;

    [HideInInspector]
    public GameObject SpaceDustPS;

    public GameObject FireObject;

    public GameObject GreenFireObject;

    public GameObject PlanetFireObject;

    [HideInInspector]
    public GameObject HealingSysPS;

    [HideInInspector]
    public GameObject ShipWarpEffectGO;

    [HideInInspector]
    public GameObject ShipWarpBlockerEffectGO;

    [HideInInspector]
    public GameObject PhasePS;

    [HideInInspector]
    public GameObject PhaseTrailPS;

    public GameObject BladeSparks;

    public GameObject JetpackPrefab;

    public GameObject SensorDishEffectExteriorPrefab;

    [HideInInspector]
    public Texture2D HorizontalGradient_Reflected;

    [HideInInspector]
    public Texture2D VerticalArrow_256;

    public Material Black_Standard_Mat;

    [HideInInspector]
    public Texture2D Texture_PULSARLogo;

    [HideInInspector]
    public Texture2D TriangleIcon;

    [HideInInspector]
    public Texture2D FireIcon;

    [HideInInspector]
    public Texture2D HexIcon;

    [HideInInspector]
    public Texture2D WhitePixel;

    public Sprite WhitePixelSprite;

    public Texture2D GreyPixel;

    [HideInInspector]
    public Texture2D BlackPixel;

    [HideInInspector]
    public Texture2D BlackPixel_84;

    [HideInInspector]
    public Texture2D SelectedProgramCorner;

    [HideInInspector]
    public Texture2D RightArrow;

    [HideInInspector]
    public Texture2D LeftArrow;

    [HideInInspector]
    public Texture2D SliderBG;

    [HideInInspector]
    public Texture2D SliderHandle;

    [HideInInspector]
    public Texture2D GradientSlice;

    [HideInInspector]
    public Texture2D MainTurret_SmallCircleTexture;

    [HideInInspector]
    public Texture2D MainTurret_LargeCircleTexture;

    [HideInInspector]
    public Texture2D VirusBGTexture;

    [HideInInspector]
    public Texture2D ProgramBGTexture;

    public Texture2D SIS_PowerLevelsBG;

    public Texture2D SIS_CompBG;

    [HideInInspector]
    public Texture2D ShipHeadingTexture_Normal;

    [HideInInspector]
    public Texture2D ShipHeadingTexture_InWarp;

    [HideInInspector]
    public Texture2D GeneralStoreAndRepairIcon;

    [HideInInspector]
    public Texture2D ExoticStoreIcon;

    [HideInInspector]
    public Texture2D AncientSentryIcon;

    [HideInInspector]
    public Texture2D ProgramCharge_Empty;

    [HideInInspector]
    public Texture2D ProgramCharge_Filled;

    [HideInInspector]
    public Texture2D StarMapBGTexture;

    [HideInInspector]
    public Texture2D StarMapGridBGTexture;

    [HideInInspector]
    public Texture2D SlotItem_BGTexture;

    [HideInInspector]
    public Texture2D NoSignalScreenTexture;

    [HideInInspector]
    public Texture2D NoControlScreenTexture;

    [HideInInspector]
    public Texture2D LockedIcon;

    public Sprite LockedIconSprite;

    [HideInInspector]
    public Texture2D MaintenenceButtonBG;

    public XmlDocument GeneralInfoXmlDocument;

    public Material BlackSkyMat;

    public GameObject EMPExplosionPrefab;

    public GameObject ProximityMineExplosionPrefab;

    public GameObject PlanetMineExplosionPrefab;

    public GameObject PiercingBeamPistolPrefab;

    public GameObject HeavyPiercingBeamPistolPrefab;

    public GameObject HeavyPistolPrefab;

    public GameObject SmugglersPistolPrefab;

    public GameObject LaserPistolPrefab;

    public GameObject RepairGunPrefab;

    public GameObject PhasePistolPrefab;

    public GameObject FireGunPrefab;

    public GameObject FBSellToolPrefab;

    public GameObject ScannerPrefab;

    public GameObject TeleportEffect;

    public GameObject NukeExplosion;

    public GameObject SystemInstanceRepairPS;

    public GameObject LaserBoltDecalPrefab;

    public GameObject PulseGrenadePrefab;

    public GameObject RepairGrenadeLauncherPrefab;

    public GameObject AntiFireGrenadeLauncherPrefab;

    public GameObject HealGrenadeLauncherPrefab;

    public GameObject MiniGrenadeLauncherPrefab;

    public GameObject PulseGrenadeLauncherPrefab;

    public GameObject StunGrenadeLauncherPrefab;

    public GameObject HeldBeamPistolPrefab;

    public GameObject HeldBeamHealingPistolPrefab;

    public GameObject WDHeavyPrefab;

    public GameObject IceSpikesPrefab;

    public GameObject VortexPrefab;

    public GameObject ShotgunPrefab;

    public GameObject BurstRiflePrefab;

    public GameObject AmmoClipPrefab;

    public GameObject[] SyringePrefabs;

    [HideInInspector]
    public GUIStyle guiStyleMyClass;

    [HideInInspector]
    public GUIStyle guiStyleTakenClass;

    [HideInInspector]
    public GUIStyle guiStyleFreeClass;

    [HideInInspector]
    public GUIStyle guiStyleClassNameLarge;

    [HideInInspector]
    public GUIStyle guiStyleClassInfoArea;

    [HideInInspector]
    public GUIStyle guiStyleClassDescText;

    [HideInInspector]
    public GUIStyle guiStyleReadyButton;

    [HideInInspector]
    public GUIStyle guiStyleReadyButtonNotCaptain;

    [HideInInspector]
    public GUIStyle guiStyleClassIcon;

    [HideInInspector]
    public GUIStyle guiStyleAddBotButton;

    [HideInInspector]
    public GUIStyle guiStyleLargeText;

    [HideInInspector]
    public GUIStyle guiStylePlayerNameText;

    [HideInInspector]
    public GUIStyle guiStyleMenuHeader;

    [HideInInspector]
    public GUIStyle guiStyleMenuSubheader;

    [HideInInspector]
    public GUIStyle guiStyleMenuSmallBlackLabel;

    [HideInInspector]
    public GUIStyle guiStyleMenuSmallLabel;

    [HideInInspector]
    public GUIStyle guiStyleMenuExtraSmallLabel;

    [HideInInspector]
    public GUIStyle guiStyleComponentMenuSlotTitle;

    [HideInInspector]
    public GUIStyle guiStyleComponentMenuExtraLineLeft;

    [HideInInspector]
    public GUIStyle guiStyleComponentMenuExtraLineRight;

    [HideInInspector]
    public GUIStyle guiStyleMenuTextField;

    [HideInInspector]
    public GUIStyle guiStyleMenuButton;

    [HideInInspector]
    public GUIStyle guiStyleEngageMenuButton;

    [HideInInspector]
    public GUIStyle guiStyleVitalStatTop;

    [HideInInspector]
    public GUIStyle guiStyleVitalStatBottom;

    [HideInInspector]
    public GUIStyle guiStyleSelectorLabel;

    [HideInInspector]
    public GUIStyle guiStyleSelectorLabelLarge;

    [HideInInspector]
    public GUIStyle guiStyleMenuBG;

    [HideInInspector]
    public GUIStyle guiStylePauseMenuBtn;

    [HideInInspector]
    public GUIStyle guiStyleStore_TopTitle;

    [HideInInspector]
    public GUIStyle guiStyleStore_MediumLabel;

    [HideInInspector]
    public GUIStyle guiStyleStore_SmallLabel;

    [HideInInspector]
    public GUIStyle guiStyleStore_BuyButton;

    [HideInInspector]
    public GUIStyle guiStyleMenuShipTextLeft;

    [HideInInspector]
    public GUIStyle guiStyleMenuShipTextRight;

    [HideInInspector]
    public GUIStyle guiStyleMenuJoinGameName;

    [HideInInspector]
    public GUIStyle guiStyleMenuJoinGameNumPlayers;

    [HideInInspector]
    public GUIStyle guiStyleMenuToggle;

    [HideInInspector]
    public GUIStyle guiStyleMenuToggleActive;

    [HideInInspector]
    public GUIStyle guiStyleMenuMiddleLeftLabel;

    [HideInInspector]
    public GUIStyle guiStyleOutsideHUDShipName;

    [HideInInspector]
    public GUIStyle guiStyleShipStatusLabel;

    [HideInInspector]
    public GUIStyle guiStyleShipStatusLabelBold;

    [HideInInspector]
    public GUIStyle guiStyleShipStatusLabelSmall;

    [HideInInspector]
    public GUIStyle guiStyleShipStatusLabelSmallBold;

    [HideInInspector]
    public GUIStyle guiStyleShipNameLabel;

    [HideInInspector]
    public GUIStyle guiStyleShipNameLabelRight;

    [HideInInspector]
    public GUIStyle guiStyleStarmapSectorName;

    [HideInInspector]
    public GUIStyle guiStylePatchTitle;

    [HideInInspector]
    public GUIStyle guiStylePatchText;

    [HideInInspector]
    public GUIStyle guiStylePilotingHUDSectorNames;

    [HideInInspector]
    public GUIStyle guiStyleCreateGameOptionName;

    [HideInInspector]
    public GUIStyle guiStyleStatsConsentText;

    [HideInInspector]
    public GUIStyle guiStyleStatsConsentButton;

    [HideInInspector]
    public GUIStyle guiStyleGameOverInfoLeft;

    [HideInInspector]
    public GUIStyle guiStyleGameOverInfoRight;

    [HideInInspector]
    public GUIStyle guiStyleGameOverTempPilotHUDLeft;

    [HideInInspector]
    public GUIStyle guiStyleGameOverTempPilotHUDRight;

    [HideInInspector]
    public GUIStyle guiStyleCreateGameShipSelectionLabel;

    [HideInInspector]
    public GUIStyle guiStyleCreateGameShipSelectionShipNameLabel;

    [HideInInspector]
    public GUIStyle guiStyleControlMenu_ControlName;

    [HideInInspector]
    public GUIStyle guiStyleControlMenu_ControlDesc;

    [HideInInspector]
    public GUIStyle guiStyleControlMenu_ControlBindingText;

    [HideInInspector]
    public GUIStyle guiStyleControlMenu_ControlBindingButton;

    [HideInInspector]
    public GUIStyle guiStyleShipOverviewBarLarge;

    [HideInInspector]
    public GUIStyle guiStyleShipOverviewBarStatsLeft;

    [HideInInspector]
    public GUIStyle guiStyleShipOverviewBarStatsRight;

    [HideInInspector]
    public GUIStyle guiStyleBottomRightMenuItemTitle;

    [HideInInspector]
    public GUIStyle guiStyleBottomRightSubMenuItemSmallText;

    [HideInInspector]
    public GUIStyle guiStyleBottomRightSubMenuItemText;

    [HideInInspector]
    public GUIStyle guiStyleBottomRightSubMenuItemLeft;

    [HideInInspector]
    public GUIStyle guiStyleBottomRightSubMenuItemRight;

    [HideInInspector]
    public GUIStyle guiStyleBottomRightSubMenuChoiceButton;

    [HideInInspector]
    public GUIStyle guiStyleTraderItemHeader;

    [HideInInspector]
    public GUIStyle guiStyleTraderItemName;

    [HideInInspector]
    public GUIStyle guiStyleTraderName;

    [HideInInspector]
    public GUIStyle guiStyleTraderDesc;

    [HideInInspector]
    public GUIStyle guiStyleTraderRightMenuItemName;

    [HideInInspector]
    public GUIStyle guiStyleTraderItemPrice;

    [HideInInspector]
    public GUIStyle guiStyleCenterScreenText;

    [HideInInspector]
    public Color HullColor;

    [HideInInspector]
    public Color ShieldsColor;

    [HideInInspector]
    public Color DisabledShieldsColor;

    [HideInInspector]
    public Texture2D HullGradient;

    [HideInInspector]
    public Texture2D ShieldGradient;

    [HideInInspector]
    public Texture2D DisabledGradient;

    [HideInInspector]
    public Texture2D EnemyRedGradient;

    [HideInInspector]
    public Texture2D ShipCrosshair;

    [HideInInspector]
    public Texture2D PilotingAim;

    [HideInInspector]
    public Texture2D ControlsTexture;

    [HideInInspector]
    public Texture2D BindingFile_NotSelected_Texture;

    [HideInInspector]
    public Texture2D BindingFile_Selected_Texture;

    public Texture2D[] ShipSelectionTextures;

    public GameObject[] AsteroidPrefabs;

    public GameObject[] PlanetPrefabs;

    public GameObject[] FoodPrefabs;

    public GameObject[] ArtifactPrefabs;

    public GameObject[] QuestItemVisualPrefabs;

    public GameObject[] ResearchMaterialsVisualPrefabs;

    public GameObject[] KeycardVisualPrefabs;

    public GameObject ExplosionPrefab;

    public GameObject TurretExplosionPrefab;

    public GameObject[] MegaTurretExplosionPrefabs;

    public GameObject ProxMinePrefab;

    public GameObject PlanetMinePrefab;

    public GameObject PlanetSandMinePrefab;

    public GameObject EnergySphereExplosionPrefab;

    public GameObject LightningExplosionPrefab;

    /// <summary>
    /// Mirrors the last state sent to the sound engine, so Update calls SetState only when the
    /// wanted state flips instead of every frame.
    /// </summary>
    private bool WaterFilterState;

    [HideInInspector]
    public GameObject GameOverCameraPrefab;

    [HideInInspector]
    public GameObject FreeCameraPrefab;

    public GameObject PiercingLaserPistolBoltPrefab;

    public GameObject PiercingLaserPistolBoltHit;

    public GameObject LaserPistolBoltPrefab;

    public GameObject LaserPistolBoltHit;

    public GameObject HeavyBeamPistolBoltPrefab;

    public GameObject HeavyBeamPistolBoltHit;

    public GameObject HeavyPistolBoltPrefab;

    public GameObject HeavyPistolBoltHit;

    public GameObject ShotgunPistolBoltPrefab;

    public GameObject WDHeavyBoltPrefab;

    [HideInInspector]
    public string[] ClassNames;

    [HideInInspector]
    public string[] ClassDesc;

    [HideInInspector]
    public Texture2D[] ClassIcons;

    [HideInInspector]
    public Texture2D[] ClassCards;

    [HideInInspector]
    public Color[] ClassColors;

    [HideInInspector]
    public float LastTextStartTime;

    [HideInInspector]
    public AudioClip MenuSound_Back;

    [HideInInspector]
    public AudioClip MenuSound_Select;

    [HideInInspector]
    public AudioClip MenuSound_Forward;

    [HideInInspector]
    public Transform ServerObject;

    [HideInInspector]
    public GameObject[] Projectiles;

    [HideInInspector]
    public GameObject GraveyardPrefab;

    public GameObject AsteroidPrefab;

    [HideInInspector]
    public GameObject AsteroidFieldPrefab;

    [HideInInspector]
    public GameObject Supershield_ChargePS;

    [HideInInspector]
    public GameObject SpacebrakePS;

    [HideInInspector]
    public PLGameModeInfo[] AvailableGameModes;

    [HideInInspector]
    public Sprite[] ResearchMaterialTypeSprites;

    [HideInInspector]
    public GameObject InfectedMinePrefab;

    [HideInInspector]
    public GameObject InfectedMineSmallPrefab;

    public GameObject[] CargoVisualPrefabs;

    public string[] TrackerMissilePrefabNames;

    [HideInInspector]
    public string[] DronePrefabsNames;

    [HideInInspector]
    public RuntimeAnimatorController PawnAnimController;

    [HideInInspector]
    public Avatar PawnAvatar;

    [HideInInspector]
    public GUIStyle guiStyleVersionString;

    public GameObject[] ShipExplosions;

    public UILabel ShipNameLabel;

    [HideInInspector]
    public RenderTexture ShipNameRenderTexture;

    public Camera ShipNameRenderCamera;

    public UIPanel ShipNameRenderCamera_UIPanel;

    /// <summary>
    /// Component taken from the free camera that Awake instantiates and keeps across scene loads.
    /// </summary>
    [HideInInspector]
    public PLFixedCamera FreeCamera;

    private float LastShipRenderTime;

    [HideInInspector]
    public Material MainMenuSkyboxMaterial;

    public string[] PlayerShipNetworkPrefabNames;

    /// <summary>
    /// Its length is the range for the seeded skybox pick in GetSkyboxIndex. SkyboxColors is read
    /// with the same index, so it must be at least as long and must also cover the fixed indices
    /// 16, 17 and 19.
    /// </summary>
    public Material[] SkyboxMats;

    public Color[] SkyboxColors;

    [HideInInspector]
    public GameObject ProximityMinePrefab;

    [HideInInspector]
    public GameObject ScrapPrefab;

    public Material SwarmSkybox;

    public string[] AuxSystemNames;

    /// <summary>
    /// cachedIsInGame, cachedLocalPlayerCaptain and cachedIsHost together form the role snapshot
    /// AIDataUpdate compares against each frame; any difference drops LoadedAIData.
    /// </summary>
    private bool cachedIsInGame;

    private bool cachedLocalPlayerCaptain;

    private bool cachedIsHost;

    /// <summary>
    /// False forces the next AIDataUpdate to treat the snapshot as changed and discard
    /// LoadedAIData. It starts false, and EnterNewGame clears it again.
    /// </summary>
    private bool cacheIsSet;

    /// <summary>
    /// Time.time of the last autosave. AIDataUpdate writes the AI file only when this is more than
    /// 30 seconds old.
    /// </summary>
    private float LastAIAutoSave;

    public PLGlobal()
    {
    }

    /// <summary>
    /// A request lasts about one second: Update keeps ScannerRootObjectCamera enabled only while
    /// Time.time minus the last request is below 1 + Time.deltaTime, so callers must keep calling
    /// this every frame or so while the scanner is needed.
    /// </summary>
    public void RequestScannerCamera()
    {
        this.LastRequestScannerCameraTime = Time.time;
    }

    /// <summary>
    /// Read-only outside the class; set through SetBottomInfo and cleared by Update.
    /// </summary>
    public string BottomInfoLabelString
    {
        get
        {
            return this.m_BottomInfoLabelString;
        }
    }

    public string BottomInfoLabelStringTop
    {
        get
        {
            return this.m_BottomInfoLabelStringTop;
        }
    }

    /// <summary>
    /// The setter writes directly and skips the frame throttle that SetBottomInfo applies.
    /// </summary>
    public string BottomInfoLabelString_InputAction
    {
        get
        {
            return this.m_BottomInfoLabelString_InputAction;
        }
        set
        {
            this.m_BottomInfoLabelString_InputAction = value;
        }
    }

    /// <summary>
    /// Same as BottomInfoLabelString_InputAction but for the top line; the setter also bypasses the
    /// throttle.
    /// </summary>
    public string BottomInfoLabelStringTop_InputAction
    {
        get
        {
            return this.m_BottomInfoLabelStringTop_InputAction;
        }
        set
        {
            this.m_BottomInfoLabelStringTop_InputAction = value;
        }
    }

    /// <summary>
    /// Sets all four label parts at once, but only when more than m_BottomInfoLabelStringSetTimer
    /// frames (1 by default) have passed since the last accepted set. With the last set at frame
    /// 100, a call at frame 101 is ignored (1 is not greater than 1) and one at frame 102 is
    /// accepted, so the first caller in a frame wins and the next frame is locked out.
    /// </summary>
    public void SetBottomInfo(string inBottom, string inTop = "", string inBottomInputAction = "", string inTopInputAction = "")
    {
        // The default arguments are empty strings, so a caller that passes only inBottom also
        // blanks the top line and both input-action labels.
        if (Time.frameCount - this.m_LastBottomInfoLabelStringSetTime > this.m_BottomInfoLabelStringSetTimer)
        {
            this.m_BottomInfoLabelString = inBottom;
            this.m_BottomInfoLabelString_InputAction = inBottomInputAction;
            this.m_BottomInfoLabelStringTop = inTop;
            this.m_BottomInfoLabelStringTop_InputAction = inTopInputAction;
            // The timestamp is updated only when the write is accepted; ignored calls do not
            // extend the lock-out.
            this.m_LastBottomInfoLabelStringSetTime = Time.frameCount;
        }
    }

    /// <summary>
    /// Runs before any Start, so the singleton, the persistent roots and the free camera exist by
    /// the time other components start.
    /// </summary>
    private void Awake()
    {
        // Published first, because later Awake work and other components may reach
        // PLGlobal.Instance immediately.
        PLGlobal.Instance = this;
        this.LastTextStartTime = Time.realtimeSinceStartup;
        // The star map, galaxy and scanner roots are kept alive across scene loads, so references
        // held in the fields stay valid after level changes.
        UnityEngine.Object.DontDestroyOnLoad(this.StarmapRootObject);
        UnityEngine.Object.DontDestroyOnLoad(this.GalaxyRootObject);
        UnityEngine.Object.DontDestroyOnLoad(this.ScannerRootObject);
        // Three game modes are created in a fixed order; only the second, "Highscore Run", passes
        // true as the third argument. Code that picks a mode by array index depends on this order.
        this.AvailableGameModes = new PLGameModeInfo[]
        {
            new PLGameModeInfo("Freeplay", null, false),
            new PLGameModeInfo("Highscore Run", null, true),
            new PLGameModeInfo("Custom", null, false)
        };
        // The parent of the ship-name camera is kept across loads, and the camera starts disabled
        // so it renders only when turned on for a ship name.
        UnityEngine.Object.DontDestroyOnLoad(this.ShipNameRenderCamera.transform.parent);
        this.ShipNameRenderCamera.enabled = false;
        // The free camera is spawned at the origin with no rotation and persisted, so exactly one
        // exists for as long as this object lives.
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.FreeCameraPrefab, Vector3.zero, Quaternion.identity);
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        this.FreeCamera = gameObject.GetComponent<PLFixedCamera>();
    }

    /// <summary>
    /// General-info parsing is done here rather than in Awake; CreateGeneralInfoFromXMLNode
    /// dereferences PLLocalize.Instance, which must already be set when Start runs.
    /// </summary>
    private void Start()
    {
        this.LoadGXFile();
    }

    /// <summary>
    /// Maps an options index to a DSP buffer size: 0 gives 100, 2 gives 400, 3 gives 800, and any
    /// other value, including 1 and out-of-range indices, falls to the default of 250.
    /// </summary>
    public static int GetDSPBufferSizeFromIndex(int index)
    {
        int num = 0;
        switch (index)
        {
            case 0:
                num = 100;
                break;
            default:
                num = 250;
                break;
            case 2:
                num = 400;
                break;
            case 3:
                num = 800;
                break;
        }
        return num;
    }

    /// <summary>
    /// Returns a brighter ambient colour only when the "QualityLevel" option is 1 or lower.
    /// Color.gray * 0.8 scales all four channels, giving (0.4, 0.4, 0.4, 0.8); otherwise black adds
    /// nothing. If either singleton is missing, black is returned.
    /// </summary>
    public static Color GetAmbientLightBoost()
    {
        if (PLGlobal.Instance != null && PLXMLOptionsIO.Instance != null && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") <= 1)
        {
            return Color.gray * 0.8f;
        }
        return Color.black;
    }

    /// <summary>
    /// Convenience overload that takes the current position from curSector.Position.
    /// </summary>
    public static Vector3 GetRelPos_PlayerToSector(PLSectorInfo sectorTarget, PLSectorInfo curSector)
    {
        return PLGlobal.GetRelPos_PlayerToPosition(sectorTarget, curSector.Position);
    }

    /// <summary>
    /// Converts a world-space offset into star-map space: x is kept, the new y is the old z negated
    /// and tripled, and the new z is the old y. For secPos (1, 2, 3) and curPos (0, 0, 0) the
    /// result is (1, -9, 2).
    /// </summary>
    public static Vector3 GetRelPos_PlayerToPosition(Vector3 secPos, Vector3 curPos)
    {
        Vector3 result = secPos - curPos;
        result = new Vector3(result.x, -result.z * 3f, result.y);
        return result;
    }

    /// <summary>
    /// Overload taking the target sector; it reads sectorTarget.Position and defers to the Vector3
    /// version.
    /// </summary>
    public static Vector3 GetRelPos_PlayerToPosition(PLSectorInfo sectorTarget, Vector3 curPos)
    {
        return PLGlobal.GetRelPos_PlayerToPosition(sectorTarget.Position, curPos);
    }

    /// <summary>
    /// Places a sector marker along the relative direction at a base distance of 12000, stretched
    /// by 0.9 + 0.2 × magnitude. A relative vector of length 1 lands at 13200; a zero vector
    /// normalizes to zero and yields the origin.
    /// </summary>
    public static Vector3 GetRelPosOffset_PlayerToSector(Vector3 RelPos_PlayerToSector)
    {
        return RelPos_PlayerToSector.normalized * 12000f * (0.9f + RelPos_PlayerToSector.magnitude * 0.2f);
    }

    /// <summary>
    /// Picks a skybox deterministically: the generator is seeded with galaxySeed + sectorID, so the
    /// same sector in the same galaxy always gets the same index. Sector data can then replace the
    /// pick with a fixed index.
    /// </summary>
    public static int GetSkyboxIndex(int sectorID, int galaxySeed)
    {
        PLRand plrand = new PLRand(galaxySeed + sectorID);
        int result = plrand.Next(PLGlobal.Instance.SkyboxMats.Length);
        PLSectorInfo sectorWithID = PLServer.GetSectorWithID(sectorID);
        // Overrides are tested in order: faction 4 (which the faction text helpers call
        // "Infected") wins over the nebula checks, and the plain nebula check comes before the
        // green one. With no sector found for the ID, the random pick is kept.
        if (sectorWithID != null)
        {
            if (sectorWithID.MySPI.Faction == 4)
            {
                result = 17;
            }
            else if (sectorWithID.VisualIndication == ESectorVisualIndication.NEBULA)
            {
                result = 16;
            }
            else if (sectorWithID.VisualIndication == ESectorVisualIndication.GREEN_NEBULA)
            {
                result = 19;
            }
        }
        return result;
    }

    /// <summary>
    /// Star colour follows the skybox choice, so the same sector always gets the same colour;
    /// SkyboxColors must be long enough for every index GetSkyboxIndex can return.
    /// </summary>
    public static Color GetStarColor(int sectorID, int galaxySeed)
    {
        int skyboxIndex = PLGlobal.GetSkyboxIndex(sectorID, galaxySeed);
        return PLGlobal.Instance.SkyboxColors[skyboxIndex];
    }

    /// <summary>
    /// Builds the list of talents a class can take: 23 shared talents first, then the class's own.
    /// Class IDs 0 to 4 add their own sets; any other ID gets only the shared ones. Lists are
    /// cached per class ID.
    /// </summary>
    public static List<ETalents> TalentsForClass(int inClassID)
    {
        // The cached list object itself is returned, so a caller that adds to or removes from it
        // changes the result for every later call with that class ID.
        if (PLGlobal.cachedTalentsForClass.ContainsKey(inClassID))
        {
            return PLGlobal.cachedTalentsForClass[inClassID];
        }
        // The shared talents come first in this fixed order; UI code that lists talents in
        // returned order shows them this way.
        List<ETalents> list = new List<ETalents>();
        list.Add(ETalents.HEALTH_BOOST);
        list.Add(ETalents.ARMOR_BOOST);
        list.Add(ETalents.HEALTH_BOOST_2);
        list.Add(ETalents.ARMOR_BOOST_2);
        list.Add(ETalents.OXYGEN_TRAINING);
        list.Add(ETalents.PISTOL_DMG_BOOST);
        list.Add(ETalents.QUICK_RESPAWN);
        list.Add(ETalents.ADVANCED_OPERATOR);
        list.Add(ETalents.SENSOR_DISH_CERT);
        list.Add(ETalents.WPNS_RELOAD_SPEED);
        list.Add(ETalents.WPNS_RELOAD_SPEED_2);
        list.Add(ETalents.INC_STAMINA);
        list.Add(ETalents.INC_MAX_WEIGHT);
        list.Add(ETalents.INC_JETPACK);
        list.Add(ETalents.INC_TURRET_ZOOM);
        list.Add(ETalents.INC_HEALING_RATE);
        list.Add(ETalents.INC_ENEMY_ATRIUM_HEAL);
        list.Add(ETalents.INC_ALLOW_ENCUMBERED_SPRINT);
        list.Add(ETalents.ANTI_RAD_INJECTION);
        list.Add(ETalents.SCI_SCANNER_PICKUPS);
        list.Add(ETalents.SCI_SCANNER_RESEARCH_MAT);
        list.Add(ETalents.ITEM_UPGRADER_OPERATOR);
        list.Add(ETalents.COMPONENT_UPGRADER_OPERATOR);
        // Each case appends talents whose names carry the class prefix; for example class 0 adds
        // the CAP_ talents and class 4 the ENG_ ones, matching the ClassID values
        // GetTalentInfoForTalentType assigns to them.
        switch (inClassID)
        {
            case 0:
                list.Add(ETalents.CAP_CREW_SPEED_BOOST);
                list.Add(ETalents.CAP_SCAVENGER);
                list.Add(ETalents.CAP_ARMOR_BOOST);
                list.Add(ETalents.CAP_DIPLOMACY);
                list.Add(ETalents.CAP_INTIMIDATION);
                list.Add(ETalents.CAP_SCREEN_DEFENSE);
                list.Add(ETalents.CAP_SCREEN_SAFETY);
                break;
            case 1:
                list.Add(ETalents.PIL_SHIP_TURNING);
                list.Add(ETalents.PIL_SHIP_SPEED);
                list.Add(ETalents.PIL_REDUCE_SYS_DAMAGE);
                list.Add(ETalents.PIL_REDUCE_HULL_DAMAGE);
                list.Add(ETalents.PIL_KEEN_EYES);
                break;
            case 2:
                list.Add(ETalents.SCI_HEAL_NEARBY);
                list.Add(ETalents.SCI_SENSOR_BOOST);
                list.Add(ETalents.SCI_SENSOR_HIDE);
                list.Add(ETalents.SCI_FREQ_AMPLIFIER);
                list.Add(ETalents.SCI_RESEARCH_SPECIALTY);
                list.Add(ETalents.SCI_PROBE_COOLDOWN);
                list.Add(ETalents.SCI_PROBE_XP);
                break;
            case 3:
                list.Add(ETalents.WPNS_TURRET_BOOST);
                list.Add(ETalents.WPNS_MISSILE_EXPERT);
                list.Add(ETalents.WPNS_COOLING);
                list.Add(ETalents.WPNS_REDUCE_PAWN_DMG);
                list.Add(ETalents.WPNS_BOOST_CREW_TURRET_CHARGE);
                list.Add(ETalents.WPNS_BOOST_CREW_TURRET_DAMAGE);
                list.Add(ETalents.WPN_SCREEN_HACKER);
                list.Add(ETalents.WPN_AMMO_BOOST);
                list.Add(ETalents.E_TURRET_COOLING_CREW_WEAPONS);
                break;
            case 4:
                list.Add(ETalents.ENG_COOLANT_MIX_CUSTOM);
                list.Add(ETalents.ENG_FIRE_REDUCTION);
                list.Add(ETalents.ENG_REPAIR_DRONES);
                list.Add(ETalents.ENG_WARP_CHARGE_BOOST);
                list.Add(ETalents.ENG_AUX_POWER_BOOST);
                list.Add(ETalents.ENG_SALVAGE);
                list.Add(ETalents.ENG_COREPOWERBOOST);
                list.Add(ETalents.ENG_CORECOOLINGBOOST);
                list.Add(ETalents.E_TURRET_COOLING_CREW_ENGINEER);
                break;
        }
        // Stored even for unknown class IDs, so each distinct ID is computed only once.
        PLGlobal.cachedTalentsForClass[inClassID] = list;
        return list;
    }

    /// <summary>
    /// Loads the general-info document from a loose "gx.xml" in the working directory if present,
    /// otherwise from the bundled "gx" text resource, then turns each top-level "info" element into
    /// a GeneralInfo.
    /// </summary>
    private void LoadGXFile()
    {
        this.GeneralInfoXmlDocument = new XmlDocument();
        // A null resolver stops XmlDocument from fetching external entities or DTDs referenced by
        // the file.
        this.GeneralInfoXmlDocument.XmlResolver = null;
        // A loose file takes priority over the built-in resource, so the info data can be replaced
        // without rebuilding.
        if (File.Exists(this.GeneralInfoFilename))
        {
            this.GeneralInfoXmlDocument.Load(this.GeneralInfoFilename);
        }
        else
        {
            TextAsset textAsset = (TextAsset)Resources.Load("gx");
            if (textAsset != null)
            {
                // When the TextAsset's text is empty, the raw bytes are decoded with the
                // platform's default encoding instead.
                if (textAsset.text != "")
                {
                    this.GeneralInfoXmlDocument.LoadXml(textAsset.text);
                }
                else
                {
                    string xml = Encoding.Default.GetString(textAsset.bytes);
                    this.GeneralInfoXmlDocument.LoadXml(xml);
                }
            }
        }
        // Only direct children named "info" are used; any other child elements are skipped.
        foreach (object obj in this.GeneralInfoXmlDocument.DocumentElement.ChildNodes)
        {
            XmlNode xmlNode = (XmlNode)obj;
            if (xmlNode.Name == "info")
            {
                this.CreateGeneralInfoFromXMLNode(xmlNode);
            }
        }
    }

    /// <summary>
    /// Snaps a blend value in 0..1 to the nearest of numberOfAnims evenly spaced steps. With 5
    /// animations the steps are 0, 0.25, 0.5, 0.75 and 1, so a blend of 0.3 gives round(1.2) / 4 =
    /// 0.25.
    /// </summary>
    public static float GetNearestAnimBlendForAnims(float blend, int numberOfAnims)
    {
        float num = (float)(numberOfAnims - 1);
        return Mathf.Round(blend * num) / num;
    }

    /// <summary>
    /// Returns the same-sized rect shifted right and down by inOffset pixels, for drawing a text
    /// shadow behind the main label.
    /// </summary>
    public static Rect TextShadowRect(Rect inRect, int inOffset = 1)
    {
        return new Rect(inRect.x + (float)inOffset, inRect.y + (float)inOffset, inRect.width, inRect.height);
    }

    /// <summary>
    /// Turns a tag index into a letter: 0 gives 'A' and 2 gives 'C'. -1 is treated as "no tag" and
    /// becomes '*'.
    /// </summary>
    public static char getTagChar(int tagID)
    {
        char c = (char)tagID;
        c += 'A';
        if (tagID == -1)
        {
            c = '*';
        }
        return c;
    }

    /// <summary>
    /// Splits a 64-bit value into two ints: int0 takes the low 24 bits of the lower 32-bit half and
    /// int1 the low 24 bits of the upper half. For 0x0000000500000007 this yields int0 = 7 and int1
    /// = 5.
    /// </summary>
    public static void ulong_to_ints(ulong inUInt, out int int0, out int int1)
    {
        // The 16777215 mask keeps 24 bits, so ints_to_ulong followed by this call returns the
        // original ints only for values from 0 to 16777215.
        int0 = (int)(inUInt & 16777215UL);
        int1 = (int)((inUInt >> 32 & 16777215UL));
    }

    /// <summary>
    /// Packs int0 into the low 32 bits and int1 into the high 32 bits. Casting through uint first
    /// keeps a negative int0 from sign-extending into the high half; for 7 and 5 the result is
    /// 0x0000000500000007.
    /// </summary>
    public static ulong ints_to_ulong(int int0, int int1)
    {
        return (ulong)(uint)int0 | ((ulong)(uint)int1 << 32);
    }

    /// <summary>
    /// Builds one GeneralInfo from an "info" element: the "name" attribute, an optional "desc"
    /// child, and any number of "stat" children that become left/right pairs. Missing names and
    /// descriptions fall back to "no name" and "no desc".
    /// </summary>
    private void CreateGeneralInfoFromXMLNode(XmlNode inNode)
    {
        string name = "no name";
        string desc = "no desc";
        XmlNode xmlNode = inNode.Attributes.GetNamedItem("name");
        if (xmlNode != null)
        {
            name = xmlNode.Value;
        }
        GeneralInfo generalInfo = new GeneralInfo();
        foreach (object obj in inNode.ChildNodes)
        {
            XmlNode xmlNode2 = (XmlNode)obj;
            if (xmlNode2.Name == "desc")
            {
                // Data files write line breaks as the two characters backslash and n; they are
                // turned into real newlines here. If several "desc" children exist, the last one
                // wins.
                desc = xmlNode2.InnerText.Replace("\\n", "\n");
            }
            else if (xmlNode2.Name == "stat")
            {
                GeneralInfoStat generalInfoStat = new GeneralInfoStat();
                string left = "no name";
                XmlNode xmlNode3 = xmlNode2.Attributes.GetNamedItem("name");
                if (xmlNode3 != null)
                {
                    left = xmlNode3.Value;
                }
                generalInfoStat.Left = left;
                generalInfoStat.Right = xmlNode2.InnerText;
                // Each string is passed to the localization lookup with itself as the English
                // source; the return values are not used here, and the English text is what gets
                // stored.
                PLLocalize.Instance.GetMappedStringID_FromEnglish(generalInfoStat.Left, generalInfoStat.Left, "", LocalizationStringType.E_INGAME);
                PLLocalize.Instance.GetMappedStringID_FromEnglish(generalInfoStat.Right, generalInfoStat.Right, "", LocalizationStringType.E_INGAME);
                generalInfo.MyStats.Add(generalInfoStat);
            }
        }
        PLLocalize.Instance.GetMappedStringID_FromEnglish(name, name, "", LocalizationStringType.E_INGAME);
        PLLocalize.Instance.GetMappedStringID_FromEnglish(desc, desc, "", LocalizationStringType.E_INGAME);
        generalInfo.Name = name;
        generalInfo.Name_lower = name.ToLower();
        generalInfo.Desc = desc;
        // The ID is the list count before adding, so every entry's ID equals its index in
        // AllGeneralInfos, in document order.
        generalInfo.ID = this.AllGeneralInfos.Count;
        this.AllGeneralInfos.Add(generalInfo);
    }

    /// <summary>
    /// Maps a 0..1 slider value to a tilt of -15 to 15 degrees; 0.5 gives 0. Lerp clamps, so values
    /// outside 0..1 stay within that range.
    /// </summary>
    public static float ScreenTiltAlphaToValue(float inAlpha)
    {
        return Mathf.Lerp(-15f, 15f, inAlpha);
    }

    /// <summary>
    /// Returns one of the six channel orderings of a colour, chosen by inSeed % 6; seed 1 gives (b,
    /// r, g). The three-argument Color constructor sets alpha to 1, so the input alpha is not kept
    /// except when case 0 or default returns the colour unchanged.
    /// </summary>
    private Color RandomlyShuffledColor(Color inColor, int inSeed)
    {
        // A negative seed gives a negative remainder in C#, which matches no case and returns the
        // colour unchanged.
        switch (inSeed % 6)
        {
            case 0:
                return inColor;
            case 1:
                return new Color(inColor.b, inColor.r, inColor.g);
            case 2:
                return new Color(inColor.r, inColor.b, inColor.g);
            case 3:
                return new Color(inColor.g, inColor.r, inColor.b);
            case 4:
                return new Color(inColor.b, inColor.g, inColor.r);
            case 5:
                return new Color(inColor.g, inColor.b, inColor.r);
            default:
                return inColor;
        }
    }

    /// <summary>
    /// Stops the Photon networking thread before disconnecting, so no network work continues while
    /// the application shuts down.
    /// </summary>
    private void OnApplicationQuit()
    {
        PhotonNetwork.networkingPeer.StopThread();
        PhotonNetwork.networkingPeer.Disconnect();
    }

    /// <summary>
    /// Static entry point; the coroutine runs on the singleton, so Awake must have run before this
    /// is called.
    /// </summary>
    public static void ConnectToPhotonUsingSavedRegion()
    {
        PLGlobal.Instance.StartCoroutine(PLGlobal.Instance.Controlled_ConnectToPhotonUsingSavedRegion());
    }

    /// <summary>
    /// Drops any live online connection, leaves offline mode, re-applies the app settings with the
    /// current version string, then waits in WaitToConnect until the peer is fully disconnected
    /// before connecting to the saved region.
    /// </summary>
    public IEnumerator Controlled_ConnectToPhotonUsingSavedRegion()
    {
        // Disconnect errors are logged and swallowed, so a failed disconnect still goes on to the
        // reconnect below.
        if (!PhotonNetwork.offlineMode && PhotonNetwork.connected)
        {
            try
            {
                PhotonNetwork.Disconnect();
            }
            catch (Exception ex)
            {
                Debug.Log("Controlled_ConnectToPhotonUsingSavedRegion: " + ex.Message);
            }
        }
        if (PhotonNetwork.offlineMode)
        {
            PhotonNetwork.offlineMode = false;
        }
        PhotonNetwork.networkingPeer.SetApp("YOUR_PHOTON_APP_ID", PLNetworkManager.Instance.VersionString);
        // Connecting before the previous connection reaches Disconnected could fail, so the
        // connect call lives inside WaitToConnect, after its polling loop.
        yield return PLGlobal.Instance.WaitToConnect();
        yield break;
    }

    /// <summary>
    /// Quaternion.LookRotation with a zero vector has no defined direction, so a zero input returns
    /// the identity rotation instead.
    /// </summary>
    public static Quaternion SafeLookRotation(Vector3 lookDir)
    {
        if (lookDir != Vector3.zero)
        {
            return Quaternion.LookRotation(lookDir);
        }
        return Quaternion.identity;
    }

    /// <summary>
    /// Same guard for the two-vector form: if either the look or the up vector is zero, the
    /// identity rotation is returned.
    /// </summary>
    public static Quaternion SafeLookRotation(Vector3 lookDir, Vector3 upDir)
    {
        if (lookDir != Vector3.zero && upDir != Vector3.zero)
        {
            return Quaternion.LookRotation(lookDir, upDir);
        }
        return Quaternion.identity;
    }

    /// <summary>
    /// Polls every 0.5 real-time seconds until the peer reports Disconnected. At the third poll it
    /// issues another disconnect; after the eleventh poll (about 5.5 seconds) it stops waiting. In
    /// every case it then connects to the region stored in the "PhotonRegion" option.
    /// </summary>
    private IEnumerator WaitToConnect()
    {
        int attempts = 0;
        while (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            attempts++;
            // The extra disconnect fires only on exactly the third attempt, about 1.5 seconds in,
            // not on every later poll.
            if (attempts == 3)
            {
                try
                {
                    PhotonNetwork.Disconnect();
                }
                catch (Exception ex)
                {
                    Debug.Log("WaitToConnect: " + ex.Message);
                }
            }
            if (attempts > 10)
            {
                break;
            }
        }
        // Reached both when the peer disconnected and when the wait gave up, so a connection
        // attempt is always made.
        PhotonNetwork.ConnectToRegion(PLRegionSelect.GetRegionCode(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion")), PLNetworkManager.Instance.VersionString, null);
        yield break;
    }

    /// <summary>
    /// Assigns only when the image exists and the sprite differs, so calling this every frame
    /// leaves an unchanged image untouched.
    /// </summary>
    public static void SafeSetSprite(Image image, Sprite sprite)
    {
        if (image != null && image.sprite != sprite)
        {
            image.sprite = sprite;
        }
    }

    /// <summary>
    /// Calls SetActive only when the requested state differs from activeSelf, so repeated calls
    /// with the same value do nothing.
    /// </summary>
    public static void SafeGameObjectSetActive(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// NGUI label version: the text is written only when it changes, and a null label is ignored.
    /// </summary>
    public static void SafeLabelSetText(UILabel go, string text)
    {
        if (go != null && go.text != text)
        {
            go.text = text;
        }
    }

    /// <summary>
    /// Unity UI Text version with the same change-only write and null guard.
    /// </summary>
    public static void SafeLabelSetText(Text go, string text)
    {
        if (go != null && go.text != text)
        {
            go.text = text;
        }
    }

    /// <summary>
    /// Clearing cacheIsSet makes the next AIDataUpdate treat the role as changed and reload AI data
    /// for the new game; the coroutine then watches for an early loss of the room.
    /// </summary>
    public void EnterNewGame()
    {
        this.cacheIsSet = false;
        base.StartCoroutine(this.CatchQuickDisconnect());
    }

    /// <summary>
    /// Two windows of up to 3 seconds each, checked once per real-time second. The first waits
    /// until this client is a non-master member of a room. The second reports a lost host at the
    /// first check that finds that state gone.
    /// </summary>
    private IEnumerator CatchQuickDisconnect()
    {
        float timeWaited = 0f;
        // If the room state is never reached in the first window, the loop ends after three checks
        // and the second window runs anyway.
        while (timeWaited < 3f)
        {
            yield return new WaitForSecondsRealtime(1f);
            timeWaited += 1f;
            if (PhotonNetwork.isNonMasterClientInRoom)
            {
                break;
            }
        }
        timeWaited = 0f;
        // The error is shown at most once, and only from this second window; if the client is
        // still in the room after three more checks, nothing is reported.
        while (timeWaited < 3f)
        {
            yield return new WaitForSecondsRealtime(1f);
            timeWaited += 1f;
            if (!PhotonNetwork.isNonMasterClientInRoom)
            {
                PLNetworkManager.Instance.AddErrorMsgMenu("Lost connection to host. This can be due to:\n-an incorrect password\n-host quit the game\n-you were kicked from the game", 1f);
                break;
            }
        }
        yield break;
    }

    /// <summary>
    /// Runs every frame from Update. It keeps LoadedAIData consistent with the local role, syncs
    /// the AI file with Steam Cloud once, loads and autosaves for a captain, gives a host without
    /// the captain role a fresh AIData, and builds the default trees once data exists.
    /// </summary>
    private void AIDataUpdate()
    {
        // "In game" means a server exists and the local player has both a class ID and a player ID
        // assigned, neither being -1.
        bool flag = PLServer.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() != -1 && PLNetworkManager.Instance.LocalPlayer.GetPlayerID() != -1;
        // Class 0 is the captain role here, matching the CAP_ talents TalentsForClass gives to
        // class 0.
        bool flag2 = PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0;
        bool isMasterClient = PhotonNetwork.isMasterClient;
        // Any change in role, host status or in-game state, or a cleared cache, invalidates the
        // loaded AI settings, since which data applies depends on all three.
        if (!this.cacheIsSet || this.cachedLocalPlayerCaptain != flag2 || this.cachedIsHost != isMasterClient || this.cachedIsInGame != flag)
        {
            this.cacheIsSet = true;
            this.cachedIsHost = isMasterClient;
            this.cachedLocalPlayerCaptain = flag2;
            this.cachedIsInGame = flag;
            // Nulling forces a fresh load below; the per-player cache is cleared as well so no
            // player keeps using the old settings.
            this.LoadedAIData = null;
            PLPlayer.ClearCachedAIData();
        }
        // The cloud sync starts only after some AI data is loaded and is retried at most every 5
        // seconds until a call reports success.
        if (!this.InitialSteamCloudSyncComplete_AIData && this.LoadedAIData != null && Time.time - this.LastSteamCloudSyncRemoteRequestTime > 5f)
        {
            this.LastSteamCloudSyncRemoteRequestTime = Time.time;
            // The read callback may overwrite the local file with the remote copy; the write
            // callback only aligns timestamps. Both receive the same file name.
            this.InitialSteamCloudSyncComplete_AIData = PLNetworkManager.Instance.SteamCloud_SyncFileName_KeepLatest(this.aiDataFileName, delegate (RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure)
            {
                this.OnReadFileNameCompleted_AIData(pCallback, bIOFailure, this.aiDataFileName);
            }, delegate (RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure)
            {
                this.OnWriteFileNameCompleted_AIData(pCallback, bIOFailure, this.aiDataFileName);
            }, null);
        }
        // The captain path waits until the server has run for more than 3 seconds and the player
        // is fully in game.
        if (PLServer.Instance != null && flag2 && PLServer.Instance.lifetime > 3f && flag)
        {
            if (this.LoadedAIData == null)
            {
                this.LoadLatestAIDataFromFile();
            }
            else if (Time.time - this.LastAIAutoSave > 30f && Time.time - PLAIIO.LastAIFileLoadTime > 5f && Time.time > 20f)
            {
                // Autosave needs all of: more than 30 seconds since the last save, more than 5
                // seconds since the last file load, and more than 20 seconds of game time. With
                // Time.time 100, the last save at 65 and the last load at 90, all pass and the
                // file is written.
                this.LastAIAutoSave = Time.time;
                PLAIIO.WriteToAIFile(this.LoadedAIData, this.aiDataFileName, false);
            }
        }
        else if (PLServer.Instance != null && isMasterClient && !flag2 && PLServer.Instance.lifetime > 1f && flag && this.LoadedAIData == null)
        {
            // A host who is not captain gets a new AIData instead of reading the file, and only
            // once the server has run for more than 1 second.
            this.LoadedAIData = new AIData();
            PLPlayer.ClearCachedAIData();
        }
        // The default trees are built lazily and only once, after some AI data first appears;
        // later invalidations of LoadedAIData do not rebuild them.
        if (this.LoadedAIData != null && this.DefaultAIData == null)
        {
            this.DefaultAIData = new AIData();
            this.DefaultAIData.ClassData = new AIDataIndividual[4];
            for (int i = 0; i < this.DefaultAIData.ClassData.Length; i++)
            {
                this.DefaultAIData.ClassData[i] = new AIDataIndividual();
                int inClassID = i + 1;
                // Array index i holds class i + 1, so classes 1 to 4 are covered and class 0 has
                // no entry.
                this.SetupClassDefaultData(ref this.DefaultAIData.ClassData[i], inClassID, false);
            }
        }
        // Built the same way as the defaults, but with enemyAI true.
        if (this.LoadedAIData != null && this.DefaultENEMYAIData == null)
        {
            this.DefaultENEMYAIData = new AIData();
            this.DefaultENEMYAIData.ClassData = new AIDataIndividual[4];
            for (int j = 0; j < this.DefaultENEMYAIData.ClassData.Length; j++)
            {
                this.DefaultENEMYAIData.ClassData[j] = new AIDataIndividual();
                int inClassID2 = j + 1;
                this.SetupClassDefaultData(ref this.DefaultENEMYAIData.ClassData[j], inClassID2, true);
            }
        }
    }

    /// <summary>
    /// Steam Cloud read completion: on success the remote bytes overwrite the local AI file,
    /// timestamps are aligned, and the loaded data is dropped so the next update reads the new
    /// file.
    /// </summary>
    private void OnReadFileNameCompleted_AIData(RemoteStorageFileReadAsyncComplete_t pCallback, bool bIOFailure, string inFileName)
    {
        UnityEngine.Debug.Log("OnRemoteFileReadAsyncComplete: " + pCallback.m_eResult.ToString() + "      m_cubRead: " + pCallback.m_cubRead.ToString());
        // On an I/O failure nothing is written and the existing local file stays in use.
        if (bIOFailure)
        {
            UnityEngine.Debug.Log("OnRemoteFileReadAsyncComplete:        bIOFailure: " + bIOFailure.ToString());
            return;
        }
        if (pCallback.m_eResult == EResult.k_EResultOK)
        {
            // The buffer is sized from the byte count reported in the callback, and that count is
            // passed as the amount to copy.
            byte[] data = new byte[pCallback.m_cubRead];
            bool flag = SteamRemoteStorage.FileReadAsyncComplete(pCallback.m_hFileReadAsync, data, pCallback.m_cubRead);
            if (flag)
            {
                // Overwrites any existing local AI file completely with the remote contents.
                File.WriteAllBytes(inFileName, data);
                PLNetworkManager.SyncTimestampOnLocalFileToRemote(inFileName);
                // Clearing here makes AIDataUpdate reload from the freshly written file on its
                // next pass.
                this.LoadedAIData = null;
                PLPlayer.ClearCachedAIData();
            }
            UnityEngine.Debug.Log("FileReadAsyncComplete called:    result:" + flag.ToString());
        }
    }

    /// <summary>
    /// After an upload, only the local file's timestamp is aligned with the remote one; the
    /// bIOFailure flag is not checked first.
    /// </summary>
    private void OnWriteFileNameCompleted_AIData(RemoteStorageFileWriteAsyncComplete_t pCallback, bool bIOFailure, string inFileName)
    {
        PLNetworkManager.SyncTimestampOnLocalFileToRemote(inFileName);
    }

    /// <summary>
    /// Removes the local AI file and the pending save-file handoff; LoadedAIData is left as it is
    /// until something else resets it.
    /// </summary>
    public void DeleteAIFile()
    {
        if (File.Exists(this.aiDataFileName))
        {
            File.Delete(this.aiDataFileName);
        }
        this.LastLoadedFromMainSaveFileAIData = null;
    }

    /// <summary>
    /// Checks only the local file in the working directory, not the Steam Cloud copy.
    /// </summary>
    public bool DoesAIFileExist()
    {
        return File.Exists(this.aiDataFileName);
    }

    /// <summary>
    /// Loads AI data by priority: a pending save-file copy first, then the local file, and finally
    /// generated defaults if nothing usable was found.
    /// </summary>
    private void LoadLatestAIDataFromFile()
    {
        // The save-file copy is used once and then cleared, so a later reload reads the file
        // instead.
        if (this.LastLoadedFromMainSaveFileAIData != null)
        {
            this.LoadedAIData = this.LastLoadedFromMainSaveFileAIData;
            this.LastLoadedFromMainSaveFileAIData = null;
            PLPlayer.ClearCachedAIData();
            return;
        }
        // flag ends up true exactly when the AI file exists.
        bool flag = true;
        if (File.Exists(this.aiDataFileName))
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        if (flag)
        {
            this.LoadedAIData = PLAIIO.ReadFromAIFile(this.aiDataFileName);
            PLPlayer.ClearCachedAIData();
        }
        // The data counts as unusable if it is null, has no class array, an empty array, a null
        // first entry, or a first entry with no priorities; any of these replaces it with defaults
        // and writes them to disk.
        if (this.LoadedAIData == null || this.LoadedAIData.ClassData == null || this.LoadedAIData.ClassData.Length == 0 || this.LoadedAIData.ClassData[0] == null || this.LoadedAIData.ClassData[0].Priorities.Count == 0)
        {
            this.ResetLoadedAIDataToDefaults();
            PLPlayer.ClearCachedAIData();
        }
    }

    /// <summary>
    /// Returns a new AIData with four class entries, index i for class i + 1, built with enemyAI
    /// false. Each call builds a separate copy.
    /// </summary>
    public AIData GenerateDefaultPriorities()
    {
        AIData aidata = new AIData();
        aidata.ClassData = new AIDataIndividual[4];
        for (int i = 0; i < aidata.ClassData.Length; i++)
        {
            aidata.ClassData[i] = new AIDataIndividual();
            int inClassID = i + 1;
            this.SetupClassDefaultData(ref aidata.ClassData[i], inClassID, false);
        }
        return aidata;
    }

    /// <summary>
    /// Replaces the loaded settings with fresh defaults, saves them to the AI file straight away,
    /// and drops any pending save-file copy so it cannot replace the defaults later.
    /// </summary>
    public void ResetLoadedAIDataToDefaults()
    {
        this.LoadedAIData = null;
        this.LoadedAIData = this.GenerateDefaultPriorities();
        PLAIIO.WriteToAIFile(this.LoadedAIData, this.aiDataFileName, false);
        this.LastLoadedFromMainSaveFileAIData = null;
    }

    /// <summary>
    /// Gives the default bot for a class a race, a gender and 28 appearance slots, indices 0 to 27,
    /// written into the appearance container for that race and gender. Class IDs outside 1 to 4
    /// leave dataInv unchanged.
    /// </summary>
    public void SetupAIAppearanceDataBasedOnClass(ref AIDataIndividual dataInv, int classID)
    {
        // Each case writes only its own container: class 1 the Sylvassi one, 2 the female, 3 the
        // male and 4 the robot container, alongside the matching RaceID and Gender_IsMale.
        switch (classID)
        {
            case 1:
                dataInv.RaceID = 1;
                dataInv.Gender_IsMale = true;
                // The slot values are fixed appearance presets; changing any of them changes how
                // the default bot looks.
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(0, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(1, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(2, (byte)2, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(3, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(4, (byte)3, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(5, (byte)2, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(6, (byte)78, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(7, (byte)210, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(8, (byte)29, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(9, (byte)112, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(10, (byte)169, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(11, (byte)172, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(12, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(13, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(14, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(15, (byte)2, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(16, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(17, 0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(18, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(19, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(20, (byte)53, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(21, (byte)123, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(22, (byte)4, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(23, (byte)192, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(24, (byte)102, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(25, (byte)66, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(26, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Sylvassi.SetData_IndexFirst(27, (byte)4, true);
                break;
            case 2:
                dataInv.RaceID = 0;
                dataInv.Gender_IsMale = false;
                // Class 2 uses RaceID 0 with Gender_IsMale false, so its preset goes into the
                // female container.
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(0, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(1, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(2, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(3, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(4, (byte)4, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(5, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(6, (byte)46, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(7, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(8, (byte)183, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(9, (byte)86, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(10, (byte)45, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(11, (byte)62, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(12, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(13, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(14, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(15, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(16, (byte)3, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(17, 0, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(18, (byte)147, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(19, (byte)55, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(20, (byte)181, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(21, (byte)178, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(22, (byte)31, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(23, (byte)40, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(24, (byte)131, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(25, (byte)9, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(26, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Female.SetData_IndexFirst(27, (byte)8, true);
                break;
            case 3:
                dataInv.RaceID = 0;
                dataInv.Gender_IsMale = true;
                // Class 3 shares RaceID 0 with class 2 but is male, so it fills the male container
                // instead.
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(0, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(1, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(2, (byte)2, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(3, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(4, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(5, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(6, (byte)253, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(7, (byte)3, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(8, (byte)37, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(9, (byte)159, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(10, (byte)107, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(11, (byte)10, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(12, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(13, (byte)3, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(14, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(15, (byte)6, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(16, (byte)4, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(17, 0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(18, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(19, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(20, (byte)63, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(21, (byte)136, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(22, (byte)83, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(23, (byte)138, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(24, (byte)177, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(25, (byte)64, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(26, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Male.SetData_IndexFirst(27, (byte)1, true);
                break;
            case 4:
                dataInv.RaceID = 2;
                dataInv.Gender_IsMale = true;
                // Class 4 uses RaceID 2 and fills the robot container; two of its slots use
                // byte.MaxValue.
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(0, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(1, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(2, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(3, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(4, (byte)3, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(5, (byte)2, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(6, (byte)117, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(7, (byte)143, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(8, (byte)61, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(9, (byte)203, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(10, (byte)5, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(11, (byte)216, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(12, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(13, byte.MaxValue, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(14, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(15, (byte)2, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(16, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(17, 0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(18, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(19, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(20, (byte)147, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(21, (byte)64, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(22, (byte)22, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(23, byte.MaxValue, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(24, (byte)122, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(25, (byte)0, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(26, (byte)1, true);
                dataInv.CustomPawnAppearanceData_Robot.SetData_IndexFirst(27, (byte)8, true);
                break;
        }
    }

    /// <summary>
    /// Builds a class's default priority tree into dataInv: a name and appearance, then the
    /// priorities shared by every class, then a class-specific tail that returns early for classes
    /// 1, 2 and 3. enemyAI drops the guarded captain's-order overrides and swaps in some enemy-only
    /// ones. The order priorities are added in is the order they appear in dataInv.Priorities.
    /// </summary>
    public void SetupClassDefaultData(ref AIDataIndividual dataInv, int classID, bool enemyAI = false)
    {
        // Sets a fixed bot name for classes 1 to 4; other IDs keep whatever name dataInv already
        // had.
        switch (classID)
        {
            case 1:
                dataInv.PlayerName = "PiBot";
                break;
            case 2:
                dataInv.PlayerName = "SciBot";
                break;
            case 3:
                dataInv.PlayerName = "WeapBot";
                break;
            case 4:
                dataInv.PlayerName = "EngBot";
                break;
        }
        // Appearance is filled before any priorities, so the whole default entry is ready once the
        // method returns.
        this.SetupAIAppearanceDataBasedOnClass(ref dataInv, classID);
        // Priorities are often added to the list before their overrides are filled in; the
        // overrides are added afterwards through the same local reference.
        AIPriority aipriority = new AIPriority(AIPriorityType.E_MAIN, 0, 0);
        dataInv.Priorities.Add(aipriority);
        aipriority.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 66, 0, true, 50));
        aipriority.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 0));
        aipriority.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 54, 0, false, 5));
        // Several arguments depend on the class through conditionals; here class 3 gets 3 and
        // every other class 4 for the third argument.
        aipriority.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 55, (classID != 3) ? 4 : 3, false, 100));
        aipriority.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 86, 0, true, (classID == 2) ? 25 : 60));
        // Classes 2 and 4 get different arguments from classes 1 and 3 in these two overrides.
        aipriority.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 24, (classID == 2 || classID == 4) ? 4 : 3, false, (classID == 2 || classID == 4) ? 20 : 30));
        aipriority.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 24, (classID == 2 || classID == 4) ? 3 : 2, false, (classID == 2 || classID == 4) ? 10 : 20));
        // This priority's third constructor argument is 3 for class 3 and 2 otherwise; the class 3
        // tail later attaches its subpriorities to it.
        AIPriority aipriority2 = new AIPriority(AIPriorityType.E_MAIN, 4, (classID != 3) ? 2 : 3);
        aipriority2.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 0));
        dataInv.Priorities.Add(aipriority2);
        AIPriority aipriority3 = new AIPriority(AIPriorityType.E_MAIN, 5, 1);
        dataInv.Priorities.Add(aipriority3);
        // One of several places where captain's-order overrides are added only for crew bots, not
        // enemy AI.
        if (!enemyAI)
        {
            aipriority3.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 3, 4, false, 50));
        }
        aipriority3.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 84, 3, true, 50));
        // A float metadata entry with the label "Range (m)" is attached to this priority.
        aipriority3.Metadata.Add(new PLPriorityMetadata_Float(3f, 1f, "Range (m)"));
        AIPriority aipriority4 = new AIPriority(AIPriorityType.E_MAIN, 2, 0);
        dataInv.Priorities.Add(aipriority4);
        aipriority4.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 52, 0, false, 50));
        aipriority4.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 50, 0, true, 50));
        aipriority4.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 51, 5, false, 50));
        aipriority4.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 12, 4, false, 2));
        aipriority4.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 25, 4, false, 1));
        aipriority4.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 25, 3, false, 0));
        AIPriority aipriority5 = new AIPriority(AIPriorityType.E_MAIN, 49, 0);
        dataInv.Priorities.Add(aipriority5);
        aipriority5.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 52, 0, true, 50));
        aipriority5.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 51, 5, false, 50));
        aipriority5.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 12, 4, false, 2));
        AIPriority aipriority6 = new AIPriority(AIPriorityType.E_MAIN, 1, 0);
        dataInv.Priorities.Add(aipriority6);
        aipriority6.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 98, 0, true, 50));
        aipriority6.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 0));
        aipriority6.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 54, 5, false, 5));
        aipriority6.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 23, (classID == 4) ? 4 : 3, false, 2));
        aipriority6.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 23, (classID == 4) ? 3 : 2, false, 0));
        AIPriority aipriority7 = new AIPriority(AIPriorityType.E_MAIN, 11, 0);
        dataInv.Priorities.Add(aipriority7);
        aipriority7.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
        aipriority7.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 52, 0, false, 50));
        aipriority7.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 13, 3, true, 30));
        aipriority7.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 13, 2, true, 55));
        aipriority7.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 13, 1, true, 80));
        AIPriority aipriority8 = new AIPriority(AIPriorityType.E_MAIN, 58, 0);
        dataInv.Priorities.Add(aipriority8);
        aipriority8.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 57, 0, true, 50));
        aipriority8.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 56, 3, false, 50));
        // Class 3 gets an extra class-main priority inside the shared section, so for that class
        // it comes before the remaining shared priorities.
        if (classID == 3)
        {
            AIPriority aipriority9 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 68, 0);
            dataInv.Priorities.Add(aipriority9);
            aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 50, 0, false, 3));
            aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
            aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 73, 0, true, 50));
            // Crew bots get a captain's-order override and a custom one here; enemy AI gets two
            // different custom overrides instead.
            if (!enemyAI)
            {
                aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 4, 4, false, 50));
                aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 4, false, 200));
            }
            else
            {
                aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 0, 3, false, 50));
                aipriority9.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 0, 4, false, 20));
            }
        }
        // Added for every class, in the same position after the optional class 3 entry.
        AIPriority aipriority10 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 67, 0);
        dataInv.Priorities.Add(aipriority10);
        aipriority10.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
        aipriority10.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 1, 0, true, 50));
        aipriority10.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
        aipriority10.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 72, 0, true, 8));
        aipriority10.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 71, 0, true, 2));
        aipriority10.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 89, (classID != 4) ? 1 : 3, false, 45));
        AIPriority aipriority11 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 10, 0);
        dataInv.Priorities.Add(aipriority11);
        aipriority11.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
        aipriority11.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 83, 0, false, 50));
        aipriority11.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 17, (classID == 4) ? 4 : 3, true, 50));
        aipriority11.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 18, (classID == 4) ? 4 : 3, true, 50));
        aipriority11.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 19, (classID == 4) ? 4 : 3, true, 50));
        // This priority gains three subpriorities further down, after more top-level priorities
        // have been added.
        AIPriority aipriority12 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 6, 0);
        dataInv.Priorities.Add(aipriority12);
        aipriority12.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 3, false, 50));
        aipriority12.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 26, 0, true, 50));
        aipriority12.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 58, 4, false, 50));
        // Crew bots get two captain's-order overrides here; the second has a third argument of 5
        // for class 3 and 3 otherwise.
        if (!enemyAI)
        {
            aipriority12.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 5, 5, false, 50));
            aipriority12.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 6, (classID == 3) ? 5 : 3, false, 50));
        }
        AIPriority aipriority13 = new AIPriority(AIPriorityType.E_MAIN, 60, 3);
        dataInv.Priorities.Add(aipriority13);
        aipriority13.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 60, 0, true, 0));
        aipriority13.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 61, 0, true, 0));
        aipriority13.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 68, 0, false, 0));
        aipriority13.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, false, 0));
        // These three are attached as subpriorities of the earlier priority rather than added to
        // dataInv.Priorities, so they appear only inside that entry.
        AIPriority aipriority14 = new AIPriority(AIPriorityType.E_MAIN, 12, 1);
        aipriority12.Subpriorities.Add(aipriority14);
        AIPriority aipriority15 = new AIPriority(AIPriorityType.E_MAIN, 54, 0);
        aipriority12.Subpriorities.Add(aipriority15);
        aipriority15.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 51, 5, false, 50));
        AIPriority aipriority16 = new AIPriority(AIPriorityType.E_MAIN, 57, 2);
        aipriority16.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 0));
        aipriority12.Subpriorities.Add(aipriority16);
        // E_TWEAK entries with no overrides still take a place in the list.
        AIPriority aipriority17 = new AIPriority(AIPriorityType.E_TWEAK, 8, 0);
        dataInv.Priorities.Add(aipriority17);
        AIPriority aipriority18 = new AIPriority(AIPriorityType.E_TWEAK, 82, 3);
        dataInv.Priorities.Add(aipriority18);
        AIPriority aipriority19 = new AIPriority(AIPriorityType.E_MAIN, 63, 2);
        dataInv.Priorities.Add(aipriority19);
        aipriority19.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 65, 0, true, 50));
        aipriority19.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 66, 0, true, 50));
        AIPriority aipriority20 = new AIPriority(AIPriorityType.E_MAIN, 66, 3);
        dataInv.Priorities.Add(aipriority20);
        aipriority20.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 69, 0, true, 50));
        aipriority20.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 70, 0, true, 50));
        AIPriority aipriority21 = new AIPriority(AIPriorityType.E_MAIN, 64, 0);
        dataInv.Priorities.Add(aipriority21);
        aipriority21.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 67, 4, false, 50));
        AIPriority aipriority22 = new AIPriority(AIPriorityType.E_MAIN, 65, 0);
        dataInv.Priorities.Add(aipriority22);
        aipriority22.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, true, 50));
        // This captain's-order override is added only for crew bots; enemy AI keeps just the
        // alert-level override.
        if (!enemyAI)
        {
            aipriority22.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 0, 3, false, 50));
        }
        // Class 1 tail: one class-main priority with seven subpriorities, then an early return so
        // none of the later class blocks run.
        if (classID == 1)
        {
            AIPriority aipriority23 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 32, 0);
            dataInv.Priorities.Add(aipriority23);
            aipriority23.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 22, 0, false, 50));
            aipriority23.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
            aipriority23.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 2, false, 50));
            aipriority23.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 22, 4, true, 50));
            // Subpriorities of this class-1 entry are attached to it and never added to the
            // top-level list.
            AIPriority aipriority24 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 33, 1);
            aipriority23.Subpriorities.Add(aipriority24);
            aipriority24.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            aipriority24.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 0, 0, false, 20));
            // The captain's-order override on this subpriority is skipped for enemy AI, while the
            // one a few entries below is added in both modes.
            if (!enemyAI)
            {
                aipriority24.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 4, 4, false, 50));
            }
            aipriority24.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 3, false, 0));
            AIPriority aipriority25 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 70, 0);
            aipriority23.Subpriorities.Add(aipriority25);
            AIPriority aipriority26 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 34, 0);
            aipriority23.Subpriorities.Add(aipriority26);
            aipriority26.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 0));
            AIPriority aipriority27 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 36, 0);
            aipriority23.Subpriorities.Add(aipriority27);
            aipriority27.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 30, 5, false, 50));
            AIPriority aipriority28 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 28, 0);
            aipriority23.Subpriorities.Add(aipriority28);
            aipriority28.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 37, 0, true, 0));
            aipriority28.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 0, false, 0));
            aipriority28.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 33, 3, false, 0));
            AIPriority aipriority29 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 35, 0);
            aipriority23.Subpriorities.Add(aipriority29);
            aipriority29.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 2, 4, false, 50));
            aipriority29.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 2, false, 50));
            AIPriority aipriority30 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 29, 2);
            aipriority23.Subpriorities.Add(aipriority30);
            aipriority30.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 39, 0, true, 50));
            aipriority30.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 0, false, 0));
            aipriority30.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 10, 0, true, 50));
            aipriority30.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 39, 2, false, 50));
            AIPriority aipriority31 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 69, 2);
            aipriority23.Subpriorities.Add(aipriority31);
            aipriority31.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 0, false, 0));
            aipriority31.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 10, 0, true, 50));
            aipriority31.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 74, 0, true, 50));
            AIPriority aipriority32 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 27, 0);
            aipriority23.Subpriorities.Add(aipriority32);
            aipriority32.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 0, 0, true, 100));
            aipriority32.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 38, 2, false, 50));
            // Returning here keeps classes 1 and 2 from reaching the class 3 and class 4 blocks.
            return;
        }
        // Class 2 tail: class-main priorities with subpriorities, several E_TWEAK entries, and a
        // long run of E_PROGRAM priorities, then an early return.
        if (classID == 2)
        {
            AIPriority aipriority33 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 3, 3);
            dataInv.Priorities.Add(aipriority33);
            aipriority33.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
            AIPriority aipriority34 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 72, 0);
            dataInv.Priorities.Add(aipriority34);
            AIPriority aipriority35 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 39, 1);
            aipriority33.Subpriorities.Add(aipriority35);
            aipriority35.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 2, true, 50));
            // Skipped for enemy AI, like the captain's-order overrides on the two following class
            // 2 entries.
            if (!enemyAI)
            {
                aipriority35.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 4, 5, false, 50));
            }
            AIPriority aipriority36 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 62, 1);
            aipriority36.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 2, 0, false, 50));
            aipriority36.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 2, false, 50));
            aipriority33.Subpriorities.Add(aipriority36);
            AIPriority aipriority37 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 38, 1);
            aipriority33.Subpriorities.Add(aipriority37);
            if (!enemyAI)
            {
                aipriority37.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 2, 5, false, 50));
            }
            AIPriority aipriority38 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 61, 0);
            dataInv.Priorities.Add(aipriority38);
            aipriority38.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 62, 0, true, 50));
            aipriority38.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 0, false, 50));
            if (!enemyAI)
            {
                aipriority38.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 2, 3, false, 50));
            }
            AIPriority aipriority39 = new AIPriority(AIPriorityType.E_TWEAK, 20, 2);
            dataInv.Priorities.Add(aipriority39);
            AIPriority aipriority40 = new AIPriority(AIPriorityType.E_TWEAK, 21, 1);
            dataInv.Priorities.Add(aipriority40);
            aipriority40.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 68, 4, false, 0));
            aipriority40.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 4, 4, false, 50));
            aipriority40.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 3, false, 150));
            aipriority40.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 1, true, 50));
            aipriority40.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 2, false, 50));
            AIPriority aipriority41 = new AIPriority(AIPriorityType.E_TWEAK, 18, 0);
            aipriority41.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, 2, 0, false, 50));
            aipriority41.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 1, false, 50));
            dataInv.Priorities.Add(aipriority41);
            AIPriority aipriority42 = new AIPriority(AIPriorityType.E_TWEAK, 51, 0);
            dataInv.Priorities.Add(aipriority42);
            aipriority42.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 53, 2, false, 50));
            AIPriority aipriority43 = new AIPriority(AIPriorityType.E_TWEAK, 52, 1);
            dataInv.Priorities.Add(aipriority43);
            // The E_PROGRAM entries follow. Many share an alert-level override with a fourth
            // argument of true; later ones share one with first argument 2 and false.
            AIPriority aipriority44 = new AIPriority(AIPriorityType.E_PROGRAM, 16, 1);
            aipriority44.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            dataInv.Priorities.Add(aipriority44);
            AIPriority aipriority45 = new AIPriority(AIPriorityType.E_PROGRAM, 4, 1);
            dataInv.Priorities.Add(aipriority45);
            aipriority45.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 1, 0, true, 10));
            aipriority45.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority45.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 7, 0, true, 20));
            AIPriority aipriority46 = new AIPriority(AIPriorityType.E_PROGRAM, 35, 1);
            dataInv.Priorities.Add(aipriority46);
            aipriority46.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 1, 0, true, 10));
            aipriority46.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority46.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 7, 0, true, 20));
            AIPriority aipriority47 = new AIPriority(AIPriorityType.E_PROGRAM, 29, 1);
            dataInv.Priorities.Add(aipriority47);
            aipriority47.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 1, 0, true, 10));
            aipriority47.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority47.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 7, 0, true, 20));
            AIPriority aipriority48 = new AIPriority(AIPriorityType.E_PROGRAM, 14, 1);
            dataInv.Priorities.Add(aipriority48);
            aipriority48.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority48.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 1, 0, true, 50));
            aipriority48.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 7, 0, true, 20));
            aipriority48.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            AIPriority aipriority49 = new AIPriority(AIPriorityType.E_PROGRAM, 17, 1);
            dataInv.Priorities.Add(aipriority49);
            aipriority49.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority49.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            AIPriority aipriority50 = new AIPriority(AIPriorityType.E_PROGRAM, 20, 1);
            dataInv.Priorities.Add(aipriority50);
            aipriority50.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority50.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            AIPriority aipriority51 = new AIPriority(AIPriorityType.E_PROGRAM, 34, 1);
            dataInv.Priorities.Add(aipriority51);
            aipriority51.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority51.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            AIPriority aipriority52 = new AIPriority(AIPriorityType.E_PROGRAM, 18, 1);
            dataInv.Priorities.Add(aipriority52);
            aipriority52.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 3, 0, true, 50));
            aipriority52.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority52.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            AIPriority aipriority53 = new AIPriority(AIPriorityType.E_PROGRAM, 6, 1);
            dataInv.Priorities.Add(aipriority53);
            aipriority53.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority53.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            aipriority53.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 24, 0, true, 20));
            AIPriority aipriority54 = new AIPriority(AIPriorityType.E_PROGRAM, 5, 1);
            dataInv.Priorities.Add(aipriority54);
            aipriority54.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority54.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 7, 0, true, 20));
            aipriority54.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 1, 0, true, 30));
            aipriority54.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 0, 0, true, 30));
            aipriority54.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 5, 0, true, 50));
            aipriority54.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 10, 0, false, 50));
            AIPriority aipriority55 = new AIPriority(AIPriorityType.E_PROGRAM, 7, 1);
            dataInv.Priorities.Add(aipriority55);
            aipriority55.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 32, 0, true, 0));
            aipriority55.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 7, 0, true, 20));
            aipriority55.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            AIPriority aipriority56 = new AIPriority(AIPriorityType.E_PROGRAM, 30, 1);
            dataInv.Priorities.Add(aipriority56);
            aipriority56.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 32, 0, true, 0));
            aipriority56.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 7, 0, true, 20));
            aipriority56.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            AIPriority aipriority57 = new AIPriority(AIPriorityType.E_PROGRAM, 24, 1);
            dataInv.Priorities.Add(aipriority57);
            aipriority57.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 2, 0, true, 75));
            aipriority57.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            aipriority57.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            AIPriority aipriority58 = new AIPriority(AIPriorityType.E_PROGRAM, 31, 1);
            dataInv.Priorities.Add(aipriority58);
            aipriority58.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 72, 0, true, 5));
            aipriority58.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            AIPriority aipriority59 = new AIPriority(AIPriorityType.E_PROGRAM, 13, 1);
            dataInv.Priorities.Add(aipriority59);
            aipriority59.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 72, 0, true, 5));
            aipriority59.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            AIPriority aipriority60 = new AIPriority(AIPriorityType.E_PROGRAM, 15, 1);
            dataInv.Priorities.Add(aipriority60);
            aipriority60.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 6, 0, false, 50));
            aipriority60.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 92, 0, false, 50));
            aipriority60.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            AIPriority aipriority61 = new AIPriority(AIPriorityType.E_PROGRAM, 25, 1);
            dataInv.Priorities.Add(aipriority61);
            aipriority61.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 93, 0, false, 50));
            aipriority61.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            AIPriority aipriority62 = new AIPriority(AIPriorityType.E_PROGRAM, 23, 1);
            dataInv.Priorities.Add(aipriority62);
            aipriority62.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 94, 0, true, 95));
            AIPriority aipriority63 = new AIPriority(AIPriorityType.E_PROGRAM, 26, 1);
            dataInv.Priorities.Add(aipriority63);
            aipriority63.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 1, 0, true, 15));
            aipriority63.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            // The last eight program entries share the same three overrides and differ only in the
            // second constructor argument.
            AIPriority aipriority64 = new AIPriority(AIPriorityType.E_PROGRAM, 9, 0);
            aipriority64.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority64.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority64.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority64);
            AIPriority aipriority65 = new AIPriority(AIPriorityType.E_PROGRAM, 21, 0);
            aipriority65.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority65.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority65.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority65);
            AIPriority aipriority66 = new AIPriority(AIPriorityType.E_PROGRAM, 2, 0);
            aipriority66.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority66.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority66.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority66);
            AIPriority aipriority67 = new AIPriority(AIPriorityType.E_PROGRAM, 22, 0);
            aipriority67.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority67.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority67.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority67);
            AIPriority aipriority68 = new AIPriority(AIPriorityType.E_PROGRAM, 10, 0);
            aipriority68.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority68.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority68.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority68);
            AIPriority aipriority69 = new AIPriority(AIPriorityType.E_PROGRAM, 0, 0);
            aipriority69.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority69.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority69.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority69);
            AIPriority aipriority70 = new AIPriority(AIPriorityType.E_PROGRAM, 19, 0);
            aipriority70.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority70.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority70.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority70);
            AIPriority aipriority71 = new AIPriority(AIPriorityType.E_PROGRAM, 3, 0);
            aipriority71.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority71.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority71.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority71);
            AIPriority aipriority72 = new AIPriority(AIPriorityType.E_PROGRAM, 1, 0);
            aipriority72.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 2, 0, false, 50));
            aipriority72.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 2, false, 1));
            aipriority72.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 1, false, 0));
            dataInv.Priorities.Add(aipriority72);
            // Early return: class 2 never reaches the class 3 or class 4 blocks.
            return;
        }
        // Class 3 tail: five subpriorities are attached to the shared priority created earlier
        // with class-dependent arguments, then one E_TWEAK and three E_MISSILE priorities are
        // added.
        if (classID == 3)
        {
            AIPriority aipriority73 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 40, 1);
            // This priority is already in dataInv.Priorities, so attaching subpriorities now still
            // extends that list entry.
            aipriority2.Subpriorities.Add(aipriority73);
            aipriority73.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 68, 3, false, 0));
            AIPriority aipriority74 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 41, 1);
            aipriority2.Subpriorities.Add(aipriority74);
            aipriority74.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 48, 0, false, 50));
            AIPriority aipriority75 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 42, 1);
            aipriority2.Subpriorities.Add(aipriority75);
            AIPriority aipriority76 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 43, 1);
            aipriority2.Subpriorities.Add(aipriority76);
            AIPriority aipriority77 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 44, 2);
            aipriority2.Subpriorities.Add(aipriority77);
            AIPriority aipriority78 = new AIPriority(AIPriorityType.E_TWEAK, 9, 2);
            dataInv.Priorities.Add(aipriority78);
            aipriority78.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 68, 3, false, 0));
            aipriority78.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 3, false, 150));
            aipriority78.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 1, true, 50));
            // E_MISSILE entries appear only in the class 3 tree.
            AIPriority aipriority79 = new AIPriority(AIPriorityType.E_MISSILE, 8, 2);
            dataInv.Priorities.Add(aipriority79);
            aipriority79.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 15, 1, true, 70));
            aipriority79.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 87, 1, true, 50));
            aipriority79.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 87, 3, false, 100));
            AIPriority aipriority80 = new AIPriority(AIPriorityType.E_MISSILE, 2, 2);
            dataInv.Priorities.Add(aipriority80);
            aipriority80.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 15, 1, false, 20));
            aipriority80.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 15, 3, true, 50));
            AIPriority aipriority81 = new AIPriority(AIPriorityType.E_MISSILE, 9, 2);
            dataInv.Priorities.Add(aipriority81);
            aipriority81.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 15, 1, true, 70));
            aipriority81.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 15, 3, false, 20));
            return;
        }
        // Class 4 tail: a class-main priority with three subpriorities, another class-main
        // priority, many E_TWEAK entries, and a final class-main priority. Any class ID outside 1
        // to 4 gets only the shared section.
        if (classID == 4)
        {
            AIPriority aipriority82 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 3, 3);
            dataInv.Priorities.Add(aipriority82);
            aipriority82.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
            aipriority82.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 58, 4, false, 50));
            AIPriority aipriority83 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 30, 0);
            aipriority82.Subpriorities.Add(aipriority83);
            aipriority83.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 5, 0, false, 50));
            aipriority83.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 10, 0, false, 50));
            // Enemy and crew variants of this subpriority get different custom overrides.
            if (enemyAI)
            {
                aipriority83.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 0, 4, false, 50));
            }
            else
            {
                aipriority83.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 27, 3, true, 0));
            }
            AIPriority aipriority84 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 59, 0);
            aipriority82.Subpriorities.Add(aipriority84);
            // Crew bots get three custom overrides here; enemy AI gets two others.
            if (!enemyAI)
            {
                aipriority84.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 59, 0, true, 50));
                aipriority84.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
                aipriority84.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 10, 3, false, 50));
            }
            else
            {
                aipriority84.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 20, 0, false, 50));
                aipriority84.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 58, 4, false, 50));
            }
            AIPriority aipriority85 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 31, 0);
            dataInv.Priorities.Add(aipriority85);
            aipriority85.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 19, 0, true, 50));
            aipriority85.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 83, 3, false, 50));
            AIPriority aipriority86 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 50, 2);
            aipriority82.Subpriorities.Add(aipriority86);
            AIPriority aipriority87 = new AIPriority(AIPriorityType.E_TWEAK, 14, 3);
            dataInv.Priorities.Add(aipriority87);
            aipriority87.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 2, 5, true, 25));
            aipriority87.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 68, 0, false, 0));
            aipriority87.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 90, 0, false, 50));
            aipriority87.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 0, false, 150));
            aipriority87.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 77, 1, true, 45));
            aipriority87.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 77, 2, true, 55));
            aipriority87.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 91, 4, true, 50));
            aipriority87.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 1, false, 50));
            AIPriority aipriority88 = new AIPriority(AIPriorityType.E_TWEAK, 13, 3);
            dataInv.Priorities.Add(aipriority88);
            aipriority88.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 1, true, 80));
            aipriority88.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 91, 0, true, 50));
            aipriority88.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 2, false, 50));
            // Several class 4 tweaks carry a float metadata entry labelled "Player Override Time"
            // created with 15 and 1.
            aipriority88.Metadata.Add(new PLPriorityMetadata_Float(15f, 1f, "Player Override Time"));
            AIPriority aipriority89 = new AIPriority(AIPriorityType.E_TWEAK, 45, 3);
            dataInv.Priorities.Add(aipriority89);
            aipriority89.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 1, false, 50));
            aipriority89.Metadata.Add(new PLPriorityMetadata_Float(15f, 1f, "Player Override Time"));
            AIPriority aipriority90 = new AIPriority(AIPriorityType.E_TWEAK, 46, 3);
            dataInv.Priorities.Add(aipriority90);
            aipriority90.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 1, false, 50));
            aipriority90.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 68, 5, false, 0));
            aipriority90.Metadata.Add(new PLPriorityMetadata_Float(15f, 1f, "Player Override Time"));
            AIPriority aipriority91 = new AIPriority(AIPriorityType.E_TWEAK, 47, 2);
            dataInv.Priorities.Add(aipriority91);
            aipriority91.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 1, false, 50));
            aipriority91.Metadata.Add(new PLPriorityMetadata_Float(15f, 1f, "Player Override Time"));
            AIPriority aipriority92 = new AIPriority(AIPriorityType.E_TWEAK, 48, 2);
            dataInv.Priorities.Add(aipriority92);
            aipriority92.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 3, false, 50));
            aipriority92.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 63, 4, false, 50));
            aipriority92.Metadata.Add(new PLPriorityMetadata_Float(15f, 1f, "Player Override Time"));
            AIPriority aipriority93 = new AIPriority(AIPriorityType.E_TWEAK, 17, 3);
            dataInv.Priorities.Add(aipriority93);
            aipriority93.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 77, 5, true, 30));
            aipriority93.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 68, 0, false, 0));
            aipriority93.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 0, false, 125));
            aipriority93.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 2, 0, true, 25));
            aipriority93.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 91, 1, true, 50));
            aipriority93.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 1, false, 75));
            aipriority93.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 1, false, 50));
            aipriority93.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 2, false, 50));
            AIPriority aipriority94 = new AIPriority(AIPriorityType.E_TWEAK, 71, 0);
            dataInv.Priorities.Add(aipriority94);
            aipriority94.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_ALERT_LEVEL, 0, 0, true, 50));
            aipriority94.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 2, 0, false, 70));
            aipriority94.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 3, 0, true, 70));
            aipriority94.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 90, 5, false, 50));
            aipriority94.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 16, 0, false, 25));
            aipriority94.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 2, false, 125));
            aipriority94.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 75, 1, false, 70));
            aipriority94.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 91, 1, true, 50));
            // Eight tweaks are added with no overrides; their overrides are filled in below, after
            // all eight are in the list.
            AIPriority aipriority95 = new AIPriority(AIPriorityType.E_TWEAK, 73, 1);
            dataInv.Priorities.Add(aipriority95);
            AIPriority aipriority96 = new AIPriority(AIPriorityType.E_TWEAK, 74, 1);
            dataInv.Priorities.Add(aipriority96);
            AIPriority aipriority97 = new AIPriority(AIPriorityType.E_TWEAK, 75, 1);
            dataInv.Priorities.Add(aipriority97);
            AIPriority aipriority98 = new AIPriority(AIPriorityType.E_TWEAK, 76, 1);
            dataInv.Priorities.Add(aipriority98);
            AIPriority aipriority99 = new AIPriority(AIPriorityType.E_TWEAK, 77, 1);
            dataInv.Priorities.Add(aipriority99);
            AIPriority aipriority100 = new AIPriority(AIPriorityType.E_TWEAK, 78, 1);
            dataInv.Priorities.Add(aipriority100);
            AIPriority aipriority101 = new AIPriority(AIPriorityType.E_TWEAK, 79, 1);
            dataInv.Priorities.Add(aipriority101);
            AIPriority aipriority102 = new AIPriority(AIPriorityType.E_TWEAK, 80, 1);
            dataInv.Priorities.Add(aipriority102);
            // Every one of the eight gets at least one override here; their mix of the same two
            // custom override types varies between entries.
            aipriority95.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 96, 0, true, 50));
            aipriority96.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 99, 0, false, 50));
            aipriority97.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 99, 0, false, 50));
            aipriority97.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 0, false, 50));
            aipriority97.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 96, 0, true, 50));
            aipriority98.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 96, 0, true, 50));
            aipriority99.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 0, false, 50));
            aipriority99.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 96, 0, true, 50));
            aipriority100.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 96, 0, true, 50));
            aipriority101.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 0, false, 50));
            aipriority101.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 96, 0, true, 50));
            aipriority102.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 64, 0, false, 50));
            aipriority102.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 96, 0, true, 50));
            // Last entry of the class 4 tree, and of the whole list for that class.
            AIPriority aipriority103 = new AIPriority(AIPriorityType.E_CLASS_MAIN, 81, 0);
            dataInv.Priorities.Add(aipriority103);
            aipriority103.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 97, 0, false, 50));
            aipriority103.Overrides.Add(new PLAIPriorityOverride(EPriorityOverrideType.E_CUSTOM, 95, 5, false, 50));
        }
    }

    /// <summary>
    /// Per-frame driver: AI data upkeep, scanner camera timing, the main-menu AI version check, the
    /// water filter sound state, bottom label expiry, and the tab-key star map toggle, in that
    /// order.
    /// </summary>
    private void Update()
    {
        // Re-published every frame, so the most recently updated PLGlobal is always the one other
        // code reaches.
        PLGlobal.Instance = this;
        this.AIDataUpdate();
        // Adding Time.deltaTime keeps the camera on through a frame of jitter when requests come
        // exactly once per second.
        if (Time.time - this.LastRequestScannerCameraTime < 1f + Time.deltaTime)
        {
            this.ScannerRootObjectCamera.enabled = true;
        }
        else
        {
            this.ScannerRootObjectCamera.enabled = false;
        }
        // The version check runs only on the main menu: more than 2 seconds in, no server, a main
        // menu present, and no version menu already open, which prevents duplicate menus.
        if (!this.AIVersionCheckCompleted && Time.time > 2f && PLServer.Instance == null && PLNetworkManager.Instance.MainMenu != null && !PLNetworkManager.Instance.MainMenu.ContainsActiveMenuOfType(typeof(PLAIDataVersionMenu)))
        {
            if (this.LoadedAIData == null)
            {
                this.LoadLatestAIDataFromFile();
            }
            if (this.LoadedAIData != null)
            {
                int version = this.LoadedAIData.Version;
                // A version other than 41 opens the version menu; AIVersionCheckCompleted stays
                // false, so the check runs again after that menu closes.
                if (41 != version)
                {
                    PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLAIDataVersionMenu());
                }
                else
                {
                    this.AIVersionCheckCompleted = true;
                }
            }
        }
        // The filter is on while an abyss ship exists and the current camera mode does not show
        // the interior; in every other case it is turned off.
        if (PLAbyssShipInfo.Instance != null && !PLCameraSystem.Instance.CurrentCameraMode.ShouldShowInterior())
        {
            if (!this.WaterFilterState)
            {
                this.WaterFilterState = true;
                AkSoundEngine.SetState("WaterFilter", "on");
            }
        }
        else if (this.WaterFilterState)
        {
            this.WaterFilterState = false;
            AkSoundEngine.SetState("WaterFilter", "off");
        }
        // The label expires when more than 10 frames pass with no accepted SetBottomInfo.
        // Resetting the timestamp here also makes a SetBottomInfo call in the next frame fail the
        // throttle.
        if (Time.frameCount - this.m_LastBottomInfoLabelStringSetTime > this.m_BottomInfoLabelStringSetMaxTimer)
        {
            this.m_LastBottomInfoLabelStringSetTime = Time.frameCount;
            this.m_BottomInfoLabelString = "";
            this.m_BottomInfoLabelString_InputAction = "";
            this.m_BottomInfoLabelStringTop = "";
            this.m_BottomInfoLabelStringTop_InputAction = "";
        }
        // Tab is handled only when the input, network, tab menu and server singletons all exist
        // and the player is not typing in a text field.
        if (PLInput.Instance != null && PLNetworkManager.Instance != null && PLTabMenu.Instance != null && PLServer.Instance != null && ((PLInputBase)PLInput.Instance).GetButtonDown(PLInputBase.EInputActionName.tab) && !PLNetworkManager.Instance.IsTyping)
        {
            // An open tab menu is closed first, so pressing tab both closes it and flips the map.
            if (PLTabMenu.Instance.TabMenuActive)
            {
                PLTabMenu.Instance.TabMenuActive = false;
            }
            // With an abyss ship present the abyss map is toggled; otherwise the star map is.
            if (PLAbyssShipInfo.Instance != null)
            {
                PLAbyssShipInfo.Instance.Map.ShowOnScreen = !PLAbyssShipInfo.Instance.Map.ShowOnScreen;
            }
            else
            {
                PLTabMenu.Instance.Starmap.IsActive = !PLTabMenu.Instance.Starmap.IsActive;
            }
        }
    }

    /// <summary>
    /// Accepts a quaternion only when all four components are finite numbers. On failure it
    /// triggers a debugger break and logs the value before returning false.
    /// </summary>
    public static bool IsQuaternionValid(Quaternion inQuat)
    {
        if (!float.IsNaN(inQuat.x) && !float.IsNaN(inQuat.y) && !float.IsNaN(inQuat.z) && !float.IsNaN(inQuat.w) && !float.IsInfinity(inQuat.x) && !float.IsInfinity(inQuat.y) && !float.IsInfinity(inQuat.z) && !float.IsInfinity(inQuat.w))
        {
            return true;
        }
        // DebugBreak pauses the editor when one is attached, so a bad rotation stops where it was
        // found during development.
        UnityEngine.Debug.DebugBreak();
        UnityEngine.Debug.Log("Invalid Quaternion! - " + inQuat.ToString());
        return false;
    }

    /// <summary>
    /// True unless the value is NaN or positive or negative infinity.
    /// </summary>
    public static bool IsFloatValid(float inFloat)
    {
        return !float.IsNaN(inFloat) && !float.IsInfinity(inFloat);
    }

    /// <summary>
    /// Checks both world and local position and rotation; a rotation failure also triggers the
    /// break and log in IsQuaternionValid.
    /// </summary>
    public static bool IsTransformValid(Transform inTransform)
    {
        return PLGlobal.IsVector3Valid(inTransform.position) && PLGlobal.IsVector3Valid(inTransform.localPosition) && PLGlobal.IsQuaternionValid(inTransform.rotation) && PLGlobal.IsQuaternionValid(inTransform.localRotation);
    }

    /// <summary>
    /// A vector is valid only if every component passes IsFloatValid.
    /// </summary>
    public static bool IsVector3Valid(Vector3 inVec3)
    {
        return PLGlobal.IsFloatValid(inVec3.x) && PLGlobal.IsFloatValid(inVec3.y) && PLGlobal.IsFloatValid(inVec3.z);
    }

    /// <summary>
    /// Distance from a point to an infinite line through origin; direction must be unit length for
    /// the result to be a distance.
    /// </summary>
    public static float GetDistPointToLine(Vector3 origin, Vector3 direction, Vector3 point)
    {
        Vector3 a = origin - point;
        // Removes the part of origin − point along the line and measures the rest. Origin (0,0,0),
        // direction (1,0,0), point (3,4,0): a = (-3,-4,0), dot = -3, remainder (0,-4,0), distance
        // 4.
        return (a - Vector3.Dot(a, direction) * direction).magnitude;
    }

    /// <summary>
    /// Nearest point to vPoint on the segment from vA to vB, clamped to the ends. With vA (0,0,0),
    /// vB (10,0,0) and point (4,3,0) it returns (4,0,0); a point at x = -2 returns vA and one at x
    /// = 12 returns vB.
    /// </summary>
    public static Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
    {
        Vector3 lhs = vPoint - vA;
        Vector3 normalized = (vB - vA).normalized;
        float num = Vector3.Distance(vA, vB);
        float num2 = Vector3.Dot(normalized, lhs);
        // When vA equals vB, the normalized direction is zero, so the projection is 0 and vA is
        // returned.
        if (num2 <= 0f)
        {
            return vA;
        }
        if (num2 >= num)
        {
            return vB;
        }
        Vector3 b = normalized * num2;
        return vA + b;
    }

    /// <summary>
    /// Unit vector pointing from the line toward the point; direction must be unit length. With
    /// origin (0,0,0), direction (1,0,0) and point (3,4,0), the perpendicular part of origin −
    /// point is (0,-4,0), so the result is (0,1,0).
    /// </summary>
    public static Vector3 GetDirPointToLine(Vector3 origin, Vector3 direction, Vector3 point)
    {
        Vector3 a = origin - point;
        return -(a - Vector3.Dot(a, direction) * direction).normalized;
    }

    /// <summary>
    /// Tests visibility from a to b: builds a layer mask from the setting, fails at once if a
    /// blocking door lies on the path (unless throughDoors), then sphere-casts with the given
    /// radius.
    /// </summary>
    public static bool LineOfSight(Vector3 a, Vector3 b, bool planetNetwork, bool throughDoors = false, float radius = 0.16f)
    {
        int num = 0;
        // Planet paths use bit 10, plus bit 31 except in snow-train sectors; other paths use bit
        // 11.
        if (planetNetwork)
        {
            num = 1024;
            // The current sector is looked up twice; if there is none, bit 31 is not added.
            if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.SNOW_TRAIN)
            {
                num |= -2147483648;
            }
        }
        else
        {
            num = 2048;
        }
        // Bit 15 is added only when doors must block, so with throughDoors set those colliders do
        // not stop the cast.
        if (!throughDoors)
        {
            num |= 32768;
        }
        // Bit 8 is included in every case.
        num |= 256;
        Vector3 vector = b - a;
        float magnitude = vector.magnitude;
        Vector3 normalized = vector.normalized;
        Ray ray = new Ray(a, normalized);
        Vector3 vector2;
        // The door search stops at the first blocking door it finds (getClosestDoor false),
        // because any hit is enough to deny sight.
        if (!throughDoors && PLGlobal.GetHitDoor(ray, a, b, planetNetwork, magnitude, out vector2, false) != null)
        {
            return false;
        }
        // Sight holds only if the sphere cast over the full a-to-b distance meets nothing on the
        // chosen layers.
        return PLGlobal.LineOfSight(ray, num, magnitude, radius);
    }

    /// <summary>
    /// Scans every registered door for one whose box collider the ray hits within dist. Cheap
    /// distance checks filter candidates before the collider raycast. Returns the door found, or
    /// null, and reports the hit point through hitPoint.
    /// </summary>
    public static PLDoor GetHitDoor(Ray ray, Vector3 a, Vector3 b, bool planetNetwork, float dist, out Vector3 hitPoint, bool getClosestDoor = true)
    {
        float num = dist;
        PLDoor result = null;
        hitPoint = Vector3.zero;
        foreach (PLDoor pldoor in PLDoor.AllDoors)
        {
            // A door passes only if it blocks bolts and has a collider and transform; the XOR
            // passes doors that have a ship when planetNetwork is true and doors without one when
            // it is false.
            if (pldoor != null && (pldoor.MyShipInfo == null ^ planetNetwork) && pldoor.ShouldBlockBolts() && pldoor.boxCollider != null && pldoor.transform != null)
            {
                // The squared distance from the ray origin is compared with num, which starts at
                // dist and, after a hit, holds that hit door's squared distance.
                float sqrMagnitude = (ray.origin - pldoor.transform.position).sqrMagnitude;
                if (sqrMagnitude < num)
                {
                    // Door centres whose squared distance to the a-b segment is at least twice the
                    // largest box size are skipped before the more expensive collider raycast.
                    if (PLGlobal.ClosestSqDistBetweenSegmentAndPoint(a, b, pldoor.transform.position) < Mathf.Max(new float[]
                    {
                    pldoor.boxCollider.bounds.size.x,
                    pldoor.boxCollider.bounds.size.y,
                    pldoor.boxCollider.bounds.size.z
                    }) * 2f)
                    {
                        RaycastHit raycastHit;
                        // The collider raycast is limited to dist, so doors beyond b do not count.
                        if (pldoor.boxCollider.Raycast(ray, out raycastHit, dist))
                        {
                            result = pldoor;
                            num = sqrMagnitude;
                            hitPoint = raycastHit.point;
                            // In first-hit mode the search stops here; otherwise later doors that
                            // pass the distance check can replace this one.
                            if (!getClosestDoor)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// SphereCast returns true on any hit, so sight holds only when nothing on layerMask lies
    /// within dist along the ray.
    /// </summary>
    public static bool LineOfSight(Ray ray, int layerMask, float dist, float radius = 0.16f)
    {
        return !Physics.SphereCast(ray, radius, dist, layerMask);
    }

    /// <summary>
    /// Moves r by l's position and keeps r's size; for example l at (10,20) and r at (5,5,30,40)
    /// gives (15,25,30,40).
    /// </summary>
    public Rect Offset(Rect l, Rect r)
    {
        return new Rect(l.x + r.x, l.y + r.y, r.width, r.height);
    }

    /// <summary>
    /// Linear blend of position and size. alpha is not clamped, so values outside 0..1 extrapolate
    /// past a or b.
    /// </summary>
    public static Rect RectLerp(Rect a, Rect b, float alpha)
    {
        return new Rect(a.x + (b.x - a.x) * alpha, a.y + (b.y - a.y) * alpha, a.width + (b.width - a.width) * alpha, a.height + (b.height - a.height) * alpha);
    }

    /// <summary>
    /// Icon size scales with the smaller screen side: 128 × clamp01(0.2 + side × 0.0002). A
    /// 1080-pixel side gives 128 × 0.416 ≈ 53; sides of 4000 or more reach the full 128.
    /// </summary>
    public static float GetIconSizeScaled()
    {
        return 128f * Mathf.Clamp01(0.2f + (float)Mathf.Min(Screen.height, Screen.width) * 0.0002f);
    }

    /// <summary>
    /// Shrinks a rect evenly by inDiffScale of its width on every side; the vertical inset also
    /// uses width. Rect (0,0,100,50) with 0.1 becomes (10,10,80,40).
    /// </summary>
    public static Rect ScaleRectDown(Rect inRect, float inDiffScale)
    {
        float num = inDiffScale;
        float num2 = inRect.width * num;
        return new Rect(inRect.x + num2, inRect.y + num2, inRect.width * (1f - num * 2f), inRect.height * (1f - num * 2f));
    }

    /// <summary>
    /// Reference-identity search: no Equals override is used. For a value-type T both sides are
    /// boxed into separate objects, so the result is always false.
    /// </summary>
    public static bool DoesListContainReference<T>(List<T> inList, T inObject)
    {
        using (List<T>.Enumerator enumerator = inList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // Comparing as object tests identity; a different object with equal contents does
                // not match.
                if ((object)enumerator.Current == (object)inObject)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false without looking when this client is master, so the check only applies to
    /// clients; otherwise it does an exact, case-sensitive name match against the room list.
    /// </summary>
    public static bool CheckIfRoomExists(string inName)
    {
        if (PhotonNetwork.isMasterClient)
        {
            return false;
        }
        foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
        {
            if (roomInfo.name == inName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of input and returns the digest as lowercase hex, 32 characters long;
    /// an empty string hashes like any other input.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        string result;
        using (MD5 md = MD5.Create())
        {
            byte[] array = md.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                // "x2" writes each byte as exactly two lowercase hex digits, keeping the output a
                // fixed length.
                stringBuilder.Append(array[i].ToString("x2"));
            }
            result = stringBuilder.ToString();
        }
        return result;
    }

    /// <summary>
    /// A sector passed in is assumed known; Visited replaces the default "Discovered" text.
    /// </summary>
    public static string GetStatusTextForSector(PLSectorInfo inSectorInfo)
    {
        string text = PLLocalize.Localize("Discovered", false);
        if (inSectorInfo.Visited)
        {
            text = PLLocalize.Localize("Visited", false);
        }
        return text;
    }

    /// <summary>
    /// Inclusive tolerance: values exactly minDiff apart count as equal.
    /// </summary>
    public static bool FloatEquality(float a, float b, float minDiff)
    {
        return Mathf.Abs(a - b) <= minDiff;
    }

    /// <summary>
    /// Short faction labels; faction 0 and any unlisted ID share the default label.
    /// </summary>
    public static string GetShortFactionTextForFactionID(int factionID)
    {
        switch (factionID)
        {
            case 1:
                return PLLocalize.Localize("A.O.G.", false);
            case 2:
                return PLLocalize.Localize("W.D.", false);
            case 3:
                return PLLocalize.Localize("F.B.", false);
            case 4:
                return PLLocalize.Localize("Inf", false);
            case 5:
                return PLLocalize.Localize("P.T.", false);
            case 6:
                return PLLocalize.Localize("N/A", false);
            case 0:
            default:
                return PLLocalize.Localize("C.U.", false);
        }
    }

    /// <summary>
    /// Full faction names; unlike the short and crew versions, unknown IDs fall to "No Faction"
    /// rather than faction 0's name.
    /// </summary>
    public static string GetFactionTextForFactionID(int factionID)
    {
        switch (factionID)
        {
            case 0:
                return PLLocalize.Localize("Colonial Union", false);
            case 1:
                return PLLocalize.Localize("A.O.G.", false);
            case 2:
                return PLLocalize.Localize("W.D. Corp", false);
            case 3:
                return PLLocalize.Localize("Fluffy Biscuit Company", false);
            case 4:
                return PLLocalize.Localize("Infected", false);
            case 5:
                return PLLocalize.Localize("Polytechnic Federation", false);
            case 6:
                return PLLocalize.Localize("Unknown", false);
            default:
                return PLLocalize.Localize("No Faction", false);
        }
    }

    /// <summary>
    /// Crew-facing names; unknown IDs default to faction 0's name instead of "No Faction".
    /// </summary>
    public static string GetCrewFactionTextForFactionID(int factionID)
    {
        switch (factionID)
        {
            case 1:
                return PLLocalize.Localize("A.O.G.", false);
            case 2:
                return PLLocalize.Localize("W.D. Corp", false);
            case 3:
                return PLLocalize.Localize("Fluffy Biscuit Company", false);
            case 4:
                return PLLocalize.Localize("Infected", false);
            case 5:
                return PLLocalize.Localize("Polytechnic Federation", false);
            case 6:
                return PLLocalize.Localize("Unknown", false);
            case 0:
            default:
                return PLLocalize.Localize("Colonial Union", false);
        }
    }

    /// <summary>
    /// Uses the full-name table, so a sector with an unlisted faction ID shows "No Faction".
    /// </summary>
    public static string GetFactionTextForSector(PLSectorInfo inSectorInfo)
    {
        return PLGlobal.GetFactionTextForFactionID(inSectorInfo.MySPI.Faction);
    }

    /// <summary>
    /// Handles a hit at worldPos on a ship. With shields up it spawns and returns a shield light
    /// facing the ship centre; with shields down on an uninfected ship that has a virtual hull
    /// collider, it finds the hull point and schedules a hull-damage effect. Every other case
    /// returns null.
    /// </summary>
    public PLShieldEffectLight CreateShieldEffectLight(Vector3 worldPos, Transform parent, float intensity, PLShipInfoBase inShip)
    {
        if (inShip != null)
        {
            // Direction from the hit point toward the ship's exterior centre, used both for the
            // light's facing and for the hull raycast.
            Vector3 normalized = (inShip.Exterior.transform.position - worldPos).normalized;
            // The shield state is read at call time; the deferred hull effect checks it again
            // later.
            if (inShip.ShieldIsActive)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ShieldEffectLightPrefab, worldPos, Quaternion.LookRotation(normalized));
                PLShieldEffectLight component = gameObject.GetComponent<PLShieldEffectLight>();
                component.transform.SetParent(parent, true);
                component.Intensity = intensity;
                // Frequency mode 1 tints the light orange (1, 0.6, 0); other modes keep the prefab
                // colour.
                if (inShip.ShieldFreqMode == 1)
                {
                    gameObject.GetComponentInChildren<Light>().color = new Color(1f, 0.6f, 0f);
                }
                return component;
            }
            // The hull ray runs from the hit point toward the ship centre for up to 200 units, so
            // it must start outside the hull collider to find the surface.
            if (!inShip.IsInfected && inShip.Hull_Virtual_MeshCollider != null)
            {
                RaycastHit raycastHit;
                if (inShip.Hull_Virtual_MeshCollider.Raycast(new Ray(worldPos, normalized), out raycastHit, 200f))
                {
                    // The hit point is stored relative to parent so the effect spawns in the right
                    // place even if the parent moves before it fires.
                    base.StartCoroutine(this.OneFrameLater_HullDmgEffect(inShip, parent.InverseTransformPoint(raycastHit.point), raycastHit.normal, parent));
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Spawns the hull-hit effect, waiting until the end of the frame first if shields are up, and
    /// spawning only if the parent and ship still exist and shields are down by then.
    /// </summary>
    private IEnumerator OneFrameLater_HullDmgEffect(PLShipInfoBase inShip, Vector3 relPos, Vector3 worldNormal, Transform parent)
    {
        // The wait happens only when shields are active, giving a shield change in the same frame
        // time to settle before the recheck.
        if (inShip.ShieldIsActive)
        {
            yield return new WaitForEndOfFrame();
        }
        if (parent != null && inShip != null && !inShip.ShieldIsActive)
        {
            this.SpawnHullHitEff(inShip, relPos, worldNormal, parent, 1f);
            // Guardian ships get a second effect at double scale on top of the normal one.
            if (inShip.ShipTypeID == EShipType.E_GUARDIAN)
            {
                this.SpawnHullHitEff(inShip, relPos, worldNormal, parent, 2f);
            }
        }
        yield break;
    }

    /// <summary>
    /// Instantiates "HullHit" (or "AbyssHullHit" while an abyss ship exists) from Resources, facing
    /// along the surface normal and parented to the ship. Scale cancels the parent's scale so it
    /// looks the same size on any parent.
    /// </summary>
    private void SpawnHullHitEff(PLShipInfoBase inShip, Vector3 relPos, Vector3 worldNormal, Transform parent, float scalar = 1f)
    {
        string path = "HullHit";
        if (PLAbyssShipInfo.Instance != null)
        {
            path = "AbyssHullHit";
        }
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(path), parent.TransformPoint(relPos), Quaternion.LookRotation(worldNormal));
        gameObject.transform.SetParent(parent, true);
        if (inShip.GetIsPlayerShip())
        {
            // Player ships use a factor of 3, others 4. With parent lossyScale.x 2 and scalar 1, a
            // player ship's effect gets local scale 0.5 × 3 = 1.5, so its world size is 3.
            gameObject.transform.localScale = Vector3.one * (1f / parent.lossyScale.x) * 3f * scalar;
            return;
        }
        gameObject.transform.localScale = Vector3.one * (1f / parent.lossyScale.x) * 4f * scalar;
    }

    /// <summary>
    /// Projects a point onto the segment from lineStart to lineEnd and clamps to the ends. Point
    /// (5,2,0) on the segment (0,0,0)-(10,0,0) gives (5,0,0); a point past the end gives lineEnd.
    /// </summary>
    public static Vector3 ProjectPointLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
    {
        Vector3 lhs = point - lineStart;
        Vector3 vector = lineEnd - lineStart;
        float magnitude = vector.magnitude;
        Vector3 rhs = vector;
        // For a segment shorter than 1e-6 the direction is left unnormalized and the clamp range
        // is nearly zero, so the result stays at lineStart.
        if (magnitude > 1E-06f)
        {
            rhs /= magnitude;
        }
        float d = Mathf.Clamp(Vector3.Dot(rhs, lhs), 0f, magnitude);
        return lineStart + rhs * d;
    }

    /// <summary>
    /// Squared distance from a point to the nearest point on a segment; compare it with squared
    /// radii to avoid a square root.
    /// </summary>
    public static float ClosestSqDistBetweenSegmentAndPoint(Vector3 line1Start, Vector3 line1End, Vector3 point)
    {
        return Vector3.SqrMagnitude(PLGlobal.ProjectPointLine(point, line1Start, line1End) - point);
    }

    /// <summary>
    /// Squared distance from a segment to the central axis of a character controller's capsule; the
    /// capsule radius is not subtracted.
    /// </summary>
    public static float ClosestSqDistBetweenSegmentAndCharController(Vector3 line1Start, Vector3 line1End, CharacterController charController)
    {
        // The axis centre scales the controller's center offset by localScale.x only, so a
        // uniformly scaled transform is assumed.
        Vector3 origin = charController.transform.position + charController.center * charController.transform.localScale.x;
        // The axis runs half the height above and below the centre along the transform's up
        // vector, scaled the same way.
        return PLGlobal.ClosestSqDistBetweenTwoSegments(line1Start, line1End, origin - charController.transform.up * charController.height * 0.5f * charController.transform.localScale.x, origin + charController.transform.up * charController.height * 0.5f * charController.transform.localScale.x);
    }

    /// <summary>
    /// Squared distance between two segments. It finds the closest parameters s on the first and t
    /// on the second, each kept in 0..1 as numerator and denominator pairs, then measures the
    /// vector between those points.
    /// </summary>
    public static float ClosestSqDistBetweenTwoSegments(Vector3 line1Start, Vector3 line1End, Vector3 line2Start, Vector3 line2End)
    {
        Vector3 v = line1End - line1Start;
        Vector3 v2 = line2End - line2Start;
        Vector3 v3 = line1Start - line2Start;
        float num = Vector3.Dot(v, v);
        float num2 = Vector3.Dot(v, v2);
        float num3 = Vector3.Dot(v2, v2);
        float d = Vector3.Dot(v, v3);
        float d2 = Vector3.Dot(v2, v3);
        // This is a·c − b² (the dot products of the two directions), which is near zero when the
        // segments are nearly parallel.
        float num4 = num * num3 - num2 * num2;
        float num5;
        float num6 = num5 = num4;
        float num7;
        float num8;
        float num9 = num7 = num4;
        // SMALL_NUM is an absolute threshold of 0.01, so very short segments can also take this
        // branch. It fixes s at the first segment's start and takes t from the projection onto the
        // second.
        if (num4 < PLGlobal.SMALL_NUM)
        {
            num5 = 0f;
            num6 = 1f;
            num8 = d2;
            num9 = num3;
        }
        else
        {
            // Unclamped closest parameters as numerators over the shared denominator; s is then
            // clamped to 0..1 and t recomputed for whichever end it hit.
            num5 = num2 * d2 - num3 * d;
            num8 = num * d2 - num2 * d;
            if (num5 < 0.0)
            {
                num5 = 0f;
                num8 = d2;
                num9 = num3;
            }
            else if (num5 > num6)
            {
                num5 = num6;
                num8 = d2 + num2;
                num9 = num3;
            }
        }
        // If t falls outside 0..1 it is clamped to an end of the second segment, and s is
        // recomputed for that end and clamped again.
        if (num8 < 0.0)
        {
            num8 = 0f;
            if (-d < 0.0)
            {
                num5 = 0f;
            }
            else if (-d > num)
            {
                num5 = num6;
            }
            else
            {
                num5 = -d;
                num6 = num;
            }
        }
        else if (num8 > num9)
        {
            // t above its range: the second segment's end is used and s is recomputed against it.
            num8 = num9;
            if (-d + num2 < 0.0)
            {
                num5 = 0f;
            }
            else if (-d + num2 > num)
            {
                num5 = num6;
            }
            else
            {
                num5 = -d + num2;
                num6 = num;
            }
        }
        // Numerators below SMALL_NUM become exactly 0, avoiding division by a tiny denominator.
        // Segments (0,0,0)-(2,0,0) and (1,1,0)-(1,3,0): s = 0.5 and t = 0, giving squared distance
        // 1.
        num7 = ((Mathf.Abs(num5) < PLGlobal.SMALL_NUM) ? 0f : (num5 / num6));
        float num10 = (Mathf.Abs(num8) < PLGlobal.SMALL_NUM) ? 0f : (num8 / num9);
        // The vector between the closest points is r + s·d1 − t·d2, with r the start-to-start
        // offset; only its squared length is returned.
        return (v3 + num7 * v - num10 * v2).sqrMagnitude;
    }

    /// <summary>
    /// Positive shield-frequency amount: a base of 16, plus 8 per point in talent slot 14 of the
    /// ship's friendly class 2 player. Three points give 16 + 24 = 40.
    /// </summary>
    public static int GetShieldFreqPosAmt(PLShipInfoBase ship)
    {
        int num = 16;
        if (PLServer.Instance != null)
        {
            PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(2, ship);
            if (cachedFriendlyPlayerOfClass != null)
            {
                // The talent value is converted to float, multiplied and truncated back to int.
                num += (int)((float)cachedFriendlyPlayerOfClass.Talents[14] * 8f);
            }
        }
        return num;
    }

    /// <summary>
    /// Negative shield-frequency amount: a base of 40, minus 5 per point in the same talent slot.
    /// Three points give 40 − 15 = 25.
    /// </summary>
    public static int GetShieldFreqNegAmt(PLShipInfoBase ship)
    {
        int num = 40;
        if (PLServer.Instance != null)
        {
            PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(2, ship);
            if (cachedFriendlyPlayerOfClass != null)
            {
                num -= (int)((float)cachedFriendlyPlayerOfClass.Talents[14] * 5f);
            }
        }
        return num;
    }

    /// <summary>
    /// Turns off ship-name rendering after two end-of-frame waits, giving the camera time to render
    /// into its target texture before the camera, panel and target are released.
    /// </summary>
    private IEnumerator DisableShipNameRenderingSoon()
    {
        // Two waits span a full frame boundary, so at least one complete render happens after the
        // coroutine starts.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        this.ShipNameRenderCamera.enabled = false;
        this.ShipNameRenderCamera_UIPanel.enabled = false;
        this.ShipNameRenderCamera.targetTexture = null;
        yield break;
    }

    /// <summary>
    /// Checks whether two int timestamps are strictly less than inTimeLimit apart. Subtracting as
    /// long avoids int overflow: 1000 and 1200 with limit 300 give 200 &lt; 300, true.
    /// </summary>
    public static bool WithinTimeLimit(int inTimeA, int inTimeB, int inTimeLimit)
    {
        long value = (long)inTimeA;
        long value2 = (long)inTimeB;
        return Mathf.Abs((float)(value - value2)) < (float)inTimeLimit;
    }

    /// <summary>
    /// Componentwise product; (1,2,3) and (4,5,6) give (4,10,18).
    /// </summary>
    public static Vector3 ScaleVectors(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    /// <summary>
    /// Builds and caches the TalentInfo for a talent: defaults first, then per-talent name,
    /// description, ranks, class, research cost, warp count and prerequisites. Talents without a
    /// case return null and are not cached, so each lookup for them repeats the work.
    /// </summary>
    public static TalentInfo GetTalentInfoForTalentType(ETalents inTalent)
    {
        // The cached object is shared; any change a caller makes to it is seen by all later
        // lookups.
        if (PLGlobal.CachedTalentInfos.ContainsKey((int)inTalent))
        {
            return PLGlobal.CachedTalentInfos[(int)inTalent];
        }
        // Defaults for talents that set nothing else: usable by any class (-1), 3 ranks, no
        // research cost, 3 warps to research, no prerequisite and minimum level 0.
        TalentInfo talentInfo = new TalentInfo();
        talentInfo.ClassID = -1;
        talentInfo.TalentID = (int)inTalent;
        talentInfo.MaxRank = 3;
        // Six cost slots, one per research material kind; IsTalentVisibleForResearch reads the
        // same six indices against the server's material counts.
        talentInfo.ResearchCost = new int[6];
        talentInfo.WarpsToResearch = 3;
        // MAX serves as "extends nothing"; the level II talents set a real base talent and a
        // minimum level of 6.
        talentInfo.ExtendsTalent = ETalents.MAX;
        talentInfo.MinLevel = 0;
        switch (inTalent)
        {
            case ETalents.HEALTH_BOOST:
                talentInfo.Name = "Health Boost";
                talentInfo.Desc = "+20 to max health per rank";
                talentInfo.MaxRank = 5;
                break;
            case ETalents.ARMOR_BOOST:
                talentInfo.Name = "Armor Boost";
                talentInfo.Desc = "+1 Armor per rank";
                talentInfo.MaxRank = 5;
                break;
            case ETalents.WPNS_RELOAD_SPEED:
                talentInfo.Name = "Quick Reload I";
                talentInfo.Desc = "+8% to reload speed per rank";
                talentInfo.MaxRank = 5;
                break;
            case ETalents.WPNS_RELOAD_SPEED_2:
                talentInfo.Name = "Quick Reload II";
                talentInfo.Desc = "+8% to reload speed per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ExtendsTalent = ETalents.WPNS_RELOAD_SPEED;
                // Quick Reload II requires the base talent and level 6, the same pattern as Health
                // Boost II and Armor Boost II.
                talentInfo.MinLevel = 6;
                break;
            case ETalents.E_TURRET_COOLING_CREW_ENGINEER:
                talentInfo.Name = "Turret Cooling Optimizations";
                talentInfo.Desc = "+5% to crew Turret Cooling rate per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 4;
                break;
            case ETalents.E_TURRET_COOLING_CREW_WEAPONS:
                talentInfo.Name = "Turret Cooling Optimizations";
                talentInfo.Desc = "+5% to crew Turret Cooling rate per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 3;
                break;
            case ETalents.HEALTH_BOOST_2:
                talentInfo.Name = "Health Boost II";
                talentInfo.Desc = "+20 to max health per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ExtendsTalent = ETalents.HEALTH_BOOST;
                talentInfo.MinLevel = 6;
                break;
            case ETalents.ARMOR_BOOST_2:
                talentInfo.Name = "Armor Boost II";
                talentInfo.Desc = "+1 Armor per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ExtendsTalent = ETalents.ARMOR_BOOST;
                talentInfo.MinLevel = 6;
                break;
            case ETalents.OXYGEN_TRAINING:
                talentInfo.Name = "Oxygen Survival";
                talentInfo.Desc = "Last 20% longer without oxygen per rank";
                talentInfo.MaxRank = 5;
                break;
            case ETalents.PISTOL_DMG_BOOST:
                talentInfo.Name = "Pistoleer";
                talentInfo.Desc = "Boosts pistol damage by 10% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = -1;
                break;
            case ETalents.QUICK_RESPAWN:
                talentInfo.Name = "Custom DNA";
                talentInfo.Desc = "Decreases respawn time by 12% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = -1;
                break;
            case ETalents.ADVANCED_OPERATOR:
                talentInfo.Name = "Advanced Operator";
                talentInfo.Desc = "Allows use of the main turret systems";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = -1;
                break;
            case ETalents.SENSOR_DISH_CERT:
                talentInfo.Name = "Sensor Dish Certification";
                talentInfo.Desc = "Allows use of the sensor dish";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = -1;
                break;
            case ETalents.CAP_CREW_SPEED_BOOST:
                talentInfo.Name = "Crew Marathon Training";
                talentInfo.Desc = "Increases crew run speed by 6% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 0;
                break;
            case ETalents.CAP_SCAVENGER:
                talentInfo.Name = "Scavenger";
                talentInfo.Desc = "Increases captured credits by 10% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = 0;
                break;
            // Shopping Spree and Turret Range further down have entries here but are not in any
            // list that TalentsForClass returns.
            case ETalents.CAP_SHOP_DISCOUNTS:
                talentInfo.Name = "Shopping Spree";
                talentInfo.Desc = "Reduces prices at shops by 5% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 0;
                talentInfo.ResearchCost[0] = 2;
                talentInfo.ResearchCost[1] = 1;
                break;
            case ETalents.PIL_SHIP_SPEED:
                talentInfo.Name = "Racing School";
                talentInfo.Desc = "Boosts ship thrust 5% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 1;
                break;
            case ETalents.PIL_SHIP_TURNING:
                talentInfo.Name = "Special Inertia Training";
                talentInfo.Desc = "Boosts ship rotation speed 5% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 1;
                break;
            case ETalents.SCI_SENSOR_BOOST:
                talentInfo.Name = "Scanner Alignment";
                talentInfo.Desc = "Boosts ship detection level 10% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 2;
                break;
            case ETalents.SCI_SENSOR_HIDE:
                talentInfo.Name = "Custom Shield Algorithms";
                talentInfo.Desc = "Reduces ship signature level 10% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = 2;
                break;
            case ETalents.SCI_HEAL_NEARBY:
                talentInfo.Name = "Bridge Medic";
                talentInfo.Desc = "Heals nearby allies for a small amount over time";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 2;
                break;
            case ETalents.SCI_FREQ_AMPLIFIER:
                talentInfo.Name = "Frequency Amplification";
                talentInfo.Desc = "Increases positive effects of the shield frequency setting.";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 2;
                break;
            case ETalents.SCI_PROBE_XP:
                talentInfo.Name = "Probe Specialty: XP Gain";
                talentInfo.Desc = "Increased chance to gain extra XP when performing probe research (10% per rank)";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 2;
                talentInfo.ResearchCost[3] = 2;
                talentInfo.ResearchCost[4] = 2;
                break;
            case ETalents.SCI_PROBE_COOLDOWN:
                talentInfo.Name = "Probe Specialty: Cooldown";
                talentInfo.Desc = "Decreased cooldown and capacitor usage when firing probes (-10% per rank)";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 2;
                talentInfo.ResearchCost[3] = 3;
                talentInfo.ResearchCost[4] = 1;
                break;
            case ETalents.ENG_FIRE_REDUCTION:
                talentInfo.Name = "Nano Anti-Fire System";
                talentInfo.Desc = "Slows the spread and growth of fires";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 4;
                break;
            case ETalents.ENG_REPAIR_DRONES:
                talentInfo.Name = "Auto-Repair Module";
                talentInfo.Desc = "Repairs major systems over time";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = 4;
                break;
            case ETalents.ENG_COOLANT_MIX_CUSTOM:
                talentInfo.Name = "Custom Coolant Mix";
                talentInfo.Desc = "Reduces the amount of coolant used by 8% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = 4;
                break;
            case ETalents.WPNS_TURRET_BOOST:
                talentInfo.Name = "Turret Charge Booster";
                talentInfo.Desc = "Increases charge speed of turret you are operating";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 3;
                break;
            case ETalents.WPNS_MISSILE_EXPERT:
                talentInfo.Name = "Missile Expert";
                talentInfo.Desc = "Increases missile lock on rate by 25% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = 3;
                break;
            case ETalents.WPNS_RANGE_BOOST:
                talentInfo.Name = "Turret Range";
                talentInfo.Desc = "Increases your turret's range by 10% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = 3;
                break;
            case ETalents.INC_JETPACK:
                talentInfo.Name = "Custom Jetpack Fuel";
                talentInfo.Desc = "Increases your jetpack's recharge rate by 25% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[0] = 1;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.INC_MAX_WEIGHT:
                talentInfo.Name = "Strength Boost";
                talentInfo.Desc = "Increases carrying capacity by 10 per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = -1;
                break;
            case ETalents.INC_STAMINA:
                talentInfo.Name = "Stamina Boost";
                talentInfo.Desc = "Increases your stamina by 20% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[1] = 2;
                talentInfo.ResearchCost[2] = 1;
                talentInfo.WarpsToResearch = 3;
                break;
            case ETalents.WPNS_REDUCE_PAWN_DMG:
                talentInfo.Name = "Armored Skin Cells";
                talentInfo.Desc = "Decreases incoming damage by 10% per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = 3;
                talentInfo.ResearchCost[0] = 1;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.CAP_ARMOR_BOOST:
                talentInfo.Name = "Crew Heavy Armor Training";
                talentInfo.Desc = "All crew members gain additional Armor (+1 per rank)";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 0;
                talentInfo.ResearchCost[3] = 1;
                talentInfo.ResearchCost[4] = 1;
                talentInfo.WarpsToResearch = 3;
                break;
            case ETalents.SCI_RESEARCH_SPECIALTY:
                talentInfo.Name = "Research Specialty";
                talentInfo.Desc = "Reduces the warps required to research talents by 1";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = 2;
                talentInfo.ResearchCost[3] = 3;
                talentInfo.ResearchCost[5] = 1;
                talentInfo.WarpsToResearch = 3;
                break;
            case ETalents.WPNS_COOLING:
                talentInfo.Name = "Gun Cooling";
                talentInfo.Desc = "All crew guns will cool down 5% faster per rank";
                talentInfo.MaxRank = 4;
                talentInfo.ClassID = 3;
                talentInfo.ResearchCost[0] = 2;
                talentInfo.ResearchCost[2] = 1;
                talentInfo.ResearchCost[4] = 2;
                talentInfo.WarpsToResearch = 4;
                break;
            case ETalents.ENG_WARP_CHARGE_BOOST:
                talentInfo.Name = "Warp Charge Booster";
                talentInfo.Desc = "Increases the warp drive charge rate by 20% per rank";
                talentInfo.MaxRank = 3;
                talentInfo.ClassID = 4;
                talentInfo.ResearchCost[2] = 1;
                talentInfo.ResearchCost[4] = 1;
                talentInfo.WarpsToResearch = 3;
                break;
            case ETalents.INC_TURRET_ZOOM:
                talentInfo.Name = "Turret Zoom";
                talentInfo.Desc = "Increases the zoom in turrets by 15% per rank";
                talentInfo.MaxRank = 3;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[3] = 1;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.INC_HEALING_RATE:
                talentInfo.Name = "Atrium Healing Enhancement";
                talentInfo.Desc = "Increases the rate you heal in Atriums by 40% per rank";
                talentInfo.MaxRank = 3;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[0] = 3;
                talentInfo.WarpsToResearch = 3;
                break;
            case ETalents.INC_ENEMY_ATRIUM_HEAL:
                talentInfo.Name = "Cloaked DNA";
                talentInfo.Desc = "Causes enemy atriums to heal you";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[0] = 1;
                talentInfo.ResearchCost[4] = 2;
                talentInfo.ResearchCost[5] = 2;
                talentInfo.WarpsToResearch = 5;
                break;
            case ETalents.SCI_SCANNER_RESEARCH_MAT:
                talentInfo.Name = "Scanner Mode: Research Materials";
                talentInfo.Desc = "Allows the scanner to detect research materials";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[3] = 3;
                talentInfo.ResearchCost[4] = 1;
                talentInfo.WarpsToResearch = 4;
                break;
            case ETalents.SCI_SCANNER_PICKUPS:
                talentInfo.Name = "Scanner Mode: Item Pickups";
                talentInfo.Desc = "Allows the scanner to detect item pickups";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[3] = 1;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.PIL_REDUCE_HULL_DAMAGE:
                talentInfo.Name = "Reaction Time";
                talentInfo.Desc = "Reduces incoming hull damage by 5% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 1;
                talentInfo.ResearchCost[1] = 2;
                talentInfo.ResearchCost[3] = 2;
                talentInfo.WarpsToResearch = 5;
                break;
            case ETalents.PIL_REDUCE_SYS_DAMAGE:
                talentInfo.Name = "Damage Mitigation";
                talentInfo.Desc = "Reduces incoming system damage by 5% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 1;
                talentInfo.ResearchCost[1] = 2;
                talentInfo.ResearchCost[5] = 2;
                talentInfo.WarpsToResearch = 5;
                break;
            case ETalents.INC_ALLOW_ENCUMBERED_SPRINT:
                talentInfo.Name = "Encumbered Sprint";
                talentInfo.Desc = "Allows sprinting while encumbered";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[1] = 1;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.WPNS_BOOST_CREW_TURRET_DAMAGE:
                talentInfo.Name = "Turret Damage Booster";
                talentInfo.Desc = "All friendly ship turrets will deal 4% more damage per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 3;
                talentInfo.ResearchCost[1] = 3;
                talentInfo.ResearchCost[5] = 2;
                talentInfo.WarpsToResearch = 5;
                break;
            case ETalents.WPNS_BOOST_CREW_TURRET_CHARGE:
                talentInfo.Name = "Upgraded Turret Power Conduits";
                talentInfo.Desc = "All friendly ship turrets will charge 4% faster per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 3;
                talentInfo.ResearchCost[2] = 3;
                talentInfo.ResearchCost[4] = 2;
                talentInfo.WarpsToResearch = 5;
                break;
            case ETalents.PIL_KEEN_EYES:
                talentInfo.Name = "Custom Eye Implants";
                talentInfo.Desc = "Piloting UI provides additional information";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = 1;
                talentInfo.ResearchCost[3] = 2;
                talentInfo.ResearchCost[4] = 1;
                talentInfo.WarpsToResearch = 3;
                break;
            case ETalents.ANTI_RAD_INJECTION:
                talentInfo.Name = "Anti-Radiation Injection";
                talentInfo.Desc = "Radiation damage is 8% less per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = -1;
                talentInfo.ResearchCost[1] = 3;
                talentInfo.ResearchCost[3] = 1;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.ENG_AUX_POWER_BOOST:
                talentInfo.Name = "Auxiliary Power";
                talentInfo.Desc = "Aux systems generate 10% more power per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 4;
                talentInfo.ResearchCost[0] = 3;
                talentInfo.ResearchCost[4] = 2;
                talentInfo.WarpsToResearch = 4;
                break;
            case ETalents.CAP_DIPLOMACY:
                talentInfo.Name = "Diplomacy";
                talentInfo.Desc = "Diplomatic actions are 5% more likely to succeed per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 0;
                break;
            case ETalents.CAP_INTIMIDATION:
                talentInfo.Name = "Intimidation";
                talentInfo.Desc = "Intimidation actions are 5% more likely to succeed per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 0;
                break;
            case ETalents.ENG_SALVAGE:
                talentInfo.Name = "Extraction Training";
                talentInfo.Desc = "Increases chance of succesful extraction by 2% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 4;
                break;
            case ETalents.ENG_COREPOWERBOOST:
                talentInfo.Name = "Reactor Calibration";
                talentInfo.Desc = "Increases core reactor output by 2% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 4;
                talentInfo.ResearchCost[0] = 2;
                talentInfo.ResearchCost[2] = 2;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.ENG_CORECOOLINGBOOST:
                talentInfo.Name = "Reactor Cooling Specialist";
                talentInfo.Desc = "Decreases core reactor heat output by 2% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 4;
                talentInfo.ResearchCost[1] = 2;
                talentInfo.ResearchCost[3] = 2;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.CAP_SCREEN_DEFENSE:
                talentInfo.Name = "Screen Defensive Measures";
                talentInfo.Desc = "Increases friendly screen capture time by 5% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 0;
                talentInfo.ResearchCost[0] = 3;
                talentInfo.WarpsToResearch = 3;
                break;
            case ETalents.WPN_SCREEN_HACKER:
                talentInfo.Name = "Screen Hacker";
                talentInfo.Desc = "Decreases enemy screen capture time by 5% per rank";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 3;
                talentInfo.ResearchCost[4] = 2;
                talentInfo.WarpsToResearch = 3;
                break;
            case ETalents.WPN_AMMO_BOOST:
                talentInfo.Name = "Reloader";
                talentInfo.Desc = "Small chance of gaining some ammo every shot";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 3;
                talentInfo.ResearchCost[5] = 1;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.CAP_SCREEN_SAFETY:
                talentInfo.Name = "Screen Safety Systems";
                talentInfo.Desc = "Decreases chance of ship screens exploding in battle";
                talentInfo.MaxRank = 5;
                talentInfo.ClassID = 0;
                talentInfo.ResearchCost[5] = 2;
                talentInfo.WarpsToResearch = 2;
                break;
            case ETalents.ITEM_UPGRADER_OPERATOR:
                talentInfo.Name = "Item Upgrader Operator";
                talentInfo.Desc = "Allows use of the Item Upgrader";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = -1;
                break;
            case ETalents.COMPONENT_UPGRADER_OPERATOR:
                talentInfo.Name = "Component Upgrader Operator";
                talentInfo.Desc = "Allows use of the Component Upgrader";
                talentInfo.MaxRank = 1;
                talentInfo.ClassID = -1;
                break;
            // Unknown talents get null, and callers must check for it.
            default:
                return null;
        }
        // Cached under the talent's integer value so the next lookup skips the switch.
        PLGlobal.CachedTalentInfos[(int)inTalent] = talentInfo;
        return talentInfo;
    }

    /// <summary>
    /// Colour for research material type IDs 1 to 5; any other ID, including 0, is white.
    /// </summary>
    public static Color GetResearchMaterialColor(int researchMatTypeID)
    {
        switch (researchMatTypeID)
        {
            case 1:
                return Color.blue;
            case 2:
                return Color.yellow;
            case 3:
                return Color.green;
            case 4:
                return Color.magenta;
            case 5:
                return Color.red;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Background colour for a ware, checked in order: experimental before contraband before
    /// important, so a ware flagged as both experimental and contraband shows the experimental
    /// colour. Null and plain wares are white.
    /// </summary>
    public static Color GetColorBGForWare(PLWare ware)
    {
        if (ware == null)
        {
            return Color.white;
        }
        if (ware.Experimental)
        {
            return PLGlobal.Instance.ExperimentalItemColor;
        }
        if (ware.Contraband)
        {
            return Color.red;
        }
        if (ware.ImportantItem)
        {
            return PLGlobal.Instance.ImportantItemColor;
        }
        return Color.white;
    }

    /// <summary>
    /// A talent is shown for research only when a server exists, the talent is still locked, no
    /// research is in progress (TalentToResearch is MAX), and the crew holds more than half of its
    /// total material cost.
    /// </summary>
    public static bool IsTalentVisibleForResearch(ETalents inTalent)
    {
        // Any failed condition, or an unknown talent, returns false.
        if (PLServer.Instance != null && !PLServer.Instance.IsTalentUnlocked(inTalent) && PLServer.Instance.TalentToResearch == ETalents.MAX)
        {
            TalentInfo talentInfoForTalentType = PLGlobal.GetTalentInfoForTalentType(inTalent);
            if (talentInfoForTalentType != null)
            {
                int num = 0;
                int num2 = 0;
                // Holdings count only up to each slot's cost, so extra material of one kind cannot
                // stand in for another. Costs [2,1,0,0,0,0] with holdings [1,5,...] give 1 + 1 = 2
                // of 3, about 0.67, so the talent is visible.
                for (int i = 0; i < 6; i++)
                {
                    if (talentInfoForTalentType.ResearchCost[i] > 0)
                    {
                        num += talentInfoForTalentType.ResearchCost[i];
                        num2 += Mathf.Min(talentInfoForTalentType.ResearchCost[i], (int)PLServer.Instance.ResearchMaterials[i]);
                    }
                }
                float num3 = (float)num2;
                float num4 = (float)num;
                // With no cost at all the ratio is 0/0, which is NaN, and the comparison returns
                // false.
                return num3 / num4 > 0.5f;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Scales the internal temperature by 73.51 after adding up to ±0.005 of random jitter, then
    /// formats it in the chosen unit. An input of 1.0 shows about 74.
    /// </summary>
    public static string GetTempStringFromTemp(float temp)
    {
        // The jitter is added before scaling, so the displayed value can vary by about ±0.37
        // between calls.
        return PLGlobal.FormatTempString((temp + UnityEngine.Random.Range(-0.005f, 0.005f)) * 73.51f);
    }

    /// <summary>
    /// The scaled value is in Fahrenheit: option 0 shows it as is, 1 converts to Celsius, 2 to
    /// Kelvin; unknown options fall back to Fahrenheit. Values round to whole numbers.
    /// </summary>
    private static string FormatTempString(float temp)
    {
        switch (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("TempUnits"))
        {
            case 0:
                return temp.ToString("0");
            case 1:
                // 73.51 °F gives (73.51 − 32) × 0.555555 ≈ 23 °C, and adding 273.15 gives about
                // 296 K.
                return ((temp - 32f) * 0.555555f).ToString("0");
            case 2:
                return ((temp - 32f) * 0.555555f + 273.15f).ToString("0");
            default:
                return temp.ToString("0");
        }
    }

    /// <summary>
    /// Applies a corrective torque toward targetRot and returns the unscaled torque. A null
    /// rigidbody returns zero and nothing is applied.
    /// </summary>
    public static Vector3 RotateRigidbodyWithTorque(Rigidbody inRigidbody, Quaternion targetRot, float ForceScale)
    {
        if (inRigidbody != null)
        {
            Vector3 vector = targetRot * Vector3.forward;
            Vector3 vector2 = targetRot * Vector3.up;
            vector.Normalize();
            vector2.Normalize();
            // Yaw error is the target forward's component along the body's right axis; pitch error
            // is its component along up; roll error is the body's right axis dotted with the
            // target up.
            float num = Vector3.Dot(vector, inRigidbody.transform.right);
            float num2 = Vector3.Dot(vector, inRigidbody.transform.up);
            float num3 = Vector3.Dot(inRigidbody.transform.right, vector2);
            // Each term is signed to reduce its error: a target to the right gives positive torque
            // about up, turning the nose right; a target above gives negative torque about right,
            // raising the nose.
            Vector3 vector3 = inRigidbody.transform.up * num + inRigidbody.transform.right * -num2 + inRigidbody.transform.forward * -num3;
            inRigidbody.AddTorque(vector3 * ForceScale);
            return vector3;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Sends the RPC only when this client does not own the view: scene views go to the master
    /// client, others to the view's owner. On the owner nothing is sent, so the caller must handle
    /// the local case itself.
    /// </summary>
    public static void SendNetworkMessageIfNotLocal(string msg, PhotonView photonView, params object[] args)
    {
        if (!photonView.isMine)
        {
            // Scene views have no owning player, so the master client handles them.
            if (photonView.isSceneView)
            {
                photonView.RPC(msg, PhotonTargets.MasterClient, args);
                return;
            }
            photonView.RPC(msg, photonView.owner, args);
        }
    }

    /// <summary>
    /// Returns a damage factor from 1 at the blast centre to 0 at DamageRadius, using the target's
    /// collision spheres when it has any, else its transform. Outside the radius the result stays
    /// float.MinValue, which callers must treat as "no damage".
    /// </summary>
    public static float DamageAlphaBasedOnCombatTargetAsPosition(PLCombatTarget combatTarget, Vector3 damagePos, float DamageRadius)
    {
        float result = float.MinValue;
        if (combatTarget.MyCollisionSpheres == null || combatTarget.MyCollisionSpheres.Length == 0)
        {
            // Distance checks use squared values; the square root is taken only when inside.
            // Radius 10 and distance 4 give 1 − 0.4 = 0.6.
            float num = Vector3.SqrMagnitude(combatTarget.transform.position - damagePos);
            if (num < DamageRadius * DamageRadius)
            {
                float num2 = Mathf.Sqrt(num);
                result = 1f - Mathf.Clamp01(num2 / DamageRadius);
            }
        }
        else
        {
            // With collision spheres, the sphere closest to the blast decides: the highest factor
            // among them is kept, and null spheres are skipped.
            foreach (PLPawnCollisionSphere pawnCollisionSphere in combatTarget.MyCollisionSpheres)
            {
                if (pawnCollisionSphere != null)
                {
                    float num3 = Vector3.SqrMagnitude(pawnCollisionSphere.transform.position - damagePos);
                    if (num3 < DamageRadius * DamageRadius)
                    {
                        float num4 = Mathf.Sqrt(num3);
                        float num5 = 1f - Mathf.Clamp01(num4 / DamageRadius);
                        if (num5 > result)
                        {
                            result = num5;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// With the quadratic's leading coefficient fixed at 0, the first branch below always returns.
    /// The result is the unit vector from end toward start: start (0,0,0), end (10,0,0) and vel 5
    /// give (-1,0,0).
    /// </summary>
    public static Vector3 CalculateFiringSolution(Vector3 start, Vector3 end, float vel)
    {
        Vector3 vector = start - end;
        float num = 0f;
        // With a zero relative velocity this reduces to −4·vel², and num3 is 4 times the squared
        // distance.
        float num2 = -4f * (Vector3.Dot(Vector3.zero, vector) + vel * vel);
        float num3 = Vector3.Dot(vector, vector) * 4f;
        if (4f * num * num3 > num2 * num2)
        {
            return Vector3.zero;
        }
        // Here the time is |start − end| / vel; dividing twice the offset by 2·vel·time leaves the
        // normalized offset.
        if (num == 0f)
        {
            float num7 = Mathf.Sqrt(-num3 / num2);
            return (2f * vector - Vector3.zero * num7 * num7) / (2f * vel * num7);
        }
        float num4 = Mathf.Sqrt((-num2 + Mathf.Sqrt(num2 * num2 - 4f * num * num3)) / (2f * num));
        float num5 = Mathf.Sqrt((-num2 - Mathf.Sqrt(num2 * num2 - 4f * num * num3)) / (2f * num));
        float num6 = -1f;
        if (num4 < 0f)
        {
            if (num5 < 0f)
            {
                return Vector3.zero;
            }
            num6 = num5;
        }
        else if (num5 < 0f)
        {
            num6 = num4;
        }
        else
        {
            num6 = Mathf.Min(num4, num5);
        }
        return (2f * vector - Vector3.zero * num6 * num6) / (2f * vel * num6);
    }

    /// <summary>
    /// Case-insensitive lookup by name: the query is lowercased and compared with each entry's
    /// stored lowercase name. The first match in load order wins; no match returns null.
    /// </summary>
    public GeneralInfo GetGXEntryWithName(string name)
    {
        name = name.ToLower();
        using (List<GeneralInfo>.Enumerator enumerator = this.AllGeneralInfos.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                GeneralInfo generalInfo = enumerator.Current;
                if (generalInfo.Name_lower == name)
                {
                    return generalInfo;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True when no collider on bit 0 of the layer mask (Unity's Default layer) overlaps a sphere
    /// of the given radius around pos.
    /// </summary>
    public static bool CheckNow_IsNotEnclosedSpacePosition(Vector3 pos, float radius = 1f)
    {
        return !Physics.CheckSphere(pos, radius, 1);
    }

    /// <summary>
    /// Starts at float.MinValue so the scanner camera stays off until the first
    /// RequestScannerCamera call.
    /// </summary>
    [HideInInspector]
    private float LastRequestScannerCameraTime = float.MinValue;

    /// <summary>
    /// Minimum frame gap: a set is accepted only when more than this many frames have passed since
    /// the last one.
    /// </summary>
    private int m_BottomInfoLabelStringSetTimer = 1;

    /// <summary>
    /// After more than this many frames without an accepted set, Update clears the bottom label.
    /// </summary>
    private int m_BottomInfoLabelStringSetMaxTimer = 10;

    /// <summary>
    /// Relative path, resolved against the process's working directory, not the data folder.
    /// </summary>
    private string GeneralInfoFilename = "gx.xml";

    /// <summary>
    /// Filled in document order by CreateGeneralInfoFromXMLNode, so each entry's ID is its index
    /// here.
    /// </summary>
    public List<GeneralInfo> AllGeneralInfos = new List<GeneralInfo>();

    [HideInInspector]
    public string LastRenderedShipName = "";

    /// <summary>
    /// Starts at -10 so the first Steam Cloud sync is not held back by the 5-second spacing.
    /// </summary>
    private float LastSteamCloudSyncRemoteRequestTime = -10f;

    /// <summary>
    /// Relative path for the local AI file, used for loading, autosaving, deleting and Steam Cloud
    /// sync.
    /// </summary>
    private string aiDataFileName = "stored.aidata";

    public static bool IntroFinished = false;

    public static int MainMenuLevelID = 1;

    public static int PostGameLevelID = 133;

    public static int NumWarpChargeStages = 3;

    /// <summary>
    /// Threshold in ClosestSqDistBetweenTwoSegments both for treating segments as parallel and for
    /// rounding small numerators to zero.
    /// </summary>
    private static float SMALL_NUM = 0.01f;

    [HideInInspector]
    public static Dictionary<KeyValuePair<Vector3, Vector3>, bool> LineOfSightCache = new Dictionary<KeyValuePair<Vector3, Vector3>, bool>();

    /// <summary>
    /// Per-class talent lists filled lazily by TalentsForClass; static, so the cache lasts for the
    /// whole process.
    /// </summary>
    private static Dictionary<int, List<ETalents>> cachedTalentsForClass = new Dictionary<int, List<ETalents>>();

    /// <summary>
    /// TalentInfo objects keyed by the talent's integer value, filled lazily by
    /// GetTalentInfoForTalentType; only known talents are stored.
    /// </summary>
    private static Dictionary<int, TalentInfo> CachedTalentInfos = new Dictionary<int, TalentInfo>();
}
