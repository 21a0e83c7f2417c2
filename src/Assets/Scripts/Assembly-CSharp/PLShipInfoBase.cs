/*
 * Holds per-ship state and behaviour for a space target: stats, warp and sensor data, pilot and
 * turret control, and combat ratings read by the sensor readout. SetupShipStats builds a fresh
 * PLShipStats, and most other methods here read from it, so it must run before GetCombatLevel, the
 * virus checks or AddSensorStrings. Control changes follow a request-then-broadcast path over
 * Photon: a Request RPC decides whether to grant control, then a New RPC sent to all clients calls
 * the matching Set method. Each client then activates or deactivates the piloting system or turret
 * only when the local player is involved.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using Photon;
using UnityEngine;

public partial class PLShipInfoBase : PLSpaceTarget
{
	/// <summary>
	/// The ship's ID is the inherited space-target ID, stored as an ObscuredInt, so setting either
	/// one changes both.
	/// </summary>
	public int ShipID
	{
		get
		{
			return this.m_SpaceTargetID;
		}
		set
		{
			this.m_SpaceTargetID = (ObscuredInt)value;
		}
	}

	public bool FlightAIEnabled
	{
		get
		{
			return this.m_FlightAIEnabled;
		}
		set
		{
			this.m_FlightAIEnabled = value;
		}
	}

	public event PLShipInfoBase.OnShipKilled_delegate OnShipKilled;

	public event PLShipInfoBase.OnShipWarp_delegate OnEnemyShipWarp;

	/// <summary>
	/// Wraps an ObscuredInt field; the setter converts the plain int on assignment.
	/// </summary>
	public int SensorDishTargetShipID
	{
		get
		{
			return this.sensorDishTargetShipID;
		}
		set
		{
			this.sensorDishTargetShipID = (ObscuredInt)value;
		}
	}

	public float GetLifetime()
	{
		return this.Lifetime;
	}

	public bool IsInfected
	{
		get
		{
			return this.m_IsInfected;
		}
		set
		{
			this.m_IsInfected = value;
		}
	}

	public bool GetHasSerializedView
	{
		get
		{
			return this.HasSerializedView;
		}
	}

	public bool HasBeenDestroyed
	{
		get
		{
			return this.m_HasBeenDestroyed;
		}
		set
		{
			this.m_HasBeenDestroyed = value;
		}
	}

	public int InvadersOnboard
	{
		get
		{
			return this.m_InvadersOnboard;
		}
		set
		{
			this.m_InvadersOnboard = value;
		}
	}

	public bool GetHasBeenDestroyed()
	{
		return this.HasBeenDestroyed;
	}

	public MeshCollider GetExteriorMeshCollider()
	{
		return this.ExteriorMeshCollider;
	}

	public bool ShouldCreateDefaultComponents
	{
		get
		{
			return this.m_ShouldCreateDefaultComponents;
		}
		set
		{
			this.m_ShouldCreateDefaultComponents = value;
		}
	}

    /// <summary>
    /// Writes are ignored when the value is unchanged, or when the ship reports itself abandoned
    /// and is not the player's ship. An accepted change stamps LastAlertLevelSetTime with Time.time
    /// and then calls AlertLevelWarning.
    /// </summary>
    public int AlertLevel
    {
        get
        {
            return this.m_AlertLevel;
        }
        set
        {
            if (this.m_AlertLevel != value && (!this.IsAbandoned() || this.GetIsPlayerShip()))
            {
                this.LastAlertLevelSetTime = Time.time;
                this.m_AlertLevel = value;
                this.AlertLevelWarning();
            }
        }
    }

	public virtual void OnChildDSODestroyed(PLDamageableSpaceObject dso)
	{
	}

	/// <summary>
	/// Base behaviour only records when damage arrived; LastTookDamageTime returns this stamp.
	/// </summary>
	public virtual void OnChildDSODamage(PLDamageableSpaceObject dso, Vector3 hitPoint, Vector3 hitNormal)
	{
		this.LastDamageRecievedTime = Time.time;
	}

	public void AlertLevelWarning()
	{
	}

	/// <summary>
	/// Stores the current frame number, so the flag expires on its own and never needs clearing.
	/// </summary>
	public void FlagForCloseRangeCombat()
	{
		this.lastFrame_FlaggedForCloseRangeCombat = Time.frameCount;
	}

	public bool IsFlaggedForCloseRangeCombat()
	{
		// True for the flagging frame and the next four; for example, flagged on frame 100, it is
		// true through frame 104 and false from frame 105.
		return Time.frameCount - this.lastFrame_FlaggedForCloseRangeCombat < 5;
	}

	/// <summary>
	/// Sums weighted stats into a single rating: each equipped component adds price^0.8 × 0.001,
	/// plus linear terms for hull, armor, shields, thrust and reactor output. Example: a component
	/// with a scaled price of 1000 adds about 0.251, and HullMax 1000 adds 5. Null slots and
	/// unequipped components add nothing.
	/// </summary>
	public float GetCombatLevel()
	{
		float num = 0f;
		for (int i = 0; i < this.MyStats.AllComponents.Count; i++)
		{
			PLShipComponent pLShipComponent = this.MyStats.AllComponents[i];
			if (pLShipComponent != null && pLShipComponent.IsEquipped)
			{
				num += Mathf.Pow((float)pLShipComponent.GetScaledMarketPrice(true), 0.8f) * 0.001f;
			}
		}
		num += this.MyStats.HullMax * 0.005f;
		num += this.MyStats.HullArmor * 10f;
		num += this.MyStats.ShieldsMax * 0.01f;
		// In warp, shield charge rate counts at one tenth of its normal weight (0.01 instead of
		// 0.1), so a ship in warp reads weaker.
		if (!this.InWarp)
		{
			num += this.MyStats.ShieldsChargeRateMax * 0.1f;
		}
		else
		{
			num += this.MyStats.ShieldsChargeRateMax * 0.1f * 0.1f;
		}
		num += this.MyStats.ThrustOutputMax * 0.01f;
		return num + this.MyStats.ReactorOutputMax * 0.0005f;
	}

	/// <summary>
	/// Returns the hull fraction; for example, 300 / 1200 gives 0.25. Null stats or a zero HullMax
	/// return 0 instead of dividing.
	/// </summary>
	public override float GetHPAlphaCurrent()
	{
		if (this.MyStats == null)
		{
			return 0f;
		}
		if (this.MyStats.HullMax == 0f)
		{
			return 0f;
		}
		return this.MyStats.HullCurrent / this.MyStats.HullMax;
	}

	public override float LastTookDamageTime()
	{
		return this.LastDamageRecievedTime;
	}

	public bool IsDrone
	{
		get
		{
			return this.m_IsDrone;
		}
		set
		{
			this.m_IsDrone = value;
		}
	}

	public void SetAutoShipTargetingEnabled(bool isEnabled)
	{
		this.AI_AutoShipTargetingEnabled = isEnabled;
	}

	public virtual bool CanSwapComponentsWithoutDepot()
	{
		return false;
	}

	/// <summary>
	/// Replaces any existing MyStats with a new object, so stats set before this call are lost;
	/// overrides can add to or change these defaults afterwards.
	/// </summary>
	public virtual void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		this.MyStats = new PLShipStats(this);
		this.MyStats.isPreview = previewStats;
		this.MyStats.Mass = 380f;
		// Global limits give the most slots of each type a ship may have, while SetSlotLimit below
		// sets the starting count. For example, inertia thrusters start at 1 of a possible 4, and
		// salvage systems start at 0 of 1.
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_HULL, 4);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_SHLD, 4);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_TURRET, 25);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_WARP, 2);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_REACTOR, 2);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_REAC_COOLING, 2);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_O2, 2);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_CPU, 16);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_CARGO, 20);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_HIDDENCARGO, 3);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_AIRLOCK, 1);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_PROGRAM, 12);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_VIRUS, 12);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 5);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_DISTRESS_SIGNAL, 5);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 5);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_AUTO_TURRET, 0);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 4);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 4);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_BISCUIT_BOMB, 1);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_CLOAKING_SYS, 1);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_COMP_POLYTECH_MODULE, 2);
		this.MyStats.SetGlobalSlotLimit(ESlotType.E_POWERED_ARMOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_AIRLOCK, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_PROGRAM, 12);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_VIRUS, 12);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_DISTRESS_SIGNAL, 5);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_AUTO_TURRET, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_BISCUIT_BOMB, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CLOAKING_SYS, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_POLYTECH_MODULE, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_POWERED_ARMOR, 0);
		this.MyStats.ReactorCoolantCapacity = 800f;
		this.NumberOfFuelCapsules = 10;
		// The faction is copied from persistent info only when it exists; otherwise FactionID
		// keeps whatever it already held.
		if (this.PersistantShipInfo != null)
		{
			this.FactionID = this.PersistantShipInfo.FactionID;
		}
	}

	public virtual void OnCalculateStatsFinal(PLShipStats inStats)
	{
	}

	public virtual bool IsAbandoned()
	{
		return false;
	}

	public virtual bool HasPilotAbilityToDisplay()
	{
		return false;
	}

	public virtual string GetPilotAbilityText()
	{
		return "";
	}

	public virtual void SetAbandoned(bool inAbandoned)
	{
	}

	/// <summary>
	/// Seconds since warp began come from server time, and WarpTravelDist × 1000 is treated as the
	/// total seconds. Example: WarpTravelDist 0.09 with 30 s elapsed gives round(90 − 30) = 60,
	/// shown as "01:00". The int.MinValue start time means no warp has begun and yields "00:00".
	/// </summary>
	public string GetWarpTimerString()
	{
		if (this.LastBeginWarpServerTime != -2147483648 && PLServer.Instance != null)
		{
			float num = (float)Mathf.Abs((float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)this.LastBeginWarpServerTime)) / 1000f;
			int num2 = Mathf.RoundToInt((this.WarpTravelDist - 0.001f * num) * 1000f);
			int num3 = num2 / 60;
			num2 -= num3 * 60;
			return num3.ToString("D2") + ":" + num2.ToString("D2");
		}
		return "00:00";
	}

	/// <summary>
	/// Appends sensor readout lines for this ship as seen by inScanningShip, in this order: combat
	/// level, ship type, hostility and detection, then faction, flag and GX entry.
	/// </summary>
	public virtual void AddSensorStrings(ref List<PLSensorObjectString> inList, PLShipInfoBase inScanningShip)
	{
		// The combat-level block runs only when both sides have sensor objects and the scanning
		// ship's ID is in Ships_MinDetectCompHistory, or when this is the player ship.
		if (this.MySensorObjectShip != null && inScanningShip != null && inScanningShip.MySensorObjectShip != null && (this.Ships_MinDetectCompHistory.Contains(inScanningShip.ShipID) || this == PLEncounterManager.Instance.PlayerShip))
		{
			if (this != PLEncounterManager.Instance.PlayerShip)
			{
				// An infected ship hides its combat level and skips the radiation check below.
				if (this.IsInfected)
				{
					inList.Add(new PLSensorObjectString("[ff0000]Combat Level: ???[-]", 2f));
				}
				else if (PLEncounterManager.Instance.PlayerShip != null)
				{
					float combatLevel = this.GetCombatLevel();
					float combatLevel2 = PLEncounterManager.Instance.PlayerShip.GetCombatLevel();
					string text = "[ffff00]";
					// Colour compares against the player ship's rating: above 1.33× is red, below
					// 0.66× is green, otherwise yellow. Example: with a player rating of 100, a
					// ship at 140 shows red, 60 shows green and 100 shows yellow.
					if (combatLevel > combatLevel2 * 1.33f)
					{
						text = "[ff0000]";
					}
					else if (combatLevel < combatLevel2 * 0.66f)
					{
						text = "[00ff00]";
					}
					inList.Add(new PLSensorObjectString(text + PLLocalize.Localize("Combat Level: ", false) + combatLevel.ToString("0") + "[-]", 2f));
				}
				else
				{
					inList.Add(new PLSensorObjectString(PLLocalize.Localize("Combat Level: ", false) + this.GetCombatLevel().ToString("0"), 2f));
				}
				// A nuclear device in the ship's stats adds a radiation warning line.
				if (this.MyStats.GetShipComponent<PLNuclearDevice>(ESlotType.E_COMP_NUCLEARDEVICE, false) != null)
				{
					inList.Add(new PLSensorObjectString("[ff0000]ELEVATED RADIATION LEVELS![-]", 3f));
				}
			}
			else
			{
				inList.Add(new PLSensorObjectString(PLLocalize.Localize("Combat Level: ", false) + this.GetCombatLevel().ToString("0"), 2f));
			}
		}
		if (this.GetShipTypeName() != "N/A")
		{
			inList.Add(new PLSensorObjectString(PLLocalize.Localize("is a match to ship type: ", false) + this.GetShipTypeName(), 0f));
		}
		// Uses Unity object comparison, so scanning oneself yields the single "is this vessel"
		// line instead of hostility and detection lines.
		if ((UnityEngine.Object)this != (UnityEngine.Object)inScanningShip)
		{
			if (this.IsAbandoned())
			{
				inList.Add(new PLSensorObjectString("appears to be abandoned.", 1f));
			}
			else if (!this.HostileShips.Contains(inScanningShip.ShipID))
			{
				inList.Add(new PLSensorObjectString("is potentially hostile and armed.", 1f));
			}
			else
			{
				inList.Add(new PLSensorObjectString("is currently hostile and armed.", 1f));
			}
			// Detection is checked from this ship toward the scanner's sensor object, so the line
			// reports whether this ship can see the scanner.
			if (inScanningShip.MySensorObjectShip.IsDetectedBy(this))
			{
				inList.Add(new PLSensorObjectString("can detect you.", 1f));
			}
			else
			{
				inList.Add(new PLSensorObjectString("can't detect you.", 1f));
			}
		}
		else
		{
			inList.Add(new PLSensorObjectString("is this vessel.", 1f));
		}
		// Infected ships skip faction and flag lines and always match the fixed "The Infected" GX
		// entry instead of their own GX_ID.
		if (!this.IsInfected)
		{
			inList.Add(new PLSensorObjectString(PLLocalize.Localize("is registered as ", false) + PLGlobal.GetFactionTextForFactionID(this.FactionID), 0f));
			if (this.IsFlagged)
			{
				inList.Add(new PLSensorObjectString("has been flagged", 0f));
			}
			GeneralInfo gxentryWithName = PLGlobal.Instance.GetGXEntryWithName(this.GX_ID);
			if (gxentryWithName != null)
			{
				inList.Add(new PLSensorObjectString(PLLocalize.Localize("is a match to GX entry ", false) + gxentryWithName.ID.ToString(), 1f));
				return;
			}
		}
		else
		{
			GeneralInfo gxentryWithName2 = PLGlobal.Instance.GetGXEntryWithName("The Infected");
			if (gxentryWithName2 != null)
			{
				inList.Add(new PLSensorObjectString(PLLocalize.Localize("is a match to GX entry ", false) + gxentryWithName2.ID.ToString(), 1f));
			}
		}
	}

	public int GetChaosBoost(int offset)
	{
		return PLShipInfoBase.GetChaosBoost(this.PersistantShipInfo, offset);
	}

	/// <summary>
	/// Returns 0 without a server or persistent info. Otherwise the result is ChaosLevel × two
	/// factors from Next(0.5f, 0.9f) × the galaxy power scalar, both drawn from the ship-specific
	/// rand seeded with 30 + offset. Example: chaos 10, both factors 0.7 and scalar 1 give 4.9,
	/// which rounds to 5.
	/// </summary>
	public static int GetChaosBoost(PLPersistantShipInfo inPersistantShipInfo, int offset)
	{
        if (PLServer.Instance != null && inPersistantShipInfo != null)
        {
            PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(inPersistantShipInfo, 30 + offset);
            return Mathf.RoundToInt((float)PLServer.Instance.ChaosLevel * shipDeterministicRand.Next(0.5f, 0.9f) * shipDeterministicRand.Next(0.5f, 0.9f) * PLGlobal.Instance.Galaxy.GenerationSettings.EnemyShipPowerScalar);
        }
        return 0;
    }

	public override float GetSlowHPAlphaCurrent()
	{
		return this.LerpedHullAlpha;
	}

	/// <summary>
	/// A release (-1) by the local controller deactivates piloting first, while
	/// CurrentShipControllerPlayerID still names the local player. Otherwise the ID change below
	/// would hide who was piloting.
	/// </summary>
	public void SetShipControllerID(int inID)
	{
		if (inID == -1 && this.CurrentShipControllerPlayerID == (int)PLNetworkManager.Instance.LocalPlayerID && PLNetworkManager.Instance.MyLocalPawn != null && this.PilotingSystem != null)
		{
			this.PilotingSystem.DeActivate(PLNetworkManager.Instance.MyLocalPawn, this);
		}
		// Assigning the same ID again does nothing, so repeated broadcasts do not re-activate
		// piloting.
		if (this.CurrentShipControllerPlayerID != inID)
		{
			this.CurrentShipControllerPlayerID = inID;
			bool flag = inID != -1;
			// Every client stores the new ID, but only the client whose local player gained
			// control activates the piloting system.
			if (this.CurrentShipControllerPlayerID == (int)PLNetworkManager.Instance.LocalPlayerID)
			{
				if (flag && this.PilotingSystem != null)
				{
					this.PilotingSystem.Activate(PLNetworkManager.Instance.MyLocalPawn, this);
				}
			}
		}
	}

	public virtual void HandleSwarmColliderHitVisuals(PLSwarmCollider swColl, Vector3 point)
	{
	}

	public override Vector3 GetCurrentSensorPosition()
	{
		if (this.Exterior != null)
		{
			return this.Exterior.transform.position;
		}
		return Vector3.zero;
	}

	public override string GetNameForUI()
	{
		return this.ShipNameValue;
	}

	public override Vector3 ClosestPointOnBounds(Vector3 point)
	{
		if (this.ExteriorMeshCollider != null)
		{
			return this.ExteriorMeshCollider.ClosestPointOnBounds(point);
		}
		if (this.ExteriorCollider != null)
		{
			return this.ExteriorCollider.ClosestPointOnBounds(point);
		}
		if (this.Exterior != null)
		{
			return this.Exterior.transform.position;
		}
		return base.ClosestPointOnBounds(point);
	}

	[PunRPC]
    public void NewTurretController(int TurretID, int PlayerID)
	{
        this.SetTurretControllerID(TurretID, PlayerID);
	}

	[PunRPC]
    public void NewShipController(int PlayerID)
	{
		this.SetShipControllerID(PlayerID);
	}

	/// <summary>
	/// Control is granted only when no current controller is found or it is a bot; a release
	/// request (-1) always passes. The grant is broadcast to all clients so every copy runs
	/// SetShipControllerID.
	/// </summary>
	[PunRPC]
    public void RequestShipControl(int PlayerID)
	{
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.GetCurrentShipControllerPlayerID());
		if (playerFromPlayerID == null || playerFromPlayerID.IsBot || PlayerID == -1)
		{
			this.photonView.RPC("NewShipController", PhotonTargets.All, new object[]
			{
				PlayerID
			});
		}
	}

	[PunRPC]
    public void RequestTurretControl(int TurretID, int PlayerID)
	{
		// A player already holding any of turret indices 0 to 4 is refused another turret;
		// releases skip this check.
		if (PlayerID != -1)
		{
			for (int i = 0; i < 5; i++)
			{
				if (this.GetCurrentTurretControllerPlayerID(i) == PlayerID)
				{
					return;
				}
			}
		}
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.GetCurrentTurretControllerPlayerID(TurretID));
		if (playerFromPlayerID == null || playerFromPlayerID.IsBot || PlayerID == -1)
		{
			this.photonView.RPC("NewTurretController", PhotonTargets.All, new object[]
			{
				TurretID,
				PlayerID
			});
		}
	}

	/// <summary>
	/// Ignored for TurretID -1 or before the local player has an ID; otherwise TurretID indexes
	/// CurrentTurretControllerPlayerID directly and must be within its length.
	/// </summary>
	public void SetTurretControllerID(int TurretID, int inID)
	{
		if (TurretID == -1 || (int)PLNetworkManager.Instance.LocalPlayerID == -1)
		{
			return;
		}
		// The same release-then-change order as SetShipControllerID applies: the local player's
		// turret is deactivated before its controller ID is overwritten.
		if (inID == -1 && this.CurrentTurretControllerPlayerID[TurretID] == (int)PLNetworkManager.Instance.LocalPlayerID && this.GetTurretAtID(TurretID) != null)
		{
			this.GetTurretAtID(TurretID).DeActivate();
		}
		if (this.CurrentTurretControllerPlayerID[TurretID] != inID)
		{
			this.CurrentTurretControllerPlayerID[TurretID] = inID;
			bool flag = inID != -1;
			if (this.CurrentTurretControllerPlayerID[TurretID] == (int)PLNetworkManager.Instance.LocalPlayerID && flag && this.GetTurretAtID(TurretID) != null)
			{
				this.GetTurretAtID(TurretID).Activate();
			}
		}
	}

	public int GetCurrentShipControllerPlayerID()
	{
		return this.CurrentShipControllerPlayerID;
	}

	/// <summary>
	/// Returns -1 for an out-of-range index, or when IsShipInfoBase is set, so callers can treat -1
	/// as uncontrolled.
	/// </summary>
	public int GetCurrentTurretControllerPlayerID(int index)
	{
		if (!this.IsShipInfoBase && index < this.CurrentTurretControllerPlayerID.Length && index >= 0)
		{
			return this.CurrentTurretControllerPlayerID[index];
		}
		return -1;
	}

	public int GetCurrentTurretControllerMaxTurretIndex()
	{
		return this.CurrentTurretControllerPlayerID.Length;
	}

	/// <summary>
	/// Base Awake runs first. The flight AI then starts in the state given by AIControlled, and no
	/// captain target is selected (-1).
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.FlightAIEnabled = this.AIControlled;
		this.CaptainTargetedSpaceTargetID = -1;
		if (this.ShipRoot != null)
		{
			// Keeps the whole ship hierarchy alive across scene loads.
			UnityEngine.Object.DontDestroyOnLoad(this.ShipRoot);
		}
		if (this.Exterior != null)
		{
			// The shield mesh is taken from the exterior's collider only when that collider is a
			// MeshCollider; otherwise ShieldMesh keeps its assigned value.
			MeshCollider meshCollider = this.Exterior.GetComponent<Collider>() as MeshCollider;
			if (meshCollider != null)
			{
				this.ShieldMesh = meshCollider.sharedMesh;
			}
			this.Exterior.tag = "Ship";
		}
		// One charge level per warp-charge stage, sized from the global stage count.
		this.WarpChargeState_Levels = new float[PLGlobal.NumWarpChargeStages];
	}

	/// <summary>
	/// Runs Start directly, so ship setup also runs when Photon initializes the object.
	/// </summary>
	public virtual void OnPhotonInitialize()
	{
		this.Start();
	}

	/// <summary>
	/// Matches virus components whose SubType equals the enum's integer value, never counting
	/// components with SubType -1.
	/// </summary>
	public bool HasVirusOfType(EVirusType inVirusType)
	{
		int num = (int)inVirusType;
		List<PLShipComponent> componentsOfType = this.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false);
		for (int i = 0; i < componentsOfType.Count; i++)
		{
			if (componentsOfType[i].SubType == num && componentsOfType[i].SubType != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares by reference, so only the same virus instance matches, not another of the same
	/// type.
	/// </summary>
	public bool HasVirus(PLVirus inVirus)
	{
		List<PLShipComponent> componentsOfType = this.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false);
		for (int i = 0; i < componentsOfType.Count; i++)
		{
			if (componentsOfType[i] == inVirus)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The roll succeeds when Random.Range(0, 1.01) exceeds a threshold that rises with
	/// CyberDefenseRating and is capped at 0.99. Example: rating 0 gives 0.67, about a 33% success
	/// chance; rating 1 gives 0.84, about 17%; rating 2 or more hits the cap, about 2%. Null stats
	/// always fail.
	/// </summary>
	public bool VirusAttemptSuccessful(PLVirus inVirus)
	{
		if (this.MyStats != null)
		{
			float num = 0f;
			num = Mathf.Clamp(0.67f + 0.34f * Mathf.Clamp01(this.MyStats.CyberDefenseRating * 0.5f), 0f, 0.99f);
			if (UnityEngine.Random.Range(0f, 1.01f) > num)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// A probe flies up to 6000 units in 20 s, or 300 units/s. A raycast on layer mask 1 (layer 0
    /// only) shortens the end point to the first hit and rescales the arrival time. Example: a hit
    /// at 1500 units arrives 5000 ms after the current server time. Every client receives the start
    /// time, owner, arrival time and end point.
    /// </summary>
    protected virtual void SendFireProbeMsg(int inPlayerIDOwner, Vector3 fireLoc, Quaternion fireRot)
    {
        float num = 6000f;
        float num2 = 20f;
        float num3 = num / num2;
        Vector3 vector = (fireRot * Vector3.forward).normalized;
        Vector3 a = fireLoc + vector * num;
        int a2 = PLServer.Instance.GetEstimatedServerMs() + Mathf.RoundToInt(num2 * 1000f);
        RaycastHit raycastHit;
        if (Physics.Raycast(new Ray(fireLoc, vector), out raycastHit, num, 1))
        {
            a = raycastHit.point;
            float num4 = (fireLoc - a).magnitude / num3;
            a2 = PLServer.Instance.GetEstimatedServerMs() + Mathf.RoundToInt(num4 * 1000f);
        }
        this.photonView.RPC("FireProbe", PhotonTargets.All, new object[]
        {
            fireLoc,
            fireRot,
            PLServer.Instance.GetEstimatedServerMs(),
            inPlayerIDOwner,
            a2,
            a
        });
    }

	public PLFlightAI MyFlightAI;

	/// <summary>
	/// Backing field for FlightAIEnabled, copied from AIControlled in Awake.
	/// </summary>
	private bool m_FlightAIEnabled;

	public PLPersistantShipInfo PersistantShipInfo;

	public float VisibleDamage;

	private bool m_IsTestShip;

	private float LastOverchargedTime;

	private bool playingOverchargeLoopSFX;

	private int m_LastReachedRaceLocationIndex;

	private float DistanceToNextRaceLocation;

	public bool ShouldResetTurretsToLocalScale;

	[HideInInspector]
	public bool ReverseThrustEnabled;

	public PLTeleportationLocationInstance MyTLI;

	public PLSwarmCollider[] OptionalSwarmColliders;

	public GameObject Shield;

	private GameObject CloakedShield;

	public Material ShieldMaterial;

	private Material CloakedShieldMaterial;

	private Texture2D CloakedShieldMaterial_CurrentBumpMapTexture;

	private bool CloakingShieldMaterial_loadedShaderHQ;

	private PLIceDust IceDustAttached_FrozenMod;

	public PLSensorObjectShip MySensorObjectShip;

	public int ShipExplosionID;

	public GameObject Exterior;

	public Rigidbody ExteriorRigidbody;
	
	public GameObject ShipRoot;

	public GameObject[] DirectionalThrusters;

	[HideInInspector]
	public ParticleSystem[] DirectionalThrusters_PS;

	public GameObject[] Thrusters;

	public GameObject[] ThrusterRenderers;

	public GameObject[] ReverseThrusters;

	public GameObject[] ReverseThrusterRenderers;

	public GameObject[] AmbientThrusters;

	public Light[] AmbientThrusters_Lights;

	public Transform[] RegularTurretPoints;

	public Transform[] AutoTurretPoints;

	public Transform MainTurretPoint;

	private bool m_TargetChildDSOOnly;

	private float LastServerDroppedScrapperScrap;

	private float[] m_PowerPercent_SysIntConduits;

	protected float[] m_SysIntConduit_LocalChangeTime;

	protected float[] m_SysIntConduit_LocalChangeValue;

	public float AcidicAtmoBoostAlpha;

	public float CoreInstability;

	private bool m_IsRelicHunter;

	private bool m_IsBountyHunter;

	/// <summary>
	/// Returned by GetLifetime.
	/// </summary>
	protected float Lifetime;

	private bool m_IsInfected;

	public bool AIControlled;

	public int CreditsLeftBehind;

	private bool HasSentInitialSync;

	private float LastTimeSentActiveScanUpdateToClients;

	public EWarpChargeStage WarpChargeStage;

	/// <summary>
	/// Allocated in Awake with one entry per warp-charge stage.
	/// </summary>
	public float[] WarpChargeState_Levels;

	public float WarpCharge;

	public float[] WeaponPowerLevels;

	public bool InWarp;

	public bool IsChargingWarp;

	public int WarpTargetID;

	public float WarpTravelPercent;

	/// <summary>
	/// Read by GetWarpTimerString, where × 1000 gives the total warp seconds.
	/// </summary>
	public float WarpTravelDist;

	public bool HasAkGameObjBeenSetup;

	public PLShipControl MyShipControl;

	public PLEngineeringSystem EngineeringSystem;

	public PLWeaponsSystem WeaponsSystem;

	public PLComputerSystem ComputerSystem;

	public PLLifeSupportSystem LifeSupportSystem;

	public PLPilotingSystem PilotingSystem;

	/// <summary>
	/// Created by SetupShipStats and read by combat rating, HP, sensor and virus methods;
	/// GetHPAlphaCurrent and VirusAttemptSuccessful allow it to be null.
	/// </summary>
	public PLShipStats MyStats;

	public bool playThrustFW;

	public bool playThrustRV;

	public float[] SystemPowerLevels;

	public float[] SystemPowerLevelEditTime;

	public int ReactorCoolingPumpState;

	/// <summary>
	/// Set to 10 by the base SetupShipStats.
	/// </summary>
	public int NumberOfFuelCapsules;

	public bool WarpCapsuleIsLoaded;

	public float LastLocalManualProgramRechargeTime;

	public int SelectedDistressSignalNetID;

	public bool DistressSignalActive;

	protected float CloakedVisualAmt;

	protected bool IsCloakingSystemActive;

	protected bool IsCloakingSystemBeingPrimed;

	[HideInInspector]
	public float CloakingSystemPrimeAmt;

	public float SensorDishCapacitorCharge;

	protected float LastFireProbeTime;

	public float[] SystemHealthLevels;

	public string[] SystemPowerNames;

	/// <summary>
	/// Copied from persistent info in SetupShipStats and shown in the sensor readout for
	/// non-infected ships.
	/// </summary>
	public int FactionID;

	public bool IsFlagged;

	public bool NoRepLossOnKilled;

	public bool IsEmergencyCooling;

	public string[] ComputerPowerNames;

	public float[] ComputerPowerLevels;

	public bool HasShipTransformBeenSet;

	private float LastServerCheckInvTime;

	public Transform ExteriorTransformCached;

	public float LerpedShieldBaseIllum;

	private float TargetShieldBaseIllum;

	private PLSpaceTarget m_TargetSpaceObject;

	public int VirusSendQueueCounter;

	private float LastFullShipComponentForcedUdpateTime;

	private bool FirstComponentUpdateIsDone;

	private bool HasSerializedView;

	/// <summary>
	/// Filled in Awake from the exterior MeshCollider when one exists.
	/// </summary>
	public Mesh ShieldMesh;

	public float AuxOutputPowerAmount;

	[HideInInspector]
	public float[] AuxSystemPowerAmounts;

	private bool m_Reactor_OCActive;

	public float LastOCStatusEditTime;

	public bool[] ActiveScanSensorCurrentStatus;

	public float[] ActiveScanSensorCurrentProgress;

	public float[] ActiveScanTotalProgress;

	public PLSensorObject ActiveScanTargetObject;

	public int NuclearLaunchStage;

	public PLNuclearDevice LoadedNuclearDevice;

	public PLNuke ActiveNuke;

	[HideInInspector]
	public PLCloakingSystemPanel CloakingPanel;

	public float LastFireNukeTime;

	protected Light[] ExteriorShipLights;

	protected bool IsBroadcastingTradingChannel;

	public float TimeInWarp;

	public MeshRenderer[] HullPlatingRenderers;

	public int InertiaGeneratorState;

	/// <summary>
	/// Backing field for AlertLevel; write it through the property so the change-time stamp and
	/// warning are kept.
	/// </summary>
	private int m_AlertLevel;

	public float LastAlertLevelSetTime;

	public bool IsQuantumShieldActive;

	/// <summary>
	/// Reset to -1 in Awake, meaning no target.
	/// </summary>
	public int CaptainTargetedSpaceTargetID;

	public int ShieldFreqMode;

	public float LastShieldFreqModeSetTime;

	protected bool m_IsDrone;

	private PLTrackerMissile m_SelectedMissileLauncher;

	public float LastAIAutoYellowAlertSetupTime;

	/// <summary>
	/// First choice in ClosestPointOnBounds, ahead of ExteriorCollider and then the exterior
	/// position.
	/// </summary>
	protected MeshCollider ExteriorMeshCollider;

	protected Collider ExteriorCollider;

	public MeshCollider Hull_Virtual_MeshCollider;

	private int outOfWarpFrameCounter;

	/// <summary>
	/// Returned by GetSlowHPAlphaCurrent, as distinct from the exact hull fraction in
	/// GetHPAlphaCurrent.
	/// </summary>
	public float LerpedHullAlpha;

	public float LerpedShieldsAlpha;

	protected int m_InvadersOnboard;

	protected bool m_HasBeenDestroyed;

	public int FlightThrustMode;

	private GameObject Supershield_ChargePS;

	private ParticleSystem Supershield_ChargeParticleSystem;

	private GameObject SpacebrakePS;

	private ParticleSystem SpacebrakeParticleSystem;

	private float AI_LastActiveEMScanTime;

	protected Vector3 sensorDishEuler_AIInternal;

	public PathNode SpaceNodeInSight;

	protected PLHailTarget_Ship HailTargetShip;

	public int LastFrameDragLockedTime;

	private float PhysicalDamageCounter;

	private float EnergyDamageCounter;

	private float LastCounterReplaceTime;

	public float AvgEnergyDamageTakenInLast10Seconds;

	public float AvgPhysicalDamageTakenInLast10Seconds;

	public PLReactor MyReactor;

	public PLShieldGenerator MyShieldGenerator;

	public PLHull MyHull;

	public PLWarpDrive MyWarpDrive;

	public PLCloakingSystem MyCloakingSystem;

	private PLHullPlating MyHullPlating;

	private int ModifierBitField;

	private bool canPlayCloakStartSFX;

	private bool canPlayCloakEndSFX;

	private float LastWarpOutConsiderTime;

	private float LastVirusShopAdAttemptTime;

	private float LastTestShipDPSOutputTime;

	private bool adjustedMaxItemsTo12;

	private PLSlot programSlot;

	private float ActiveFlames_LastUpdateTime;

	private bool HostileShipAdded_NeedsResetForTargeting;

	private PLShipInfoBase LastValue_TakeDamage_attackingShip;

	private int[] SensorWeaknessActiveStartTime;

	private int[] SensorWeaknessData;

	public float LastRecievedWeaknessTime;

	private bool playingSmallThrusterSFX;

	public float LastReactorCoolingToggleTime;

	private byte m_Mode;

	/// <summary>
	/// Frame number stamped by FlagForCloseRangeCombat.
	/// </summary>
	private int lastFrame_FlaggedForCloseRangeCombat;

	private bool ensureNoCrew;

	public PLRace CurrentRace;

	public float RaceLapPercent;

	public int CompletedLaps;

	public PLPilotingHUD PilotingHUD;

	[HideInInspector]
	public bool SlowFlightAI;

	[HideInInspector]
	public bool FlagFlightAIToFaceTarget;

	[HideInInspector]
	public bool Flag_FlyToObjectPriorityInCombat;

	public float DischargeAmount;
}
