/*
 * Sets up and runs one delivery-ship type: Awake builds a vent object for each configured anchor,
 * and SetupShipStats fixes slot limits and, on the master or in preview, fills in default
 * components. For non-starting ships those components are rolled from one PLRand in a fixed order.
 * Update runs a one-time toxic gas takeover, asks the master for vent targets on clients, keeps a
 * networked bomb object in step with the bomb component, and shows crates by supply. Vent state
 * travels three ways: save IO carries health, Photon serialization sends health on some writes,
 * and the RequestVentInfo/GetVentInfo RPC pair carries combat targets. Each writer's field order
 * must match its reader.
 */
using System;
using System.Collections;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLFluffyShipInfo : PLShipInfo
{
	/// <summary>
	/// Vents are built before base.Awake runs, and VentID is set to the array index, which
	/// GetVentInfo relies on to route updates. If InteriorDynamic is null, neither Vents nor
	/// RankingUIs is assigned here.
	/// </summary>
	protected override void Awake()
	{
		if (this.InteriorDynamic != null)
		{
			this.RankingUIs = this.InteriorDynamic.GetComponentsInChildren<PLFluffyRankingUI>();
			this.Vents = new PLFBVent[this.FBVentTransforms.Length];
			for (int i = 0; i < this.FBVentTransforms.Length; i++)
			{
				// Each instance is parented to its anchor and reset to local identity, so it sits
				// exactly on that transform whatever the prefab's own offsets are.
				GameObject ventObject = UnityEngine.Object.Instantiate<GameObject>(this.FBVentPrefab);
				ventObject.transform.SetParent(this.FBVentTransforms[i]);
				ventObject.transform.localPosition = Vector3.zero;
				ventObject.transform.localRotation = Quaternion.identity;
				ventObject.transform.localScale = Vector3.one;
				ventObject.SetActive(true);
				this.Vents[i] = ventObject.GetComponent<PLFBVent>();
				this.Vents[i].VentID = i;
				this.Vents[i].MyShip = this;
				this.Vents[i].CurrentShip = this;
				this.Vents[i].MyCurrentTLI = this.MyTLI;
			}
		}
		base.Awake();
	}

	/// <summary>
	/// Runs on every receiver: it shows a win warning in faction 3's colour, unlocks the
	/// achievement and flags the campaign completed only if it is not flagged yet. It then tells
	/// each non-null vent about the win.
	/// </summary>
	[PunRPC]
	public void FBWin()
	{
		PLServer.Instance.AddCrewWarning("You won!", PLGlobal.Instance.Galaxy.FactionColors[3], 0, "FB");
		PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.GREAT_BISCUIT_RACE);
		if (!PLGameProgressManager.Instance.IsFBCampaignCompleted())
		{
			PLGameProgressManager.Instance.FlagFBCampaignAsCompleted();
		}
		foreach (PLFBVent vent in this.Vents)
		{
			if (vent != null)
			{
				vent.OnWin();
			}
		}
	}

	/// <summary>
	/// The base setup runs first, so the values below override whatever it set. Slot limits include
	/// 18 cargo slots and zero nuclear-device slots; the biscuit bomb has its own slot instead.
	/// </summary>
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_FLUFFY_DELIVERY;
		this.GX_ID = "Fluffy One";
		// This maximum also bounds the crate renderer loop at the end of Update.
		this.FBCrateSupplyMax = 32;
		this.ShipExplosionID = 13;
		this.MyStats.Mass = 600f;
		this.ThrusterSFXEventName = "intrepid_external_thruster_large";
		this.ReverseThrustEnabled = false;
		this.AngDragMultiplier = 2.25f;
		this.NumberOfFuelCapsules = 30;
		this.FactionID = 3;
		this.OrbitCameraMinDistance = 50f;
		this.OrbitCameraMaxDistance = 150f;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 4);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 18);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_FB_RECIPE, 4);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_BISCUIT_BOMB, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		// Only the starting player ship begins full of crates. Other non-preview ships that have a
		// ShipRoot get a shop component instead. It is added to the photonView's observed list so
		// that it takes part in network serialization.
		if (startingPlayerShip)
		{
			this.FBCrateSupply = this.FBCrateSupplyMax;
		}
		else if (!previewStats && this.ShipRoot != null)
		{
			this.FBSpaceShop = this.ShipRoot.AddComponent<PLShop_FBSpace>();
			this.FBSpaceShop.OptionalShip = this;
			this.FBSpaceShop.MySensorObject = this.MySensorObjectShip;
			this.photonView.ObservedComponents.Add(this.FBSpaceShop);
		}
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
		}
		// Defaults are added only when the flag is set and this is the master client or a preview.
		// The non-short-circuit | gives the same result as || here because both sides are plain
		// bools.
		if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient | previewStats))
		{
			this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLFBRecipeModule(FBRecipe.E_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLFBRecipeModule(FBRecipe.E_ACCURACY, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLFBRecipeModule(FBRecipe.E_EMERGENCY, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLFBRecipeModule(FBRecipe.E_HEALTHY, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLBiscuitBombComponent(BiscuitBombType.NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			if (startingPlayerShip)
			{
				this.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, 1), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				// Every draw below comes in a fixed order from this single generator. Adding,
				// removing or reordering a Next or NextFloat call shifts every later roll,
				// including the value passed to AddCrewShipCompVariety.
				PLRand random = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
				this.MyStats.AddShipComponent(new PLMegaTurret(this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// Each roll is half a random float plus 0.12 per chaos level, clamped to 0–1. At
				// ChaosLevel 5 the offset is 0.6, so as long as NextFloat is non-negative,
				// turretRoll is at least 0.6 and the laser and basic-turret branches cannot be
				// reached.
				float shieldRoll = Mathf.Clamp01(random.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float hullRoll = Mathf.Clamp01(random.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float reactorRoll = Mathf.Clamp01(random.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float turretRoll = Mathf.Clamp01(random.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				// The turret is picked by bands: under 0.4 laser, under 0.6 basic, under 0.8 focus
				// laser, under 0.9 defender, under 0.95 biohazard, otherwise phase. The phase
				// turret starts at level 2 rather than 1.
				if (turretRoll < 0.4f)
				{
					this.MyStats.AddShipComponent(new PLLaserTurret(1 + this.GetChaosBoost(random.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.6f)
				{
					this.MyStats.AddShipComponent(new PLBasicTurret(1 + this.GetChaosBoost(random.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLFocusLaserTurret(1 + this.GetChaosBoost(random.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.9f)
				{
					this.MyStats.AddShipComponent(new PLDefenderTurret(1 + this.GetChaosBoost(random.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (turretRoll < 0.95f)
				{
					this.MyStats.AddShipComponent(new PLBioHazardTurret(1 + this.GetChaosBoost(random.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLPhaseTurret(2 + this.GetChaosBoost(random.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				}
				// Hull and reactor each upgrade to the better type only at a roll of 0.8 or more.
				// The shield splits at 0.6 and 0.8 into three types.
				if (hullRoll < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (reactorRoll < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK2, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				if (shieldRoll < 0.6f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_LIGHT, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (shieldRoll < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_SHIELD_GEN, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_CGF_HEAVY_MK3, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				this.MyStats.AddShipComponent(new PLSensor_EM(2 + this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 2 + this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, this.GetChaosBoost(random.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// The else-if draws a fresh number and is reached only when the first boost is 3
				// or less. The random position after this block therefore depends on which branch
				// ran.
				if (this.GetChaosBoost(random.Next() % 50) > 3)
				{
					this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
				}
				else if (this.GetChaosBoost(random.Next() % 50) > 5)
				{
					this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 0, 0), -1, ESlotType.E_COMP_NONE);
					this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.THRUSTER_BOOST, 0, 0), -1, ESlotType.E_COMP_NONE);
				}
				this.AddCrewShipCompVariety(random.Next());
			}
			// Everything from here on goes onto every ship that gets defaults, starting or rolled.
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

	/// <summary>
	/// Non-master clients send this once, from Update. The work runs in a coroutine so the reply
	/// can wait for the vents to be ready.
	/// </summary>
	[PunRPC]
	private void RequestVentInfo(PhotonMessageInfo pmi)
	{
		base.StartCoroutine(this.SafeRequestVentInfo(pmi));
	}

	/// <summary>
	/// Polls at most 10 times, a second apart, until every vent has a CombatTargetID other than -1.
	/// If that never happens, no reply is sent, and the requester does not ask again because its
	/// hasRequestedVentInfo is already set. When ready, each vent's ID and target go to the sender
	/// alone.
	/// </summary>
	private IEnumerator SafeRequestVentInfo(PhotonMessageInfo pmi)
	{
		bool allVentsSetup = false;
		int loops = 0;
		while (!allVentsSetup && loops < 10)
		{
			allVentsSetup = true;
			foreach (PLFBVent vent in this.Vents)
			{
				if (vent.CombatTargetID == -1)
				{
					allVentsSetup = false;
				}
			}
			loops++;
			if (!allVentsSetup)
			{
				yield return new WaitForSeconds(1f);
			}
		}
		if (allVentsSetup)
		{
			foreach (PLFBVent vent in this.Vents)
			{
				this.photonView.RPC("GetVentInfo", pmi.sender, new object[]
				{
					vent.VentID,
					vent.CombatTargetID
				});
			}
		}
		yield break;
	}

	[PunRPC]
	private void GetVentInfo(int inVentID, int inCombatTargetID)
	{
		// The range check drops vent IDs from a peer whose vent array is longer than this one's,
		// instead of indexing out of bounds.
		if (inVentID >= 0 && this.Vents.Length > inVentID)
		{
			this.Vents[inVentID].CombatTargetID = inCombatTargetID;
		}
	}

	/// <summary>
	/// Sends five localized notifications to a single player one second apart. Each one expires
	/// 9000 ms after the server time estimated at the moment it is sent.
	/// </summary>
	private IEnumerator DelayedCapMessagesOnContestFailure(PhotonPlayer player)
	{
		PLServer.Instance.photonView.RPC("AddNotificationLocalize", player, new object[]
		{
			"[F.B. Company Admin] has remotely shutdown the ship",
			-1,
			PLServer.Instance.GetEstimatedServerMs() + 9000,
			true
		});
		yield return new WaitForSeconds(1f);
		PLServer.Instance.photonView.RPC("AddNotificationLocalize", player, new object[]
		{
			"[F.B. Company Admin] has remotely captured the ship",
			-1,
			PLServer.Instance.GetEstimatedServerMs() + 9000,
			true
		});
		yield return new WaitForSeconds(1f);
		PLServer.Instance.photonView.RPC("AddNotificationLocalize", player, new object[]
		{
			"[F.B. Company Admin] has remotely disabled the air filter",
			-1,
			PLServer.Instance.GetEstimatedServerMs() + 9000,
			true
		});
		yield return new WaitForSeconds(1f);
		PLServer.Instance.photonView.RPC("AddNotificationLocalize", player, new object[]
		{
			"[F.B. Company Admin] has remotely disabled the exosuits",
			-1,
			PLServer.Instance.GetEstimatedServerMs() + 9000,
			true
		});
		yield return new WaitForSeconds(1f);
		PLServer.Instance.photonView.RPC("AddNotificationLocalize", player, new object[]
		{
			"[F.B. Company Admin] has remotely enabled [REDACTED SYSTEM]",
			-1,
			PLServer.Instance.GetEstimatedServerMs() + 9000,
			true
		});
		yield break;
	}

	public override void Update()
	{
		base.Update();
		// Preview ships, and any frame without a server instance, skip all the logic below.
		if (this.MyStats.isPreview || PLServer.Instance == null)
		{
			return;
		}
		// setupGasAttack_Init makes the takeover run only once. It is also saved and loaded, so a
		// reloaded ship that has already been taken over does not repeat it.
		if (!this.setupGasAttack_Init && this.ToxicGasAttackActive)
		{
			this.setupGasAttack_Init = true;
			this.TeamID = -1;
			if (this.StartupSwitchBoard != null)
			{
				this.StartupSwitchBoard.SetStatus(0, false);
			}
			// Only the master broadcasts the aux reactor shutdown. For the player ship it also
			// clears the crew faction and zeroes reputation index 3, the same value used as this
			// ship's FactionID.
			if (PhotonNetwork.isMasterClient)
			{
				PLServer.Instance.photonView.RPC("SetAuxReactorConfigOff", PhotonTargets.All, new object[]
				{
					this.ShipID,
					2
				});
				if (this.GetIsPlayerShip())
				{
					PLServer.Instance.CrewFactionID = -1;
					PLServer.Instance.RepLevels[3] = 0;
					PLServer.CreateBasicLongRangeDialogueActor("FB_GASATTACK", "FB Command");
				}
			}
			// This block runs on every client that holds this ship as the player ship, but only
			// the master sends the warning and starts the captain's message sequence. Each client
			// then detaches the matching players, turns off their exosuits and sets every screen's
			// PlayerControlAlpha to -1.
			if (this == PLEncounterManager.Instance.PlayerShip)
			{
				if (PhotonNetwork.isMasterClient)
				{
					PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
					{
						"SOMETHING IS WRONG",
						Color.red,
						0,
						"FB"
					});
					PLPlayer captain = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
					if (captain != null && captain.GetPhotonPlayer() != null)
					{
						base.StartCoroutine(this.DelayedCapMessagesOnContestFailure(captain.GetPhotonPlayer()));
					}
				}
				PLEncounterManager.Instance.PlayerShip = null;
				foreach (PLPlayer player in PLServer.Instance.AllPlayers)
				{
					if (player != null && player.StartingShip == this)
					{
						if (player.GetPawn() != null)
						{
							player.GetPawn().SetExosuitIsActive(false);
						}
						player.StartingShip = null;
					}
				}
				foreach (PLUIScreen screen in this.MyScreenBase.AllScreens)
				{
					if (screen != null)
					{
						screen.PlayerControlAlpha = -1f;
					}
				}
			}
		}
		// Each non-master client asks once, on its first update past the preview check; the answer
		// arrives through GetVentInfo.
		if (!this.hasRequestedVentInfo && !PhotonNetwork.isMasterClient)
		{
			this.hasRequestedVentInfo = true;
			this.photonView.RPC("RequestVentInfo", PhotonTargets.MasterClient, Array.Empty<object>());
		}
		if (this.FBSpaceShop != null)
		{
			this.FBSpaceShop.Name = this.ShipNameValue;
		}
		// The master keeps one network-spawned bomb object while a biscuit bomb component is
		// installed. When the component is gone, only the local reference is cleared here.
		if (PhotonNetwork.isMasterClient && this.MyStats != null)
		{
			PLBiscuitBombComponent bombComponent = this.MyStats.GetShipComponent<PLBiscuitBombComponent>(ESlotType.E_COMP_BISCUIT_BOMB, false);
			if (bombComponent != null && this.MyVisibleBomb == null)
			{
				GameObject bombObject = PhotonNetwork.Instantiate("NetworkPrefabs/BiscuitBomb_01", this.BiscuitAttachPoint.position, this.BiscuitAttachPoint.rotation, 0);
				this.MyVisibleBomb = bombObject.GetComponent<PLBiscuitBomb>();
				this.MyVisibleBomb.OwnerShipID = this.ShipID;
			}
			else if (bombComponent == null)
			{
				this.MyVisibleBomb = null;
			}
			// The device selection is broadcast when the loaded device no longer matches the bomb
			// component, once the ship has lived more than 2 seconds. It is also re-sent on a
			// 1-in-1000 chance per frame even when nothing has changed. When there is no bomb, the
			// ID sent is -1.
			if ((!object.ReferenceEquals(this.LoadedNuclearDevice, bombComponent) && this.Lifetime > 2f) || UnityEngine.Random.Range(0, 1000) == 0)
			{
				this.LoadedNuclearDevice = bombComponent;
				if (this.LoadedNuclearDevice != null)
				{
					PLServer.Instance.photonView.RPC("NuclearStage_SelectDevice", PhotonTargets.All, new object[]
					{
						this.ShipID,
						this.LoadedNuclearDevice.NetID
					});
				}
				else
				{
					PLServer.Instance.photonView.RPC("NuclearStage_SelectDevice", PhotonTargets.All, new object[]
					{
						this.ShipID,
						-1
					});
				}
			}
		}
		// With FBCrateSupply at 10, renderers 0–9 are enabled and 10–31 are disabled. Renderers
		// past FBCrateSupplyMax are never touched, and missing ones are skipped.
		for (int i = 0; i < this.FBCrateSupplyMax; i++)
		{
			if (this.CrateRenderers.Length > i)
			{
				this.CrateRenderers[i].enabled = (i < this.FBCrateSupply);
			}
		}
	}

	/// <summary>
	/// A launch only detaches the bomb and gives it a target if the visible bomb exists and is
	/// still attached, so a second call does nothing to a bomb already in flight.
	/// </summary>
	public override void DoNukeLaunch(int inTargetShipID, PLNuclearDevice device)
	{
		if (this.MyVisibleBomb != null && this.MyVisibleBomb.ShouldBeAttached)
		{
			this.MyVisibleBomb.ShouldBeAttached = false;
			this.MyVisibleBomb.TargetShipID = inTargetShipID;
			PLMusic.PostEvent("play_ship_generic_weapon_nuke_shoot", this.MyVisibleBomb.gameObject);
		}
	}

	/// <summary>
	/// The base warp handling runs first, then each non-null ranking display is told about the
	/// warp.
	/// </summary>
	public override void OnWarp(int sectorID)
	{
		base.OnWarp(sectorID);
		foreach (PLFluffyRankingUI rankingUI in this.RankingUIs)
		{
			if (rankingUI != null)
			{
				rankingUI.OnWarp();
			}
		}
	}

	public override string GetShipTypeName()
	{
		return "Fluffy One";
	}

	public override string GetShipShortDesc()
	{
		return "Delivery Ship";
	}

	/// <summary>
	/// After the base data this writes the gas flag, the init flag, the vent count and one float of
	/// health per vent. InternalReadDataForSaveIO must read them in exactly this order.
	/// </summary>
	public override void InternalAddDataForSaveIO(BinaryWriter bw)
	{
		base.InternalAddDataForSaveIO(bw);
		bw.Write(this.ToxicGasAttackActive);
		bw.Write(this.setupGasAttack_Init);
		bw.Write(this.Vents.Length);
		for (int i = 0; i < this.Vents.Length; i++)
		{
			bw.Write((float)this.Vents[i].Health);
		}
	}

	/// <summary>
	/// Vents are indexed directly up to the saved count, so the saved count must not exceed the
	/// length of the current Vents array.
	/// </summary>
	public override void InternalReadDataForSaveIO(BinaryReader br)
	{
		base.InternalReadDataForSaveIO(br);
		this.ToxicGasAttackActive = br.ReadBoolean();
		this.setupGasAttack_Init = br.ReadBoolean();
		int ventCount = br.ReadInt32();
		for (int i = 0; i < ventCount; i++)
		{
			this.Vents[i].Health = br.ReadSingle();
		}
	}

	/// <summary>
	/// Write and read order must match. Vent health is attached on roughly 1 in 8 writes, because
	/// Range(0, 8) returns 0–7. A leading bool tells the reader whether the count and health values
	/// follow.
	/// </summary>
	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext(this.FBCrateSupply);
			stream.SendNext((int)this.ShipTypeID);
			stream.SendNext(this.ToxicGasAttackActive);
			if (UnityEngine.Random.Range(0, 8) == 1)
			{
				stream.SendNext(true);
				stream.SendNext(this.Vents.Length);
				for (int i = 0; i < this.Vents.Length; i++)
				{
					stream.SendNext((float)this.Vents[i].Health);
				}
				return;
			}
			stream.SendNext(false);
			return;
		}
		else
		{
			this.FBCrateSupply = (int)stream.ReceiveNext();
			this.ShipTypeID = (EShipType)stream.ReceiveNext();
			this.ToxicGasAttackActive = (bool)stream.ReceiveNext();
			if ((bool)stream.ReceiveNext())
			{
				int ventCount = (int)stream.ReceiveNext();
				// Only health values whose index fits the local Vents array are received and
				// stored.
				for (int j = 0; j < ventCount; j++)
				{
					if (this.Vents.Length > j)
					{
						this.Vents[j].Health = (float)stream.ReceiveNext();
					}
				}
			}
			return;
		}
	}

	/// <summary>
	/// One renderer per crate slot, shown while its index is below FBCrateSupply.
	/// </summary>
	public MeshRenderer[] CrateRenderers;

	public PLFluffyRankingUI[] RankingUIs;

	public Transform BiscuitAttachPoint;

	public GameObject BiscuitBombPrefab;

	/// <summary>
	/// Triggers the one-time takeover in Update. It is sent by Photon serialization and stored in
	/// saves.
	/// </summary>
	public bool ToxicGasAttackActive;

	/// <summary>
	/// Set only on the master when it spawns the bomb, and cleared when the bomb component is
	/// removed.
	/// </summary>
	public PLBiscuitBomb MyVisibleBomb;

	public GameObject FBVentPrefab;

	public Transform[] FBVentTransforms;

	/// <summary>
	/// Filled in Awake, with each element's VentID equal to its index.
	/// </summary>
	[HideInInspector]
	public PLFBVent[] Vents;

	/// <summary>
	/// Added only for non-starting, non-preview ships; Update copies the ship name onto it each
	/// frame.
	/// </summary>
	private PLShop_FBSpace FBSpaceShop;

	public const int BiscuitToCreditMultiplier = 5;

	/// <summary>
	/// Makes a non-master client send RequestVentInfo at most once.
	/// </summary>
	private bool hasRequestedVentInfo;

	/// <summary>
	/// Set when the takeover has run, so that it does not run again, including after a load.
	/// </summary>
	private bool setupGasAttack_Init;
}
