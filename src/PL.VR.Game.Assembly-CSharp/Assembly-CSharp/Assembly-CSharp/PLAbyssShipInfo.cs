/*
 * Simulates a submersible player ship on top of the base ship info, adding flooding, pressure,
 * hull breaches, EMP and captured-log tracking. Update runs the per-frame simulation: flood water
 * drains slowly, nearby fog volumes heat it and make it corrosive, pawns below the waterline take
 * damage, and a fully flooded hull builds pressure until the master client broadcasts damage
 * ticks. Breaches are spawned over the network by the master client and recorded through
 * RegisterHullBreach into a slot array, which Update reads to show the breach objects. Update
 * relies on the positions, colors, emission modules and sound control that Start prepares. Flood
 * state, boss flags and the log bitfield sync through OnPhotonSerializeView, and save IO writes
 * them in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VLB;

/// <summary>
/// Ship info for the submersible; most behaviour hangs off Update and the network RPCs below.
/// </summary>
public class PLAbyssShipInfo : PLShipInfo
{
	/// <summary>
	/// Start sets this to the most recently started ship. EMPIsActive returns false and
	/// UpdateShipStatsBasedOnEMP does nothing while it is null.
	/// </summary>
	public static PLAbyssShipInfo Instance;

	/// <summary>
	/// Fraction of the interior that is flooded. The setter does not clamp, but Update clamps the
	/// value to 0..1 every frame.
	/// </summary>
	public float FloodLevel
	{
		get
		{
			return this.m_FloodLevel;
		}
		set
		{
			this.m_FloodLevel = value;
		}
	}

	/// <summary>
	/// Heat of the flood water. Fog volumes raise it, Update lowers it by 0.15 per second and
	/// clamps it to 0..1.
	/// </summary>
	public float Flood_Temp
	{
		get
		{
			return this.m_Flood_Temp;
		}
		set
		{
			this.m_Flood_Temp = value;
		}
	}

	/// <summary>
	/// Rises by 0.05 per second while the ship is almost fully flooded, so it goes from 0 to 1 in
	/// 20 seconds, and falls by 0.1 per second otherwise.
	/// </summary>
	public float PressureBuildup
	{
		get
		{
			return this.m_PressureBuildup;
		}
		set
		{
			this.m_PressureBuildup = value;
		}
	}

	/// <summary>
	/// Calls the base first so the type, slot limits and handling values set here override it.
	/// Default parts are only created on the master client or for preview stats.
	/// </summary>
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_ABYSS_PLAYERSHIP;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 3);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		// A limit of 0 means the ship takes no part of that kind, here shields, and below cargo,
		// plating, nuclear device and salvage.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_POWERED_ARMOR, 1);
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
		}
		this.NumberOfFuelCapsules = 20;
		this.FactionID = 0;
		this.ShipExplosionID = 14;
		this.ReverseThrustEnabled = true;
		this.m_ConsiderBoostActions = false;
		this.AngDragMultiplier = 0.9f;
		this.DragMultiplier = 0.9f;
		// The parts below fit the limits above, for example three CPUs for a CPU limit of 3 and
		// two turrets for a limit of 2; slot -1 with E_COMP_NONE leaves placement to
		// AddShipComponent.
		if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLPoweredArmor(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLHull(EHullType.SUB_HULL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLAbyssTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLAbyssTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_TURRETCHARGE_BACKUP, 1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_THRUST_BACKUP, 2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_TARGETING, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.PROP, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLAbyssMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.SUB_WARPDRIVE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.TORPEDO, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FULL_HEAL_ALL_SYSTEMS, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.COOLDOWN_RESET, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.EMP, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.PRESSURE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.FIX, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.DRAIN, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.DIG_COOLANT, 0, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	/// <summary>
	/// Lets parts be swapped anywhere, not only at a depot.
	/// </summary>
	public override bool CanSwapComponentsWithoutDepot()
	{
		return true;
	}

	/// <summary>
	/// Any water deeper than 0.01 puts out fires.
	/// </summary>
	public override bool ShouldShipSuppressFires()
	{
		return this.m_FloodLevel > 0.01f;
	}

	public override string GetShipTypeName()
	{
		return "URV-500";
	}

	public override string GetShipShortDesc()
	{
		return "Submersible Research Vehicle";
	}

	/// <summary>
	/// EMPIsActive measures its 7.5 second window from the time recorded here.
	/// </summary>
	public void PerformEMP()
	{
		this.LastEMPTime = Time.time;
		this.EMPEffect.Play(true);
	}

	/// <summary>
	/// Drops destroyed breaches from the list, then restores one random remaining breach to full
	/// health. It does nothing if no breach is left.
	/// </summary>
	public void RemoveOneHullBreach()
	{
		this.MyHullBreaches.RemoveAll((PLHullBreach item) => item == null);
		if (this.MyHullBreaches.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, this.MyHullBreaches.Count);
			this.MyHullBreaches[index].Health = this.MyHullBreaches[index].MaxHealth;
		}
	}

	/// <summary>
	/// Example: an EMP at time 100 stays active while the time is below 107.5.
	/// </summary>
	public static bool EMPIsActive()
	{
		return PLAbyssShipInfo.Instance != null && Time.time - PLAbyssShipInfo.Instance.LastEMPTime < 7.5f;
	}

	/// <summary>
	/// Zeroes every thrust output and the turret charge factor on the stats passed in while an EMP
	/// is active.
	/// </summary>
	public static void UpdateShipStatsBasedOnEMP(PLShipStats inStats)
	{
		if (PLAbyssShipInfo.EMPIsActive())
		{
			inStats.ThrustOutputCurrent = 0f;
			inStats.InertiaThrustOutputCurrent = 0f;
			inStats.ManeuverThrustOutputCurrent = 0f;
			inStats.TurretChargeFactor = 0f;
		}
	}

	public override void OnIsNewStartingShip()
	{
		base.OnIsNewStartingShip();
		// Only the master client seeds the starting research materials.
		if (PhotonNetwork.isMasterClient)
		{
			base.StartCoroutine(this.LateSetupResearchStarting());
		}
	}

	/// <summary>
	/// Waits three end-of-frame yields, so the six research material counts are written three
	/// frames after OnIsNewStartingShip starts the coroutine.
	/// </summary>
	private IEnumerator LateSetupResearchStarting()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		PLServer.Instance.ResearchMaterials[0] = 6;
		PLServer.Instance.ResearchMaterials[1] = 4;
		PLServer.Instance.ResearchMaterials[2] = 5;
		PLServer.Instance.ResearchMaterials[3] = 4;
		PLServer.Instance.ResearchMaterials[4] = 4;
		PLServer.Instance.ResearchMaterials[5] = 3;
		yield break;
	}

	/// <summary>
	/// The write order here (log bitfield, map, lava, matrix, warden) must match
	/// InternalReadDataForSaveIO exactly, after the base data.
	/// </summary>
	public override void InternalAddDataForSaveIO(BinaryWriter bw)
	{
		base.InternalAddDataForSaveIO(bw);
		bw.Write(this.CapturedLogBitfield);
		this.Map.AddSaveData(bw);
		bw.Write(this.DefeatedLava);
		bw.Write(this.DefeatedMatrix);
		bw.Write(this.DefeatedWarden);
	}

	/// <summary>
	/// Reads back in the same order InternalAddDataForSaveIO wrote.
	/// </summary>
	public override void InternalReadDataForSaveIO(BinaryReader br)
	{
		base.InternalReadDataForSaveIO(br);
		this.CapturedLogBitfield = br.ReadUInt32();
		this.Map.ReadSaveData(br);
		this.DefeatedLava = br.ReadBoolean();
		this.DefeatedMatrix = br.ReadBoolean();
		this.DefeatedWarden = br.ReadBoolean();
	}

	/// <summary>
	/// This class never sets LastTimeFlaggedForMaxPressure, so the result stays true only while
	/// something refreshes it at least once a second.
	/// </summary>
	public bool InMaxPressureScenario()
	{
		return Time.time - this.LastTimeFlaggedForMaxPressure < 1f;
	}

	/// <summary>
	/// Sets the bit for the index; for example, index 3 sets 1 &lt;&lt; 3 = 8. The notification
	/// goes out only from the master client.
	/// </summary>
	public void CaptureLogIndex(byte logIndex)
	{
		int num = (int)logIndex;
		this.CapturedLogBitfield |= 1u << num;
		this.SendNotification(PLLocalize.Localize("New Log Acquired", false));
	}

	/// <summary>
	/// Broadcasts to every client with an expiry 6000 ms past the estimated server time; other
	/// clients send nothing.
	/// </summary>
	private void SendNotification(string msg)
	{
		if (PhotonNetwork.isMasterClient)
		{
			PLServer.Instance.photonView.RPC("AddNotification", PhotonTargets.All, new object[]
			{
				msg,
				-1,
				PLServer.Instance.GetEstimatedServerMs() + 6000,
				false
			});
		}
	}

	/// <summary>
	/// Tests the same bit that CaptureLogIndex sets.
	/// </summary>
	public bool IsLogOfIndex_Captured(byte logIndex)
	{
		int num = (int)logIndex;
		return (this.CapturedLogBitfield & 1u << num) > 0u;
	}

	protected override void Start()
	{
		// The base Start runs first, then this ship becomes the static Instance.
		base.Start();
		PLAbyssShipInfo.Instance = this;
		if (this.FloodObject != null)
		{
			this.Flood_StartingPos = this.FloodObject.transform.localPosition;
		}
		// The water plane moves between these two local positions as the flood level goes from 0
		// to 1. If FloodObject is missing, the start position stays at zero.
		this.Flood_EndingPos = this.Flood_StartingPos + Vector3.up * 0.8f;
		// Update blends the base and corrosive colors by the corrosive level.
		ColorUtility.TryParseHtmlString("#252C37", out this.FloodBaseColor_Normal);
		ColorUtility.TryParseHtmlString("#00FFFF", out this.FloodBaseColor_Highlight);
		ColorUtility.TryParseHtmlString("#115533", out this.FloodCorrosiveColor_Normal);
		ColorUtility.TryParseHtmlString("#11AA00", out this.FloodCorrosiveColor_Highlight);
		if (this.FloodObject != null)
		{
			// Emission modules are cached so Update can toggle them. They are only cached when
			// FloodObject exists, and Update returns early otherwise.
			this.SteamPS_Emm = this.SteamPS.emission;
			this.ToxicPS_Emm = this.ToxicPS.emission;
			this.ToxicEffectExteriorPS_Emm = this.ToxicEffectExteriorPS.emission;
			this.FloodPlaneMaterial = this.FloodObject.GetComponentInChildren<Renderer>().sharedMaterial;
		}
		// Replaces the explosion id 14 from SetupShipStats; whichever of the two runs later
		// decides the value.
		this.ShipExplosionID = 18;
		if (this.ExteriorMeshRenderer != null)
		{
			ThrusterMatInfo thrusterMatInfo = new ThrusterMatInfo();
			// Material index 1 of the exterior renderer is treated as the thruster material, and
			// its emission color is kept as the original.
			thrusterMatInfo.Mat = this.ExteriorMeshRenderer.materials[1];
			thrusterMatInfo.OrigColor = thrusterMatInfo.Mat.GetColor("_EmissionColor");
			this.ThrusterRendererMaterials.Add(thrusterMatInfo);
			// One breach slot for each interior breach point; slot k matches InteriorBreaches[k]
			// and ExteriorBreaches[k].
			this.ActiveBreaches = new PLDamageablePlanetObject[this.InteriorBreaches.Length];
			// A child of the exterior carries the boiling-water sound, which starts off until
			// Update turns it on.
			GameObject gameObject = new GameObject("BoilingWaterSFXControl", new Type[]
			{
				typeof(PLSpaceSimpleFXControl)
			});
			gameObject.transform.SetParent(this.Exterior.transform, false);
			gameObject.transform.localPosition = Vector3.zero;
			this.BoilingWaterSFXControl = gameObject.GetComponent<PLSpaceSimpleFXControl>();
			this.BoilingWaterSFXControl.Event = "abyss_general_amb_2";
			this.BoilingWaterSFXControl.SFXEnabled = false;
			PLMusic.PostEvent("play_abyss_underwater_amb", base.gameObject);
		}
		this.ThrusterSFXEventName = "ship_roland_external_thruster_large";
	}

	public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
	{
		// Collisions deal only a tenth: 100 damage becomes 10.
		if (dmgType == EDamageType.E_COLLISION)
		{
			dmg *= 0.1f;
		}
		float num = base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
		// Only hits whose damage after the base call is above 20 move the flood animation offset
		// or can breach the hull. For example, 50 adds 0.5.
		if (num > 20f)
		{
			this.Flood_Offset_Timing_Damage += num * 0.01f;
			// A breach happens on a 10% roll above 60 damage, or when random*5000 < 500 -
			// depth*0.002. At y = 0 the depth is -10000, so the limit is 520 and the chance is
			// about 10.4%.
			if (this.DamageCanCauseHullBreach && PhotonNetwork.isMasterClient && ((num > 60f && UnityEngine.Random.value < 0.1f) || UnityEngine.Random.value * 5000f < 500f - (float)this.GetDepth() * 0.002f))
			{
				this.AddHullBreach();
			}
		}
		return num;
	}

	/// <summary>
	/// Does not clamp; Update clamps the level on the next frame.
	/// </summary>
	public void AddFloodLevel(float addedLevel)
	{
		this.m_FloodLevel += addedLevel;
	}

	/// <summary>
	/// Linear search of the breach slots by reference.
	/// </summary>
	public bool IsHullBreachRegistered(PLHullBreach breach)
	{
		for (int i = 0; i < this.ActiveBreaches.Length; i++)
		{
			if (this.ActiveBreaches[i] == breach)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears destroyed entries, then spawns only while fewer than 4 breaches are live and only on
	/// the master client. It rerolls until it finds a free slot and passes the slot index as
	/// instantiation data.
	/// </summary>
	private void AddHullBreach()
	{
		this.MyHullBreaches.RemoveAll((PLHullBreach item) => item == null);
		if (this.MyHullBreaches.Count < 4 && PhotonNetwork.isMasterClient)
		{
			int num = UnityEngine.Random.Range(0, this.ActiveBreaches.Length);
			while (this.ActiveBreaches[num] != null)
			{
				num = UnityEngine.Random.Range(0, this.ActiveBreaches.Length);
			}
			PhotonNetwork.Instantiate("NetworkPrefabs/Breach", this.InteriorBreaches[num].transform.position, this.InteriorBreaches[num].transform.rotation, 0, new object[]
			{
				num
			});
		}
	}

	/// <summary>
	/// ID is used directly as the slot index, so it must be below InteriorBreaches.Length.
	/// </summary>
	public void RegisterHullBreach(PLHullBreach breach, int ID)
	{
		this.ActiveBreaches[ID] = breach;
		this.MyHullBreaches.Add(breach);
	}

	/// <summary>
	/// Heat 0.5 gives 5 smoke.
	/// </summary>
	public override float GetCameraSmokeAddition()
	{
		return this.m_Flood_Temp * 10f;
	}

	/// <summary>
	/// Returns the 32-bit log field widened to ulong.
	/// </summary>
	public ulong GetCapturedLogs()
	{
		return this.CapturedLogBitfield;
	}

	/// <summary>
	/// Flips a random direction into the camera's forward half, casts up to 30 units with layer
	/// mask 1, and emits one particle one unit off the hit surface along its normal.
	/// </summary>
	private void CastAndShowSingleRayDepth()
	{
		Vector3 onUnitSphere = UnityEngine.Random.onUnitSphere;
		if (Vector3.Dot(PLCameraSystem.GetACamera().transform.forward, onUnitSphere) < 0f)
		{
			onUnitSphere = -onUnitSphere;
		}
		RaycastHit raycastHit;
		if (Physics.Raycast(new Ray(this.Exterior.transform.position, onUnitSphere), out raycastHit, 30f, 1))
		{
			this.DepthVisualizerPS.transform.position = raycastHit.point + raycastHit.normal;
			this.DepthVisualizerPS.Emit(1);
		}
	}

	protected override void SendFireProbeMsg(int inPlayerIDOwner, Vector3 fireLoc, Quaternion fireRot)
	{
		// Firing is limited to once every 2 seconds and needs a charge of at least 0.25. Each
		// receiver of the RPC takes 0.25 off its own charge.
		if (Time.time - this.LastFireProbeTime > 2f && this.SensorDishCapacitorCharge >= 0.25f)
		{
			this.LastFireProbeTime = Time.time;
			this.photonView.RPC("FireFlare", PhotonTargets.All, new object[]
			{
				fireLoc,
				fireRot
			});
		}
	}

	/// <summary>
	/// Runs on every client. Each spawns its own flare, stops it from colliding with the hull, and
	/// launches it at speed 20 along rot's forward.
	/// </summary>
	[PunRPC]
	public void FireFlare(Vector3 pos, Quaternion rot)
	{
		this.SensorDishCapacitorCharge -= 0.25f;
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Flare", typeof(GameObject)), pos, rot);
		Physics.IgnoreCollision(gameObject.GetComponent<Collider>(), this.ExteriorMeshCollider);
		gameObject.GetComponent<Rigidbody>().velocity = (rot * Vector3.forward).normalized * 20f;
	}

	[PunRPC]
	public void PressureDmgTick()
	{
		// Breach rolls are turned off for this 600-damage hit, so pressure ticks never spawn
		// breaches through TakeDamage, and they are turned back on afterwards.
		this.DamageCanCauseHullBreach = false;
		this.TakeDamage(600f, false, EDamageType.E_PHYSICAL, 1f, -1, null, -1);
		this.DamageCanCauseHullBreach = true;
		PLMusic.SetRTPCValue("damage_amount", 5f);
		PLMusic.SetSwitch("location", "external", this.Exterior);
		PLMusic.PostEvent("play_ship_generic_internal_metal_creak", this.Exterior);
	}

	/// <summary>
	/// Loader callback that ignores its two ints and moves the exterior to the current encounter's
	/// player start.
	/// </summary>
	private void LoadFunc_FadeAndMoveShip(int a, int b)
	{
		this.Exterior.transform.position = PLEncounterManager.Instance.GetCPEI().GetPlayerStartLoc();
	}

	[PunRPC]
	public void ResetPositionWithFade()
	{
		// Queues a load request whose work is LoadFunc_FadeAndMoveShip.
		PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.LoadFunc_FadeAndMoveShip), 0, 0));
	}

	[PunRPC]
	public void TriggerEnding()
	{
		// Starts the cutscene routine and hands it the game progress ending flag.
		base.StartCoroutine(PLAbyssLevelManager.Instance.Routine_CutsceneLoadRequest(new PLAbyssLevelManager.EndingFlagFunction(PLGameProgressManager.Instance.Flag_AbyssEndingCompleted)));
	}

	public override void Update()
	{
		base.Update();
		// Without a water plane, every flood, pressure, breach and damage step below is skipped.
		if (this.FloodObject == null)
		{
			return;
		}
		// The ambience starts above 0.2 and stops below 0.1, so small changes around one threshold
		// do not toggle it on and off.
		if (this.FloodLevel > 0.2f && !this.playingFloodedSFX)
		{
			this.playingFloodedSFX = true;
			PLMusic.PostEvent("play_abyss_flooded_amb_interior", base.gameObject);
		}
		if (this.FloodLevel < 0.1f && this.playingFloodedSFX)
		{
			this.playingFloodedSFX = false;
			PLMusic.PostEvent("stop_abyss_flooded_amb_interior", base.gameObject);
		}
		// The intro cutscene plays once per ship, on the first frame a server exists.
		if (PLServer.Instance != null && !this.playedCutscene)
		{
			this.playedCutscene = true;
			PLServer.Instance.PlayAbyssIntroCutscene();
		}
		if (PhotonNetwork.isMasterClient)
		{
			// The max-pressure warnings are sent once per ship; nothing here clears the flag.
			if (!this.sentMaxPressureNotification && this.InMaxPressureScenario())
			{
				this.sentMaxPressureNotification = true;
				this.SendNotification("WARNING: MAXIMUM PRESSURE REACHED");
				this.SendNotification("DANGER: SPONTANEOUS HULL BREACHES POSSIBLE");
			}
			// The 60 second timer restarts even when pressure is not at maximum, so a spontaneous
			// breach can come up to 60 seconds after maximum pressure is reached.
			if (Time.time - this.LastMaxPressure_HullBreach > 60f)
			{
				this.LastMaxPressure_HullBreach = Time.time;
				if (this.InMaxPressureScenario())
				{
					this.AddHullBreach();
				}
			}
		}
		// The exterior light beams are turned off while the sensor dish camera mode is active.
		if (PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "SensorDish")
		{
			for (int i = 0; i < this.ExteriorBeams.Length; i++)
			{
				this.ExteriorBeams[i].enabled = false;
			}
		}
		else
		{
			for (int j = 0; j < this.ExteriorBeams.Length; j++)
			{
				this.ExteriorBeams[j].enabled = true;
			}
		}
		// One-time boost after 4 seconds of lifetime if the crew level is still 1 or lower. The
		// level becomes 4, so each player on this starting ship gains 2 * 4 = 8 talent points.
		if (!this.initialLevelUpCompleted && this.Lifetime > 4f && PhotonNetwork.isMasterClient && PLServer.Instance != null && PLServer.Instance.CurrentCrewLevel <= 1)
		{
			PLServer.Instance.CurrentCrewLevel = 4;
			PLServer.Instance.CurrentUpgradeMats = 5;
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				if (plplayer != null && plplayer.StartingShip == this)
				{
					plplayer.TalentPointsAvailable += 2 * PLServer.Instance.CurrentCrewLevel;
				}
			}
			this.initialLevelUpCompleted = true;
		}
		if (!this.PlayedInitialAbyssMusic && this.Lifetime > 2f && PLEncounterManager.Instance.GetCPEI() != null)
		{
			PLEncounterManager.Instance.GetCPEI().PlayMusicBasedOnShipType(this.ShipTypeID, false);
			this.PlayedInitialAbyssMusic = true;
		}
		// Debug key J adds a breach in internal builds while the player is not typing.
		if (PLNetworkManager.Instance.IsInternalBuild && !PLNetworkManager.Instance.IsTyping && Input.GetKeyDown(KeyCode.J))
		{
			this.AddHullBreach();
		}
		// Breach objects are shown only when their slot is filled; ExteriorBreaches must be at
		// least as long as InteriorBreaches.
		for (int k = 0; k < this.InteriorBreaches.Length; k++)
		{
			PLGlobal.SafeGameObjectSetActive(this.InteriorBreaches[k], this.ActiveBreaches[k] != null);
			PLGlobal.SafeGameObjectSetActive(this.ExteriorBreaches[k], this.ActiveBreaches[k] != null);
			// Assigns the first child named "LOS" as the line-of-sight target, once per breach.
			if (this.ActiveBreaches[k] != null && this.ActiveBreaches[k].LOSTarget == null)
			{
				foreach (object obj in this.InteriorBreaches[k].transform)
				{
					Transform transform = (Transform)obj;
					if (transform.gameObject.name == "LOS")
					{
						this.ActiveBreaches[k].LOSTarget = transform;
						break;
					}
				}
			}
		}
		if (this.m_FloodLevel >= 0.99f)
		{
			this.m_PressureBuildup += Time.deltaTime * 0.05f;
			// While pressure is full, the master client sends a damage tick to all clients at most
			// every 5 seconds, and each client applies it itself.
			if (this.m_PressureBuildup >= 1f && PhotonNetwork.isMasterClient && Time.time - this.m_PressureDmgTime > 5f)
			{
				this.m_PressureDmgTime = Time.time;
				this.photonView.RPC("PressureDmgTick", PhotonTargets.All, new object[0]);
			}
		}
		else
		{
			this.m_PressureBuildup -= Time.deltaTime * 0.1f;
		}
		this.m_PressureBuildup = Mathf.Clamp01(this.m_PressureBuildup);
		// Throttle is smoothed by deltaTime. At a smoothed throttle of 1 the propellers turn 720
		// degrees per second.
		this.Smooth_Throttle_For_Props = Mathf.Lerp(this.Smooth_Throttle_For_Props, this.MyShipControl.Throttle, Time.deltaTime);
		for (int l = 0; l < this.PropTransforms.Length; l++)
		{
			this.PropTransforms[l].transform.localRotation *= Quaternion.Euler(0f, 0f, Time.deltaTime * this.Smooth_Throttle_For_Props * -720f);
		}
		// The first flag records whether water damage was dealt; the other two record whether the
		// 3 second corrosive and heat cooldowns have ended.
		bool flag = false;
		bool flag2 = Time.time - this.LastCorossiveDamageTime > 3f;
		bool flag3 = Time.time - this.LastHeatDamageTime > 3f;
		foreach (PLPawnBase plpawnBase in PLGameStatic.Instance.AllPawnBases)
		{
			// Only pawns on this ship that can take damage and stand below the water surface plus
			// 0.4 are affected.
			if (plpawnBase != null && plpawnBase.CurrentShip == this && plpawnBase.ShouldTakeDamage() && plpawnBase.transform.position.y < this.FloodObject.transform.position.y + 0.4f)
			{
				PLPawn plpawn = plpawnBase as PLPawn;
				int num = 0;
				if (plpawn != null && plpawn.MyPlayer != null)
				{
					// A pawn without a player counts as race 0.
					num = (int)plpawn.MyPlayer.RaceID;
				}
				// Race 2 takes 7 damage at most every 5 seconds.
				if (Time.time - this.LastWaterDamageTime > 5f && num == 2)
				{
					plpawnBase.TakeDamage(7f, false, -1);
					flag = true;
				}
				// Corrosive damage is 20 times the corrosive level; for example, 0.5 deals 10
				// every 3 seconds.
				if (flag2 && this.m_Flood_Corrosive > 0.33f && (num == 0 || num == 1))
				{
					plpawnBase.TakeDamage(20f * this.m_Flood_Corrosive, false, -1);
				}
				if (flag3 && this.m_Flood_Temp > 0.33f && (num == 0 || num == 1))
				{
					plpawnBase.TakeDamage(20f * this.m_Flood_Temp, false, -1);
				}
			}
		}
		// Timestamps are set after the loop, so all pawns share one cooldown window. The heat and
		// corrosive windows restart even when no pawn was hit.
		if (flag)
		{
			this.LastWaterDamageTime = Time.time;
		}
		if (flag3)
		{
			this.LastHeatDamageTime = Time.time;
		}
		if (flag2)
		{
			this.LastCorossiveDamageTime = Time.time;
		}
		// The water drains by 0.01 per second, so a full flood empties in 100 seconds if nothing
		// adds to it. Its position is blended in parent space and converted to world space.
		this.m_FloodLevel -= Time.deltaTime * 0.01f;
		this.m_FloodLevel = Mathf.Clamp01(this.m_FloodLevel);
		this.FloodObject.transform.position = this.FloodObject.transform.parent.TransformPoint(Vector3.Lerp(this.Flood_StartingPos, this.Flood_EndingPos, this.m_FloodLevel));
		float num2 = 0f;
		float num3 = 0f;
		// Only the last three fog volumes count: with 5 volumes, indices 2 to 4 are used. The rise
		// inside the water scales with the global breach count, so with no breaches the water does
		// not heat, while the exterior totals still add up.
		if (PLAbyssFogVolume.All.Count > 0)
		{
			float num4 = (float)PLHullBreach.AllBreaches.Count;
			int num5 = Mathf.Clamp(PLAbyssFogVolume.All.Count - 3, 0, int.MaxValue);
			for (int m = num5; m < PLAbyssFogVolume.All.Count; m++)
			{
				float num6 = PLAbyssFogVolume.All[m].CalculateStrengthAtPosition(this.Exterior.transform.position);
				if (num6 > 0f)
				{
					num2 += PLAbyssFogVolume.All[m].Temp_Boost * num6;
					num3 += PLAbyssFogVolume.All[m].Toxic_Boost * num6;
					this.m_Flood_Temp += PLAbyssFogVolume.All[m].Temp_Boost * num6 * Time.deltaTime * 0.25f * num4;
					this.m_Flood_Corrosive += PLAbyssFogVolume.All[m].Toxic_Boost * num6 * Time.deltaTime * 0.25f * num4;
				}
			}
		}
		// The boiling sound turns on above 0.3 and off below 0.2.
		if (!this.BoilingWaterSFXControl.SFXEnabled)
		{
			this.BoilingWaterSFXControl.SFXEnabled = (num2 > 0.3f);
		}
		else
		{
			this.BoilingWaterSFXControl.SFXEnabled = (num2 > 0.2f);
		}
		this.LastRecorded_ExteriorTemp = num2;
		this.LastRecorded_ExteriorToxic = num3;
		// Decay is applied after the fog additions, then both values are clamped to 0..1.
		this.m_Flood_Temp -= Time.deltaTime * 0.15f;
		this.m_Flood_Corrosive -= Time.deltaTime * 0.15f;
		this.m_Flood_Temp = Mathf.Clamp01(this.m_Flood_Temp);
		this.m_Flood_Corrosive = Mathf.Clamp01(this.m_Flood_Corrosive);
		// Steam needs more than 0.1 water and heat above 0.25; toxic particles use the same rule
		// with the corrosive level.
		this.SteamPS_Emm.enabled = (this.m_FloodLevel > 0.1f && this.m_Flood_Temp > 0.25f);
		this.ToxicPS_Emm.enabled = (this.m_FloodLevel > 0.1f && this.m_Flood_Corrosive > 0.25f);
		this.ToxicEffectExteriorPS_Emm.enabled = (num3 > 0f);
		if (this.ToxicEffectExteriorPS_Emm.enabled)
		{
			// Emits 30 particles per second for each unit of exterior toxicity.
			this.ToxicEffectExteriorPS_Emm.rateOverTime = num3 * 30f;
		}
		Color currentFloodColor_Normal = this.GetCurrentFloodColor_Normal();
		Color currentFloodColor_Highlight = this.GetCurrentFloodColor_Highlight();
		this.FloodPlaneMaterial.SetColor("_RegularColor", currentFloodColor_Normal);
		this.FloodPlaneMaterial.SetColor("_HighlightColor", currentFloodColor_Highlight);
		this.FloodPlaneMaterial.SetFloat("_FloodDepth", this.m_FloodLevel);
		// The shader offset eases toward the damage-driven offset, which only grows here.
		this.Flood_Offset_Timing_Damage_Smooth = Mathf.Lerp(this.Flood_Offset_Timing_Damage_Smooth, this.Flood_Offset_Timing_Damage, Time.deltaTime * 1f);
		this.FloodPlaneMaterial.SetFloat("_TimingOffsetFromScript", this.Flood_Offset_Timing_Damage_Smooth);
	}

	/// <summary>
	/// Counts the entries in PLAbyssLog.All whose index is captured, so two entries sharing an
	/// index count twice.
	/// </summary>
	public byte GetNumberOfLogsCaptured()
	{
		byte b = 0;
		foreach (PLAbyssLog plabyssLog in PLAbyssLog.All)
		{
			if (this.IsLogOfIndex_Captured(plabyssLog.LogIndex))
			{
				b += 1;
			}
		}
		return b;
	}

	/// <summary>
	/// Returns 0 when nothing is captured, the same as when only index 0 is captured.
	/// </summary>
	public byte GetMaxLogIndex()
	{
		byte b = 0;
		foreach (PLAbyssLog plabyssLog in PLAbyssLog.All)
		{
			if (this.IsLogOfIndex_Captured(plabyssLog.LogIndex) && plabyssLog.LogIndex > b)
			{
				b = plabyssLog.LogIndex;
			}
		}
		return b;
	}

	/// <summary>
	/// Returns 255 when nothing is captured.
	/// </summary>
	public byte GetMinLogIndex()
	{
		byte b = 255;
		foreach (PLAbyssLog plabyssLog in PLAbyssLog.All)
		{
			if (this.IsLogOfIndex_Captured(plabyssLog.LogIndex) && plabyssLog.LogIndex < b)
			{
				b = plabyssLog.LogIndex;
			}
		}
		return b;
	}

	/// <summary>
	/// A corrosive level of 0 gives the base color and 1 gives the full corrosive color.
	/// </summary>
	public Color GetCurrentFloodColor_Normal()
	{
		return Color.Lerp(this.FloodBaseColor_Normal, this.FloodCorrosiveColor_Normal, this.m_Flood_Corrosive);
	}

	public Color GetCurrentFloodColor_Highlight()
	{
		return Color.Lerp(this.FloodBaseColor_Highlight, this.FloodCorrosiveColor_Highlight, this.m_Flood_Corrosive);
	}

	/// <summary>
	/// Example: y = 2000 gives depth 0, and y = 0 gives -10000.
	/// </summary>
	public float GetDepth()
	{
		return this.Exterior.transform.position.y * 5f - 10000f;
	}

	[PunRPC]
	public void RefillTorpedoes()
	{
		// Refills the launcher to capacity for 5 upgrade materials. It does nothing without a
		// launcher or with fewer than 5 materials, and runs on every client that receives it.
		PLTrackerMissile shipComponent = this.MyStats.GetShipComponent<PLTrackerMissile>(ESlotType.E_COMP_TRACKERMISSILE, false);
		if (shipComponent != null && PLServer.Instance.CurrentUpgradeMats >= 5)
		{
			PLServer instance = PLServer.Instance;
			instance.CurrentUpgradeMats -= 5;
			shipComponent.SubTypeData = (short)shipComponent.AmmoCapacity;
		}
	}

	[PunRPC]
	public void HullHealSwitchPulled()
	{
		// Heals 200 hull, clamped to the maximum, for 1 material; any failed attempt records the
		// failure time.
		if (this.MyHull != null && PLServer.Instance.CurrentUpgradeMats > 0 && this.MyHull.Current < this.MyStats.HullMax)
		{
			this.MyHull.Current += 200f;
			this.MyHull.Current = Mathf.Clamp(this.MyHull.Current, 0f, this.MyStats.HullMax);
			PLServer.Instance.CurrentUpgradeMats = PLServer.Instance.CurrentUpgradeMats - 1;
			this.LastHullHealAttemptSuccessTime = Time.time;
			return;
		}
		this.LastHullHealAttemptFailedTime = Time.time;
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			// The write order must match the read order below. The bitfield travels as an int and
			// is cast back to uint.
			stream.SendNext(this.m_FloodLevel);
			stream.SendNext(this.m_Flood_Corrosive);
			stream.SendNext(this.m_Flood_Temp);
			stream.SendNext(this.m_PressureBuildup);
			stream.SendNext(this.DefeatedLava);
			stream.SendNext(this.DefeatedMatrix);
			stream.SendNext(this.DefeatedWarden);
			stream.SendNext(this.DefeatedBoss);
			stream.SendNext((int)this.CapturedLogBitfield);
			return;
		}
		this.m_FloodLevel = (float)stream.ReceiveNext();
		this.m_Flood_Corrosive = (float)stream.ReceiveNext();
		this.m_Flood_Temp = (float)stream.ReceiveNext();
		this.m_PressureBuildup = (float)stream.ReceiveNext();
		this.DefeatedLava = (bool)stream.ReceiveNext();
		this.DefeatedMatrix = (bool)stream.ReceiveNext();
		this.DefeatedWarden = (bool)stream.ReceiveNext();
		this.DefeatedBoss = (bool)stream.ReceiveNext();
		this.CapturedLogBitfield = (uint)((int)stream.ReceiveNext());
	}

	public PLAbyssShipInfo()
	{
	}

	/// <summary>
	/// Water plane; its local position moves between Flood_StartingPos and Flood_EndingPos.
	/// </summary>
	public GameObject FloodObject;

	public Transform[] PropTransforms;

	public ParticleSystem DepthVisualizerPS;

	/// <summary>
	/// Map whose data is saved between the log bitfield and the boss flags.
	/// </summary>
	public PLAbyssMap Map;

	public PLAbyssMissileRefillModule MissileRefillModule;

	public ParticleSystem SteamPS;

	private ParticleSystem.EmissionModule SteamPS_Emm;

	public ParticleSystem ToxicPS;

	private ParticleSystem.EmissionModule ToxicPS_Emm;

	public ParticleSystem ToxicEffectExteriorPS;

	private ParticleSystem.EmissionModule ToxicEffectExteriorPS_Emm;

	public VolumetricLightBeam[] ExteriorBeams;

	public bool DefeatedWarden;

	public bool DefeatedLava;

	public bool DefeatedMatrix;

	public bool DefeatedBoss;

	public ParticleSystem EMPEffect;

	/// <summary>
	/// Breach spawn points; the index is the breach slot passed to the spawned prefab.
	/// </summary>
	public GameObject[] InteriorBreaches;

	public GameObject[] ExteriorBreaches;

	/// <summary>
	/// Slot array sized in Start; a non-null entry marks an occupied breach point.
	/// </summary>
	private PLDamageablePlanetObject[] ActiveBreaches;

	private float DepthVisualizer_LastEmitTime;

	private float Smooth_Throttle_For_Props;

	private Material FloodPlaneMaterial;

	/// <summary>
	/// Shared flood level, synced over the network and driving the pressure, damage and visual
	/// steps in Update.
	/// </summary>
	private float m_FloodLevel;

	private Vector3 Flood_StartingPos;

	private Vector3 Flood_EndingPos;

	private float LastEMPTime;

	private float m_Flood_Temp;

	/// <summary>
	/// Corrosiveness of the flood water, 0..1, which drives color, toxic particles and pawn damage.
	/// </summary>
	private float m_Flood_Corrosive;

	/// <summary>
	/// Increases by 1% of each hit above 20 damage and feeds the shader timing offset.
	/// </summary>
	private float Flood_Offset_Timing_Damage;

	private float Flood_Offset_Timing_Damage_Smooth;

	/// <summary>
	/// Summed exterior fog heat from the last Update, before any scaling by breach count.
	/// </summary>
	[HideInInspector]
	public float LastRecorded_ExteriorTemp;

	[HideInInspector]
	public float LastRecorded_ExteriorToxic;

	private float m_PressureBuildup;

	private float m_PressureDmgTime;

	/// <summary>
	/// Turned off only during PressureDmgTick's own damage call.
	/// </summary>
	private bool DamageCanCauseHullBreach = true;

	private Color FloodBaseColor_Normal;

	private Color FloodBaseColor_Highlight;

	private Color FloodCorrosiveColor_Normal;

	private Color FloodCorrosiveColor_Highlight;

	/// <summary>
	/// May hold destroyed breaches until the next RemoveAll purge.
	/// </summary>
	private List<PLHullBreach> MyHullBreaches = new List<PLHullBreach>();

	private float LastWaterDamageTime;

	private float LastCorossiveDamageTime;

	private float LastHeatDamageTime;

	/// <summary>
	/// One bit per captured log index.
	/// </summary>
	private uint CapturedLogBitfield;

	private bool PlayedInitialAbyssMusic;

	private PLSpaceSimpleFXControl BoilingWaterSFXControl;

	/// <summary>
	/// Read by InMaxPressureScenario within a 1 second window.
	/// </summary>
	public float LastTimeFlaggedForMaxPressure;

	private bool initialLevelUpCompleted;

	private float BeaconTime_LastValue;

	private float BeaconTime_TimeBetweenBeeps;

	private bool PlayBeacon;

	private bool playedCutscene;

	private bool playingFloodedSFX;

	private bool sentMaxPressureNotification;

	/// <summary>
	/// Time of the last 60 second max-pressure breach check.
	/// </summary>
	private float LastMaxPressure_HullBreach;
}
