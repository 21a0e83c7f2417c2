/*
 * Runs each frame for a ship and returns at once for preview ships. It mixes local presentation
 * (boss UI, damage flames, cloak shield material, spotlights, thruster audio, rigidbody drag) with
 * master-client decisions (AI warp-out, distress signals, target selection, alert level, random
 * scans, reinforcement spawns) and client sync handshakes. Many blocks are throttled by comparing
 * a stored timestamp with Time.time, or by per-frame random rolls, so they fire now and then
 * rather than every frame. WarpChargeStage and the three WarpChargeState_Levels gauges carry state
 * across frames. The AI warp-out path returns early and skips every later step for that frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PLShipInfoBase : PLSpaceTarget
{
	/// <summary>
	/// Calls the base update first, so PLSpaceTarget's own per-frame work runs even for preview
	/// ships.
	/// </summary>
	public virtual void Update()
	{
		base.Update();
		if (MyStats.isPreview)
		{
			return;
		}
		// Only a non-player ship can claim the boss UI, and only while a player ship exists and is
		// not in warp.
		bool flag = false;
		if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && !GetIsPlayerShip())
		{
			if (IsRelicHunter)
			{
				flag = true;
			}
			else if (IsBountyHunter)
			{
				flag = true;
			}
			else if (IsSectorCommander)
			{
				flag = true;
			}
			else if (ShouldShowBossUI())
			{
				flag = true;
			}
		}
		// The slot is claimed only when empty, so the first qualifying ship keeps it. It is
		// released only by its current holder, so one ship cannot clear another ship's claim.
		if (flag && PLInGameUI.Instance.BossUI_SpaceTarget == null)
		{
			PLInGameUI.Instance.BossUI_SpaceTarget = this;
		}
		else if (!flag && PLInGameUI.Instance.BossUI_SpaceTarget == this)
		{
			PLInGameUI.Instance.BossUI_SpaceTarget = null;
		}
		if (GetIsPlayerShip())
		{
			// At most once per 3600 seconds of game time. The timestamp is updated before the
			// coroutine starts, so the following frames do not start a second one.
			if (Time.time - LastPlayershipCompAnalyticsSendTime > 3600f)
			{
				LastPlayershipCompAnalyticsSendTime = Time.time;
				StartCoroutine(SendPSTimedAnalytics());
			}
			// TimeInWarp counts consecutive seconds in warp and resets to zero on any frame spent
			// out of warp.
			if (InWarp)
			{
				TimeInWarp += Time.deltaTime;
			}
			else
			{
				TimeInWarp = 0f;
			}
		}
		// Checks about every two seconds. The ±0.2 s jitter moves the next check so different
		// ships do not stay in step.
		if (Time.time - ActiveFlames_LastUpdateTime > 2f && Hull_Virtual_MeshCollider != null)
		{
			ActiveFlames_LastUpdateTime = Time.time + UnityEngine.Random.Range(-0.2f, 0.2f);
			// Unity reports destroyed GameObjects as equal to null, so pruning them keeps Count
			// equal to the number of live flames.
			ActiveFlames.RemoveAll((GameObject item) => item == null);
			if (this.MyStats.HullMax != 0f)
			{
				// The target flame count is round(3 × (1 − hull fraction)³). At 50% hull that is
				// 0.375, giving 0; at 10% hull it is 2.187, giving 2; at 0 hull it is 3. At most
				// one spark is added per check, so flames build up one per check. The HullMax
				// guard prevents division by zero.
				int num = Mathf.RoundToInt(Mathf.Pow(1f - this.MyStats.HullCurrent / this.MyStats.HullMax, 3f) * 3f);
				if (ActiveFlames.Count < num)
				{
					this.CreateShipExteriorDmgSpark();
				}
			}
		}
		// The program slot is looked up once and cached; the lookup is retried on later frames
		// while it returns null.
		if (programSlot == null)
		{
			programSlot = this.MyStats.GetSlot(ESlotType.E_COMP_PROGRAM);
		}
		if (programSlot != null)
		{
			// After fragment 12 is collected on the player ship, MaxItems becomes 12 and
			// adjustedMaxItemsTo12 latches, so the 10-item reset below never runs again. Until
			// then, MaxItems is forced to 10 every frame.
			if (GetIsPlayerShip() && PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(12))
			{
				if (!adjustedMaxItemsTo12)
				{
					programSlot.MaxItems = 12;
					adjustedMaxItemsTo12 = true;
				}
			}
			else if (!adjustedMaxItemsTo12)
			{
				programSlot.MaxItems = 10;
			}
		}
		if (PLServer.Instance != null && ShipID != -1 && PhotonNetwork.isMasterClient)
		{
			// Rolled once per 120 seconds with a 1% chance, and skipped while a PLAbyssShipInfo
			// instance exists. The post-increment gives each queued entry a fresh
			// VirusSendQueueCounter value.
			if (Time.time - LastVirusShopAdAttemptTime > 120f)
			{
				LastVirusShopAdAttemptTime = Time.time;
				if (UnityEngine.Random.value < 0.01f && PLAbyssShipInfo.Instance == null)
				{
					PLServer.Instance.photonView.RPC("AddToSendQueue", PhotonTargets.All, new object[]
					{
						ShipID,
						VirusSendQueueCounter++,
						19,
						PLServer.Instance.GetEstimatedServerMs()
					});
				}
			}
			// Every 180 seconds a test ship writes its per-turret damage to the console. Each line
			// is inserted at index 0, so the final list, read from index 0, holds the closing
			// dashes first, then the turret lines in reverse sorted order, then the title, then
			// the opening dashes.
			if (IsTestShip && Time.time - LastTestShipDPSOutputTime > 180f)
			{
				PLNetworkManager.Instance.ConsoleText.Insert(0, "-----------------");
				PLNetworkManager.Instance.ConsoleText.Insert(0, ShipNameValue + " DPS Report (3 min avg)");
				List<string> list = new List<string>();
				foreach (string text in this.TestDPSDamageByTurretName.Keys)
				{
					// Each total is scaled by 0.33 and printed with no decimals. For example, 1500
					// damage prints as 495.
					list.Add(text + " damage: " + (this.TestDPSDamageByTurretName[text] * 0.33f).ToString("0"));
				}
				list.Sort((string l, string r) => l.CompareTo(r));
				foreach (string text2 in list)
				{
					PLNetworkManager.Instance.ConsoleText.Insert(0, text2);
				}
				PLNetworkManager.Instance.ConsoleText.Insert(0, "-----------------");
				LastTestShipDPSOutputTime = Time.time;
				// Clearing the totals starts a fresh accumulation window for the next report.
				this.TestDPSDamageByTurretName.Clear();
			}
		}
		// A beacon E_DISABLE_CLOAK stat of 0.99 or more forces the cloak off on every frame it is
		// found active.
		if (GetIsCloakingSystemActive() && PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_DISABLE_CLOAK, GetIsPlayerShip()) >= 0.99f)
		{
			SetIsCloakingSystemActive(false);
		}
		// Lap times are kept only while the ship is in a race; they are cleared as soon as
		// CurrentRace is null.
		if (CurrentRace != null)
		{
			UpdateRaceInfo();
		}
		else if (LapTimes.ForwardDictionary.Count > 0)
		{
			LapTimes.Clear();
		}
		if (IsDrone || TeamID == 1)
		{
			// For drones and team-1 AI ships, each frame has a 5-in-80000 chance to cloak. This
			// only happens with no target, no damage for 5 seconds, and no cloak use for 20
			// seconds. The cloaking slot must have an item at index 0, and the cloak must be off.
			if (PLServer.Instance != null && !GetIsPlayerShip() && UnityEngine.Random.Range(0, 80000) < 5 && TargetShip == null && Time.time - LastDamageRecievedTime > 5f && Time.time - LastCloakingSystemActivatedTime > 20f)
			{
				PLSlot slot = this.MyStats.GetSlot(ESlotType.E_COMP_CLOAKING_SYS);
				if (slot != null && slot.MaxItems > 0 && slot.Count > 0 && slot[0] != null && !GetIsCloakingSystemActive())
				{
					ActivateCloakingSystem();
				}
			}
		}
		if (PhotonNetwork.isMasterClient && PLServer.Instance != null && IsShipInfoBase)
		{
			if (TeamID == 1 && !IsAbandoned() && !IsInfected)
			{
				if (MyWarpDrive != null && CurrentRace == null)
				{
					// Warp prep starts when hull is below 40%, or below 70% with hull damage in
					// the last 5 seconds. With HullMax 1000, a hull of 350 always starts prep,
					// while 600 starts it only after a recent hit. The stage moves only from NONE.
					if (MyStats.HullCurrent < MyStats.HullMax * 0.4f || (MyStats.HullCurrent < MyStats.HullMax * 0.7f && Time.time - LastHullDamageRecievedTime < 5f))
					{
						if (WarpChargeStage == EWarpChargeStage.NONE)
						{
							WarpChargeStage = EWarpChargeStage.E_WCS_PREPPING;
						}
					}
					// A READY ship considers warping out at most every 5 seconds. Sector
					// commanders never do, and neither do ships under an E_WARP_DISABLE beacon
					// stat of 0.5 or more. It leaves below 10% hull, or below 25% with a hit in
					// the last 5 seconds.
					if (WarpChargeStage == EWarpChargeStage.E_WCS_READY && Time.time - LastWarpOutConsiderTime > 5f && !IsSectorCommander && PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_WARP_DISABLE, false) < 0.5f)
					{
						LastWarpOutConsiderTime = Time.time;
						if (MyStats.HullCurrent < MyStats.HullMax * 0.1f || (MyStats.HullCurrent < MyStats.HullMax * 0.25f && Time.time - LastHullDamageRecievedTime < 5f))
						{
							Ship_WarpOutNow();
							// Returning here skips the rest of this frame's update, including drag
							// and thruster handling.
							return;
						}
					}
				}
				// The outer branch already requires IsShipInfoBase, so only the three WD drone
				// types can raise a distress signal here. The signal also needs hull below 30%, a
				// target, and a faction rule: faction 6 always qualifies; any other faction must
				// match the sector's faction, be unflagged, and not be −1, 4 or 5.
				if ((!IsShipInfoBase || ShipTypeID == EShipType.E_WDDRONE3 || ShipTypeID == EShipType.E_WDDRONE1 || ShipTypeID == EShipType.E_WDDRONE2) && CurrentRace == null && !PLServer.Instance.LongRangeCommsDisabled && MyStats.HullCurrent < MyStats.HullMax * 0.3f && TargetShip != null && PersistantShipInfo != null && PLServer.GetCurrentSector() != null && (FactionID == 6 || FactionID == PLServer.GetCurrentSector().MySPI.Faction) && (FactionID == 6 || !IsFlagged) && FactionID != -1 && FactionID != 4 && FactionID != 5)
				{
					DistressSignalActive = true;
				}
				else
				{
					DistressSignalActive = false;
				}
			}
			else
			{
				DistressSignalActive = false;
			}
		}
		// The ice dust effect is created once, parented to the exterior with an identity local
		// transform. It is destroyed once the modifier is gone. Unity then reports the field as
		// null, so a later freeze creates a new effect.
		if (HasModifier(EShipModifierType.FROZEN))
		{
			if (IceDustAttached_FrozenMod == null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.IceDustPrefab);
				gameObject.transform.SetParent(this.Exterior.transform, false);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localRotation = Quaternion.identity;
				gameObject.transform.localScale = Vector3.one;
				IceDustAttached_FrozenMod = gameObject.GetComponent<PLIceDust>();
				IceDustAttached_FrozenMod.AttachedTo_Ship = this;
			}
		}
		else if (IceDustAttached_FrozenMod != null)
		{
			UnityEngine.Object.Destroy(IceDustAttached_FrozenMod.gameObject);
		}
		HandleCloakedVisualAmt();
		UpdateSensorDish();
		ManageModifierBehaviors();
		// The cloak shell is cloned from Shield lazily, with a 3-in-1000 chance per frame. It is
		// scaled by 1.01 so it sits just outside the shield, and placed on layer 0.
		if (Shield != null && CloakedShield == null && UnityEngine.Random.Range(0, 1000) < 3)
		{
			CloakedShield = UnityEngine.Object.Instantiate<GameObject>(Shield, this.Exterior.transform);
			CloakedShield.transform.localPosition = Shield.transform.localPosition;
			CloakedShield.transform.localRotation = Shield.transform.localRotation;
			CloakedShield.transform.localScale = Shield.transform.localScale * 1.01f;
			CloakedShield.layer = 0;
		}
		if (CloakedShield != null)
		{
			// The quality check reruns when no material exists yet, or on a random 3-in-1000
			// frame. The high-quality material is used only at QualityLevel 2 or above and outside
			// XR. A new material is built only when that choice changes or none exists yet.
			if (CloakedShieldMaterial == null || UnityEngine.Random.Range(0, 1000) < 3)
			{
				bool flag2 = true;
				if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") < 2 || PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					flag2 = false;
				}
				if (this.CloakingShieldMaterial_loadedShaderHQ != flag2 || CloakedShieldMaterial == null)
				{
					this.CloakingShieldMaterial_loadedShaderHQ = flag2;
					if (this.CloakingShieldMaterial_loadedShaderHQ)
					{
						this.CloakedShieldMaterial = new Material(PLGlobal.Instance.CloakedShieldMaterial);
					}
					else
					{
						this.CloakedShieldMaterial = new Material(PLGlobal.Instance.CloakedShieldMaterialFast);
					}
					CloakedShield.GetComponent<Renderer>().material = this.CloakedShieldMaterial;
				}
			}
		}
		// The shell is shown only while CloakedVisualAmt is above 0.005.
		PLGlobal.SafeGameObjectSetActive(CloakedShield, this.CloakedVisualAmt > 0.005f);
		if (CloakedShieldMaterial != null && CloakedShield != null && CloakedShield.activeSelf)
		{
			Texture2D texture2D = this.GetIsCloakingSystemActive() ? PLGlobal.Instance.CloakActive_Bump : PLGlobal.Instance.CloakDisabled_Bump;
			if (GetIsCloakingSystemActive())
			{
				// The bump strength scales with CloakedVisualAmt: 128× while the cloak is active
				// and 512× while it is not. For example, 0.5 gives 64 or 256.
				CloakedShieldMaterial.SetFloat("_BumpAmt", CloakedVisualAmt * 128f);
			}
			else
			{
				CloakedShieldMaterial.SetFloat("_BumpAmt", CloakedVisualAmt * 512f);
			}
			// The bump texture is assigned only when it changes, avoiding a SetTexture call on
			// every frame.
			if (texture2D != this.CloakedShieldMaterial_CurrentBumpMapTexture)
			{
				this.CloakedShieldMaterial_CurrentBumpMapTexture = texture2D;
				CloakedShieldMaterial.SetTexture("_BumpMap", texture2D);
			}
		}
		// Every 10 seconds, the "average" fields take the raw counters, which then keep only 5% of
		// their value. A counter at 200 reports 200 and carries 10 into the next window.
		if (Time.time - LastCounterReplaceTime > 10f)
		{
			LastCounterReplaceTime = Time.time;
			AvgEnergyDamageTakenInLast10Seconds = EnergyDamageCounter;
			AvgPhysicalDamageTakenInLast10Seconds = PhysicalDamageCounter;
			EnergyDamageCounter *= 0.05f;
			PhysicalDamageCounter *= 0.05f;
		}
		Lifetime += Time.deltaTime;
		CheckForDeathWithNoServer();
		UpdateHailTargetShip();
		// After the first 30 seconds of life, an overcharge within the last 30 seconds pins
		// DischargeAmount to zero.
		if (Lifetime > 30f && Time.time - LastOverchargedTime < 30f)
		{
			DischargeAmount = 0f;
		}
		// The discharge decays by 0.04 per second, so a full charge of 1 drains in 25 seconds.
		DischargeAmount -= Time.deltaTime * 0.04f;
		DischargeAmount = Mathf.Clamp01(DischargeAmount);
		// playingOverchargeLoopSFX tracks the loop, so start and stop events are posted only on
		// transitions across the 0.05 threshold.
		if (DischargeAmount > 0.05f && Exterior != null)
		{
			if (!playingOverchargeLoopSFX)
			{
				playingOverchargeLoopSFX = true;
				PLMusic.PostEvent("play_sx_env_overcharge_loop", Exterior);
			}
		}
		else if (playingOverchargeLoopSFX)
		{
			playingOverchargeLoopSFX = false;
			PLMusic.PostEvent("stop_sx_env_overcharge_loop", Exterior);
		}
		// At full charge (0.999 or more), the master has a 3% chance per frame to broadcast
		// Overcharged to all clients.
		if (PhotonNetwork.isMasterClient && DischargeAmount >= 0.999f && UnityEngine.Random.Range(0, 100) < 3)
		{
			photonView.RPC("Overcharged", PhotonTargets.All, Array.Empty<object>());
		}
		// The acidic boost decays at 0.1 per second only while aux system 2 is active. It is
		// always kept within 0–5.
		if (AcidicAtmoBoostAlpha > 0f && IsAuxSystemActive(2))
		{
			AcidicAtmoBoostAlpha -= Time.deltaTime * 0.1f;
		}
		AcidicAtmoBoostAlpha = Mathf.Clamp(AcidicAtmoBoostAlpha, 0f, 5f);
		if (PhotonNetwork.isMasterClient && !GetIsPlayerShip() && !IsAbandoned() && !IsActiveScanInProgress())
		{
			// An AI ship counts as provoked after damage in the last 60 seconds, or under any
			// forced-hostility setting on its persistent info.
			bool b = Time.time - LastDamageRecievedTime < 60f;
			if (PersistantShipInfo != null)
			{
				b |= (PersistantShipInfo.ForcedHostileToShipID != -1 || PersistantShipInfo.ForcedHostile || 
				         PersistantShipInfo.ForcedHostileToFactionID != -1);
			}
			// A provoked AI ship with no target starts an active scan on a 5% roll, at most once
			// per 20 seconds.
			if (TargetShip == null && Time.time - AI_LastActiveEMScanTime > 20f && b && UnityEngine.Random.Range(0, 100) < 5)
			{
				AI_LastActiveEMScanTime = Time.time;
				PLServer.Instance.photonView.RPC("StartActiveScan", PhotonTargets.All, new object[]
				{
					ShipID,
					0
				});
			}
		}
		// Visible damage clears after a quiet period of 1 second plus 0.001 second per point. For
		// example, 2000 points hold for 3 seconds.
		if (Time.time - LastDamageRecievedTime > 1f + VisibleDamage * 0.001f)
		{
			VisibleDamage = 0f;
		}
		// After one second of life, an unnamed AI ship takes its name from its sensor object's
		// ManualName.
		if (!GetIsPlayerShip() && Lifetime > 1f && ShipNameValue == "" && MySensorObjectShip != null)
		{
			ShipNameValue = MySensorObjectShip.ManualName;
		}
		// After 10 seconds, hull and shield fractions are copied to the persistent info every
		// frame.
		if (PersistantShipInfo != null && !GetIsPlayerShip() && Lifetime > 10f)
		{
			PersistantShipInfo.HullPercent = MyStats.HullCurrent / MyStats.HullMax;
			PersistantShipInfo.ShldPercent = MyStats.ShieldsCurrent / MyStats.ShieldsMax;
		}
		// Audio objects are registered only once. The flag is set first, and registration waits
		// until WWise is usable and an exterior exists.
		if (PLMusic.IsWWiseLibCallSuccessful() && !PLNetworkManager.Instance.IsShuttingDown && !HasAkGameObjBeenSetup && Exterior != null)
		{
			HasAkGameObjBeenSetup = true;
			PLMusic.RegisterAkGameObjForExternalSpaceListener(Exterior);
			foreach (GameObject gameObject2 in Thrusters)
			{
				PLMusic.RegisterAkGameObjForExternalSpaceListener(gameObject2);
			}
			foreach (GameObject gameObject3 in ReverseThrusters)
			{
				PLMusic.RegisterAkGameObjForExternalSpaceListener(gameObject3);
			}
		}
		// On about 1% of frames, the master drops hostile ship IDs that no longer resolve to a
		// ship. IDs are collected first and removed afterwards, so the collection is not changed
		// while it is being enumerated.
		if (PhotonNetwork.isMasterClient && UnityEngine.Random.value < 0.01f)
		{
			List<int> list2 = new List<int>();
			foreach (int num2 in this.HostileShips)
			{
				if (PLEncounterManager.Instance.GetShipFromID(num2) == null)
				{
					list2.Add(num2);
				}
			}
			foreach (int item in list2)
			{
				this.HostileShips.Remove(item);
			}
		}
		if (MyStats.isPreview)
		{
			return;
		}
		UpdateSensorObjectList();
		// Component references refresh on 1 frame in 50, or on every frame while reactor or hull
		// is missing. Each refresh updates only one group: 30% of the time warp, cloak and
		// plating; otherwise reactor, shield and hull.
		if (UnityEngine.Random.Range(0, 50) == 0 || this.MyReactor == null || this.MyHull == null)
		{
			if (UnityEngine.Random.value < 0.3f)
			{
				this.MyWarpDrive = MyStats.GetShipComponent<PLWarpDrive>(ESlotType.E_COMP_WARP, false);
				this.MyCloakingSystem = MyStats.GetShipComponent<PLCloakingSystem>(ESlotType.E_COMP_CLOAKING_SYS, false);
				this.MyHullPlating = MyStats.GetShipComponent<PLHullPlating>(ESlotType.E_COMP_HULLPLATING, false);
			}
			else
			{
				this.MyReactor = MyStats.GetShipComponent<PLReactor>(ESlotType.E_COMP_REACTOR, false);
				this.MyShieldGenerator = MyStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD, false);
				this.MyHull = MyStats.GetShipComponent<PLHull>(ESlotType.E_COMP_HULL, false);
			}
		}
		if (this.MyReactor != null)
		{
			this.ReactorOverheatDownTime = this.MyReactor.EmergencyCooldownTime;
		}
		if (PLServer.Instance != null && Supershield_ChargeParticleSystem != null)
		{
			// Charge particles ramp with the milliseconds since super-shield activation, during
			// the first 1.5 seconds only. At 500 ms the rate is 1000. Outside that window the rate
			// is zero.
			long num3 = (long)PLServer.Instance.GetEstimatedServerMs() - (long)this.SuperShieldActivateStartTime;
			if (num3 > 0L && num3 < 1500L)
			{
				Supershield_ChargeParticleSystem.emissionRate = num3 * 2f;
			}
			else
			{
				Supershield_ChargeParticleSystem.emissionRate = 0f;
			}
		}
		// The exterior collider is re-enabled after more than five consecutive frames out of warp.
		// It is disabled during warp only on the player ship, and the frame counter is reset only
		// there.
		if (ExteriorMeshCollider != null)
		{
			if (!InWarp)
			{
				this.outOfWarpFrameCounter++;
				if (this.outOfWarpFrameCounter > 5 && !this.ExteriorMeshCollider.enabled)
				{
					this.ExteriorMeshCollider.enabled = true;
				}
			}
			else if (GetIsPlayerShip())
			{
				this.outOfWarpFrameCounter = 0;
				if (this.ExteriorMeshCollider.enabled)
				{
					this.ExteriorMeshCollider.enabled = false;
				}
			}
		}
		// Drone systems 0–3 regenerate each second by MaxHealth/40 for sector commanders (full in
		// 40 seconds), by 0.5 while racing, and by 0.2 otherwise. Health is clamped to MaxHealth.
		if (this.IsDrone)
		{
			for (int i = 0; i < 4; i++)
			{
				PLMainSystem systemFromID = GetSystemFromID(i);
				if (systemFromID != null)
				{
					if (this.IsSectorCommander)
					{
						systemFromID.Health += Time.deltaTime * 1f * (systemFromID.MaxHealth / 40f);
					}
					else if (this.CurrentRace != null)
					{
						systemFromID.Health += Time.deltaTime * 0.5f;
					}
					else
					{
						systemFromID.Health += Time.deltaTime * 0.2f;
					}
					systemFromID.Health = Mathf.Clamp(systemFromID.Health, 0f, systemFromID.MaxHealth);
				}
			}
			// The sensor dish capacitor gains 0.1 per second, so it fills from empty in 10
			// seconds.
			this.SensorDishCapacitorCharge += Time.deltaTime * 0.1f;
			this.SensorDishCapacitorCharge = Mathf.Clamp01(this.SensorDishCapacitorCharge);
			// On 1 master frame in 40, the dish aims at an enemy last seen more than 2.5 seconds
			// ago. The most recent such sighting under 180 seconds wins, and num4 keeps its age.
			if (Exterior != null && PhotonNetwork.isMasterClient && UnityEngine.Random.Range(0, 40) == 1 && CanFireProbes)
			{
				Vector3 zero = Vector3.zero;
				float num4 = 180f;
				foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
				{
					if (plshipInfoBase != null && plshipInfoBase != this && plshipInfoBase.TeamID != TeamID && plshipInfoBase.MySensorObjectShip != null)
					{
						PLSensorObjectCacheData plsensorObjectCacheData = plshipInfoBase.MySensorObjectShip.IsDetectedBy_CachedInfo(this, false);
						if (plsensorObjectCacheData != null)
						{
							float num5 = Time.time - plsensorObjectCacheData.LastDetectedTime;
							if (num5 > 2.5f && num5 < num4)
							{
								num4 = num5;
								zero = plsensorObjectCacheData.LastDetectedPosition;
							}
						}
					}
				}
				bool flag3 = false;
				// Vector3.zero stands for "no sighting". The sweep angle then advances by
				// deltaTime only on frames where this block runs. The aim point is placed 50,000
				// units along it, and flag3 marks the aim as a sweep.
				if (zero == Vector3.zero)
				{
					this.sensorDishEuler_AIInternal += new Vector3(Time.deltaTime * 6f, Time.deltaTime * 4f, 0f);
					this.sensorDishEuler_AIInternal.x = this.sensorDishEuler_AIInternal.x % 360f;
					this.sensorDishEuler_AIInternal.y = this.sensorDishEuler_AIInternal.y % 360f;
					this.sensorDishEuler_AIInternal.z = this.sensorDishEuler_AIInternal.z % 360f;
					Vector3 position = Exterior.transform.position;
					zero = position + Quaternion.Euler(this.sensorDishEuler_AIInternal) * Vector3.forward.normalized * 50000f;
					flag3 = true;
				}
				if (zero != Vector3.zero)
				{
					Vector3 normalized = (zero - Exterior.transform.position).normalized;
					// The wobble grows with the age of the sighting: age × 0.03, capped at 1. A
					// 10-second-old sighting gives 0.3. A sweep keeps num4 at 180, so it gets the
					// full wobble.
					float num6 = Mathf.Clamp(num4 * 0.03f, 0f, 1f);
					normalized.x += Mathf.Sin(Time.time * 1.3f) * 0.2f * num6;
					normalized.y += Mathf.Cos(Time.time) * 0.3f * num6;
					normalized.z += Mathf.Sin(Time.time * 1.8f) * 0.2f * num6;
					// A probe fires 1 time in 2×(3−AlertLevel): 1 in 2 at alert level 2, 1 in 6 at
					// level 0. It also needs a capacitor above 0.25, no cloak, no infection, and a
					// cooldown of 20 seconds for sweeps or 3 seconds for sightings.
					if (!GetIsCloakingSystemActive() && !IsInfected && ShipTypeID != EShipType.E_SWARM_CMDR && SensorDishCapacitorCharge > 0.25f && UnityEngine.Random.Range(0, 2 * (3 - AlertLevel)) == 0 && Time.time - LastFireProbeTime > (flag3 ? 20f : 3f))
					{
						SendFireProbeMsg(-1, Exterior.transform.position, PLGlobal.SafeLookRotation(normalized));
					}
				}
			}
		}
		if (IsAbandoned() && !GetIsPlayerShip())
		{
			AlertLevel = 0;
		}
		// The master drops an AI ship from alert 2 to alert 1 after 90 seconds without damage, at
		// most once per 30 seconds.
		if (PhotonNetwork.isMasterClient && Time.time - LastDamageRecievedTime > 90f && AlertLevel == 2 && !GetIsPlayerShip() && Time.time - LastAIAutoYellowAlertSetupTime > 30f)
		{
			LastAIAutoYellowAlertSetupTime = Time.time;
			AlertLevel = 1;
		}
		// The RPC is sent on every master frame in which the sweep started between 10 and 1000
		// seconds ago.
		if (PhotonNetwork.isMasterClient && Time.time - LastEMSweepStartTime > 10f && Time.time - LastEMSweepStartTime < 1000f)
		{
			photonView.RPC("NetworkedEndEnhancedEMScan", PhotonTargets.All, Array.Empty<object>());
		}
		UpdateMissileLauncher();
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.LocalPlayer != null)
		{
			PLShipInfo playerCurrentShip = PLNetworkManager.Instance.MyLocalPawn.CurrentShip;
			if (PLAcademyShipInfo.Instance != null)
			{
				playerCurrentShip = PLAcademyShipInfo.Instance;
			}
			// Spotlights light up only on the ship the local pawn is aboard (the academy ship when
			// one exists), off-planet, with aux system 3 active, and in an encounter without
			// in-space planet visuals.
			bool flag4 = !PLNetworkManager.Instance.LocalPlayer.OnPlanet && playerCurrentShip == this && IsAuxSystemActive(3) && PLEncounterManager.Instance.GetCPEI() != null && !PLEncounterManager.Instance.GetCPEI().HasPlanetVisualsInSpace;
			foreach (Light light in ExteriorShipSpotLights)
			{
				if (light != null)
				{
					light.enabled = flag4;
				}
			}
		}
		else
		{
			foreach (Light light2 in ExteriorShipSpotLights)
			{
				if (light2 != null)
				{
					light2.enabled = false;
				}
			}
		}
		PLShipInfo plshipInfo = PLEncounterManager.Instance.PlayerShip;
		if (PLAcademyShipInfo.Instance != null)
		{
			plshipInfo = PLAcademyShipInfo.Instance;
		}
		// The master tags a ship once, when the player or academy ship first detects it. The
		// counter is taken modulo 26, so tags cycle through 0–25 and repeat after 26 ships.
		if (this != plshipInfo && PhotonNetwork.isMasterClient && TagID == -1 && plshipInfo != null && !plshipInfo.InWarp && MySensorObjectShip != null && MySensorObjectShip.IsDetectedBy(plshipInfo))
		{
			PLServer instance = PLServer.Instance;
			int serverTagIDCounter = instance.ServerTagIDCounter;
			instance.ServerTagIDCounter = serverTagIDCounter + 1;
			TagID = (serverTagIDCounter % 26);
		}
		if (IsReactorTempCritical())
		{
			// Instability rises by 0.025 × HeatOutput per second while the reactor is critical,
			// plus 0.025 more with overclock. It falls by 0.025 per second otherwise. With
			// HeatOutput 2 and overclock, 0.075 per second reaches 1.04 from zero in about 14
			// seconds.
			CoreInstability += Time.deltaTime * 0.025f * MyReactor.HeatOutput;
			if (Reactor_OCActive)
			{
				CoreInstability += Time.deltaTime * 0.025f;
			}
		}
		else
		{
			CoreInstability -= Time.deltaTime * 0.025f;
		}
		CoreInstability = Mathf.Clamp(CoreInstability, 0f, 1.05f);
		// The meltdown threshold of 1.04 sits just under the 1.05 clamp, so it can always be
		// reached. The start time is recorded only when no meltdown is running.
		if (PhotonNetwork.isMasterClient && !IsReactorInMeltdown() && CoreInstability >= 1.04f)
		{
			LastReactorMeltdownBeginTime = PLServer.Instance.GetEstimatedServerMs();
		}
		// The core is ejected once a meltdown has run for 30 seconds, and no more often than once
		// per 30 seconds of server time.
		if (MyReactor != null && IsReactorInMeltdown() && !PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), LastReactorMeltdownBeginTime, 30000) && PhotonNetwork.isMasterClient && !PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), ReactorLastCoreEjectServerTime, 30000))
		{
			ReactorLastCoreEjectServerTime = PLServer.Instance.GetEstimatedServerMs();
			PLServer.Instance.ServerEjectReactorCore(ShipID, ReactorLastCoreEjectServerTime);
		}
		// Output power is summed over the eight aux bits, and a system counts only when its bit in
		// AuxConfig is clear. For example, AuxConfig 5 (binary 101) leaves out systems 0 and 2.
		AuxOutputPowerAmount = 0f;
		for (int j = 0; j < 8; j++)
		{
			int num7 = 1 << j;
			if ((AuxConfig & num7) == 0)
			{
				AuxOutputPowerAmount += AuxSystemPowerAmounts[j] * GetAuxPowerFactor();
			}
		}
		if (PLServer.Instance != null)
		{
			// A friendly class-4 player's talent 21 repairs systems 0–3 by 0.03 per rank per
			// second. Rank 3 gives 0.09 per second, clamped to MaxHealth.
			PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(4, this);
			if (cachedFriendlyPlayerOfClass != null)
			{
				if (GetSystemFromID(0) != null)
				{
					PLMainSystem systemFromID2 = GetSystemFromID(0);
					systemFromID2.Health += 0.03f * Time.deltaTime * (int)cachedFriendlyPlayerOfClass.Talents[21];
					GetSystemFromID(0).Health = Mathf.Clamp(GetSystemFromID(0).Health, 0f, (float)GetSystemFromID(0).MaxHealth);
				}
				if (GetSystemFromID(1) != null)
				{
					PLMainSystem systemFromID3 = GetSystemFromID(1);
					systemFromID3.Health += 0.03f * Time.deltaTime * (int)cachedFriendlyPlayerOfClass.Talents[21];
					GetSystemFromID(1).Health = Mathf.Clamp(GetSystemFromID(1).Health, 0f, (float)GetSystemFromID(1).MaxHealth);
				}
				if (GetSystemFromID(2) != null)
				{
					PLMainSystem systemFromID4 = GetSystemFromID(2);
					systemFromID4.Health += 0.03f * Time.deltaTime * (int)cachedFriendlyPlayerOfClass.Talents[21];
					GetSystemFromID(2).Health = Mathf.Clamp(GetSystemFromID(2).Health, 0f, (float)GetSystemFromID(2).MaxHealth);
				}
				if (GetSystemFromID(3) != null)
				{
					PLMainSystem systemFromID5 = GetSystemFromID(3);
					systemFromID5.Health += 0.03f * Time.deltaTime * (int)cachedFriendlyPlayerOfClass.Talents[21];
					GetSystemFromID(3).Health = Mathf.Clamp(GetSystemFromID(3).Health, 0f, (float)GetSystemFromID(3).MaxHealth);
				}
			}
		}
		if (DistressSignalActive && GetIsPlayerShip())
		{
			// A player ship with no selected distress signal cannot keep one active.
			if (this.SelectedDistressSignalNetID == -1)
			{
				DistressSignalActive = false;
			}
			else if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance != null && PLEncounterManager.Instance.GetCPEI() != null && PLServer.Instance != null && !InWarp && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.LCWBATTLE && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.TOPSEC)
			{
				PLDistressSignal componentFromNetID = this.MyStats.GetComponentFromNetID<PLDistressSignal>(this.SelectedDistressSignalNetID);
				if (componentFromNetID != null)
				{
					EDistressSignalType edistressSignalType = (EDistressSignalType)componentFromNetID.SubType;
					// num8 counts persistent ships already in the sector. Spawn odds shrink as it
					// grows: with none, each roll is 1 in 1000; with two, 1 in 11000. The first
					// successful roll wins, and no roll happens at a hub ID of zero or below.
					int num8 = 0;
					foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
					{
						if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == PLServer.GetCurrentSector())
						{
							num8++;
						}
					}
					if (PLServer.Instance != null && PLServer.Instance.GetCurrentHubID() > 0)
					{
						PLPersistantShipInfo plpersistantShipInfo2 = null;
						if (edistressSignalType == EDistressSignalType.CIVILIAN)
						{
							if (num8 < 5 && UnityEngine.Random.Range(0, 1000 + num8 * 5000) == 15)
							{
								plpersistantShipInfo2 = new PLPersistantShipInfo(EShipType.E_CIVILIAN_FUEL, PLServer.GetCurrentSector().MySPI.Faction, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
							}
							else if (num8 < 5 && UnityEngine.Random.Range(0, 1000 + num8 * 5000) == 15)
							{
								plpersistantShipInfo2 = new PLPersistantShipInfo(EShipType.E_CIVILIAN_FUEL, PLServer.GetCurrentSector().MySPI.Faction, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
							}
							else if (num8 < 4 && UnityEngine.Random.Range(0, 2000 + num8 * 5000) == 8)
							{
								plpersistantShipInfo2 = new PLPersistantShipInfo(EShipType.E_WDDRONE1, PLServer.GetCurrentSector().MySPI.Faction, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
							}
						}
						else if (edistressSignalType == EDistressSignalType.NONE)
						{
							if (num8 < 3 && UnityEngine.Random.Range(0, 1000 + num8 * 5000) == 15)
							{
								plpersistantShipInfo2 = new PLPersistantShipInfo(EShipType.E_WDDRONE1, PLServer.GetCurrentSector().MySPI.Faction, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
							}
							else if (num8 < 5 && UnityEngine.Random.Range(0, 1000 + num8 * 5000) == 15)
							{
								plpersistantShipInfo2 = new PLPersistantShipInfo(EShipType.E_CIVILIAN_FUEL, PLServer.GetCurrentSector().MySPI.Faction, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
							}
						}
						else if (edistressSignalType == EDistressSignalType.WD && num8 < 4 && UnityEngine.Random.Range(0, 1000 + num8 * 5000) == 15)
						{
							plpersistantShipInfo2 = new PLPersistantShipInfo(EShipType.E_WDDRONE1, PLServer.GetCurrentSector().MySPI.Faction, PLServer.GetCurrentSector(), 0, false, false, false, -1, -1);
						}
						// The new persistent info is registered in AllPSIs before the ship spawns,
						// so the next frame's count includes it.
						if (plpersistantShipInfo2 != null)
						{
							PLServer.Instance.AllPSIs.Add(plpersistantShipInfo2);
							PLEncounterManager.Instance.GetCPEI().SpawnEnemyShip(plpersistantShipInfo2.Type, plpersistantShipInfo2, default(Vector3), default(Quaternion));
						}
					}
				}
			}
		}
		UpdateActiveScans();
		UpdateNuclearLaunchProcess();
		// A verified non-master client marks the initial sync as done exactly once. Only ships
		// that are not IsShipInfoBase actually send the RPC.
		if (this.HasSerializedView && !this.HasSentInitialSync && !PhotonNetwork.isMasterClient && PLServer.Instance != null && ShipID != -1 && PhotonNetwork.player != null && PhotonNetwork.player.Verified)
		{
			HasSentInitialSync = true;
			if (!IsShipInfoBase)
			{
				PLServer.Instance.photonView.RPC("InitialClientShipSync", PhotonTargets.MasterClient, new object[]
				{
					ShipID
				});
			}
		}
		// A client announces readiness once per ship, recording it in ReadyForShipComponentUpdates
		// so the RPC is not repeated on later frames.
		if (!PhotonNetwork.isMasterClient && this.HasSerializedView && this.HasSentInitialSync && ShipID != -1 && PLNetworkManager.Instance.LocalPlayer != null && (!PLNetworkManager.Instance.LocalPlayer.ReadyForShipComponentUpdates.ContainsKey(this.ShipID) || !PLNetworkManager.Instance.LocalPlayer.ReadyForShipComponentUpdates[this.ShipID]))
		{
			PLServer.Instance.photonView.RPC("ClientReadyForShipComponents", PhotonTargets.MasterClient, new object[]
			{
				PLNetworkManager.Instance.LocalPlayer.GetPlayerID(),
				ShipID
			});
			PLNetworkManager.Instance.LocalPlayer.ReadyForShipComponentUpdates[this.ShipID] = true;
		}
		if (Shield == null)
		{
			ShieldIsActive = false;
		}
		if (HullPlatingRenderers != null)
		{
			if (MyHullPlating != null)
			{
				bool flag5;
				// Hull plating is hidden while the viewed pawn is aboard and the camera shows the
				// interior; otherwise ShouldShowExteriorComponents decides.
				if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this && PLCameraSystem.Instance.CurrentCameraMode.ShouldShowInterior())
				{
					flag5 = false;
				}
				else
				{
					flag5 = ShouldShowExteriorComponents();
				}
				foreach (MeshRenderer meshRenderer in HullPlatingRenderers)
				{
					meshRenderer.enabled = flag5;
				}
			}
			else
			{
				foreach (MeshRenderer meshRenderer2 in HullPlatingRenderers)
				{
					meshRenderer2.enabled = false;
				}
			}
		}
		// The shield object follows CollisionShieldShouldBeActive. SetActive is called only when
		// the state differs.
		if (CollisionShieldShouldBeActive())
		{
			if (this.Shield != null)
			{
				if (!this.Shield.activeSelf)
				{
					this.Shield.SetActive(true);
				}
				this.ShieldIsActive = true;
			}
		}
		else if (this.Shield != null)
		{
			if (this.Shield.activeSelf)
			{
				this.Shield.SetActive(false);
			}
			this.ShieldIsActive = false;
		}
		UpdateVirusSendQueue();
		// Gauge 1 charges every frame, whatever the stage, at WarpChargeRate × 0.02 per second. A
		// rate of 1 fills it in 50 seconds.
		this.WarpChargeState_Levels[1] += Time.deltaTime * MyStats.WarpChargeRate * 0.02f;
		this.WarpChargeState_Levels[1] = Mathf.Clamp01(this.WarpChargeState_Levels[1]);
		// Shield glow eases toward its target at 4 × deltaTime per frame. An active super shield
		// pins it at 0.5. Frequency mode 0 is blue; any other mode is orange.
		this.LerpedShieldBaseIllum = Mathf.Lerp(this.LerpedShieldBaseIllum, this.TargetShieldBaseIllum, Mathf.Clamp01(Time.deltaTime * 4f));
		this.LerpedShieldBaseIllum = Mathf.Clamp01(this.LerpedShieldBaseIllum);
		if (IsSupershieldActive())
		{
			this.LerpedShieldBaseIllum = 0.5f;
		}
		if (ShieldMaterial != null)
		{
			ShieldMaterial.SetColor("_BaseIllum", PLInGameUI.FromAlpha((this.ShieldFreqMode == 0) ? new Color(0.4f, 0.4f, 1f) : new Color(1f, 0.6f, 0f), LerpedShieldBaseIllum));
		}
		if (!GetIsPlayerShip() && TeamID != -1)
		{
			if (PhotonNetwork.isMasterClient)
			{
				float num9 = float.MaxValue;
				PLShipInfoBase plshipInfoBase2 = null;
				// The master picks the nearest hostile ship by squared distance to its last
				// detected position. Candidates must be detected now or within the last 10
				// seconds, and academy ships are excluded.
				if (AI_AutoShipTargetingEnabled)
				{
					foreach (PLShipInfoBase plshipInfoBase3 in PLEncounterManager.Instance.AllShips.Values)
					{
						if (plshipInfoBase3 != null && plshipInfoBase3 != this && ShouldBeHostileToShip(plshipInfoBase3, true, true, true) && plshipInfoBase3.ExteriorRigidbody != null && plshipInfoBase3.ShipTypeID != EShipType.E_ACADEMY && plshipInfoBase3.MySensorObjectShip != null)
						{
							bool flag6 = plshipInfoBase3.MySensorObjectShip.IsDetectedBy(this);
							PLSensorObjectCacheData plsensorObjectCacheData2 = plshipInfoBase3.MySensorObjectShip.IsDetectedBy_CachedInfo(this, false);
							if (plsensorObjectCacheData2 != null && (flag6 || Time.time - plsensorObjectCacheData2.LastDetectedTime < 10f))
							{
								float num10 = Vector3.SqrMagnitude(plsensorObjectCacheData2.LastDetectedPosition - Exterior.transform.position);
								if (num10 < num9)
								{
									num9 = num10;
									plshipInfoBase2 = plshipInfoBase3;
								}
							}
						}
					}
				}
				// After a hostile is added, the target is reset to the nearest candidate once,
				// even when that candidate is null.
				if (this.HostileShipAdded_NeedsResetForTargeting)
				{
					this.HostileShipAdded_NeedsResetForTargeting = false;
					TargetSpaceTarget = plshipInfoBase2;
				}
				// The current target is kept while its ship is still detected, or while a non-ship
				// space target is set. Otherwise, the nearest candidate replaces it.
				bool flag7 = TargetShip != null && TargetShip.MySensorObjectShip != null && TargetShip.MySensorObjectShip.IsDetectedBy(this);
				flag7 |= (TargetSpaceTarget != null && TargetShip == null);
				if (plshipInfoBase2 != null && !flag7)
				{
					TargetSpaceTarget = plshipInfoBase2;
				}
				// Without a kept target, or while racing, a 1-in-DisengageTargetShipRandomMax roll
				// clears TargetShip. This is rolled at most once per
				// DisengageTargetShipRandomCheckTime.
				if (Time.time - LastRandomRollForNullTargetTime > DisengageTargetShipRandomCheckTime && (!flag7 || CurrentRace != null))
				{
					LastRandomRollForNullTargetTime = Time.time;
					if (UnityEngine.Random.Range(0, DisengageTargetShipRandomMax) == 1)
					{
						TargetShip = null;
					}
				}
				// Alert level follows targeting: having a target sets level 2, and losing it drops
				// a higher level to 1.
				if (TargetSpaceTarget == null && AlertLevel > 1)
				{
					AlertLevel = 1;
				}
				else if (TargetSpaceTarget != null)
				{
					AlertLevel = 2;
				}
			}
			else
			{
				// Clients take the AI target from the ID sent by the server.
				TargetSpaceTarget = PLEncounterManager.Instance.GetSpaceTargetFromID(this.m_TargetSpaceTargetIDFromServer);
			}
		}
		else if (PLServer.Instance != null && PLEncounterManager.Instance != null && GetIsPlayerShip())
		{
			// The player ship targets the captain's choice. The ID is cleared when the target is
			// not visible in the UI, or when the target only accepts child targeting.
			// AddHostileShip runs when the target does not yet list this ship as hostile.
			TargetSpaceTarget = PLEncounterManager.Instance.GetSpaceTargetFromID(this.CaptainTargetedSpaceTargetID);
			if (TargetSpaceTarget != null && !TargetSpaceTarget.IsVisibleToPlayersInUI()) {
				CaptainTargetedSpaceTargetID = -1;
			}
			if (TargetShip != null && TargetShip.TargetChildDSOOnly)
			{
				CaptainTargetedSpaceTargetID = -1;
			}
			if (TargetShip != null && !TargetShip.HostileShips.Contains(ShipID))
			{
				AddHostileShip(TargetShip);
			}
		}
		else
		{
			TargetSpaceTarget = null;
		}
		// Entering the active warp stage zeroes all three charge gauges on the master.
		if (PhotonNetwork.isMasterClient && WarpChargeStage == EWarpChargeStage.E_WCS_ACTIVE)
		{
			this.WarpChargeState_Levels[0] = 0f;
			this.WarpChargeState_Levels[1] = 0f;
			this.WarpChargeState_Levels[2] = 0f;
		}
		// Pass 0 drives the forward thrusters and pass 1 the reverse ones. Play and stop events
		// are posted only when the sound state changes, and ship speed feeds the ship_speed RTPC
		// while playing.
		for (int k = 0; k <= 1; k++)
		{
			if (Exterior != null && !HasBeenDestroyed && MyShipControl != null)
			{
				bool flag8 = MyStats.ThrustOutputCurrent > 0.005f;
				if (k == 0)
				{
					flag8 &= MyShipControl.Throttle > 0.005f;
				}
				else
				{
					flag8 &= MyShipControl.Throttle < -0.005f;
				}
				flag8 &= (PLNetworkManager.Instance.LocalPlayer != null);
				if (flag8)
				{
					flag8 &= !PLNetworkManager.Instance.LocalPlayer.OnPlanet;
				}
				int num11 = 1;
				// AI base ships pass 7 to PostEventArray; all other ships pass 1.
				if (!GetIsPlayerShip() && IsShipInfoBase)
				{
					num11 = 7;
				}
				if (flag8 != IsPlayingThrusterSFX[k])
				{
					if (k == 0)
					{
						if (flag8)
						{
							PLMusic.PostEventArray("play_" + ThrusterSFXEventName, Thrusters, num11);
						}
						else
						{
							PLMusic.PostEventArray("stop_" + ThrusterSFXEventName, Thrusters, num11);
						}
					}
					else if (flag8)
					{
						PLMusic.PostEventArray("play_" + ThrusterSFXEventName, ReverseThrusters, num11);
					}
					else
					{
						PLMusic.PostEventArray("stop_" + ThrusterSFXEventName, ReverseThrusters, num11);
					}
					IsPlayingThrusterSFX[k] = flag8;
				}
				if (IsPlayingThrusterSFX[k])
				{
					float magnitude = this.ExteriorRigidbody.velocity.magnitude;
					PLMusic.SetRTPCValue("ship_speed", magnitude);
				}
			}
		}
		// num12 scales angular drag and num13 scales linear drag; AI racers get 1.1.
		float num12 = 1f;
		float num13 = 1f;
		if (!GetIsPlayerShip() && this.CurrentRace != null)
		{
			num13 = 1.1f;
		}
		// Drag is locked while a race is ready but not started. A test ship locks both itself and
		// the player ship. A lock lasts while fewer than two frames have passed since it was set.
		if (this.CurrentRace != null && !this.CurrentRace.InProgress && this.CurrentRace.ReadyToStart && !this.CurrentRace.RaceEnded)
		{
			LastFrameDragLockedTime = (int)Time.frameCount;
		}
		if (IsTestShip)
		{
			LastFrameDragLockedTime = (int)Time.frameCount;
			PLEncounterManager.Instance.PlayerShip.LastFrameDragLockedTime = (int)Time.frameCount;
		}
		if (PLServer.Instance != null)
		{
			PLPlayer cachedFriendlyPlayerOfClass2 = PLServer.Instance.GetCachedFriendlyPlayerOfClass(1, this);
			if (cachedFriendlyPlayerOfClass2 != null)
			{
				// A friendly class-1 talent 9 lowers the angular factor by 0.05 per rank, and a
				// bot player on the player ship multiplies it by 0.75. Rank 2 gives 0.9, or 0.675
				// with a bot.
				num12 -= (int)cachedFriendlyPlayerOfClass2.Talents[9] * 0.05f;
				if (cachedFriendlyPlayerOfClass2.IsBot && GetIsPlayerShip())
				{
					num12 *= 0.75f;
				}
			}
		}
		num12 *= num13;
		if (ExteriorRigidbody != null)
		{
			if (MyStats != null)
			{
				ExteriorRigidbody.mass = MyStats.Mass;
			}
			// Drag regimes are checked in order: a lock gives 100, then warp gives 1, infection
			// gives 0.5, and otherwise drag is computed.
			if (Time.frameCount - LastFrameDragLockedTime < 2)
			{
				ExteriorRigidbody.drag = 100f;
				if (CurrentRace != null)
				{
					ExteriorRigidbody.angularDrag = 1f;
				}
				else
				{
					ExteriorRigidbody.angularDrag = 100f;
				}
			}
			else if (InWarp)
			{
				ExteriorRigidbody.drag = 1f;
				ExteriorRigidbody.angularDrag = 1f;
			}
			else if (IsInfected)
			{
				ExteriorRigidbody.drag = 0.5f;
				ExteriorRigidbody.angularDrag = 0.5f;
			}
			else
			{
				float magnitude2 = ExteriorRigidbody.velocity.magnitude;
				float num14 = MyStats.ThrustOutputMax * 150f;
				// Speed above ThrustOutputMax × 150 adds 0.001 drag per unit. With ThrustOutputMax
				// 1 and speed 250, that adds 0.1.
				float num15 = Mathf.Clamp((magnitude2 - num14) * 0.001f, 0f, float.MaxValue);
				float num16 = 1f;
				if (MyShipControl.IsBoosting)
				{
					num16 = 2f;
				}
				else if (Mathf.Abs(MyShipControl.Throttle) <= 0.1f && Mathf.Abs(MyShipControl.ManeuverThrottle) <= 0.1f && Mathf.Abs(MyShipControl.AI_Throttle) <= 0.1f)
				{
					num16 = 0.7f;
				}
				// The base term is 0.1–0.3 from engineering health, plus the overspeed term,
				// scaled by DragMultiplier and num13. Boosting adds 0.2, near-idle throttles add
				// 0.07, and anything else adds 0.1. Full health, no overspeed, idle, with both
				// multipliers at 1 gives 0.37.
				ExteriorRigidbody.drag = DragMultiplier * (Mathf.Clamp(0.1f + 0.2f * EngineeringSystem.GetHealthRatio(), 0.04f, 1f) + num15) * num13 + num16 * 0.1f;
				if (this.SpacebrakeParticleSystem != null)
				{
					this.SpacebrakeParticleSystem.enableEmission = false;
				}
				if (EngineeringSystem != null)
				{
					ExteriorRigidbody.angularDrag = AngDragMultiplier * (0.1f + num12 * EngineeringSystem.GetHealthRatio());
				}
				// For 0.33 seconds after a boost, drag is multiplied by 6 and angular drag by 3.
				if (Time.time - LastBoostDragTime < 0.33f)
				{
					ExteriorRigidbody.drag *= 6f;
					ExteriorRigidbody.angularDrag *= 3f;
				}
			}
		}
		if (MyStats != null)
		{
			MyStats.Update();
		}
		if (AIControlled && MyShipControl != null)
		{
			MyShipControl.AIControlled = true;
		}
		UpdateThrusters();
		if (this.WarpChargeStage == EWarpChargeStage.E_WCS_PREPPING)
		{
			// While prepping, gauge 0 fills at ComputingPower[0] × 0.1 per second, with the power
			// clamped to 0.15–100. A power of 2 fills it in 5 seconds.
			this.WarpChargeState_Levels[0] = Mathf.Clamp01(this.WarpChargeState_Levels[0] + Mathf.Clamp((float)MyStats.ComputingPower[0], 0.15f, 100f) * Time.deltaTime * 0.1f);
			if (this.WarpChargeState_Levels[0] > 0.99f && this.WarpChargeState_Levels[1] > 0.99f)
			{
				// Once gauges 0 and 1 both pass 0.99, gauge 2 fills at 0.36 per second (about 2.8
				// seconds). When it passes 0.99 the stage becomes READY, which enables the
				// warp-out check.
				this.WarpChargeState_Levels[2] = Mathf.Clamp01(this.WarpChargeState_Levels[2] + Time.deltaTime * 0.36f);
				if (this.WarpChargeState_Levels[2] > 0.99f)
				{
					this.WarpChargeStage = EWarpChargeStage.E_WCS_READY;
				}
			}
		}
	}
}
