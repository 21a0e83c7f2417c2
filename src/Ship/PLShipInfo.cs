/*
 * Runs one frame of ship upkeep: the base update runs first, preview ships stop there, and the
 * rest keeps world-space UI, network state, warp visuals, alarms, interior lighting, the end-game
 * power-down and fire damage in step with the current game state. Much of the work is throttled by
 * pairs of a timestamp field and Time.time, or by random per-frame rolls, so costly or noisy steps
 * run only every few frames or seconds. Authoritative changes such as dice game lifetime,
 * hostility, warp target choice, XP, the captain's chair and sub-hub setup run only on the Photon
 * master client; other clients send their local changes to it by RPC. Two local functions at the
 * top are used only near the end, to stop the end-game rattle sound once the lights read as off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using Photon;
using Pathfinding;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Behave.Runtime;
using Valve.VR;
using RestSharp;
using Unity.XR.OpenVR;

public partial class PLShipInfo : PLShipInfoBase
{
	public override void Update()
	{
		// Returns true when the end-game light list is empty. Otherwise each light in
		// InteriorShipLights overwrites the flag, so only the last light decides: an intensity
		// below 0.1 gives false, anything else gives true.
		bool CheckEndgameLightsAreOn()
		{
			bool lightsAreOn = true;
			if (this.EndGameSequence_InteriorShipLights.Count > 0)
			{
				foreach (Light shipLight in this.InteriorShipLights)
				{
					if (shipLight.intensity < 0.1f)
					{
						lightsAreOn = false;
					}
					else
					{
						lightsAreOn = true;
					}
				}
			}
			return lightsAreOn;
		}
		// Posts the stop event for the power-down rattle at most once: the lights must be off, the
		// rattle must have started and must not already be finished, and m_EndGameSFXFinished then
		// blocks repeats on later frames.
		void StopEndgameSequenceSFX(bool shipLightsAreOn)
		{
			if (!shipLightsAreOn && !this.m_EndGameSFXFinished && this.m_EndGameSequenceSFXActive)
			{
				PLMusic.PostEvent("stop_sx_env_ship_powerdownslow_rattles", base.gameObject);
				this.m_EndGameSFXFinished = true;
			}
		}
		// The base update runs before the preview check, so preview ships still get base-class
		// behaviour but skip everything below.
		base.Update();
		if (this.MyStats.isPreview)
		{
			return;
		}
		// The world UI roots are mirrored only when the local reflection flag differs from the
		// value last applied, and that value is stored first. Each toggle therefore flips every
		// scale exactly once; flipping on every frame would undo the mirror on the next frame.
		if (PLServer.Instance != null && this.ResearchWorldRootBG != null && this.WeapUpgradeUIRoot != null && this.DialogueChoiceBG != null && this.DialogueTextBG != null && this.SysInstUIRoots != null && this.SysInstUIRoots.Count > 0 && this.reflection_AppliedToShipWorldUI != PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			this.reflection_AppliedToShipWorldUI = PLServer.Instance.IsReflection_FlipIsActiveLocal;
			base.FlipLocalScale(this.ResearchWorldRootBG.transform);
			base.FlipLocalScale(this.WeapUpgradeUIRoot.transform);
			base.FlipLocalScale(this.EngUpgradeUIRoot.transform);
			base.FlipLocalScale(this.SalvageShipUIRoot.transform);
			base.FlipLocalScale(this.SalvageUIRoot.transform);
			base.FlipLocalScale(this.DialogueChoiceBG.transform);
			base.FlipLocalScale(this.DialogueTextBG.transform);
			foreach (GameObject uiRoot in this.SysInstUIRoots)
			{
				if (uiRoot != null)
				{
					base.FlipLocalScale(uiRoot.transform);
				}
			}
		}
		this.UpdateCargoVisuals();
		this.UpdateAllHailTargetsList();
		this.UpdateWarpMode();
		// With no fuel capsules left, the loaded-capsule flag is cleared, so the warp state cannot
		// report a capsule that isn't there.
		if (this.NumberOfFuelCapsules == 0)
		{
			this.WarpCapsuleIsLoaded = false;
		}
		this.UpdateSalvageUI();
		this.UpdateEngineerUpgradeUI();
		this.UpdateWeaponsUpgradeUI();
		this.UpdateCloakingShipScreen();
		// Only the master client creates or removes the networked dice game, so one instance
		// exists across clients: player ships get one, and any other ship that has one removes it
		// with PhotonNetwork.Destroy.
		if (PhotonNetwork.isMasterClient)
		{
			bool shouldHaveDiceGame = false;
			bool hasDiceGame = this.LiarsDice != null;
			if (this.GetIsPlayerShip())
			{
				shouldHaveDiceGame = true;
			}
			else
			{
				shouldHaveDiceGame = false;
			}
			if (shouldHaveDiceGame != hasDiceGame)
			{
				hasDiceGame = shouldHaveDiceGame;
				if (hasDiceGame)
				{
					this.CreateDiceGame();
				}
				else
				{
					PhotonNetwork.Destroy(this.LiarsDice.photonView);
				}
			}
		}
		// Objects under this toggle stay visible unless a dice game exists and is active.
		PLGlobal.SafeGameObjectSetActive(this.Toggle_Hide_ForLiars_Dice, this.LiarsDice == null || !this.LiarsDice.Game_IsActive);
		// Intruder checks run on the master client for non-abandoned player ships, at most once
		// per second, and never within 120 seconds after the last alarm started, so a raised alarm
		// is not raised again straight away.
		if (PhotonNetwork.isMasterClient && !this.IsAbandoned() && this.GetIsPlayerShip() && Time.time - this.LastIntruderAlarmStartedTime > 120f && Time.time - this.LastIntruderAlarmCheckedTime > 1f)
		{
			this.LastIntruderAlarmCheckedTime = Time.time;
			this.CheckForIntruders();
		}
		if (Time.time - this.LastShipSparksConsiderTime > 3f)
		{
			// The ±0.5 s random offset jitters the next roll, so spark rolls happen roughly every
			// 2.5 to 3.5 seconds instead of on a fixed beat.
			this.LastShipSparksConsiderTime = Time.time + UnityEngine.Random.Range(-0.5f, 0.5f);
			if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this)
			{
				// Each roll gives every active interior light a spark chance that grows as the
				// hull falls: below 8% hull it is 1%, below 16% it is 0.5%, below 24% it is 0.25%,
				// and above that there is none. Example: hull 100 of 1000 is 10%, which fails the
				// 8% test and passes the 16% test, so each light rolls at 0.005. Only a viewer
				// aboard this ship sees sparks.
				float sparkChance = 0f;
				if (this.MyStats.HullCurrent < this.MyStats.HullMax * 0.08f)
				{
					sparkChance = 0.01f;
				}
				else if (this.MyStats.HullCurrent < this.MyStats.HullMax * 0.16f)
				{
					sparkChance = 0.005f;
				}
				else if (this.MyStats.HullCurrent < this.MyStats.HullMax * 0.24f)
				{
					sparkChance = 0.0025f;
				}
				if (sparkChance > 0f)
				{
					for (int i = 0; i < this.InteriorShipLights.Count; i++)
					{
						Light light = this.InteriorShipLights[i];
						if (light != null && light.isActiveAndEnabled && UnityEngine.Random.value < sparkChance)
						{
							PLGameStatic.Instance.PlayShipSparksAtLoc(light.transform.position);
							PLMusic.PostEvent("play_sx_wastedwing_spark_explosion", light.gameObject);
						}
					}
				}
			}
		}
		if (this.MyTLI != null)
		{
			// Radiation in the ship's atmosphere decays by 0.1 per second and is clamped to 0–1,
			// so a full dose of 1 drops to zero in about 10 seconds.
			if (this.MyTLI.AtmoSettings.Radiation > 0f)
			{
				this.MyTLI.AtmoSettings.Radiation -= Time.deltaTime * 0.1f;
			}
			this.MyTLI.AtmoSettings.Radiation = Mathf.Clamp(this.MyTLI.AtmoSettings.Radiation, 0f, 1f);
		}
		if (this.worldUiCanvas != null)
		{
			// The world canvas is shown while no video plays and either no pawn is viewed, the
			// viewed pawn is on this ship, or this is the academy ship.
			this.worldUiCanvas.enabled = (!PLCameraSystem.Instance.IsVideoPlayer_Playing() && (PLNetworkManager.Instance.ViewedPawn == null || PLNetworkManager.Instance.ViewedPawn.CurrentShip == this || this.ShipTypeID == EShipType.E_ACADEMY));
		}
		// The sensor dish is looked up again on roughly one frame in fifty, chosen at random,
		// rather than on every frame, so a swapped dish is picked up after a short delay.
		if (UnityEngine.Random.Range(0, 50) == 0)
		{
			this.MySensorDish = this.MyStats.GetShipComponent<PLSensorDish>(ESlotType.E_COMP_SENSORDISH, false);
		}
		// Counts how long the ship has stayed lined up with the same warp target. A new target ID
		// resets the count through the cached ID, and having no target (-1) resets it as well.
		// WarpTargetID itself is chosen by the master-client alignment check further down.
		if (this.WarpTargetID != -1)
		{
			if (this.timeLinedUpToSingleWarpTarget_CachedTargetID != this.WarpTargetID)
			{
				this.TimeLinedUpToSingleWarpTarget = 0f;
				this.timeLinedUpToSingleWarpTarget_CachedTargetID = this.WarpTargetID;
			}
			this.TimeLinedUpToSingleWarpTarget += Time.deltaTime;
		}
		else
		{
			this.TimeLinedUpToSingleWarpTarget = 0f;
		}
		// System UI is visible only outside the starmap and while startup switch 0 is on. The
		// roots are toggled only when this combined flag changes, and SetActive is called only on
		// roots whose state differs.
		bool sysInstUIVisible = !PLStarmap.Instance.IsActive && this.StartupSwitchBoard != null && this.StartupSwitchBoard.GetLateStatus(0);
		if (sysInstUIVisible != this.SysInstUIRootVisible)
		{
			this.SysInstUIRootVisible = sysInstUIVisible;
			foreach (GameObject sysInstUIRoot in this.SysInstUIRoots)
			{
				if (sysInstUIRoot.activeSelf != this.SysInstUIRootVisible)
				{
					sysInstUIRoot.SetActive(this.SysInstUIRootVisible);
				}
			}
		}
		// Each sub-panel is active only when its room area is visible, the system UI is visible
		// and the camera is in LocalPawn mode, so panels in rooms the player can't see stay
		// inactive.
		foreach (Transform subTransform in this.SysInstUI_SubTransformRoomAreas.Keys)
		{
			if (subTransform != null && this.SysInstUI_SubTransformRoomAreas[subTransform] != null)
			{
				bool subTransformVisible = this.SysInstUI_SubTransformRoomAreas[subTransform].IsVisible() && this.SysInstUIRootVisible && PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "LocalPawn";
				if (subTransform.gameObject.activeSelf != subTransformVisible)
				{
					subTransform.gameObject.SetActive(subTransformVisible);
				}
			}
		}
		// Moves the nuclear launch from stage 1 to stage 2 once both activator switches are on and
		// each has been on for more than half a second. The stage is set locally before the RPC,
		// so the stage-1 test fails on the next frame and the RPC is not sent again.
		if (this.NukeActivator != null && this.NukeActivator.GetSwitchStatus(0) && this.NukeActivator.GetSwitchStatus(1) && this.NuclearLaunchStage == 1 && Time.time - this.NukeActivator.LastSwitchActivationTime[0] > 0.5f && Time.time - this.NukeActivator.LastSwitchActivationTime[1] > 0.5f)
		{
			this.NuclearLaunchStage = 2;
			PLServer.Instance.photonView.RPC("NuclearStage_Change", PhotonTargets.MasterClient, new object[]
			{
				this.ShipID,
				this.NuclearLaunchStage
			});
		}
		// Every 0.2 s, each conduit changed locally within the last 0.2 s sends its latest value
		// to the master client. A burst of slider moves thus becomes at most one RPC per conduit
		// per tick instead of one per frame.
		if (Time.time - this.LastAttemptSendSysIntPowerChangesTime > 0.2f)
		{
			this.LastAttemptSendSysIntPowerChangesTime = Time.time;
			for (int j = 0; j < this.PowerPercent_SysIntConduits.Length; j++)
			{
				if (Time.time - this.m_SysIntConduit_LocalChangeTime[j] <= 0.2f)
				{
					base.photonView.RPC("ServerOnSysInstValueChanged", PhotonTargets.MasterClient, new object[]
					{
						j,
						this.m_SysIntConduit_LocalChangeValue[j]
					});
				}
			}
		}
		if (base.LocalPlayerOnboard())
		{
			foreach (PLSysInstPowerBarUI powerBar in this.AllSysIntPowerBars)
			{
				if (powerBar != null)
				{
					// The usage fill is sized through anchorMax.x, so the conduit's internal usage
					// is read as a 0–1 fraction of the bar width.
					powerBar.Usage.GetComponent<RectTransform>().anchorMax = new Vector2(this.GetInternalUsageOfConduit(powerBar.ID), 1f);
					// Bars with IDs 10–14 map to turrets 0–4 (ID minus 10); on about 1% of frames
					// their label is refreshed with the turret's current name.
					if (UnityEngine.Random.value < 0.01f && powerBar.ID >= 10 && powerBar.ID <= 14)
					{
						PLTurret turret = this.GetTurretAtID(powerBar.ID - 10);
						if (turret != null)
						{
							powerBar.Name.text = turret.Name;
						}
					}
				}
			}
			if (this.SysHealthBar_Science != null && this.ComputerSystem != null)
			{
				// Each system health bar is 220 units wide at full health and scales with the
				// health ratio, so a ratio of 0.5 gives 110.
				this.SysHealthBar_Science_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 220f * this.ComputerSystem.GetHealthRatio());
			}
			if (this.SysHealthBar_Weapons != null && this.WeaponsSystem != null)
			{
				this.SysHealthBar_Weapons_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 220f * this.WeaponsSystem.GetHealthRatio());
			}
			if (this.SysHealthBar_Eng != null && this.EngineeringSystem != null)
			{
				this.SysHealthBar_Eng_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 220f * this.EngineeringSystem.GetHealthRatio());
			}
			if (this.SysHealthBar_LifeSupport != null && this.LifeSupportSystem != null)
			{
				this.SysHealthBar_LifeSupport_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 220f * this.LifeSupportSystem.GetHealthRatio());
			}
		}
		if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
		{
			// The master client frees the captain's chair (ID -1) when the seated player is
			// missing, has no pawn, has a dead pawn, or the ship has no chair component.
			PLPlayer chairPlayer = PLServer.Instance.GetPlayerFromPlayerID(this.CaptainsChairPlayerID);
			PLCaptainsChair captainsChair = this.MyStats.GetShipComponent<PLCaptainsChair>(ESlotType.E_COMP_CAPTAINS_CHAIR, false);
			if (chairPlayer == null || chairPlayer.GetPawn() == null || chairPlayer.GetPawn().IsDead || captainsChair == null)
			{
				this.CaptainsChairPlayerID = -1;
			}
		}
		// Lights count as on when aux system 3 is active, emergency cooling is off and startup
		// switch 0 is on. The on and off sounds play only on a change and only for a local pawn
		// aboard, but Lights_OnSFX tracks the state for everyone, so no stale sound plays when
		// someone boards later.
		bool lightsOn = this.IsAuxSystemActive(3) && !this.IsEmergencyCooling && this.StartupSwitchBoard != null && this.StartupSwitchBoard.GetLateStatus(0);
		if (this.Lights_OnSFX != lightsOn)
		{
			this.Lights_OnSFX = lightsOn;
			if (this.Lights_OnSFX)
			{
				if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip == this)
				{
					PLMusic.PostEvent("play_ship_generic_internal_lights_on", this.InteriorStatic);
				}
			}
			else if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip == this)
			{
				PLMusic.PostEvent("play_ship_generic_internal_lights_off", this.InteriorStatic);
			}
		}
		// On the master client, a non-player ship becomes hostile to the player ship once any
		// team-0 player is inside this ship's interior (matching MyCurrentTLI). The 2-second
		// lifetime checks on the ship and on the pawn keep freshly spawned ships and pawns from
		// triggering this.
		if (PhotonNetwork.isMasterClient && this.Lifetime > 2f && !this.Abandoned && PLEncounterManager.Instance.PlayerShip != null)
		{
			foreach (PLPlayer player in PLServer.Instance.AllPlayers)
			{
				if (player != null && player.GetPawn() != null && player.GetPawn().Lifetime > 2f && player.MyCurrentTLI == this.MyTLI && player.TeamID == 0 && !this.GetIsPlayerShip() && !this.HostileShips.Contains(PLEncounterManager.Instance.PlayerShip.ShipID))
				{
					this.AddHostileShip(PLEncounterManager.Instance.PlayerShip);
				}
			}
		}
		if (this.GetIsPlayerShip())
		{
			// Seconds since the blind warp began, from estimated server milliseconds; the long
			// casts keep the subtraction from overflowing when the start time is int.MinValue. The
			// falloff is (1 − clamp01(0.8·t))²: 1 at 0 s, 0.25 at 0.625 s, and 0 from 1.25 s on,
			// which includes the int.MinValue case.
			float blindWarpSeconds = (float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)this.LastBeginBlindWarpServerTime) * 0.001f;
			float blindWarpShakeFalloff = Mathf.Pow(1f - Mathf.Clamp01(blindWarpSeconds * 0.8f), 2f);
			// Shaking applies during a blind warp, while a warp guardian exists, in an LCW battle
			// sector, or on the abyss ship with pressure above 0.2.
			bool shouldShake = this.LastBeginBlindWarpServerTime != int.MinValue && this.InWarp;
			if (PLWarpGuardian.Instance != null)
			{
				shouldShake = true;
			}
			if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.LCWBATTLE)
			{
				shouldShake = true;
			}
			if (PLAbyssShipInfo.Instance == this && PLAbyssShipInfo.Instance.PressureBuildup > 0.2f)
			{
				shouldShake = true;
			}
			if (shouldShake)
			{
				foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
				{
					if (pawn != null)
					{
						// The first term raises a product of three uniform randoms to the 2.5
						// power, which is usually tiny, so it adds rare sharp jolts; the second
						// adds up to 50 per second that fades out with the blind-warp falloff.
						// Every pawn is shaken, not only those aboard.
						pawn.CameraShake += Time.deltaTime * 100f * Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 2.5f);
						pawn.CameraShake += Time.deltaTime * 50f * blindWarpShakeFalloff * UnityEngine.Random.Range(0f, 1f);
					}
				}
				// The threshold is re-rolled between 2 and 50 seconds on each frame, so a creak
				// grows more likely the longer it has been since the last one; it plays only for a
				// viewer aboard this ship.
				if (Time.time - this.LastBlindJumpMetalCreakTime > UnityEngine.Random.Range(2f, 50f) && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this)
				{
					this.LastBlindJumpMetalCreakTime = Time.time;
					PLMusic.SetRTPCValue("damage_amount", 5f);
					PLMusic.SetSwitch("location", "external", this.Exterior);
					PLMusic.PostEvent("play_ship_generic_internal_metal_creak", this.Exterior);
				}
			}
		}
		if (this.InWarp && this.m_WarpObject != null)
		{
			if (this.LastBeginBlindWarpServerTime != int.MinValue)
			{
				// During a blind warp the warp object eases toward a random orientation within
				// about 5 degrees, which makes it jitter; a normal warp snaps it back to no
				// rotation.
				this.m_WarpObject.transform.localRotation = Quaternion.Slerp(this.m_WarpObject.transform.localRotation, Quaternion.Euler(UnityEngine.Random.onUnitSphere * 5f), Mathf.Clamp01(Time.deltaTime));
			}
			else
			{
				this.m_WarpObject.transform.localRotation = Quaternion.identity;
			}
		}
		if (this.StarsSpeed != null)
		{
			// Star-speed particles emit only outside warp.
			this.StarsSpeed.enableEmission = !this.InWarp;
		}
		if (this.TeamID == 0 && !this.IsShipInfoBase && PLEncounterManager.Instance != null)
		{
			// Any team-0 ship that is not a bare base info registers itself as the encounter
			// manager's player ship on every frame.
			PLEncounterManager.Instance.PlayerShip = this;
		}
		// Research, locker and upgrade world UIs are forced hidden when the starmap is open, the
		// camera isn't in LocalPawn mode, there is no local pawn, or it is in exterior view.
		// Except on the academy ship, they are also hidden when this isn't the player ship, the
		// pawn isn't aboard or startup switch 0 is off. Otherwise each UI follows its room area's
		// visibility, and the upgrade visuals follow their UI roots.
		if (PLStarmap.Instance.IsActive || PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn" || (this.ShipTypeID != EShipType.E_ACADEMY && !this.GetIsPlayerShip()) || PLNetworkManager.Instance.MyLocalPawn == null || (this.ShipTypeID != EShipType.E_ACADEMY && (PLNetworkManager.Instance.MyLocalPawn.CurrentShip != this || this.StartupSwitchBoard == null || !this.StartupSwitchBoard.GetLateStatus(0))) || PLNetworkManager.Instance.MyLocalPawn.ExteriorViewActive())
		{
			if (this.ResearchLockerWorldRootBGObj != null && this.ResearchLockerWorldRootBGObj.activeSelf)
			{
				this.ResearchLockerWorldRootBGObj.SetActive(false);
			}
			if (this.ResearchWorldRootBGObj != null && this.ResearchWorldRootBGObj.activeSelf)
			{
				this.ResearchWorldRootBGObj.SetActive(false);
			}
			if (this.ResearchLockerFrame != null && this.ResearchLockerFrame.gameObject.activeSelf)
			{
				this.ResearchLockerFrame.gameObject.SetActive(false);
			}
			if (this.WeapUpgradeUIRoot != null && this.WeapUpgradeUIRoot.gameObject.activeSelf)
			{
				this.WeapUpgradeUIRoot.gameObject.SetActive(false);
			}
			if (this.WeapUpgradeVisualGameObject != null && this.WeapUpgradeVisualGameObject.activeSelf)
			{
				this.WeapUpgradeVisualGameObject.gameObject.SetActive(false);
			}
			if (this.EngUpgradeUIRoot != null && this.EngUpgradeUIRoot.gameObject.activeSelf)
			{
				this.EngUpgradeUIRoot.gameObject.SetActive(false);
			}
			if (this.EngUpgradeVisualGameObject != null && this.EngUpgradeVisualGameObject.activeSelf)
			{
				this.EngUpgradeVisualGameObject.gameObject.SetActive(false);
			}
		}
		else
		{
			if (this.ResearchLockerWorldRootBGObj != null && this.ResearchLockerWorldRoot_RoomArea != null && this.ResearchLockerWorldRootBGObj.activeSelf != this.ResearchLockerWorldRoot_RoomArea.IsVisible())
			{
				this.ResearchLockerWorldRootBGObj.SetActive(this.ResearchLockerWorldRoot_RoomArea.IsVisible());
			}
			if (this.ResearchWorldRootBGObj != null && this.ResearchWorldRoot_RoomArea != null && this.ResearchWorldRootBGObj.activeSelf != this.ResearchWorldRoot_RoomArea.IsVisible())
			{
				this.ResearchWorldRootBGObj.SetActive(this.ResearchWorldRoot_RoomArea.IsVisible());
			}
			if (this.ResearchLockerFrame != null && this.ResearchLockerWorldRoot_RoomArea != null && this.ResearchLockerFrame.gameObject.activeSelf != this.ResearchLockerWorldRoot_RoomArea.IsVisible())
			{
				this.ResearchLockerFrame.gameObject.SetActive(this.ResearchLockerWorldRoot_RoomArea.IsVisible());
			}
			if (this.WeapUpgradeUIRoot != null && this.WeapUpgradeUI_RoomArea != null && this.WeapUpgradeUIRoot.gameObject.activeSelf != this.WeapUpgradeUI_RoomArea.IsVisible())
			{
				this.WeapUpgradeUIRoot.gameObject.SetActive(this.WeapUpgradeUI_RoomArea.IsVisible());
			}
			if (this.WeapUpgradeUIRoot != null && this.WeapUpgradeVisualGameObject != null && this.WeapUpgradeUIRoot.activeSelf != this.WeapUpgradeVisualGameObject.activeSelf)
			{
				this.WeapUpgradeVisualGameObject.gameObject.SetActive(this.WeapUpgradeUIRoot.activeSelf);
			}
			if (this.EngUpgradeUIRoot != null && this.EngUpgradeUI_RoomArea != null && this.EngUpgradeUIRoot.gameObject.activeSelf != this.EngUpgradeUI_RoomArea.IsVisible())
			{
				this.EngUpgradeUIRoot.gameObject.SetActive(this.EngUpgradeUI_RoomArea.IsVisible());
			}
			if (this.EngUpgradeUIRoot != null && this.EngUpgradeVisualGameObject != null && this.EngUpgradeUIRoot.activeSelf != this.EngUpgradeVisualGameObject.activeSelf)
			{
				this.EngUpgradeVisualGameObject.gameObject.SetActive(this.EngUpgradeUIRoot.activeSelf);
			}
		}
		// Counts research-visible talents among talent IDs 0–62; the research list shows 5 per
		// page.
		int visibleTalentCount = 0;
		for (int i = 0; i < 63; i++)
		{
			if (PLGlobal.IsTalentVisibleForResearch((ETalents)i))
			{
				visibleTalentCount++;
			}
		}
		if (this.ResearchChoice_PageLabel != null)
		{
			// The last page index is (count − 1) / 5, floored at 0. Example: 12 talents gives 11 /
			// 5 = 2, so three pages labelled "1 / 3" and so on; 5 or fewer talents give 0, which
			// hides the arrows and label and resets the page.
			int lastResearchPage = Mathf.Clamp(visibleTalentCount - 1, 0, int.MaxValue) / 5;
			if (lastResearchPage == 0)
			{
				if (this.ResearchChoice_Left.gameObject.activeSelf)
				{
					this.ResearchChoice_Left.gameObject.SetActive(false);
				}
				if (this.ResearchChoice_Right.gameObject.activeSelf)
				{
					this.ResearchChoice_Right.gameObject.SetActive(false);
				}
				if (this.ResearchChoice_PageLabel.gameObject.activeSelf)
				{
					this.ResearchChoice_PageLabel.gameObject.SetActive(false);
				}
				this.ResearchChoicePage = 0;
			}
			else
			{
				if (!this.ResearchChoice_Left.gameObject.activeSelf)
				{
					this.ResearchChoice_Left.gameObject.SetActive(true);
				}
				if (!this.ResearchChoice_Right.gameObject.activeSelf)
				{
					this.ResearchChoice_Right.gameObject.SetActive(true);
				}
				if (!this.ResearchChoice_PageLabel.gameObject.activeSelf)
				{
					this.ResearchChoice_PageLabel.gameObject.SetActive(true);
				}
				// An out-of-range page wraps: above the last page it goes to 0, and below 0 it
				// goes to the last page.
				if (this.ResearchChoicePage > lastResearchPage)
				{
					this.ResearchChoicePage = 0;
				}
				else if (this.ResearchChoicePage < 0)
				{
					this.ResearchChoicePage = lastResearchPage;
				}
				Text researchPageLabel = this.ResearchChoice_PageLabel;
				int pageNumber = this.ResearchChoicePage + 1;
				string currentPage = pageNumber.ToString();
				string separator = " / ";
				pageNumber = lastResearchPage + 1;
				researchPageLabel.text = currentPage + separator + pageNumber.ToString();
			}
		}
		// Dialogue choices use the same 5-per-page paging. Having a hail target resets
		// TimeWithoutHailTarget; without one it grows only outside warp.
		if (this.CurrentHailTargetSelection != null && this.DialogueChoice_Left != null)
		{
			this.TimeWithoutHailTarget = 0f;
			int lastDialoguePage = Mathf.Clamp(this.CurrentHailTargetSelection.GetAvailableChoices().Count - 1, 0, int.MaxValue) / 5;
			if (lastDialoguePage == 0)
			{
				if (this.DialogueChoice_Left.gameObject.activeSelf)
				{
					this.DialogueChoice_Left.gameObject.SetActive(false);
				}
				if (this.DialogueChoice_Right.gameObject.activeSelf)
				{
					this.DialogueChoice_Right.gameObject.SetActive(false);
				}
				if (this.DialogueChoice_PageLabel.gameObject.activeSelf)
				{
					this.DialogueChoice_PageLabel.gameObject.SetActive(false);
				}
				this.DialogueChoicePage = 0;
			}
			else
			{
				if (!this.DialogueChoice_Left.gameObject.activeSelf)
				{
					this.DialogueChoice_Left.gameObject.SetActive(true);
				}
				if (!this.DialogueChoice_Right.gameObject.activeSelf)
				{
					this.DialogueChoice_Right.gameObject.SetActive(true);
				}
				if (!this.DialogueChoice_PageLabel.gameObject.activeSelf)
				{
					this.DialogueChoice_PageLabel.gameObject.SetActive(true);
				}
				if (this.DialogueChoicePage > lastDialoguePage)
				{
					this.DialogueChoicePage = 0;
				}
				else if (this.DialogueChoicePage < 0)
				{
					this.DialogueChoicePage = lastDialoguePage;
				}
				Text dialoguePageLabel = this.DialogueChoice_PageLabel;
				int pageNumber = this.DialogueChoicePage + 1;
				string currentPage = pageNumber.ToString();
				string separator = " / ";
				pageNumber = lastDialoguePage + 1;
				dialoguePageLabel.text = currentPage + separator + pageNumber.ToString();
			}
		}
		else if (!this.InWarp)
		{
			this.TimeWithoutHailTarget += Time.deltaTime;
		}
		if (this.DialogueText != null && base.LocalPlayerOnboard())
		{
			bool viewingThisShip = PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this;
			if (this.ShipTypeID == EShipType.E_ACADEMY)
			{
				viewingThisShip = true;
			}
			bool showDialogue = this.CurrentHailTargetSelection != null && PLNetworkManager.Instance.ViewedPawn != null && viewingThisShip && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && !PLStarmap.Instance.IsActive && (!this.InWarp || this.CurrentHailTargetSelection.AvailableInWarp) && !PLNetworkManager.Instance.ViewedPawn.ExteriorViewActive();
			if (showDialogue)
			{
				// The cached raw left text is reused, and the left dialogue is fetched again only
				// on about 1% of frames, while the right text is fetched every frame. A rebuild
				// runs when either text differs from its cache, or on a random 1-in-1250 frame.
				string dialogueLeft = this.lastDisplayedDialogueLeftHash;
				if (UnityEngine.Random.value < 0.01f)
				{
					dialogueLeft = this.CurrentHailTargetSelection.GetCurrentDialogueLeft();
				}
				string dialogueRight = this.CurrentHailTargetSelection.GetCurrentDialogueRight();
				if (dialogueLeft != this.lastDisplayedDialogueLeftHash || dialogueRight != this.lastDisplayedDialogueRightHash || UnityEngine.Random.Range(0, 1250) == 0)
				{
					dialogueLeft = this.CurrentHailTargetSelection.GetCurrentDialogueLeft();
					// The left text turns [newline] markers into real line breaks; the right text
					// is split only on existing breaks. Only the last 19 lines of each side are
					// kept: 25 lines start at index 6.
					string[] leftLines = dialogueLeft.Replace("[newline]", "\n").Split(new char[] { '\n' });
					string[] rightLines = dialogueRight.Split(new char[] { '\n' });
					// The shared StringBuilders are emptied and reused instead of being allocated
					// again on each rebuild.
					if (this.newDialogueTextLeft.Length > 0)
					{
						this.newDialogueTextLeft.Remove(0, this.newDialogueTextLeft.Length);
					}
					if (this.newDialogueTextRight.Length > 0)
					{
						this.newDialogueTextRight.Remove(0, this.newDialogueTextRight.Length);
					}
					int maxLines = 19;
					for (int leftIndex = Mathf.Max(0, leftLines.Length - maxLines); leftIndex < leftLines.Length; leftIndex++)
					{
						this.newDialogueTextLeft.Append(leftLines[leftIndex]);
						if (leftIndex < leftLines.Length - 1)
						{
							this.newDialogueTextLeft.Append("\n");
						}
					}
					for (int rightIndex = Mathf.Max(0, rightLines.Length - maxLines); rightIndex < rightLines.Length; rightIndex++)
					{
						this.newDialogueTextRight.Append(rightLines[rightIndex]);
						if (rightIndex < rightLines.Length - 1)
						{
							this.newDialogueTextRight.Append("\n");
						}
					}
					// The trimmed texts go into the display caches and the raw texts into the
					// comparison fields before FormatNewCacheStrings runs, so the check above sees
					// no change until the dialogue changes again.
					this.lastDisplayedDialogueLeftCache = this.newDialogueTextLeft.ToString();
					this.lastDisplayedDialogueRightCache = this.newDialogueTextRight.ToString();
					this.lastDisplayedDialogueLeftHash = dialogueLeft;
					this.lastDisplayedDialogueRightHash = dialogueRight;
					this.FormatNewCacheStrings();
				}
				if (!this.DialogueTextBG.gameObject.activeSelf)
				{
					this.DialogueTextBG.gameObject.SetActive(true);
				}
				// The choice panel stays hidden for 2.5 seconds after a hail choice is picked.
				bool showChoices = Time.time - this.LastOnHailChoiceSelectedTime > 2.5f;
				if (this.DialogueChoiceBG.gameObject.activeSelf != showChoices)
				{
					this.DialogueChoiceBG.gameObject.SetActive(showChoices);
				}
			}
			else
			{
				if (this.DialogueTextBG.gameObject.activeSelf)
				{
					this.DialogueTextBG.gameObject.SetActive(false);
				}
				if (this.DialogueChoiceBG.gameObject.activeSelf)
				{
					this.DialogueChoiceBG.gameObject.SetActive(false);
				}
			}
			PLHailTarget_Ship shipHailTarget = this.CurrentHailTargetSelection as PLHailTarget_Ship;
			PLHailTarget_StartPickupMission pickupHailTarget = this.CurrentHailTargetSelection as PLHailTarget_StartPickupMission;
			PLHailTarget hailTarget = null;
			PLDialogueActorInstance actorInstance = null;
			// A pickup-mission hail wins only while the academy exists; otherwise a ship hail
			// provides the actor through GetDAI. Any other kind of hail leaves both null, which
			// skips the colouring and timer logic below.
			if (pickupHailTarget != null && PLAcademy.Instance != null)
			{
				hailTarget = pickupHailTarget;
				actorInstance = pickupHailTarget.DialogueActorInstance;
			}
			else if (shipHailTarget != null)
			{
				hailTarget = shipHailTarget;
				actorInstance = shipHailTarget.GetDAI();
			}
			Color dialogueColor = Color.white;
			bool isHostile = false;
			if (hailTarget != null && actorInstance != null)
			{
				PLShipInfoBase hailShip = null;
				if (shipHailTarget != null)
				{
					hailShip = PLEncounterManager.Instance.GetShipFromID(shipHailTarget.ShipID);
				}
				// A hostile actor turns the dialogue red and switches the glitch images to their
				// faster motion below.
				if (actorInstance.GetPDA() != null && actorInstance.GetPDA().Hostile)
				{
					dialogueColor = Color.red;
					isHostile = true;
				}
				float timerFill = 0f;
				// The timer bar is hidden when the current line has no timer (0). Once dialogue
				// has begun, fill = 1 − clamp01(remaining ms / (LineTimer·1000)). Example: a
				// 10-second line with 2500 ms left fills to 0.75.
				if (actorInstance.GetCurrentLine() == null || actorInstance.GetCurrentLine().LineTimer == 0)
				{
					if (this.DialogueChoiceBG_Timer.gameObject.activeSelf)
					{
						this.DialogueChoiceBG_Timer.gameObject.SetActive(false);
					}
				}
				else if (hailTarget.DialogueHasBegun())
				{
					int remainingMs = hailTarget.LineExpirationTimeServerMs - PLServer.Instance.GetEstimatedServerMs();
					timerFill = 1f - Mathf.Clamp01((float)remainingMs / (float)(actorInstance.GetCurrentLine().LineTimer * 1000));
					this.DialogueChoiceBG_Timer.fillAmount = timerFill;
					if (!this.DialogueChoiceBG_Timer.gameObject.activeSelf)
					{
						this.DialogueChoiceBG_Timer.gameObject.SetActive(true);
					}
				}
				// The master client closes comms (target -1) when the hailed ship should be
				// hostile, when the player ship is prepping a warp and the actor closes comms
				// during charging, or when the line timer has run out (fill reaches 1).
				if (PhotonNetwork.isMasterClient)
				{
					if (hailShip != null && hailShip.ShouldBeHostileToShip(this, true, true, true))
					{
						this.TargetHailTargetID = -1;
					}
					if (this.GetIsPlayerShip() && this.WarpChargeStage == EWarpChargeStage.E_WCS_PREPPING && actorInstance.ActorTypeData != null && actorInstance.ActorTypeData.CloseCommsIfWarpDriveCharging)
					{
						this.TargetHailTargetID = -1;
					}
					if (timerFill >= 1f)
					{
						this.TargetHailTargetID = -1;
					}
				}
			}
			else if (this.DialogueChoiceBG_Timer.gameObject.activeSelf)
			{
				this.DialogueChoiceBG_Timer.gameObject.SetActive(false);
			}
			foreach (Image outline in this.DialogueOutlines)
			{
				outline.color = PLInGameUI.FromAlpha(dialogueColor, outline.color.a);
			}
			this.DialogueTitle.color = dialogueColor;
			this.DialogueText.color = dialogueColor;
			if (isHostile)
			{
				this.DialogueTextBG.color = Color.black * 0.45f;
				this.DialogueChoiceBG.color = this.DialogueTextBG.color;
			}
			else
			{
				this.DialogueTextBG.color = Color.black * 0.45f;
				this.DialogueChoiceBG.color = this.DialogueTextBG.color;
			}
			// Glitch overlays get a random colour on every frame. For the 2 frames after a text
			// change they jump to alpha 0.12, then their alpha eases back toward 0.01 at a rate of
			// 4 per second.
			for (int glitchIndex = 0; glitchIndex < this.DialogueGlitchImages.Length; glitchIndex++)
			{
				Color glitchColor = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
				if (Time.frameCount - this.DialogueTextChangedTime < 2)
				{
					this.DialogueGlitchImages[glitchIndex].color = PLInGameUI.FromAlpha(glitchColor, 0.12f);
				}
				else
				{
					this.DialogueGlitchImages[glitchIndex].color = PLInGameUI.FromAlpha(glitchColor, Mathf.Lerp(this.DialogueGlitchImages[glitchIndex].color.a, 0.01f, Mathf.Clamp01(Time.deltaTime * 4f)));
				}
				// Glitch images drift up or down at random speeds, 600–7000 units/s scaled by a
				// random factor when hostile and 250–1800 otherwise. Crossing ±100 (half of the
				// 200 range) wraps them to the opposite edge.
				if (isHostile)
				{
					this.DialogueGlitchImages[glitchIndex].transform.localPosition += new Vector3(0f, UnityEngine.Random.Range(600f, 7000f) * UnityEngine.Random.Range(0f, 1f) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f)), 0f) * Time.deltaTime;
				}
				else
				{
					this.DialogueGlitchImages[glitchIndex].transform.localPosition += new Vector3(0f, UnityEngine.Random.Range(250f, 1800f) * UnityEngine.Random.Range(0f, 1f) * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f)), 0f) * Time.deltaTime;
				}
				float glitchRange = 200f;
				if (this.DialogueGlitchImages[glitchIndex].transform.localPosition.y < glitchRange * -0.5f)
				{
					Vector3 glitchPos = this.DialogueGlitchImages[glitchIndex].transform.localPosition;
					glitchPos.y = glitchRange * 0.5f;
					this.DialogueGlitchImages[glitchIndex].transform.localPosition = glitchPos;
				}
				else if (this.DialogueGlitchImages[glitchIndex].transform.localPosition.y > glitchRange * 0.5f)
				{
					Vector3 glitchPos = this.DialogueGlitchImages[glitchIndex].transform.localPosition;
					glitchPos.y = glitchRange * -0.5f;
					this.DialogueGlitchImages[glitchIndex].transform.localPosition = glitchPos;
				}
			}
			// Text goes to the labels only when the cache has changed: the length test is cheap
			// and the ordinal compare confirms it. Each push records the frame number that starts
			// the glitch flash above.
			if (this.CurrentCachedDialogueTextLeft.Length != this.lastDisplayedDialogueLeftCacheLength || string.CompareOrdinal(this.CurrentCachedDialogueTextLeft, this.lastDisplayedDialogueLeftCache) != 0)
			{
				this.CurrentCachedDialogueTextLeft = this.lastDisplayedDialogueLeftCache;
				this.lastDisplayedDialogueLeftCacheLength = this.lastDisplayedDialogueLeftCache.Length;
				this.DialogueTextChangedTime = Time.frameCount;
				PLGlobal.SafeLabelSetText(this.DialogueText, this.lastDisplayedDialogueLeftCache);
			}
			if (this.CurrentCachedDialogueTextRight.Length != this.lastDisplayedDialogueRightCacheLength || string.CompareOrdinal(this.CurrentCachedDialogueTextRight, this.lastDisplayedDialogueRightCache) != 0)
			{
				this.CurrentCachedDialogueTextRight = this.lastDisplayedDialogueRightCache;
				this.lastDisplayedDialogueRightCacheLength = this.lastDisplayedDialogueRightCache.Length;
				this.DialogueTextChangedTime = Time.frameCount;
				PLGlobal.SafeLabelSetText(this.DialogueTextRight, this.lastDisplayedDialogueRightCache);
			}
			// The title is refreshed when the hail target changes, and on about 0.1% of other
			// frames, so the localized name is read again from time to time even without a change.
			if (this.CurrentHailTargetSelection != this.LastDisplayedHailTarget || UnityEngine.Random.value < 0.001f)
			{
				this.LastDisplayedHailTarget = this.CurrentHailTargetSelection;
				if (this.CurrentHailTargetSelection != null)
				{
					PLGlobal.SafeLabelSetText(this.DialogueTitle, PLLocalize.Localize(this.CurrentHailTargetSelection.GetName(), false));
				}
				else
				{
					PLGlobal.SafeLabelSetText(this.DialogueTitle, "");
				}
			}
			this.UpdateHailTargetChoices();
			// After more than 30 seconds without dialogue choices, the master client logs the
			// target ID and clears the hail target.
			if (this.TimeWithoutDialogueChoices > 30f && PhotonNetwork.isMasterClient)
			{
				Debug.Log("CLEAR PLShipInfo TimeWithoutDialogueChoices > 30f: " + this.TargetHailTargetID.ToString());
				this.TargetHailTargetID = -1;
			}
		}
		this.UpdateResearchTalentChoices();
		// One static 1024×256 texture is shared by all ships for the name plate. It is recreated
		// when it is missing or its GPU resource has been lost (IsCreated is false).
		if (PLShipInfo.ShipRenderTexture == null || !PLShipInfo.ShipRenderTexture.IsCreated())
		{
			PLShipInfo.ShipRenderTexture = new RenderTexture(1024, 256, 0, RenderTextureFormat.ARGB32);
			PLShipInfo.ShipRenderTexture.Create();
		}
		// A name is rendered only when the shared name camera has no target texture and this
		// ship's name differs from the last one rendered. While the camera holds the texture,
		// other ships wait for it, and the coroutine started by name on PLGlobal runs after the
		// setup. Every name renderer of this ship is pointed at the shared texture.
		if (PLGlobal.Instance.ShipNameRenderCamera.targetTexture == null && this.LastShipRenderedName != this.ShipNameValue)
		{
			this.LastShipRenderTime = Time.time;
			PLGlobal.Instance.ShipNameLabel.text = PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.ShipNameValue);
			PLGlobal.Instance.ShipNameRenderCamera.enabled = true;
			PLGlobal.Instance.ShipNameRenderCamera_UIPanel.enabled = true;
			PLGlobal.Instance.ShipNameRenderCamera.targetTexture = PLShipInfo.ShipRenderTexture;
			this.LastShipRenderedName = this.ShipNameValue;
			PLGlobal.Instance.StartCoroutine("DisableShipNameRenderingSoon");
			foreach (Renderer shipNameRenderer in this.ShipNameRenderers)
			{
				if (shipNameRenderer != null)
				{
					shipNameRenderer.material.mainTexture = PLShipInfo.ShipRenderTexture;
				}
			}
		}
		// Screen state is synced at most ten times per second.
		if (Time.time - this.m_LastNetworkSyncScreensTime > 0.1f)
		{
			this.m_LastNetworkSyncScreensTime = Time.time;
			this.NetworkSyncUpdateScreen();
		}
		if (this.Exterior != null && !this.Exterior.activeSelf)
		{
			this.Exterior.SetActive(true);
		}
		if (this.m_WarpObject != null && this.m_WarpBlocker != null)
		{
			// Renderers are looked up once and then cached.
			if (this.WarpObjectRenderer == null)
			{
				this.WarpObjectRenderer = this.m_WarpObject.GetComponent<Renderer>();
			}
			if (this.WarpBlockerObjectRenderer == null)
			{
				this.WarpBlockerObjectRenderer = this.m_WarpBlocker.GetComponent<Renderer>();
			}
			if (this.WarpBlockerObjectRenderer != null)
			{
				// The warp colour eases toward one of three targets. During a blind warp it is a
				// faint random flicker, each channel a product of two randoms with red and green
				// up to 0.15 and blue up to 0.3; during a normal warp it is opaque black; outside
				// warp it is transparent black. It eases at 2.5 or 2 per second, so the blocker
				// fades in and out.
				if (this.InWarp)
				{
					if (this.LastBeginBlindWarpServerTime != int.MinValue)
					{
						this.WarpObjectCurColor = Color.Lerp(this.WarpObjectCurColor, new Color(15f * UnityEngine.Random.Range(0f, 0.1f) * UnityEngine.Random.Range(0f, 0.1f), 15f * UnityEngine.Random.Range(0f, 0.1f) * UnityEngine.Random.Range(0f, 0.1f), 20f * UnityEngine.Random.Range(0f, 0.15f) * UnityEngine.Random.Range(0f, 0.1f), 1f), Mathf.Clamp01(Time.deltaTime * 2.5f));
					}
					else
					{
						this.WarpObjectCurColor = Color.Lerp(this.WarpObjectCurColor, new Color(0f, 0f, 0f, 1f), Mathf.Clamp01(Time.deltaTime * 2f));
					}
				}
				else
				{
					this.WarpObjectCurColor = Color.Lerp(this.WarpObjectCurColor, new Color(0f, 0f, 0f, 0f), Mathf.Clamp01(Time.deltaTime * 2f));
				}
				this.WarpObjectAlpha = this.WarpObjectCurColor.a;
				if (this.WarpBlockerObjectRenderer != null)
				{
					this.WarpBlockerObjectRenderer.material.SetColor("_Color", this.WarpObjectCurColor);
				}
				int psIndex = 0;
				foreach (ParticleSystem warpPS in this.WarpPSs)
				{
					ParticleSystem.MainModule main = warpPS.main;
					ParticleSystem.EmissionModule emission = warpPS.emission;
					// Particle emission scales with alpha squared, so at half alpha the rate is a
					// quarter of its default; the start colour scales with alpha. The default
					// arrays are indexed in the same order as WarpPSs.
					emission.rateOverTime = this.WarpPSEmissionRateDefault[psIndex] * this.WarpObjectCurColor.a * this.WarpObjectCurColor.a;
					main.startColor = new ParticleSystem.MinMaxGradient(this.WarpPSColorDefault[psIndex].Evaluate(warpPS.time) * this.WarpObjectCurColor.a);
					psIndex++;
				}
				// Below 0.001 alpha both warp objects are turned off. The blocker's scale shrinks
				// from 1200 at alpha 0 to 600 at alpha 1.
				if (this.WarpObjectCurColor.a < 0.001f)
				{
					if (this.m_WarpObject.activeSelf)
					{
						this.m_WarpObject.SetActive(false);
					}
					if (this.m_WarpBlocker.activeSelf)
					{
						this.m_WarpBlocker.SetActive(false);
					}
				}
				else
				{
					this.WarpBlockerObjectRenderer.enabled = true;
					if (!this.m_WarpObject.activeSelf)
					{
						this.m_WarpObject.SetActive(true);
					}
					if (!this.m_WarpBlocker.activeSelf)
					{
						this.m_WarpBlocker.SetActive(true);
					}
				}
				this.m_WarpBlocker.transform.localScale = Vector3.one * (1200f - this.WarpObjectCurColor.a * 600f);
			}
		}
		if (PLNetworkManager.Instance.CurrentGame != null)
		{
			// Invaders are pawns aboard whose player is on a different team from the ship. The
			// warp-blocking flag is set by a living combat target aboard that blocks warp, or
			// whenever a warp guardian or LC chair exists.
			this.m_InvadersOnboard = 0;
			foreach (PLPawn onboardPawn in PLGameStatic.Instance.AllPawns)
			{
				if (onboardPawn != null && onboardPawn.GetPlayer() != null && onboardPawn.CurrentShip == this && onboardPawn.GetPlayer().TeamID != this.TeamID)
				{
					this.m_InvadersOnboard++;
				}
			}
			this.m_BlockingCombatTargetOnboard = false;
			foreach (PLCombatTarget combatTarget in PLGameStatic.Instance.AllCombatTargets)
			{
				if (combatTarget != null && !combatTarget.IsDead && combatTarget.CurrentShip == this && combatTarget.BlockWarpWhenOnboard)
				{
					this.m_BlockingCombatTargetOnboard = true;
					break;
				}
			}
			if (PLWarpGuardian.Instance != null || PLLCChair.Instance != null)
			{
				this.m_BlockingCombatTargetOnboard = true;
			}
			// On a planet, the exterior is shown and then hidden once, ShowingExterior is set and
			// the dynamic interior is turned off; the flag stops this from repeating while the
			// viewer stays on the planet.
			if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
			{
				if (!this.ShowingExterior)
				{
					this.ShowExterior();
					this.HideExterior();
					this.ShowingExterior = true;
					if (this.InteriorDynamic.activeSelf)
					{
						this.InteriorDynamic.SetActive(false);
					}
				}
			}
			else
			{
				if (this.InteriorDynamic != null && !this.InteriorDynamic.activeSelf)
				{
					this.InteriorDynamic.SetActive(true);
				}
				bool viewingSensorDish = false;
				if (this.GetIsPlayerShip() && PLCameraSystem.Instance.GetModeString() == "SensorDish")
				{
					viewingSensorDish = true;
				}
				// The viewed ship is the viewed pawn's ship, replaced by the academy ship when one
				// exists; with no viewed pawn the player ship counts as viewed. The viewed ship
				// shows its interior when the camera mode wants it, hides its exterior in
				// sensor-dish view, and otherwise shows its exterior. Other ships show their
				// exterior unless in sensor-dish view.
				PLShipInfo viewedShip = null;
				if (PLNetworkManager.Instance.ViewedPawn != null)
				{
					viewedShip = PLNetworkManager.Instance.ViewedPawn.CurrentShip;
				}
				if (PLAcademyShipInfo.Instance != null)
				{
					viewedShip = PLAcademyShipInfo.Instance;
				}
				if (viewedShip == this || (PLNetworkManager.Instance.ViewedPawn == null && PLEncounterManager.Instance.PlayerShip == this))
				{
					if (PLCameraSystem.Instance.CurrentCameraMode.ShouldShowInterior())
					{
						if (this.ShowingExterior)
						{
							this.ShowInterior();
						}
					}
					else if (viewingSensorDish)
					{
						if (this.ShowingExterior)
						{
							this.HideExterior();
						}
					}
					else if (!this.ShowingExterior)
					{
						this.ShowExterior();
					}
				}
				else if (viewingSensorDish)
				{
					if (this.ShowingExterior)
					{
						this.HideExterior();
					}
				}
				else if (!this.ShowingExterior)
				{
					this.ShowExterior();
				}
			}
		}
		// Once per second, a player ship with updated components standing in a known hub sector
		// handles visits and discovery.
		if (Time.time - this.LastDiscoveredSectorTime > 1f)
		{
			this.LastDiscoveredSectorTime = Time.time;
			if (this.GetIsPlayerShip() && this.MyStats != null && this.MyStats.HasUpdatedComponents && PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() >= 0 && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLServer.Instance.GetCurrentHubID()))
			{
				PLSectorInfo currentSector = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
				if (!currentSector.Visited)
				{
					// The master client grants 1 crew XP for an unvisited sector unless
					// FirstVistedSector is set. The flag is then cleared, so it suppresses the
					// reward for just one sector. Each CPU of subtype 19 also adds one upgrade
					// material and sends a notification.
					if (PhotonNetwork.isMasterClient && !this.FirstVistedSector)
					{
						PLServer.Instance.photonView.RPC("SystemMessage", PhotonTargets.All, new object[]
						{
							"+1 XP (unvisited sector)"
						});
						PLServer.Instance.AddToShipLog("XP", "+1 XP (unvisited sector)", Color.white, false, null, null, -1, 0);
						PLServer.Instance.AddOneCrewXP();
						foreach (PLShipComponent cpu in this.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false))
						{
							if (cpu != null && cpu.SubType == 19)
							{
								if (PhotonNetwork.isMasterClient)
								{
									PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", PhotonTargets.All, new object[]
									{
										"[STR0] generated 1 processed scrap",
										-1,
										PLServer.Instance.GetEstimatedServerMs() + 2000,
										true,
										cpu.Name_NoTranslation
									});
								}
								PLServer.Instance.CurrentUpgradeMats++;
							}
						}
					}
					this.FirstVistedSector = false;
					currentSector.Visited = true;
				}
				// Sectors within the warp range, measured as a 2D distance from the current
				// sector, become discovered. Squared distances are compared, so no square root is
				// needed: a range of 3 discovers sectors with a squared distance under 9.
				float shipScannerDist = (float)this.MyStats.WarpRange;
				foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
				{
					if (!sector.Discovered && Vector3.SqrMagnitude(new Vector2((float)sector.Position.x, (float)sector.Position.y) - new Vector2((float)currentSector.Position.x, (float)currentSector.Position.y)) < shipScannerDist * shipScannerDist)
					{
						sector.Discovered = true;
					}
				}
			}
		}
		// Four times per second outside warp, the master client resets the target, then finds the
		// eligible neighbour the ship's nose points at most closely. A target is set only when the
		// dot product exceeds 0.996, within about 5 degrees, so turning away clears it on the next
		// check.
		if (PhotonNetwork.isMasterClient && Time.time - this.LastWarpTargetCheckTime > 0.25f && !this.InWarp)
		{
			this.LastWarpTargetCheckTime = Time.time;
			if (PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 0 && PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() >= 0 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLServer.Instance.GetCurrentHubID()))
			{
				PLSectorInfo currentSector = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
				this.closestWarpTargetDot = 0f;
				this.WarpTargetID = -1;
				foreach (PLSectorInfo neighbor in currentSector.Neighbors)
				{
					if (neighbor != null && neighbor.IsThisSectorWithinPlayerWarpRange() && neighbor.VisualIndication != ESectorVisualIndication.TOPSEC && neighbor.VisualIndication != ESectorVisualIndication.LCWBATTLE && (neighbor.VisualIndication == ESectorVisualIndication.COMET || PLStarmap.ShouldShowSectorBG(neighbor)))
					{
						Vector3 relPos_PlayerToSector = PLGlobal.GetRelPos_PlayerToSector(neighbor, currentSector);
						float dot = Vector3.Dot(this.ExteriorTransformCached.forward, relPos_PlayerToSector.normalized);
						if (dot > this.closestWarpTargetDot)
						{
							this.closestWarpTargetDot = dot;
							if (this.closestWarpTargetDot > 0.996f)
							{
								this.WarpTargetID = neighbor.ID;
							}
						}
					}
				}
			}
		}
		if (PLServer.Instance != null)
		{
			try
			{
				// Warp progress = 0.001 × elapsed seconds ÷ WarpTravelDist, clamped to 0–1.
				// Example: 5 s over a distance of 0.01 gives 0.005 / 0.01 = 0.5. Abs keeps the
				// time positive, and any exception in this step resets progress to 0.
				float warpSeconds = (float)Mathf.Abs((float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)this.LastBeginWarpServerTime)) / 1000f;
				this.WarpTravelPercent = Mathf.Clamp01(0.001f * warpSeconds / this.WarpTravelDist);
			}
			catch
			{
				this.WarpTravelPercent = 0f;
			}
		}
		if (this.Alarms != null && this.ShipRoot != null)
		{
			// Alarms need the ship to be undestroyed and viewed (or to be the player ship when
			// nothing is viewed), an alert level above 1, hull below 20%, and shields below 30% or
			// startup switch 2 off. Example: hull 150/1000 and shields 200/1000 at alert 2 sound
			// alarms. Being too close to a star outside warp adds them regardless of the rest.
			bool shouldPlayAlarms = !this.HasBeenDestroyed && ((PLNetworkManager.Instance.ViewedPawn == null && this.GetIsPlayerShip()) || (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this));
			shouldPlayAlarms = (shouldPlayAlarms && this.AlertLevel > 1 && this.MyStats.HullCurrent < this.MyStats.HullMax * 0.2f && (this.MyStats.ShieldsCurrent < this.MyStats.ShieldsMax * 0.3f || (this.StartupSwitchBoard != null && !this.StartupSwitchBoard.GetLateStatus(2))));
			if (PLServer.GetCurrentSector() != null)
			{
				shouldPlayAlarms |= (PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOO_CLOSE_TO_STAR && !this.InWarp);
			}
			if (shouldPlayAlarms)
			{
				this.AlarmsArePlaying = true;
			}
			else
			{
				this.AlarmsArePlaying = false;
			}
		}
		// An active end-game sequence marks the ship abandoned on every frame, which also turns
		// off the abandoned-gated checks above.
		if (this.EndGameSequenceActive)
		{
			this.Abandoned = true;
		}
		if (this.Alarms != null)
		{
			foreach (GameObject alarm in this.Alarms)
			{
				if (alarm != null)
				{
					if (alarm.activeSelf != this.AlarmsArePlaying)
					{
						alarm.SetActive(this.AlarmsArePlaying);
					}
					if (this.AlarmsArePlaying)
					{
						// Alarm objects spin at 300 degrees per second about the Y axis while
						// playing.
						alarm.transform.Rotate(new Vector3(0f, 300f * Time.deltaTime));
					}
				}
			}
		}
		if (this.EndGameSequenceActive)
		{
			// The rattle starts once per sequence. If the sequence ends before the rattle was
			// marked finished, it is stopped and marked finished.
			if (!this.m_EndGameSequenceSFXActive && !this.m_EndGamePowerdownSFXPlayed)
			{
				PLMusic.PostEvent("play_sx_env_ship_powerdownslow_rattles", base.gameObject);
				this.m_EndGameSequenceSFXActive = true;
			}
		}
		else if (this.m_EndGameSequenceSFXActive && !this.m_EndGameSFXFinished)
		{
			PLMusic.PostEvent("stop_sx_env_ship_powerdownslow_rattles", base.gameObject);
			this.m_EndGameSequenceSFXActive = false;
			this.m_EndGameSFXFinished = true;
		}
		if (this.EndGameSequenceActive)
		{
			// During the sequence the rattle also stops once the lights check reports them off.
			StopEndgameSequenceSFX(CheckEndgameLightsAreOn());
		}
		if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this)
		{
			float alertLightBlend = 0f;
			// LightAlpha rises by 0.3 per second up to 1. The per-light modifiers decay toward
			// zero at 4 per second and are clamped to ±8.
			this.LightAlpha = Mathf.Clamp(this.LightAlpha + Time.deltaTime * 0.3f, -0.5f, 1f);
			for (int j = 0; j < this.AllInteriorShipLightModIntensities.Length; j++)
			{
				if (this.AllInteriorShipLightModIntensities[j] < 0f)
				{
					this.AllInteriorShipLightModIntensities[j] += Time.deltaTime * 4f;
				}
				else
				{
					this.AllInteriorShipLightModIntensities[j] -= Time.deltaTime * 4f;
				}
				this.AllInteriorShipLightModIntensities[j] = Mathf.Clamp(this.AllInteriorShipLightModIntensities[j], -8f, 8f);
			}
			// A blind warp pushes the modifiers down and a discharge above 0.1 pushes them up,
			// each by random spikes that are usually tiny (a product of several randoms, squared,
			// times 900 per second); the decay above pulls them back.
			if (this.LastBeginBlindWarpServerTime != int.MinValue && this.InWarp)
			{
				for (int k = 0; k < this.AllInteriorShipLightModIntensities.Length; k++)
				{
					this.AllInteriorShipLightModIntensities[k] -= Time.deltaTime * 900f * Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 2f);
				}
			}
			if (this.DischargeAmount > 0.1f)
			{
				for (int l = 0; l < this.AllInteriorShipLightModIntensities.Length; l++)
				{
					this.AllInteriorShipLightModIntensities[l] += Time.deltaTime * 900f * Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * this.DischargeAmount, 2f);
				}
			}
			Color alertColor;
			// Alert colour priority runs: cloak (blue, steady 0.8–1.0 pulse), abyss pressure above
			// 0.5 (magenta), alert 2 (red), alert 1 (yellow), then normal (white). The sharp
			// |sin|^8 pulses repeat about every 3.14 s; alert 1 uses |sin(0.5t)|^11, about every
			// 6.28 s.
			if (this.GetIsCloakingSystemActive())
			{
				alertLightBlend = 0.9f + Mathf.Sin(Time.time) * 0.1f;
				alertColor = Color.blue;
			}
			else if (PLAbyssShipInfo.Instance == this && PLAbyssShipInfo.Instance.PressureBuildup > 0.5f)
			{
				alertLightBlend = Mathf.Pow(Mathf.Abs(Mathf.Sin(Time.time)), 8f);
				if (alertLightBlend >= 0.4f && alertLightBlend <= 0.5f && !this.hasPlayedFlash)
				{
					PLMusic.PostEvent("play_abyss_pressure_alarm", base.gameObject);
					this.hasPlayedFlash = true;
				}
				else if (alertLightBlend <= 0.2f)
				{
					this.hasPlayedFlash = false;
				}
				alertColor = Color.magenta;
			}
			else if (this.AlertLevel == 2)
			{
				alertLightBlend = Mathf.Pow(Mathf.Abs(Mathf.Sin(Time.time * 1f)), 8f);
				// The flash sound fires once per pulse as the blend passes 0.4–0.5 and re-arms
				// below 0.2. Red flashes are capped at 10 plays until the alert returns to normal.
				if (alertLightBlend >= 0.4f && alertLightBlend <= 0.5f && !this.hasPlayedFlash)
				{
					if (this.timesPlayedFlash < 10)
					{
						PLMusic.PostEvent("play_sx_ship_generic_alert_red_flash", base.gameObject);
						this.timesPlayedFlash++;
					}
					this.hasPlayedFlash = true;
				}
				else if (alertLightBlend <= 0.2f)
				{
					this.hasPlayedFlash = false;
				}
				alertColor = Color.red;
			}
			else if (this.AlertLevel == 1)
			{
				alertLightBlend = Mathf.Pow(Mathf.Abs(Mathf.Sin(Time.time * 0.5f)), 11f);
				alertColor = Color.yellow;
			}
			else
			{
				alertLightBlend = 0f;
				alertColor = Color.white;
				this.timesPlayedFlash = 0;
			}
			if (this.InteriorShipLights != null)
			{
				// At sequence start the lights are copied and sorted nearest-first by distance to
				// the first teleporter, and a 60-second shutdown window is set. The list then
				// stays filled, so this runs once; it needs at least one entry in AllTTIs.
				if (this.EndGameSequence_InteriorShipLights.Count == 0 && this.EndGameSequenceActive)
				{
					this.EndGameSequence_InteriorShipLights.Clear();
					this.EndGameSequence_InteriorShipLights.AddRange(this.InteriorShipLights);
					Vector3 teleporterLoc = this.MyTLI.AllTTIs[0].transform.position;
					this.EndGameSequence_InteriorShipLights.Sort(delegate(Light a, Light b)
					{
						float distA = Vector3.SqrMagnitude(teleporterLoc - a.transform.position);
						float distB = Vector3.SqrMagnitude(teleporterLoc - b.transform.position);
						return distA.CompareTo(distB);
					});
					this.EndGameSequence_StartShutdownLightsTime = Time.time;
					this.EndGameSequence_EndShutdownLightsTime = this.EndGameSequence_StartShutdownLightsTime + 60f;
				}
				if (this.EndGameSequenceActive)
				{
					// The lit fraction is 1 minus the sequence alpha, and light m stays on while
					// m/count is below it, so the farthest lights go dark first. The 0.06 floor
					// keeps the nearest few lit; those past the unclamped value turn red. Example:
					// 20 lights at alpha 0.7 keep lights 0–5 on; at alpha 0.98, lights 0 and 1
					// stay on and light 1 turns red.
					float lightsOnFraction = this.GetEndGameSequenceAlpha();
					lightsOnFraction = 1f - lightsOnFraction;
					float redThreshold = lightsOnFraction;
					lightsOnFraction = Mathf.Clamp(lightsOnFraction, 0.06f, 1f);
					for (int m = 0; m < this.EndGameSequence_InteriorShipLights.Count; m++)
					{
						float lightFraction = (float)m / (float)this.EndGameSequence_InteriorShipLights.Count;
						bool lightIsOn = lightFraction < lightsOnFraction;
						// IndexOf maps each sorted light back to its slot in the original lists,
						// where its base intensity and colour are stored.
						int lightIndex = this.InteriorShipLights.IndexOf(this.EndGameSequence_InteriorShipLights[m]);
						float targetIntensity = this.AllInteriorShipLightIntensities[lightIndex];
						Color targetColor = this.AllInteriorShipLightColors[lightIndex];
						if (!lightIsOn)
						{
							targetIntensity = 0f;
							targetColor = Color.red * UnityEngine.Random.Range(0f, 4f);
						}
						else if (lightFraction > redThreshold)
						{
							targetColor = Color.red;
						}
						// Intensity eases at deltaTime per frame and colour six times faster; a
						// light is disabled once its intensity drops to 0.01 or below.
						this.EndGameSequence_InteriorShipLights[m].intensity = Mathf.Lerp(this.EndGameSequence_InteriorShipLights[m].intensity, targetIntensity, Time.deltaTime);
						this.EndGameSequence_InteriorShipLights[m].color = Color.Lerp(this.EndGameSequence_InteriorShipLights[m].color, targetColor, Time.deltaTime * 6f);
						this.EndGameSequence_InteriorShipLights[m].enabled = (this.EndGameSequence_InteriorShipLights[m].intensity > 0.01f);
					}
				}
				else
				{
					int lightCounter = 0;
					foreach (Light shipLight in this.InteriorShipLights)
					{
						if (shipLight != null)
						{
							// Outside the sequence, each light changes intensity on about one
							// frame in eight, which gives the flicker; it goes dark when power or
							// the switch is off. When the hull is damaged, every Nth light, with N
							// = max(1, round(hull × 0.115)), dips lower: hull 40 gives N = 5, and
							// hull 4 gives every light.
							if (UnityEngine.Random.Range(0, 8) == 0)
							{
								if (this.IsEmergencyCooling || !this.IsAuxSystemActive(3) || (this.StartupSwitchBoard != null && !this.StartupSwitchBoard.GetLateStatus(0)))
								{
									shipLight.intensity = 0f;
								}
								else if (lightCounter % Mathf.Max(1, Mathf.RoundToInt(this.MyStats.HullCurrent * 0.115f)) == 0 && this.MyStats.HullCurrent < this.MyStats.HullMax)
								{
									shipLight.intensity = Mathf.Lerp(0f, this.AllInteriorShipLightIntensities[lightCounter] + this.AllInteriorShipLightModIntensities[lightCounter], this.LightAlpha + UnityEngine.Random.Range(-0.2f, 0.5f));
								}
								else
								{
									shipLight.intensity = Mathf.Lerp(0f, this.AllInteriorShipLightIntensities[lightCounter] + this.AllInteriorShipLightModIntensities[lightCounter], this.LightAlpha + UnityEngine.Random.Range(0f, 0.5f));
								}
							}
							// The colour blends toward the alert colour on every frame.
							// lightCounter counts only non-null lights, so the intensity and
							// colour arrays are indexed by position among non-null lights.
							shipLight.color = Color.Lerp(this.AllInteriorShipLightColors[lightCounter], alertColor, alertLightBlend);
							lightCounter++;
						}
					}
				}
				if (this.EndGameSequenceActive)
				{
					// The power-down sound plays once per sequence, and only outside warp. If the
					// sequence ends after it played while the rattle flag is still set, both
					// sounds are stopped.
					if (!this.InWarp && !this.m_EndGamePowerdownSFXPlayed)
					{
						PLMusic.PostEvent("play_sx_env_ship_powerdownslow", base.gameObject);
						this.m_EndGamePowerdownSFXPlayed = true;
					}
				}
				else if (this.m_EndGameSequenceSFXActive && this.m_EndGamePowerdownSFXPlayed)
				{
					PLMusic.PostEvent("stop_sx_env_ship_powerdownslow", base.gameObject);
					PLMusic.PostEvent("stop_sx_env_ship_powerdownslow_rattles", base.gameObject);
					this.m_EndGameSequenceSFXActive = false;
				}
			}
		}
		if (Time.time - this.LastFireDoSystemDamageTime > 1f)
		{
			// Once per second, each repairable system takes fire damage from nearby fires; the
			// vertical offset is scaled by 0.2 before the squared distance is tested against 3
			// (about 1.73 units). Each such fire adds 0.05 × intensity, so fires of intensity 1
			// and 2 give 0.15. OnFire is first reset from the system's own fire, then forced on
			// when any fire nearby did damage.
			this.LastFireDoSystemDamageTime = Time.time;
			foreach (PLSystemInstance systemInstance in this.RepairableSystemInstances)
			{
				if (systemInstance != null)
				{
					systemInstance.MySystem.OnFire = (systemInstance.MySystem.MyFire != null);
					float fireDamage = 0f;
					foreach (PLFire fire in this.AllFires.Values)
					{
						if (fire != null)
						{
							Vector3 offset = systemInstance._transform.position - fire._transform.position;
							offset.y *= 0.2f;
							if (offset.sqrMagnitude < 3f)
							{
								fireDamage += 0.05f * fire.Intensity;
							}
						}
					}
					if (fireDamage > 0f)
					{
						systemInstance.MySystem.TakeDamage(fireDamage);
						systemInstance.MySystem.OnFire = true;
					}
				}
			}
		}
		this.TimePassed += Time.deltaTime;
		// The master client assigns the lowest free sub-hub ID once, guarded by HasSetupSubHubID.
		// Non-player ships that are not abandoned and not marked EnsureNoCrew also start the
		// server coroutine that adds enemy crew bots.
		if (PhotonNetwork.isMasterClient && this.MyTLI != null && !this.HasSetupSubHubID && PLNetworkManager.Instance.CurrentGame != null)
		{
			this.HasSetupSubHubID = true;
			this.MyTLI.SubHubID = PLServer.Instance.GetLowestAvailableSubhubIDForShip(this);
			if (!this.GetIsPlayerShip() && !this.Abandoned && !this.EnsureNoCrew)
			{
				PLServer.Instance.StartCoroutine(PLServer.Instance.ServerAddEnemyCrewBotPlayer(this));
			}
		}
	}
}
