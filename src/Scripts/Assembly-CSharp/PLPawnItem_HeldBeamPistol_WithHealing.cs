/*
 * Implements a held beam gun that, while it is firing, casts a ray each frame and draws a beam to
 * the hit point. Every 0.4 seconds it spends one ammo to damage hostile combat targets or heal
 * friendly ones near the muzzle line. OnUpdate decides the firing state for the local player, or
 * on the master client for bots, tracks heat and overheat, and sends any state change to other
 * clients by RPC. A charge value rises while firing and falls otherwise, and it scales the beam
 * width, particle emission, sound parameter and the damage or healing per tick. OnInActive turns
 * off the sound and every beam effect when the item is put away.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PLPawnItem_HeldBeamPistol_WithHealing : PLPawnItem_Gun
{
	/// <summary>
	/// Latch so the overheat sound posts once per overheat, cleared when heat falls back to zero.
	/// </summary>
	private bool hasPlayedOverheat;

	/// <summary>
	/// Latch for the charged sound, set at charge 0.9 and cleared only at 0.1 or below, so small
	/// swings near full charge don't replay it.
	/// </summary>
	private bool hasPlayedCharged;

	/// <summary>
	/// Time of the last damage or heal tick; float.MinValue makes the first tick happen on the
	/// first firing frame.
	/// </summary>
	private float LastBeamAttackUpdateTime = float.MinValue;

	/// <summary>
	/// Kept in 0..1 by the clamp at the end of OnUpdate; it gains 0.25 per second while firing
	/// (full after 4 seconds) and loses 1.4 per second otherwise.
	/// </summary>
	private float ChargeAmount;

	[HideInInspector]
	public bool IsFiring;

	/// <summary>
	/// Added lazily to the gun instance by OnUpdate, because the gun object may not exist yet when
	/// the item is built.
	/// </summary>
	private PLAmbientSFXControl FiringSFX;

	public PLPawnItem_HeldBeamPistol_WithHealing()
		: base(EPawnItemType.E_HELD_BEAM_PISTOL_W_HEALING)
	{
		PawnItemType = EPawnItemType.E_HELD_BEAM_PISTOL_W_HEALING;
		Desc = "Fires a sustained beam that can heal fellow crewmembers. It is also capable of piercing enemy targets.";
		UsesAmmo = true;
		AmmoMax = 200;
		AmmoCurrent = 200;
		m_MarketPrice = 4000;
		MyUtilityType = EItemUtilityType.E_DAMAGE;
		MyAltUtilityType = EItemUtilityType.E_HEALING;
		AIEffectiveRange = 50f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.HeldBeamHealingPistolPrefab;
	}

	public override string GetTypeString()
	{
		return PLLocalize.Localize("Healing Beam Rifle");
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Healing Beam Rifle", skipLocalization) + GetItemEnd();
	}

	protected virtual float CalcDamageDone()
	{
		// Base damage per tick before the charge factor, e.g. level 3 gives 7 + 3 = 10.
		return 7f + 1f * (float)Level;
	}

	protected virtual float CalcHealingDone()
	{
		// Base healing per tick before the charge factor, e.g. level 3 gives 5 + 3 = 8.
		return 5f + 1f * (float)Level;
	}

	public override string GetExtraLineLeft()
	{
		// Adds two labels that pair, line for line, with the two values appended by
		// GetExtraLineRight.
		return base.GetExtraLineLeft() + PLLocalize.Localize("Damage") + "\n" + PLLocalize.Localize("Healing") + "\n";
	}

	public override string GetExtraLineRight()
	{
		return base.GetExtraLineRight() + CalcDamageDone().ToString("0") + "\n" + CalcHealingDone().ToString("0") + "\n";
	}

	public override bool ShouldBeActive(float dotToFire, float aimFactorData)
	{
		// The required facing dot grows with aimFactorData and is capped at 0.8, e.g.
		// aimFactorData 20 gives 0.3 + 0.2 = 0.5.
		return dotToFire > Mathf.Clamp(0.3f + aimFactorData * 0.01f, 0f, 0.8f);
	}

	public override void OnUpdate()
	{
		if (IsFiring)
		{
			PLMusic.SetRTPCValue("beamPistol_Charge", ChargeAmount);
			if ((double)ChargeAmount >= 0.9 && !hasPlayedCharged)
			{
				PLMusic.PostEvent("play_sx_player_item_weapon_healbeampistol_charged", base.MySetupPawn.gameObject);
				hasPlayedCharged = true;
			}
			if ((double)ChargeAmount <= 0.1 && hasPlayedCharged)
			{
				hasPlayedCharged = false;
			}
		}
		base.OnUpdate();
		// Firing is decided only where the pawn is controlled: on the local player's own client,
		// or on the master client for bots.
		if ((bool)base.MySetupPawn && (bool)base.MySetupPawn.GetPlayer() && (bool)MyGunInstance && (base.MySetupPawn.GetPlayer().GetPlayerID() == (int)PLNetworkManager.Instance.LocalPlayerID || (base.MySetupPawn.GetPlayer().IsBot && PhotonNetwork.isMasterClient)))
		{
			base.AimFireState = EAimFireState.NEUTRAL;
			// UI and pawn checks for a human shooter; a bot fails the local-player test here, and
			// its value is recomputed below.
			bool shouldFire = (!PLStandaloneInputModule.MouseCursorInFreeMode || base.MySetupPawn.ShowJetpackVisuals) && base.MySetupPawn.GetPlayer().GetPlayerID() == (int)PLNetworkManager.Instance.LocalPlayerID && MyInventory.ActiveItem == this && !base.MySetupPawn.IsDead && base.MySetupPawn == PLNetworkManager.Instance.MyLocalPawn && !base.MySetupPawn.IsSprinting && base.AimFireState != EAimFireState.AIMFIREDISABLED && !PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && (bool)PLCameraSystem.Instance && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && (bool)PLTabMenu.Instance && !PLTabMenu.Instance.TabMenuActive && (bool)PLTabMenu.Instance.DialogueMenu && !PLTabMenu.Instance.DialogueMenu.CurrentActorInstance && !PLTabMenu.Instance.TargetContainer && !PLTabMenu.Instance.IsDisplayingOrderMenu() && !PLVirtualKeyboard.Instance.Visuals.activeSelf && !PLStarmap.Instance.IsActive;
			_ = PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.Primary_Fire);
			// Fire lasts only while primary fire is held; the result of the button-down query is
			// discarded.
			shouldFire = PLInput.Instance.GetButton(PLInputBase.EInputActionName.Primary_Fire) && shouldFire;
			if (base.MySetupPawn.MyPlayer.IsBot)
			{
				shouldFire = false;
				PLBotController botController = base.MySetupPawn.MyController as PLBotController;
				if ((bool)botController)
				{
					shouldFire = !base.MySetupPawn.IsDead && (botController.AI_ItemUtilityRequest == EItemUtilityType.E_DAMAGE || botController.AI_ItemUtilityRequest == EItemUtilityType.E_HEALING) && botController.AI_ShouldUseActiveItem && PhotonNetwork.isMasterClient && !base.MySetupPawn.IsWeaponStunned();
					if (UsesHeat)
					{
						// Heat hysteresis for bots: a firing bot stops above 1.1 heat, and an idle
						// bot won't start again until heat is 0.5 or lower.
						if (IsFiring && Heat > 1.1f)
						{
							shouldFire = false;
						}
						else if (!IsFiring && Heat > 0.5f)
						{
							shouldFire = false;
						}
					}
				}
			}
			// Overheat starts above 1.15 heat and lasts until heat reaches 0, blocking fire the
			// whole time.
			if (IsOverheated)
			{
				if (!hasPlayedOverheat)
				{
					PLMusic.PostEvent("play_sx_player_item_phasepistol_overheat", base.MySetupPawn.gameObject);
					hasPlayedOverheat = true;
				}
				if (Heat <= 0f)
				{
					IsOverheated = false;
					hasPlayedOverheat = false;
				}
			}
			else if (Heat > 1.15f)
			{
				IsOverheated = true;
			}
			shouldFire &= !IsOverheated;
			shouldFire &= AmmoCurrent > 0;
			// The RPC goes out only on a change and carries the player ID, the item NetID and the
			// new state.
			if (shouldFire != IsFiring)
			{
				IsFiring = shouldFire;
				PLServer.Instance.photonView.RPC("HeldBeamPistolHealing_ChangeStatus", PhotonTargets.Others, base.MySetupPawn.GetPlayer().GetPlayerID(), NetID, IsFiring);
			}
		}
		if (MyGunInstance && !FiringSFX)
		{
			FiringSFX = MyGunInstance.gameObject.AddComponent<PLAmbientSFXControl>();
			FiringSFX.Event = "sx_player_item_weapon_healbeampistol_shoot";
		}
		if ((bool)FiringSFX)
		{
			FiringSFX.IsOnShip = (bool)base.MySetupPawn && (bool)base.MySetupPawn.CurrentShip;
			FiringSFX.SFXEnabled = IsFiring;
			FiringSFX.Interior = base.MySetupPawn.MyInterior;
		}
		if (IsFiring && (bool)base.MySetupPawn)
		{
			// Heat rises by 0.35 per second while firing, so about 3.3 seconds of fire from zero
			// passes the 1.15 overheat threshold.
			ChargeAmount += Time.deltaTime * 0.25f;
			// Spread is zero, so the random direction has no effect and the ray follows the chosen
			// forward exactly.
			float spread = 0f;
			Vector3 randomDirection = UnityEngine.Random.onUnitSphere;
			Heat += Time.deltaTime * 0.35f;
			Vector3 beamEnd;
			Ray ray;
			RaycastHit hitInfo;
			// Ray origin: a bot with a target aims from its vertical look transform, the local VR
			// player aims from the muzzle, and everyone else aims from the pawn camera.
			if ((bool)base.MySetupPawn.GetPlayer() && base.MySetupPawn.GetPlayer().IsBot && (bool)base.MySetupPawn.MyController.AI_Item_Target)
			{
				Vector3 aimForward = base.MySetupPawn.PawnCamera.forward;
				ray = new Ray(base.MySetupPawn.VerticalMouseLook.transform.position, (aimForward + randomDirection * spread).normalized);
			}
			else if (PLSteamVR_AllPlatforms.enabled && base.MySetupPawn == PLNetworkManager.Instance.MyLocalPawn)
			{
				ray = new Ray(MyGunInstance.ProjSpawn.position, (MyGunInstance.ProjSpawn.forward + randomDirection * spread).normalized);
			}
			else
			{
				ray = new Ray(base.MySetupPawn.PawnCamera.position, (base.MySetupPawn.PawnCamera.forward + randomDirection * spread).normalized);
			}
			// A miss still draws the beam 400 units along the ray, although the cast reaches 2000.
			beamEnd = ((!Physics.Raycast(ray, out hitInfo, 2000f, base.MySetupPawn.GetCurrentRaycastCollisionMask())) ? (ray.origin + ray.direction * 400f) : hitInfo.point);
			if ((bool)MyGunInstance)
			{
				float beamLength = Vector3.Distance(MyGunInstance.ProjSpawn.position, beamEnd);
				// Width grows from 0.015 to 0.035 at full charge; the length scale and the forward
				// offset both use half the muzzle-to-end distance.
				MyGunInstance.BeamMesh.transform.localScale = new Vector3(0.015f + ChargeAmount * 0.02f, beamLength * 0.5f, 0.015f + ChargeAmount * 0.02f);
				MyGunInstance.BeamMesh.transform.localPosition = new Vector3(0f, 0f, beamLength * 0.5f);
				MyGunInstance.BeamMesh.gameObject.layer = MyGunInstance.gameObject.layer;
				MyGunInstance.AltPS2.gameObject.layer = MyGunInstance.gameObject.layer;
				MyGunInstance.AltPS3.gameObject.layer = MyGunInstance.gameObject.layer;
				MyGunInstance.BeamMesh.transform.parent.LookAt(beamEnd);
				MyGunInstance.AltPS.transform.position = Vector3.Lerp(MyGunInstance.ProjSpawn.position, beamEnd, 0.99f);
				// One tick per 0.4 seconds, each costing one ammo, so 200 ammo lasts 80 seconds of
				// fire.
				if (Time.time - LastBeamAttackUpdateTime > 0.4f && AmmoCurrent > 0)
				{
					AmmoCurrent--;
					LastBeamAttackUpdateTime = Time.time;
					// Hit tests run only on the client that owns the pawn's photonView; it applies
					// the effects and forwards them as network messages.
					if ((bool)base.MySetupPawn && (bool)base.MySetupPawn.photonView && base.MySetupPawn.photonView.isMine)
					{
						foreach (PLCombatTarget target in PLGameStatic.Instance.AllCombatTargets)
						{
							// A target must share the shooter's TLI, have a photonView, and either
							// take damage or share the shooter's friendliness, so friends can be
							// healed.
							if ((bool)target && target != base.MySetupPawn && target.MyCurrentTLI == base.MySetupPawn.MyCurrentTLI && (bool)target.photonView && (target.ShouldTakeDamage() || target.GetIsFriendly() == base.MySetupPawn.GetIsFriendly()))
							{
								foreach (PLPawnCollisionSphere sphere in target.MyCollisionSpheres)
								{
									if (!sphere)
									{
										continue;
									}
									// Hits are tested against the muzzle's forward line, not the
									// raycast: a sphere counts if its squared distance to the line
									// is below 0.33 + 1.25 r², e.g. 0.6425 (about 0.8 units) for r
									// = 0.5.
									float sqrDistance = Vector3.SqrMagnitude(PLBeamSFX.NearestPointOnLine(MyGunInstance.ProjSpawn.position, MyGunInstance.ProjSpawn.forward, sphere.transform.position) - sphere.transform.position);
									float hitRadiusSqr = 0.33f + sphere.Radius * sphere.Radius * 1.25f;
									// Ranges from 0.2 at zero charge to 1.7 at full charge, e.g.
									// level 3 at full charge deals 10 × 1.7 = 17 damage.
									float chargeFactor = 0.2f + ChargeAmount * 1.5f;
									if (!(sqrDistance < hitRadiusSqr))
									{
										continue;
									}
									if (target.GetIsFriendly() != base.MySetupPawn.GetIsFriendly())
									{
										if (target.ShouldTakeDamage())
										{
											float damage = CalcDamageDone() * chargeFactor;
											target.TakeDamage(damage, true, base.MySetupPawn.CombatTargetID);
											target.LastShouldForceShowInHUDTime = Time.time;
											PLGlobal.SendNetworkMessageIfNotLocal("TakeDamage", target.photonView, damage, true, base.MySetupPawn.CombatTargetID);
										}
									}
									else
									{
										float healing = CalcHealingDone() * chargeFactor;
										target.Heal(healing);
										target.LastShouldForceShowInHUDTime = Time.time;
										if (base.MySetupPawn == PLNetworkManager.Instance.MyLocalPawn)
										{
											// Healing progress is recorded only for the local
											// player's own pawn.
											PLGameProgressManager.Instance.OnPawnHealed(healing);
										}
										PLGlobal.SendNetworkMessageIfNotLocal("Heal", target.photonView, healing);
									}
									// Stops after the first sphere that hits, so each target is
									// damaged or healed at most once per tick.
									break;
								}
							}
						}
					}
					// On the master client, the object at the ray hit point also takes damage:
					// ship systems take 5% of the uncharged damage, and damageable planet objects
					// take the full uncharged damage through an RPC to all clients.
					if (PhotonNetwork.isMasterClient && (bool)hitInfo.collider)
					{
						PLSystemInstance systemInstance = hitInfo.collider.GetComponent<PLSystemInstance>();
						if ((bool)systemInstance && (bool)systemInstance.MySystem)
						{
							systemInstance.MySystem.TakeDamage(CalcDamageDone() * 0.05f);
						}
						PLDamageablePlanetObject_Collider planetObjectCollider = hitInfo.collider.GetComponent<PLDamageablePlanetObject_Collider>();
						if ((bool)planetObjectCollider && (bool)planetObjectCollider.GetDPO() && (bool)planetObjectCollider.GetDPO().photonView)
						{
							planetObjectCollider.GetDPO().photonView.RPC("TakeDamage", PhotonTargets.All, CalcDamageDone(), true, base.MySetupPawn.CombatTargetID);
						}
					}
				}
			}
			// Firing always drops the shooter's cloak.
			base.MySetupPawn.Cloaked = false;
		}
		else
		{
			// The decay may go below zero for a frame; the clamp that follows restores the 0..1
			// range.
			ChargeAmount -= Time.deltaTime * 1.4f;
		}
		ChargeAmount = Mathf.Clamp01(ChargeAmount);
		if ((bool)MyGunInstance)
		{
			if (MyGunInstance.gameObject.activeSelf)
			{
				MyGunInstance.AltPS2Emm.rateOverTime = 100f * ChargeAmount;
				// The third particle system emits only near full charge, above 0.935.
				MyGunInstance.AltPS3Emm.enabled = ChargeAmount > 0.935f;
			}
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.BeamMesh.gameObject, IsFiring);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS.gameObject, IsFiring);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS2.gameObject, true);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS3.gameObject, true);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.MuzzleFlash.gameObject, IsFiring);
		}
	}

	public override void OnInActive()
	{
		// Stopping the sound here keeps it from playing on after the gun is put away while
		// IsFiring is still set.
		base.OnInActive();
		if ((bool)FiringSFX)
		{
			FiringSFX.SFXEnabled = false;
		}
		if ((bool)MyGunInstance)
		{
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.BeamMesh.gameObject, false);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS.gameObject, false);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS2.gameObject, false);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS3.gameObject, false);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.MuzzleFlash.gameObject, false);
		}
	}
}
