/*
 * Gives this ship type a forward beam weapon (the "Sword") that the pilot can trigger once per
 * sector, along with its slot limits and default loadout. A trigger sends an RPC to every client
 * with an estimated server time. Each client then runs the same timeline in Update: a charging
 * phase for Slicer_TriggerTimeMs, then a firing phase for Slicer_FireTimeMs, with beam visuals,
 * sound and reactor heat. Damage is checked about every 0.22 s, but only on the controlling
 * pilot's client, or on the master client when nobody controls the ship, and is broadcast as
 * damage RPCs. The once-per-sector flag is shared through Photon serialization and cleared when a
 * warp ends.
 */
using System;
using UnityEngine;

public class PLOldWarsShip_Sylvassi : PLShipInfo
{
	[PunRPC]
	public void SlicerTriggered(int triggeredTime)
	{
		this.SlicerTriggedNetworkMs = triggeredTime;
		this.SlicerIsPrimed = true;
		this.SlicerPS_Charge.Play(true);
		this.SlicerFiredInThisSector = true;
	}

	public override bool IsCurrentlyAvailableToCreateGameWith()
	{
		// The ship can be picked for a new game only after some ending is completed; otherwise
		// GetLockedReasonString supplies the text to show.
		return PLGameProgressManager.Instance.AnyEndingCompleted;
	}

	public override string GetLockedReasonString()
	{
		return PLLocalize.Localize(ANY_ENDING_MUST_BE_COMPLETED_STRING, false);
	}

	public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
	{
		// The base setup runs first, so the assignments below come after any values it sets for
		// these fields.
		base.SetupShipStats(previewStats, startingPlayerShip);
		this.ShipTypeID = EShipType.OLDWARS_SYLVASSI;
		this.ThrusterSFXEventName = "ship_carrier_external_thruster_large";
		this.GX_ID = "Sylvassi Swordship";
		this.ReverseThrustEnabled = false;
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 22);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
		// A limit of 0 leaves no room for a nuclear device on this ship.
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_NUCLEARDEVICE, 0);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_TRACKERMISSILE, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CAPTAINS_CHAIR, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SALVAGE_SYSTEM, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENSORDISH, 1);
		this.MyStats.SetSlotLimit(ESlotType.E_COMP_CLOAKING_SYS, 1);
		this.MyStats.SetSlot_IsLocked(ESlotType.E_COMP_SHLD, true);
		this.MyStats.SetSlot_IsLocked(ESlotType.E_COMP_CLOAKING_SYS, true);
		this.NumberOfFuelCapsules = 25;
		this.FactionID = 1;
		// The SlicerSFX null check adds the sound components only once, so repeated SetupShipStats
		// calls do not stack duplicates. SlicerTransformEnd is assumed to be set whenever
		// SlicerTransform is.
		if (this.SlicerTransform != null && this.SlicerSFX == null)
		{
			this.SlicerSFX = this.SlicerTransform.gameObject.AddComponent<PLAmbientSFXControl>();
			this.SlicerEndSFX = this.SlicerTransformEnd.gameObject.AddComponent<PLAmbientSFXControl>();
		}
		// The sound settings are applied on every call, whether or not the component was just
		// created.
		if (this.SlicerSFX != null)
		{
			this.SlicerSFX.IsOnShip = true;
			this.SlicerSFX.Event = "sx_ship_enemy_keeper_mainbeam";
		}
		if (this.SlicerEndSFX != null)
		{
			this.SlicerEndSFX.IsOnShip = true;
			this.SlicerEndSFX.Event = "sx_ship_enemy_keeper_mainbeam_impact";
		}
		if (this.MyScreenBase != null)
		{
			this.MyScreenBase.ScreenThemeAtlas = PLGlobal.Instance.CurvedThemeAtlas;
		}
		// `|` binds tighter than `&&`, so this reads ShouldCreateDefaultComponents &&
		// (isMasterClient | previewStats). Non-master clients building a live ship skip the
		// loadout.
		if (this.ShouldCreateDefaultComponents && PhotonNetwork.isMasterClient | previewStats)
		{
			this.MyStats.AddShipComponent(new PLLaserTurret(1, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLMegaTurret(0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCaptainsChair(ECaptainsChairType.E_COLONIAL_CLASSIC, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLExtractor(EExtractorType.E_STARSALVAGE_E40, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensor_EM(2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLSensorDish(ESensorDishType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLShieldGenerator(EShieldGeneratorType.E_SYVASSI_SHIELDS, 2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_SYLVASSI_REACTOR, 2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLHullPlating(EHullPlatingType.E_HULLPLATING_CCGE, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLTrackerMissile(ETrackerMissileType.NORMAL, 0, 0), -1, ESlotType.E_COMP_NONE);
			// Five CPUs are added against the CPU slot limit of 8.
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_JUMP_PROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.SYVASSI_CYBER_DEF, 2), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_RESEARCH_PIPELINE_MODULE, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_WARP_RANGE_EXTENTION, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_SHIELD_COPROCESSOR, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDrive(EWarpDriveType.E_WARPDR_GTC_CUSTOM, 0, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLOxygenGenerator(EO2GeneratorType.E_O2_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			// The two thrusters fill the thruster limit of 2.
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 1), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.UNION, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLDistressSignal(EDistressSignalType.CIVILIAN, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SHIELD_BOOSTER, 1, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.EXTENDED_SHIELDS, 2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BARRAGE, 2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.QUANTUM_TUNNEL, 2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.BURST_ANTIVIRUS, 2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.RANDOM_CHARGER, 4, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLWarpDriveProgram(EWarpDriveProgramType.SYVASSI_CAPACITOR, 2, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 0), -1, ESlotType.E_COMP_NONE);
			this.MyStats.AddShipComponent(new PLCloakingSystem(ECloakingSystemType.E_SYVASSI, 0), -1, ESlotType.E_COMP_NONE);
			return;
		}
	}

	public override void OnEndWarp()
	{
		base.OnEndWarp();
		// Makes the Sword available again in each new sector.
		this.SlicerFiredInThisSector = false;
	}

	public override bool HasPilotAbilityToDisplay()
	{
		// The pilot ability is offered only while the beam has not yet been fired in this sector.
		return !this.SlicerFiredInThisSector;
	}

	public override string GetPilotAbilityText()
	{
		return "Sword";
	}

	public override string GetShipAttributes()
	{
		return "<color=red>" + PLLocalize.Localize("Starts at Chaos level 3.0", false) + "</color>\n" + PLLocalize.Localize("Powerful forward beam attack \"Sword\"", false) + "\n" + PLLocalize.Localize("Cloaking system priming speed x2", false);
	}

	public override string GetShipShortDesc()
	{
		return "RESTORED OLD WARS RELIC";
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			// Written after the base class data, so the read below must stay in the same order to
			// stay aligned.
			stream.SendNext(this.SlicerFiredInThisSector);
			return;
		}
		this.SlicerFiredInThisSector = (bool)stream.ReceiveNext();
	}

	public override void Update()
	{
		base.Update();
		// Preview ships skip all animation and beam logic, including the renderer and light
		// toggles at the end.
		if (this.MyStats.isPreview)
		{
			return;
		}
		// Spin builds up opposite to the throttle sign, scaled by thrust output, and is then
		// clamped to ±1000 and eased toward zero. At 60 fps with output 1, each frame adds about
		// -0.83 and removes about 6.7%, so it settles near -11.7 degrees per frame.
		this.SpinnerVel += Time.deltaTime * -50f * this.MyStats.ThrustOutputCurrent * Mathf.Sign(this.MyShipControl.Throttle);
		this.SpinnerVel = Mathf.Lerp(Mathf.Clamp(this.SpinnerVel, -1000f, 1000f), 0f, Time.deltaTime * 4f);
		Transform[] rearThrusterSpinnerTransforms = this.RearThrusterSpinnerTransforms;
		for (int i = 0; i < rearThrusterSpinnerTransforms.Length; i++)
		{
			// Spins each part about its local Z axis by SpinnerVel degrees. The value is applied
			// per frame and is not scaled by deltaTime.
			rearThrusterSpinnerTransforms[i].localRotation *= Quaternion.Euler(Vector3.forward * this.SpinnerVel);
		}
		if (PLServer.Instance != null)
		{
			// True only when the local player is the ship's current controller.
			bool flag = false;
			if (PLNetworkManager.Instance.LocalPlayer != null && this.CurrentShipControllerPlayerID == PLNetworkManager.Instance.LocalPlayer.GetPlayerID())
			{
				flag = true;
			}
			// Fires on button release, and only when idle and not yet used in this sector. The RPC
			// targets All, so the sender runs SlicerTriggered too.
			if (!this.SlicerIsPrimed && !this.SlicerIsFiring && flag && !this.SlicerFiredInThisSector && PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.POWERSYSTEM_0))
			{
				base.photonView.RPC("SlicerTriggered", PhotonTargets.All, new object[]
				{
					PLServer.Instance.GetEstimatedServerMs()
				});
			}
			// With the defaults, charging lasts 4000 ms from the trigger time and then switches to
			// firing. For example, a trigger at 10000 ms fires from about 14000 to 16000.
			if (this.SlicerIsPrimed && !PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), this.SlicerTriggedNetworkMs, this.Slicer_TriggerTimeMs))
			{
				this.SlicerIsPrimed = false;
				this.SlicerIsFiring = true;
				this.SlicerPS_Fire.Play(true);
				this.SlicerPS_FireEnd.Play(true);
				// Firing the beam switches the cloaking system off.
				this.SetIsCloakingSystemActive(false);
			}
			if (this.SlicerSFX != null)
			{
				this.SlicerSFX.IsOnShip = true;
				this.SlicerSFX.SFXEnabled = this.SlicerIsFiring;
			}
			if (this.SlicerEndSFX != null)
			{
				this.SlicerEndSFX.IsOnShip = true;
				this.SlicerEndSFX.SFXEnabled = this.SlicerIsFiring;
			}
			// The firing window is measured from the end of the charge window, not from the
			// trigger.
			if (this.SlicerIsFiring && !PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), this.SlicerTriggedNetworkMs + this.Slicer_TriggerTimeMs, this.Slicer_FireTimeMs))
			{
				this.SlicerIsFiring = false;
			}
			if (this.SlicerIsFiring || this.SlicerIsPrimed)
			{
				// Heat rises by 100 per second while charging, and by 300 per second while firing
				// because of the extra 200 below. The default cycle adds about 4×100 + 2×300 =
				// 1000.
				this.MyStats.ReactorTempCurrent += Time.deltaTime * 100f;
				RaycastHit raycastHit;
				// A thin cast with radius 1, on layer mask 1, finds where the visible beam ends.
				if (Physics.SphereCast(new Ray(this.SlicerTransform.position, this.SlicerTransform.forward), 1f, out raycastHit, 100000f, 1))
				{
					this.SlicerTransformEnd.position = raycastHit.point;
					this.SlicerTransformEnd.rotation = Quaternion.LookRotation(raycastHit.normal);
				}
				else
				{
					// If nothing is hit, the end point is placed at the full 100000 cast distance.
					this.SlicerTransformEnd.position = this.SlicerTransform.position + this.SlicerTransform.forward * 100000f;
				}
				if (this.SlicerIsFiring)
				{
					this.MyStats.ReactorTempCurrent += Time.deltaTime * 200f;
					// Damage is checked at most once per 0.22 s, which gives about 9 checks over
					// the 2 s firing phase, each dealing 100 per target.
					if (Time.time - this.Slicer_LastDamageCheckTime > 0.22f)
					{
						this.Slicer_LastDamageCheckTime = Time.time;
						// Only one client applies damage, because the RPCs below reach everyone.
						// That client is the pilot's, or the master client's when the controller
						// ID is -1.
						if (flag || (PhotonNetwork.isMasterClient && this.CurrentShipControllerPlayerID == -1))
						{
							// This wide cast (radius 12) only reaches as far as the end point
							// found by the thin cast above.
							RaycastHit[] array = Physics.SphereCastAll(new Ray(this.SlicerTransform.position, this.SlicerTransform.forward), 12f, Vector3.Magnitude(this.SlicerTransform.position - this.SlicerTransformEnd.position), 524288);
							for (int j = 0; j < array.Length; j++)
							{
								RaycastHit raycastHit2 = array[j];
								PLSpaceTarget pLSpaceTarget;
								// The target component is looked up on the hit's parent when there
								// is one, otherwise on the hit transform itself.
								if (raycastHit2.transform.parent != null)
								{
									pLSpaceTarget = raycastHit2.transform.parent.GetComponent<PLSpaceTarget>();
								}
								else
								{
									pLSpaceTarget = raycastHit2.transform.GetComponent<PLSpaceTarget>();
								}
								// Skips the ship itself and any target whose SpaceTargetID is -1.
								if (pLSpaceTarget != null && pLSpaceTarget != this && pLSpaceTarget.SpaceTargetID != -1)
								{
									PLShipInfoBase plshipInfoBase = pLSpaceTarget as PLShipInfoBase;
									float num = 100f;
									if (plshipInfoBase != null)
									{
										// Ships get the detailed ship damage RPC; other space
										// targets get the simpler one with just an ID and an
										// amount.
										PLServer.Instance.photonView.RPC("ClientShipTakeDamage", PhotonTargets.All, new object[]
										{
											pLSpaceTarget.SpaceTargetID,
											num,
											false,
											4,
											UnityEngine.Random.value,
											-1,
											this.SpaceTargetID,
											-1
										});
									}
									else
									{
										PLServer.Instance.photonView.RPC("ClientSpaceTargetTakeDamage", PhotonTargets.All, new object[]
										{
											pLSpaceTarget.SpaceTargetID,
											num
										});
									}
								}
							}
						}
					}
				}
				// The beam's Z scale is twice the start-to-end distance.
				float num2 = Vector3.Magnitude(this.SlicerTransform.position - this.SlicerTransformEnd.position) * 2f;
				if (this.SlicerIsFiring)
				{
					// While firing, the beam width jitters between 2 and 4 each frame; while
					// charging it stays a thin 0.3.
					float num3 = UnityEngine.Random.value * 2f;
					this.SlicerBeamTransform.localScale = new Vector3(2f + num3, 2f + num3, num2);
				}
				else
				{
					this.SlicerBeamTransform.localScale = new Vector3(0.3f, 0.3f, num2);
				}
			}
		}
		// This runs even without PLServer, so the beam and lights stay hidden unless the beam is
		// charging or firing.
		this.SlicerBeamRenderer.enabled = (this.SlicerIsFiring || this.SlicerIsPrimed);
		this.BeamStartLight.enabled = this.SlicerBeamRenderer.enabled;
		this.BeamEndLight.enabled = this.SlicerBeamRenderer.enabled;
		if (this.BeamStartLight.enabled)
		{
			// Light intensity is 15 while firing and 5 while charging.
			this.BeamStartLight.intensity = (this.SlicerIsFiring ? 15f : 5f);
		}
	}

	public override string GetShipTypeName()
	{
		return "Sylvassi Swordship";
	}

	/// <summary>
	/// Origin and direction for both sphere casts.
	/// </summary>
	public Transform SlicerTransform;

	/// <summary>
	/// Moved to the beam's hit point each frame; it carries the impact sound.
	/// </summary>
	public Transform SlicerTransformEnd;

	public Transform SlicerBeamTransform;

	public Renderer SlicerBeamRenderer;

	public ParticleSystem SlicerPS_Charge;

	public ParticleSystem SlicerPS_Fire;

	public ParticleSystem SlicerPS_FireEnd;

	public Light BeamStartLight;

	public Light BeamEndLight;

	public Transform[] RearThrusterSpinnerTransforms;

	/// <summary>
	/// True from the trigger until the charge window ends.
	/// </summary>
	private bool SlicerIsPrimed;

	private bool SlicerIsFiring;

	private PLAmbientSFXControl SlicerSFX;

	private PLAmbientSFXControl SlicerEndSFX;

	/// <summary>
	/// Shared through OnPhotonSerializeView and reset in OnEndWarp.
	/// </summary>
	private bool SlicerFiredInThisSector;

	private float SpinnerVel;

	/// <summary>
	/// Stays at int.MinValue until the first trigger RPC arrives.
	/// </summary>
	private int SlicerTriggedNetworkMs = int.MinValue;

	/// <summary>
	/// Length of the charge phase in server milliseconds.
	/// </summary>
	private int Slicer_TriggerTimeMs = 4000;

	/// <summary>
	/// Length of the firing phase in server milliseconds, counted after the charge phase.
	/// </summary>
	private int Slicer_FireTimeMs = 2000;

	/// <summary>
	/// The Time.time of the last damage check, used for the 0.22 s throttle.
	/// </summary>
	private float Slicer_LastDamageCheckTime;
}
