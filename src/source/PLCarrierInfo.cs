/*
 * Defines the carrier ship class. SetupShipStats sets slot limits, fuel capsules and faction. On
 * the master client or in a preview it also builds a default loadout: a fixed one for a starting
 * player ship, otherwise one rolled from a per-ship random generator with thresholds scaled by the
 * server's chaos level. Each frame, Update lets the local player toggle a hidden door through
 * either the poster collider or the switch collider, then eases the poster, ramp and switch
 * animation toward the state held in SecretDoorIsOpen. A toggle flips the flag locally and sends
 * it to the master client by RPC, and OnPhotonSerializeView carries the flag from the writing side
 * to readers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLCarrierInfo : PLShipInfo
{
	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// The base setup runs first, so every value assigned below overrides whatever it set.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.E_CARRIER;
		this.ThrusterSFXEventName = "ship_carrier_external_thruster_large";
		this.GX_ID = "Carrier-class starship";
		this.ReverseThrustEnabled = true;
		// These are per-type slot capacities; cargo gets 34 slots and hidden cargo 8.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 5);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 34);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CLOAKING_SYS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HIDDENCARGO, 8);
		// A starting player ship gets 25 fuel capsules, any other carrier 6.
		if (startingPlayerShip)
		{
			this.NumberOfFuelCapsules = 25;
		}
		else
		{
			this.NumberOfFuelCapsules = 6;
		}
		this.FactionID = 1;
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
		}
		// Default components are built only when this ship should create them and this client is
		// the master or the call is only a stats preview.
		if (this.ShouldCreateDefaultComponents && (PhotonNetwork.isMasterClient || previewStats))
		{
			this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_AOG_REMOVER, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCloakingSystem(ECloakingSystemType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			if (startingPlayerShip)
			{
				// The starting loadout uses fixed constructor values and makes no random draws.
				this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, 1), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_HEAVY_TACTICAL_HOLOSCREEN, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_GTC_QUIET_CUPCAKE, 1), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLLaserTurret(0, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLBasicTurret(0, 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			}
			else
			{
				// Every roll below draws from this one generator, so the number and order of draws
				// decide the value each roll sees; adding, removing or reordering a draw changes
				// every later component for the same ship.
				PLRand plrand = PLShipInfoBase.GetShipDeterministicRand(this.PersistantShipInfo, 0);
				// Each component's boost input is the remainder of a fresh Next() by 50, passed
				// through GetChaosBoost.
				this.MyStats.AddShipComponent(new PLLaserTurret(this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLBasicTurret(this.GetChaosBoost(plrand.Next() % 50), 0), -1, ESlotType.E_COMP_NONE);
				this.MyStats.AddShipComponent(new PLMegaTurret(this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				// The three tier rolls are num for the shield, num2 for the hull and num3 for the
				// reactor. Each is half a random float plus 0.12 per chaos level, clamped to 0..1;
				// for example, chaos 3 and a float of 0.9 give 0.45 + 0.36 = 0.81.
				float num = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num2 = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				float num3 = Mathf.Clamp01(plrand.NextFloat() * 0.5f + (float)PLServer.Instance.ChaosLevel * 0.12f);
				// Hull tiers by num2: below 0.5 light, below 0.8 standard, below 0.95 military
				// grade, otherwise layered. The 0.81 from the example lands on military grade.
				if (num2 < 0.5f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_LIGHT_HULL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num2 < 0.8f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num2 < 0.95f)
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_MILITARYGRADE, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLHull(EHullType.E_LAYERED_HULL, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				// Shield tiers by num split at 0.6 and 0.9; at chaos 3 a float below 0.48 still
				// gives the first tier, since 0.36 + 0.24 = 0.6 is the edge.
				if (num < 0.6f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_HEAVY_TACTICAL_HOLOSCREEN, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num < 0.9f)
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_GTC_BLUE_GOOSE, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SG_BEAM_SHIELDS, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				// Reactor tiers by num3: below 0.7 the first, then a band only 0.025 wide for the
				// second, then the third.
				if (num3 < 0.7f)
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_GTC_QUIET_CUPCAKE, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else if (num3 < 0.725f)
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_PF_ANTIMATTER_REACTOR, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				else
				{
					this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR_MK3, this.GetChaosBoost(plrand.Next() % 50)), -1, ESlotType.E_COMP_NONE);
				}
				// A tactical nuclear device is added when a float falls below 0.02 per chaos
				// level, for example below 0.06 at chaos 3. This draw is taken whether or not the
				// device is added.
				if (plrand.NextFloat() < (float)PLServer.Instance.ChaosLevel * 0.02f)
				{
					this.MyStats.AddShipComponent(new PLNuclearDevice(ENuclearDeviceType.WD_TACTICAL, 0), -1, ESlotType.E_COMP_NONE);
				}
				// One more draw is passed to the base class's AddCrewShipCompVariety.
				base.AddCrewShipCompVariety(plrand.Next());
			}
			// The rest of the loadout is the same for starting and rolled ships.
			this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.SHIELD_PIERCE, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_GTC_CUSTOM, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 1, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM, 2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BLOCK_LONG_RANGE_COMMS, 4, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.GENTLEMENS_WELCOME, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SIPHEN, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	/// <summary>
	/// This is the RPC target for toggles sent from Update; it only stores the flag, and the
	/// per-frame visuals in Update follow from it.
	/// </summary>
	[PunRPC]
	public void SetSecretDoorIsOpen(bool isOpen)
	{
		this.SecretDoorIsOpen = isOpen;
	}

	public override void Update()
	{
		base.Update();
		// A ray of up to 8 units from the first local pawn camera marks the poster as looked at.
		if (this.SecretPoster != null)
		{
			bool flag = false;
			RaycastHit raycastHit = default(RaycastHit);
			if (this.SecretPoster.Raycast(new Ray(PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.position, PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.forward), out raycastHit, 8f))
			{
				flag = true;
			}
			// Pressing Use while looking at the poster flips the door at once on this client and
			// sends the new value to the master client.
			if (flag && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.Use))
			{
				this.SecretDoorIsOpen = !this.SecretDoorIsOpen;
				this.photonView.RPC("SetSecretDoorIsOpen", PhotonTargets.MasterClient, new object[]
				{
					this.SecretDoorIsOpen
				});
			}
			// Poster tilt targets are -20 degrees about X when the door is open, -5 when the
			// poster is only looked at, and upright otherwise. The lerp factor 5 × deltaTime,
			// clamped to 1, covers about 8% of the remaining angle per frame at 60 fps.
			if (this.SecretDoorIsOpen)
			{
				this.SecretPosterRotRoot.transform.localRotation = Quaternion.Lerp(this.SecretPosterRotRoot.transform.localRotation, Quaternion.Euler(-20f, 0f, 0f), Mathf.Clamp01(5f * Time.deltaTime));
			}
			else if (flag)
			{
				this.SecretPosterRotRoot.transform.localRotation = Quaternion.Lerp(this.SecretPosterRotRoot.transform.localRotation, Quaternion.Euler(-5f, 0f, 0f), Mathf.Clamp01(5f * Time.deltaTime));
			}
			else
			{
				this.SecretPosterRotRoot.transform.localRotation = Quaternion.Lerp(this.SecretPosterRotRoot.transform.localRotation, Quaternion.identity, Mathf.Clamp01(5f * Time.deltaTime));
			}
		}
		if (this.SecretRamp != null)
		{
			// The ramp uses rate 0.3, about 0.5% of the remaining angle per frame at 60 fps, so it
			// swings far slower than the poster.
			if (this.SecretDoorIsOpen)
			{
				this.SecretRamp.transform.localRotation = Quaternion.Lerp(this.SecretRamp.transform.localRotation, Quaternion.Euler(-25f, 0f, 0f), Mathf.Clamp01(0.3f * Time.deltaTime));
			}
			else
			{
				this.SecretRamp.transform.localRotation = Quaternion.Lerp(this.SecretRamp.transform.localRotation, Quaternion.identity, Mathf.Clamp01(0.3f * Time.deltaTime));
			}
		}
		if (this.SecretSwitch != null)
		{
			// SecretSwitchIsActive records which way the SwitchON clip last played, so each change
			// of door state starts the clip once: forward from time 0 when opening, backward from
			// its end when closing.
			if (this.SecretDoorIsOpen && !this.SecretSwitchIsActive)
			{
				this.SecretSwitch["SwitchON"].speed = 1f;
				this.SecretSwitch["SwitchON"].time = 0f;
				this.SecretSwitch.Play("SwitchON");
				this.SecretSwitchIsActive = true;
			}
			if (!this.SecretDoorIsOpen && this.SecretSwitchIsActive)
			{
				this.SecretSwitch["SwitchON"].speed = -1f;
				this.SecretSwitch["SwitchON"].time = this.SecretSwitch["SwitchON"].length;
				this.SecretSwitch.Play("SwitchON");
				this.SecretSwitchIsActive = false;
			}
		}
		if (this.SecretSwitchCollider != null)
		{
			RaycastHit raycastHit2 = default(RaycastHit);
			// The switch ray comes from the VR pointer transform when XR is enabled, otherwise
			// from the mouse position through a camera.
			Ray ray;
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				ray = new Ray(PLTabMenu.Instance.vrInputModule.rayTransform.position, PLTabMenu.Instance.vrInputModule.rayTransform.forward);
			}
			else
			{
				ray = PLCameraSystem.GetACamera().ScreenPointToRay(PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true));
			}
			// On a hit within 8 units, VR places the gaze cursor on the hit point, and releasing
			// Use toggles the door the same way the poster does.
			if (this.SecretSwitchCollider.Raycast(ray, out raycastHit2, 8f))
			{
				if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					OVRGazePointer.instance.SetCursorStartDest(Vector3.zero, raycastHit2.point, raycastHit2.normal);
					OVRGazePointer.instance.RequestShow();
				}
				if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.Use))
				{
					this.SecretDoorIsOpen = !this.SecretDoorIsOpen;
					this.photonView.RPC("SetSecretDoorIsOpen", PhotonTargets.MasterClient, new object[]
					{
						this.SecretDoorIsOpen
					});
				}
			}
		}
	}

	public override string GetShipAttributes()
	{
		return PLLocalize.Localize("Scrap is more likely to\ncontain components", false);
	}

	public override string GetShipTypeName()
	{
		return "Carrier";
	}

	public override string GetShipShortDesc()
	{
		return "Cargo Hauler";
	}

	/// <summary>
	/// This requires SecretPoster to be assigned.
	/// </summary>
	public override Transform GetSecretPoster()
	{
		return this.SecretPoster.transform;
	}

	/// <summary>
	/// The flag travels after the base class's data. The writing side appends it and returns; a
	/// reader takes the next value in the same order, and if that value is not a bool the cast
	/// throws and the local flag is kept.
	/// </summary>
	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext(this.SecretDoorIsOpen);
			return;
		}
		try
		{
			this.SecretDoorIsOpen = (bool)stream.ReceiveNext();
		}
		catch (InvalidCastException)
		{
		}
	}

	/// <summary>
	/// Rotated toward the tilt targets in Update, while SecretPoster is the collider the player
	/// aims at.
	/// </summary>
	public GameObject SecretPosterRotRoot;

	public BoxCollider SecretPoster;

	public GameObject SecretRamp;

	/// <summary>
	/// Holds the SwitchON clip that Update plays forward or backward.
	/// </summary>
	public Animation SecretSwitch;

	public BoxCollider SecretSwitchCollider;

	private bool SecretSwitchIsActive;

	/// <summary>
	/// The door state read by every effect in Update; it is set by local toggles, the RPC and
	/// serialization.
	/// </summary>
	private bool SecretDoorIsOpen;
}
