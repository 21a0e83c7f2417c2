/*
 * A continuous beam rifle. While held by its user, it charges, heats up, draws a beam to a raycast
 * point and deals damage every 0.4 seconds. Only the local player's pawn, or a bot on the master
 * client, decides IsFiring, and it sends each change to other clients by RPC. Every copy then
 * drives the beam, sound and particles from IsFiring and ChargeAmount. Heat is added here while
 * firing and drained by the base gun cooling. Once Heat passes 1.15 the gun overheats until Heat
 * is back at zero. ChargeAmount stays within 0 to 1 and scales both beam width and damage.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLPawnItem_HeldBeamPistol : PLPawnItem_Gun
{
	/// <summary>
	/// These flags stop one-shot sounds from replaying every frame. The overheat sound plays once
	/// per overheat; the charged sound plays once until charge falls back to 0.1.
	/// </summary>
	private bool hasPlayedOverheat;

	private bool hasPlayedCharged;

	private float ChargeAmount;

	private PLAmbientSFXControl FiringSFX;

	/// <summary>
	/// The time of the last damage tick, so damage is applied at most once per 0.4 seconds.
	/// </summary>
	private float LastBeamAttackUpdateTime = float.MinValue;

	[HideInInspector]
	public bool IsFiring;

	public PLPawnItem_HeldBeamPistol()
		: base(EPawnItemType.E_HELD_BEAM_PISTOL)
	{
		PawnItemType = EPawnItemType.E_HELD_BEAM_PISTOL;
		Desc = "Fires a powerful sustained beam capable of piercing targets.";
		UsesAmmo = false;
		m_MarketPrice = 3000;
		MyUtilityType = EItemUtilityType.E_DAMAGE;
		AIEffectiveRange = 50f;
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.HeldBeamPistolPrefab;
	}

	public override string GetTypeString()
	{
		return PLLocalize.Localize("Beam Rifle", skipLocalization: false);
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Beam Rifle", skipLocalization) + GetItemEnd();
	}

	protected virtual float CalcDamageDone()
	{
		// Base damage; each tick multiplies it by 0.1 plus 2 times the charge.
		return 10f + 2f * (float)Level;
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Damage", skipLocalization: false) + "\n";
	}

	public override string GetExtraLineRight()
	{
		return base.GetExtraLineRight() + CalcDamageDone().ToString("0") + "\n";
	}

	public override bool ShouldBeActive(float dotToFire, float aimFactorData)
	{
		// The threshold starts at 0.2 and rises 0.01 per aimFactorData point, capped at 0.8. For
		// example, aimFactorData 30 needs dotToFire above 0.5.
		return dotToFire > Mathf.Clamp(0.2f + aimFactorData * 0.01f, 0f, 0.8f);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		if (IsFiring)
		{
			PLMusic.SetRTPCValue("beamPistol_Charge", ChargeAmount);
			if ((double)ChargeAmount >= 0.9 && !hasPlayedCharged)
			{
				PLMusic.PostEvent("play_sx_player_item_weapon_beampistol_charged", MySetupPawn.gameObject);
				hasPlayedCharged = true;
			}
			if ((double)ChargeAmount <= 0.1 && hasPlayedCharged)
			{
				hasPlayedCharged = false;
			}
		}
		if (MySetupPawn != null && MySetupPawn.GetPlayer() != null && MyGunInstance != null && (MySetupPawn.GetPlayer().GetPlayerID() == PLNetworkManager.Instance.LocalPlayerID || (MySetupPawn.GetPlayer().IsBot && PhotonNetwork.isMasterClient)))
		{
			AimFireState = EAimFireState.NEUTRAL;
			// A human fires only while holding the button with the mouse captured (or jetpack
			// visuals shown). The pawn must also be alive, not sprinting and in the LocalPawn
			// camera, with no menu, dialogue, container, order menu or starmap open.
			bool flag = (!PLStandaloneInputModule.MouseCursorInFreeMode || MySetupPawn.ShowJetpackVisuals) && MySetupPawn.GetPlayer().GetPlayerID() == PLNetworkManager.Instance.LocalPlayerID && base.MyInventory.ActiveItem == this && !MySetupPawn.IsDead && MySetupPawn == PLNetworkManager.Instance.MyLocalPawn && !MySetupPawn.IsSprinting && AimFireState != 0 && !PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && PLTabMenu.Instance.DialogueMenu != null && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance == null && PLTabMenu.Instance.TargetContainer == null && !PLTabMenu.Instance.IsDisplayingOrderMenu() && !PLStarmap.Instance.IsActive;
			PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.item_secondaryuse);
			flag = PLInput.Instance.GetButton(PLInputBase.EInputActionName.item_secondaryuse) && flag;
			// Bots ignore input and fire when their controller requests damage, unless they are
			// weapon-stunned.
			if (MySetupPawn.MyPlayer.IsBot)
			{
				flag = false;
				PLBotController pLBotController = MySetupPawn.MyController as PLBotController;
				if (pLBotController != null)
				{
					flag = !MySetupPawn.IsDead && pLBotController.AI_ItemUtilityRequest == EItemUtilityType.E_DAMAGE && pLBotController.AI_ShouldUseActiveItem && PhotonNetwork.isMasterClient && !MySetupPawn.IsWeaponStunned();
					// A firing bot stops above 1.1 heat, but an idle bot waits until heat is at or
					// below 0.5 before starting again.
					if (UsesHeat)
					{
						if (IsFiring && Heat > 1.1f)
						{
							flag = false;
						}
						else if (!IsFiring && Heat > 0.5f)
						{
							flag = false;
						}
					}
				}
			}
			// Overheat clears only when Heat reaches zero, so firing cannot resume until the gun
			// has fully cooled.
			if (IsOverheated)
			{
				if (!hasPlayedOverheat)
				{
					PLMusic.PostEvent("play_sx_player_item_phasepistol_overheat", MySetupPawn.gameObject);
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
			flag &= !IsOverheated;
			// The RPC is sent only when IsFiring changes, not every frame.
			if (flag != IsFiring)
			{
				IsFiring = flag;
				PLServer.Instance.photonView.RPC("HeldBeamPistol_ChangeStatus", PhotonTargets.Others, MySetupPawn.GetPlayer().GetPlayerID(), NetID, IsFiring);
			}
		}
		if (MyGunInstance != null && FiringSFX == null)
		{
			FiringSFX = MyGunInstance.gameObject.AddComponent<PLAmbientSFXControl>();
			FiringSFX.Event = "sx_player_item_weapon_beampistol_shoot";
		}
		if (FiringSFX != null)
		{
			FiringSFX.IsOnShip = MySetupPawn != null && MySetupPawn.CurrentShip != null;
			FiringSFX.SFXEnabled = IsFiring;
			FiringSFX.Interior = MySetupPawn.MyInterior;
		}
		if (IsFiring && MySetupPawn != null)
		{
			// Charge rises 0.25 per second, so it is full after 4 seconds of firing; when not
			// firing it drops 1 per second.
			ChargeAmount += Time.deltaTime * 0.25f;
			float num = 0f;
			Vector3 vector = UnityEngine.Random.onUnitSphere;
			// With base cooling at multiplier 1, the net gain is 0.15 heat per second, so from
			// zero the 1.15 overheat limit is passed after about 7.7 seconds.
			Heat += Time.deltaTime * 0.35f;
			Ray ray;
			// Bots aim from the look transform along the camera's forward direction, the local VR
			// pawn aims from the gun muzzle, and all other pawns aim from the camera.
			if (MySetupPawn.GetPlayer() != null && MySetupPawn.GetPlayer().IsBot && MySetupPawn.MyController.AI_Item_Target != null)
			{
				Vector3 normalized = MySetupPawn.PawnCamera.forward;
				ray = new Ray(MySetupPawn.VerticalMouseLook.transform.position, (normalized + vector * num).normalized);
			}
			else if (PLSteamVR_AllPlatforms.enabled && MySetupPawn == PLNetworkManager.Instance.MyLocalPawn)
			{
				ray = new Ray(MyGunInstance.ProjSpawn.position, (MyGunInstance.ProjSpawn.forward + vector * num).normalized);
			}
			else
			{
				ray = new Ray(MySetupPawn.PawnCamera.position, (MySetupPawn.PawnCamera.forward + vector * num).normalized);
			}
			Vector3 point;
			// The end point is the hit within 2000 units, or else a point 400 units along the ray.
			if (Physics.Raycast(ray, out var hitInfo, 2000f, MySetupPawn.GetCurrentRaycastCollisionMask()))
			{
				point = hitInfo.point;
			}
			else
			{
				point = ray.origin + ray.direction * 400f;
			}
			if (MyGunInstance != null)
			{
				float num2 = Vector3.Distance(MyGunInstance.ProjSpawn.position, point);
				// The beam mesh is scaled to half the muzzle-to-point distance and moved forward
				// by the same half, then its parent is aimed at the point. Its width grows from
				// 0.015 to 0.035 as charge fills.
				MyGunInstance.BeamMesh.transform.localScale = new Vector3(0.015f + ChargeAmount * 0.02f, num2 * 0.5f, 0.015f + ChargeAmount * 0.02f);
				MyGunInstance.BeamMesh.transform.localPosition = new Vector3(0f, 0f, num2 * 0.5f);
				MyGunInstance.BeamMesh.gameObject.layer = MyGunInstance.gameObject.layer;
				MyGunInstance.AltPS2.gameObject.layer = MyGunInstance.gameObject.layer;
				MyGunInstance.AltPS3.gameObject.layer = MyGunInstance.gameObject.layer;
				MyGunInstance.BeamMesh.transform.parent.LookAt(point);
				MyGunInstance.AltPS.transform.position = Vector3.Lerp(MyGunInstance.ProjSpawn.position, point, 0.99f);
				if (UnityEngine.Time.time - LastBeamAttackUpdateTime > 0.4f)
				{
					LastBeamAttackUpdateTime = UnityEngine.Time.time;
					// Only the client that owns the pawn's view deals pawn damage, then forwards
					// it with a network message.
					if (MySetupPawn != null && MySetupPawn.photonView != null && MySetupPawn.photonView.isMine)
					{
						var allCombatTargets = PLGameStatic.Instance.AllCombatTargets;
						foreach (PLCombatTarget combatTarget in allCombatTargets)
						{
							// A target qualifies only if it shares the shooter's MyCurrentTLI,
							// differs from it in GetIsFriendly and returns true from
							// ShouldTakeDamage.
							if (combatTarget != null && combatTarget != MySetupPawn && combatTarget.MyCurrentTLI == MySetupPawn.MyCurrentTLI && combatTarget.photonView != null && combatTarget.GetIsFriendly() != MySetupPawn.GetIsFriendly() && combatTarget.ShouldTakeDamage())
							{
								PLPawnCollisionSphere[] myCollisionSpheres = combatTarget.MyCollisionSpheres;
								foreach (PLPawnCollisionSphere pLPawnCollisionSphere in myCollisionSpheres)
								{
									// A sphere is hit when the squared distance from its center to
									// the muzzle's forward line is below 0.25 plus 1.25 times the
									// radius squared. For example, radius 0.4 gives a limit of
									// 0.45.
									if (!(pLPawnCollisionSphere != null) || !(Vector3.SqrMagnitude(PLBeamSFX.NearestPointOnLine(MyGunInstance.ProjSpawn.position, MyGunInstance.ProjSpawn.forward, pLPawnCollisionSphere.transform.position) - pLPawnCollisionSphere.transform.position) < 0.25f + pLPawnCollisionSphere.Radius * pLPawnCollisionSphere.Radius * 1.25f))
									{
										continue;
									}
									// At level 0 and full charge, a tick deals 10 × 2.1 = 21; at
									// zero charge it deals 1. The break stops at the first sphere
									// hit, so each target takes at most one hit per tick.
									float num3 = CalcDamageDone() * (0.1f + ChargeAmount * 2f);
									combatTarget.TakeDamage(num3, true, MySetupPawn.CombatTargetID);
									combatTarget.LastShouldForceShowInHUDTime = Time.time;
									PLGlobal.SendNetworkMessageIfNotLocal("TakeDamage", combatTarget.photonView, num3, true, MySetupPawn.CombatTargetID);
									break;
								}
							}
						}
					}
					// On the master client, the raycast hit also damages a ship system at 5% of
					// base damage, or a damageable planet object at full base damage through an
					// RPC to all clients.
					if (PhotonNetwork.isMasterClient && hitInfo.collider != null)
					{
						PLSystemInstance component = hitInfo.collider.GetComponent<PLSystemInstance>();
						if (component != null && component.MySystem != null)
						{
							component.MySystem.TakeDamage(CalcDamageDone() * 0.05f);
						}
						PLDamageablePlanetObject_Collider component2 = hitInfo.collider.GetComponent<PLDamageablePlanetObject_Collider>();
						if (component2 != null && component2.GetDPO() != null && component2.GetDPO().photonView != null)
						{
							component2.GetDPO().photonView.RPC("TakeDamage", PhotonTargets.All, CalcDamageDone(), true, MySetupPawn.CombatTargetID);
						}
					}
				}
			}
			MySetupPawn.Cloaked = false;
		}
		else
		{
			ChargeAmount -= Time.deltaTime;
		}
		// Keeps charge within 0 to 1, so idle time cannot push it below zero.
		ChargeAmount = Mathf.Clamp01(ChargeAmount);
		if (!(MyGunInstance != null))
		{
			return;
		}
		if (MyGunInstance.gameObject.activeSelf)
		{
			// Charge drives the glow: particle rate is 100 times charge, and the third effect
			// emits only above 0.935.
			MyGunInstance.AltPS2Emm.rateOverTime = 100f * ChargeAmount;
			MyGunInstance.AltPS3Emm.enabled = ChargeAmount > 0.935f;
		}
		PLGlobal.SafeGameObjectSetActive(MyGunInstance.BeamMesh.gameObject, IsFiring);
		PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS.gameObject, IsFiring);
		// These two effects stay active while the gun updates; their emission alone shows the
		// charge.
		PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS2.gameObject, active: true);
		PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS3.gameObject, active: true);
		PLGlobal.SafeGameObjectSetActive(MyGunInstance.MuzzleFlash.gameObject, IsFiring);
	}

	public override void OnInActive()
	{
		base.OnInActive();
		if (MyGunInstance != null)
		{
			// Deactivating the item hides every beam effect, including the two that OnUpdate keeps
			// active.
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.BeamMesh.gameObject, active: false);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS.gameObject, active: false);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS2.gameObject, active: false);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.AltPS3.gameObject, active: false);
			PLGlobal.SafeGameObjectSetActive(MyGunInstance.MuzzleFlash.gameObject, active: false);
		}
	}
}
