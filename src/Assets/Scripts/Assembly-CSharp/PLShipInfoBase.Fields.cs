/*
 * Holds the per-ship state of PLShipInfoBase: identity and team, AI behaviour tuning, reactor,
 * cloaking, shield and warp status, thruster visuals and sound, probes, viruses and damage
 * bookkeeping, plus two delegate types for kill and warp callbacks. Many event stamps start at
 * float.MinValue or int.MinValue, so an untouched ship begins with those events far in the past,
 * and the ship controller ID starts at -1. Static members hold one value shared by every ship
 * instance rather than one per ship.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class PLShipInfoBase : PLSpaceTarget
{
	public bool IsShipInfoBase = true;

	public string GX_ID = "";

	/// <summary>
	/// ObscuredString keeps the name obscured in memory and converts implicitly from and to string,
	/// which is why a plain "" literal can initialise it.
	/// </summary>
	public ObscuredString ShipName = "";

	public EShipType ShipTypeID = EShipType.E_NONE;

	[HideInInspector]
	public string SelectedActorID = "";

	public int TeamID = -1;

	public Dictionary<string, float> TestDPSDamageByTurretName = new Dictionary<string, float>();

	public Dictionary<int, float> IncomingDmg_ByShipID = new Dictionary<int, float>();

	/// <summary>
	/// Static, so one send time is shared across all ships; it starts at -1800 rather than
	/// float.MinValue.
	/// </summary>
	private static float LastPlayershipCompAnalyticsSendTime = -1800f;

	/// <summary>
	/// Five slots, one per turret index; elements start at 0, not at a MinValue sentinel.
	/// </summary>
	private float[] LocalRequestedChangeTime_Turret = new float[5];

	public List<Collider> ExtraColliders = new List<Collider>();

	public PLDictionary<int, float> LapTimes = new PLDictionary<int, float>();

	protected float DisengageTargetShipRandomCheckTime = 0.5f;

	protected int DisengageTargetShipRandomMax = 4;

	protected float ThrustBrightnessMultiplier = 1f;

	public float OrbitCameraMinDistance = 60f;

	public float OrbitCameraMaxDistance = 220f;

	public float SensorDishCollectingScrapRange = 1400f;

	protected ObscuredInt sensorDishTargetShipID = -1;

	[HideInInspector]
	public float MinDistToActivate_FlyToObjectPriority = 150f;

	private List<ThrusterInfo> AllThrusterInfos = new List<ThrusterInfo>();

	private List<ThrusterInfo> AllReverseThrusterInfos = new List<ThrusterInfo>();

	protected string ThrusterSFXEventName = "intrepid_external_thruster_large";

	/// <summary>
	/// Two flags, so thruster sound state is tracked for exactly two indices.
	/// </summary>
	private bool[] IsPlayingThrusterSFX = new bool[2];

	protected List<ThrusterMatInfo> ThrusterRendererMaterials = new List<ThrusterMatInfo>();

	private List<ThrusterMatInfo> ReverseThrusterRendererMaterials = new List<ThrusterMatInfo>();

	protected bool m_ConsiderBoostActions = true;

	public bool DropScrap = true;

	protected bool EnableDropScrapOfOwnComponents = true;

	private float LastShieldsDisableRequestTime = float.MinValue;

	public float BehaviorChance_Bravery = 1f;

	public float BehaviorChance_Aggressiveness = 1f;

	/// <summary>
	/// Server times are ints, so a difference such as now - int.MinValue wraps in unchecked
	/// arithmetic: 1000 - int.MinValue gives -2147482648, not a large positive gap.
	/// </summary>
	public int LastBeginWarpServerTime = int.MinValue;

	private bool AI_AutoShipTargetingEnabled = true;

	public float ReactorTotalPowerLimitPercent = 1f;

	public float ReactorTotalPowerLimitEditTime = float.MinValue;

	public float ReactorCoolantLevelPercent = 1f;

	public float ReactorCoolingPumpStateEditTime = float.MinValue;

	public bool ReactorCoolingEnabled = true;

	protected int CurrentShipControllerPlayerID = -1;

	/// <summary>
	/// Unlike CurrentShipControllerPlayerID, which starts at -1, these five entries start at 0.
	/// </summary>
	protected int[] CurrentTurretControllerPlayerID = new int[5];

	public int ReactorLastCoreEjectServerTime = int.MinValue;

	public float ReactorLastCoreEjectServerTimeEditTime = float.MinValue;

	public int LastReactorMeltdownBeginTime = int.MinValue;

	public float WarpCapsuleIsLoadedEditTime = float.MinValue;

	public float ReactorOverheatTime = -99999f;

	/// <summary>
	/// Private with a fixed initial value of 10 seconds; only this class can change it.
	/// </summary>
	private float ReactorOverheatDownTime = 10f;

	public float SelectedDistressSignalNetIDEditTime = float.MinValue;

	public float DistressSignalActiveEditTime = float.MinValue;

	[HideInInspector]
	public float LastCloakingSystemActivatedTime = float.MinValue;

	protected float LastCloakingSystemBeginPrimedTime = float.MinValue;

	[HideInInspector]
	public float LastCloakingSystemActivated_LocalTime = float.MinValue;

	[HideInInspector]
	public float LastCloakingSystemPriming_LocalTime = float.MinValue;

	protected List<PLProbeInstance> LaunchedProbes = new List<PLProbeInstance>();

	private int m_MainTurretActivationTimeServerMilliseconds = int.MinValue;

	public float LastEnergySphereActivationTime = -500f;

	public PLDictionary<int, PLVirus> VirusSendQueue = new PLDictionary<int, PLVirus>();

	public int LastVirusSendQueueTime = int.MinValue;

	private int m_TagID = -1;

	/// <summary>
	/// Static counter shared by every ship instance, so IDs drawn from it are not reset per ship.
	/// </summary>
	public static int ComponentIDCounter = 0;

	public List<int> Ships_MinDetectCompHistory = new List<int>();

	protected float DragMultiplier = 1f;

	protected float AngDragMultiplier = 1f;

	public float HostileRange = 800f;

	public bool ShieldIsActive = true;

	/// <summary>
	/// Starts at byte.MaxValue, 255, with all eight bits set.
	/// </summary>
	public byte AuxConfig = byte.MaxValue;

	public float AuxConfig_LastLocalEditTime = float.MinValue;

	private List<Light> ExteriorShipSpotLights = new List<Light>();

	protected bool AI_IsAutoAggressive = true;

	public float InertiaGenEditTime = float.MinValue;

	private int m_TargetSpaceTargetIDFromServer = -1;

	private float LastRandomRollForNullTargetTime = float.MinValue;

	/// <summary>
	/// One System.Random is shared by all instances, so rolls made by different ships draw from the
	/// same sequence.
	/// </summary>
	private static System.Random rng = new System.Random();

	private string CurrentPlayingThrusterSFXName = "";

	public float LastEMSweepStartTime = float.MinValue;

	public float LastCaptainTargetedShipIDLocallyChangedTime = float.MinValue;

	public float LastSelectedMissileLauncherLocallyEditTime = float.MinValue;

	protected bool CanFireProbes = true;

	public float LastDamageRecievedTime = float.MinValue;

	public float LastHullDamageRecievedTime = float.MinValue;

	public float LastShldDamageRecievedTime = float.MinValue;

	protected bool ShouldUseExteriorRendererMeshAsHullMesh = true;

	private bool m_ShouldCreateDefaultComponents = true;

	public int SuperShieldChargeReadyTime = int.MinValue;

	public int SuperShieldActivateStartTime = int.MinValue;

	public int SuperShieldActivateEndTime = int.MinValue;

	public float LastBoostDragTime = float.MinValue;

	private List<GameObject> ActiveFlames = new List<GameObject>();

	public List<int> HostileShips = new List<int>();

	protected List<int> AttackingShips_RepRemoved = new List<int>();

	private List<PLSensorObject> AllSensorObjects = new List<PLSensorObject>();

	public delegate void OnShipKilled_delegate();

	/// <summary>
	/// Callbacks of this type receive the warp target as an int.
	/// </summary>
	public delegate void OnShipWarp_delegate(int warpTo);
}
