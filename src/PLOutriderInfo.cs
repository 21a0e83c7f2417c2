/*
 * Defines a research-vessel ship type that adds randomly spawned research-material pickups and a
 * visual display of the server's research-material stock to the base ship behaviour. The master
 * client fills up to three pickup slots on warp, and OnPhotonSerializeView streams those three
 * slot values to the other clients. Every client's Update turns a filled slot into a pickable
 * visual and clears the slot once that visual goes inactive. SetupShipStats builds either a fixed
 * starting loadout or a deterministic per-ship random loadout. Start must run before Update,
 * because it sizes the arrays that Update indexes.
 */
using System;
using System.Collections;
using UnityEngine;

public class PLOutriderInfo : PLShipInfo
{
	public override string GetShipShortDesc()
	{
		return "Research Vessel";
	}

	public override string GetShipTypeName()
	{
		return "Outrider";
	}

	public override void OnWarp(int sectorID)
	{
		base.OnWarp(sectorID);
		// Only the master client rolls. Range(0, 2) on ints returns 0 or 1, so a warp attempts a
		// spawn half the time.
		if (PhotonNetwork.isMasterClient && UnityEngine.Random.Range(0, 2) == 0)
		{
			this.AttemptAddResearchMaterial();
		}
	}

	public override bool IsCurrentlyAvailableToCreateGameWith()
	{
		// Unlocks once index 0 of LevelsEarnedPerFaction reaches 20. GetLockedReasonString reports
		// progress against that same count.
		return PLGameProgressManager.Instance.LevelsEarnedPerFaction[0] >= 20;
	}

	public override string GetLockedReasonString()
	{
		// With 7 levels earned this yields the first localized part, then "7", then the localized
		// "/20 earned)".
		return PLLocalize.Localize("Earn 20 levels aligned with the Colonial Union (", false) + PLGameProgressManager.Instance.LevelsEarnedPerFaction[0].ToString() + PLLocalize.Localize("/20 earned)", false);
	}

	/// <summary>
	/// Makes one attempt at a random slot. If that slot is already filled nothing happens and no
	/// other slot is tried, so the fill chance drops as the slots fill.
	/// </summary>
	private void AttemptAddResearchMaterial()
	{
		int num = UnityEngine.Random.Range(0, this.PickupResearchItems.Length);
		if (this.PickupResearchItems[num] == -1)
		{
			// The value 0..5 is an index into the six-entry ResearchTypeItemSubtypes table, not a
			// subtype itself.
			this.PickupResearchItems[num] = UnityEngine.Random.Range(0, 6);
		}
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			// Exactly three values are written and read back in the same order. Both sides depend
			// on PickupResearchItems having three entries, and reordering one side corrupts the
			// other.
			stream.SendNext(this.PickupResearchItems[0]);
			stream.SendNext(this.PickupResearchItems[1]);
			stream.SendNext(this.PickupResearchItems[2]);
			return;
		}
		// On a receiving client these assignments overwrite any local change to the slots,
		// including the -1 that Update writes when a visual goes inactive.
		this.PickupResearchItems[0] = (int)stream.ReceiveNext();
		this.PickupResearchItems[1] = (int)stream.ReceiveNext();
		this.PickupResearchItems[2] = (int)stream.ReceiveNext();
	}

	public override void Update()
	{
		base.Update();
		// Preview ships skip all pickup and display work.
		if (!MyStats.isPreview)
		{
			if (PLServer.Instance != null)
			{
				// Bounded by both array lengths, so extra transforms or extra material kinds are
				// ignored. ResearchMaterialAlpha has the same length as the transforms, so it is
				// indexed safely here.
				for (int i = 0; i < Mathf.Min(this.ResearchMaterialTransforms.Length, PLServer.Instance.ResearchMaterials.Length); i++)
				{
					// Ten units fill the display. For example, 4 materials give a target of 0.4,
					// and 10 or more give 1.
					float num = Mathf.Clamp01((float)PLServer.Instance.ResearchMaterials[i] * 0.1f);
					// Eases toward the target by a fraction dt*0.33 of the gap. At 60 fps that is
					// about 0.55% per frame, so the display drifts rather than jumps.
					this.ResearchMaterialAlpha[i] = Mathf.Lerp(this.ResearchMaterialAlpha[i], num, Mathf.Clamp01(Time.deltaTime * 0.33f));
					// The transform sinks up to 2.45 units as the fill rises. An alpha of 0.4
					// places it at y = -0.98.
					this.ResearchMaterialTransforms[i].localPosition = new Vector3(0f, -2.45f * this.ResearchMaterialAlpha[i], 0f);
				}
			}
			// Slot j also indexes ResearchItemPickups and ResearchItemGameObjects, so both arrays
			// need at least three entries.
			for (int j = 0; j < this.PickupResearchItems.Length; j++)
			{
				// Roughly once every 120 frames per pickup, the pickup is re-registered in the
				// global pickup list if it has dropped out of it.
				if (UnityEngine.Random.Range(0, 120) == 0 && !PLGameStatic.Instance.m_AllPickupObjects.Contains(this.ResearchItemPickups[j]))
				{
					PLGameStatic.Instance.m_AllPickupObjects.Add(this.ResearchItemPickups[j]);
				}
				if (this.PickupResearchItems[j] != -1)
				{
					// A visual is created only once per filled slot. After Destroy, Unity's null
					// comparison treats the reference as null, so a later fill creates a new
					// visual.
					if (this.ResearchItemGameObjects[j] == null)
					{
						// The slot value goes through the subtype table and then indexes the
						// prefab list. For example, slot value 2 gives subtype 10, which gives
						// prefab 10.
						GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ResearchMaterialsVisualPrefabs[this.ResearchTypeItemSubtypes[this.PickupResearchItems[j]]], this.ResearchItemPickups[j].transform.position, this.ResearchItemPickups[j].transform.rotation);
						gameObject.layer = 11;
						// Passing true keeps the world position and rotation just set while
						// parenting the visual to the pickup.
						gameObject.transform.SetParent(this.ResearchItemPickups[j].transform, true);
						gameObject.transform.localScale = Vector3.one * 0.2f;
						this.ResearchItemPickups[j].VisibleObject = gameObject;
						this.ResearchItemPickups[j].Collider = gameObject.GetComponentInChildren<Collider>();
						this.ResearchItemPickups[j].ItemType = EPawnItemType.E_RESEARCH_MAT;
						this.ResearchItemPickups[j].SubItemType = this.ResearchTypeItemSubtypes[this.PickupResearchItems[j]];
						// Start marks pickups as picked up, so clearing PickedUp here is what
						// makes a filled slot collectible.
						this.ResearchItemPickups[j].PickedUp = false;
						this.ResearchItemPickups[j].ResetInternalItem();
						this.ResearchItemGameObjects[j] = gameObject;
					}
					// An inactive visual frees the slot for a later AttemptAddResearchMaterial
					// call and removes the object.
					if (!this.ResearchItemGameObjects[j].activeSelf)
					{
						this.PickupResearchItems[j] = -1;
						UnityEngine.Object.Destroy(this.ResearchItemGameObjects[j]);
					}
				}
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		base.ShipExplosionID = 12;
		if (this.ResearchMaterialTransforms != null)
		{
			// Allocated only when transforms are assigned. Update indexes this array whenever
			// PLServer.Instance exists.
			this.ResearchMaterialAlpha = new float[this.ResearchMaterialTransforms.Length];
		}
		if (this.ResearchItemPickups != null)
		{
			for (int i = 0; i < this.ResearchItemPickups.Length; i++)
			{
				// Empty slots begin flagged as picked up, so they cannot be collected until Update
				// fills them.
				this.ResearchItemPickups[i].PickedUp = true;
				// The IDs are offset per slot: 9000, 9001, 9002 for three pickups.
				this.ResearchItemPickups[i].PickupID = 9000 + i;
			}
			// Holds one spawned visual per pickup, and each entry stays null until its slot is
			// filled.
			this.ResearchItemGameObjects = new GameObject[this.ResearchItemPickups.Length];
		}
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_OUTRIDER;
		this.GX_ID = "Outrider-class starship";
		this.MyStats.Mass = 600f;
		this.ThrusterSFXEventName = "intrepid_external_thruster_large";
		this.ReverseThrustEnabled = true;
		this.AngDragMultiplier = 1.3f;
		if (startingPlayerShip)
		{
			// A starting ship gets 20 fuel capsules and any other Outrider gets 4.
			this.NumberOfFuelCapsules = 20;
		}
		else
		{
			this.NumberOfFuelCapsules = 4;
		}
		this.FactionID = 0;
		this.OrbitCameraMinDistance = 50f;
		this.OrbitCameraMaxDistance = 150f;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
		}
		// Default parts are created only on the master client or for a preview. The
		// non-short-circuit | evaluates both booleans, which has no effect on the result here.
		if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient | previewStats))
		{
			this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			if (startingPlayerShip)
			{
				this.MyStats.AddShipComponent(new PLSensor_EM(3), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, 1), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				// Seeded from the ship's persistent info, so the same ship rebuilds the same
				// loadout. Each Next or NextFloat call shifts every later roll, so adding,
				// removing or reordering draws changes all following parts.
				PLRand plrand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
				this.MyStats.AddShipComponent(new PLMegaTurret(this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLSensor_EM(3 + this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// Each roll is a random half-range plus 0.12 per chaos level, clamped to 0..1.
				// With a NextFloat of 0.6 and ChaosLevel 2, the result is 0.3 + 0.24 = 0.54.
				float num = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num2 = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num3 = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num4 = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				// The fourth roll selects the turret even though it is drawn last. A value of 0.54
				// lands in the 0.4..0.6 band and gives a basic turret, and higher chaos pushes
				// picks toward the later bands.
				if (num4 < 0.4f)
				{
					this.MyStats.AddShipComponent(new PLLaserTurret(1 + this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (num4 < 0.6f)
				{
					this.MyStats.AddShipComponent(new PLBasicTurret(1 + this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (num4 < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLFocusLaserTurret(1 + this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (num4 < 0.9f)
				{
					this.MyStats.AddShipComponent(new PLDefenderTurret(1 + this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (num4 < 0.95f)
				{
					this.MyStats.AddShipComponent(new PLBioHazardTurret(1 + this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				// The second roll picks the hull, the third picks the reactor, and the first picks
				// the shield, each against its own thresholds.
				if (num2 < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (num3 < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (num < 0.6f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_SHIELD_GEN, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_MK3, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2 + this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// The else branch makes an extra draw, so the number of random values used here
				// depends on the first result, and that shifts every roll after it.
				if (this.GetChaosBoost(plrand.Next() % 50) > 3)
				{
					this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (this.GetChaosBoost(plrand.Next() % 50) > 5)
				{
					this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
					this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
				}
				// The chance grows by 0.02 per chaos level. ChaosLevel 5 gives a 0.1 threshold.
				if (plrand.NextFloat() < (float)PLServer.Instance.ChaosLevel * 0.02f)
				{
					this.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.CU_ENFORCER, 0), -1, ESlotType.E_COMP_NONE);
				}
				this.AddCrewShipCompVariety(plrand.Next());
			}
			// Both the starting and the randomized branch receive these parts.
			this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_QUANTUM_CHARGER, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_CU_LONGRANGE_JUMP_MODULE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E40, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.REMOVE_ALL_VIRUSES, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.OVERCHARGE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.DETECTOR, 0, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	public override string GetShipAttributes()
	{
		return PLLocalize.Localize("Extra research materials", false) + "\n" + PLLocalize.Localize("+30% Diplomacy", false);
	}

	public override void ShipFinalCalculateStats(ref PLShipStats inStats)
	{
		base.ShipFinalCalculateStats(ref inStats);
		// Added after the base calculation, so the 0.3 stacks on whatever base produced. This
		// matches the "+30% Diplomacy" line in GetShipAttributes.
		inStats.DiplomacyBonus += 0.3f;
	}

	public override void OnIsNewStartingShip()
	{
		base.OnIsNewStartingShip();
		if (PhotonNetwork.isMasterClient)
		{
			// Only the master client seeds the starting research stock.
			base.StartCoroutine(this.LateSetupResearchStarting());
		}
	}

	private IEnumerator LateSetupResearchStarting()
	{
		// The counts are written only after three frames end, so they override anything that
		// writes ResearchMaterials during those frames.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// Seventeen units in total across six kinds. Update's display shows 4 units as a 0.4 fill.
		PLServer.Instance.ResearchMaterials[0] = 4;
		PLServer.Instance.ResearchMaterials[1] = 3;
		PLServer.Instance.ResearchMaterials[2] = 4;
		PLServer.Instance.ResearchMaterials[3] = 3;
		PLServer.Instance.ResearchMaterials[4] = 2;
		PLServer.Instance.ResearchMaterials[5] = 1;
		yield break;
	}

	public PLPickupObject[] ResearchItemPickups;

	/// <summary>
	/// Holds one spawned visual per pickup, and a null entry means no visual exists for that slot.
	/// </summary>
	private GameObject[] ResearchItemGameObjects;

	/// <summary>
	/// Holds one entry per pickup slot: -1 for empty, or 0..5 as an index into
	/// ResearchTypeItemSubtypes. OnPhotonSerializeView streams exactly these three entries.
	/// </summary>
	private int[] PickupResearchItems = new int[]
	{
		-1,
		-1,
		-1
	};

	public Transform[] ResearchMaterialTransforms;

	/// <summary>
	/// Stores the eased fill of 0..1 for each display transform, and is sized in Start.
	/// </summary>
	private float[] ResearchMaterialAlpha;

	/// <summary>
	/// Maps a slot value to the item subtype, which is also the prefab index. It must keep six
	/// entries because AttemptAddResearchMaterial draws values 0..5.
	/// </summary>
	private int[] ResearchTypeItemSubtypes = new int[]
	{
		0,
		3,
		10,
		11,
		13,
		16
	};
}
