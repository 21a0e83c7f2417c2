/*
 * Resolves a hit on a ship through reputation and hostility bookkeeping, damage-type and galaxy
 * multipliers, shield absorption, hull damage and a share of subsystem damage, then checks for
 * destruction. TakeDamage drives the path: it passes the scaled hit to TakeShieldDamage, sends the
 * remainder to TakeHullDamage, spreads part of that result to a main system picked through
 * GetSystemFromID, and ends by calling DestroySelfIfDead, which can call DestroySelf to drop scrap
 * and remove the ship. Sensor weaknesses live in two six-slot arrays indexed by weakness ID. The
 * AddSensorWeakness RPC fills them, and TakeDamage reads them through IsSensorWeaknessActive and
 * GetSensorWeaknessDataFromID. Reputation, alert level, reactor heat and scrap spawning change
 * only on the master client, while logs and sounds run on every caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class PLShipInfoBase : PLSpaceTarget
{
	/// <summary>
	/// Returns the damage left after shields, reduced further by talent 36 when the hull is hit, or
	/// 0 at once under a supershield. Every caller passes through the same multipliers, but the
	/// master client alone changes reputation, alert level and destroys the ship.
	/// </summary>
	public virtual float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
	{
		// Set before any early return, so even a hit blocked by a supershield records its
		// attacker.
		this.LastValue_TakeDamage_attackingShip = attackingShip;
		PLTurret autoTurretAtID = null;
		if (attackingShip != null)
		{
			autoTurretAtID = attackingShip.GetTurretAtID(turretID);
		}
		// Deathseeker drones and seekerblade hits skip reputation, hostility, alert level and the
		// last-damage time, but still take the multipliers below.
		if (this.ShipTypeID != EShipType.E_DEATHSEEKER_DRONE && dmgType != EDamageType.E_SEEKERBLADE)
		{
			if (attackingShip != null && attackingShip != this)
			{
				// An unidentified source, a human-run turret, or an auto turret already aiming at
				// this ship marks the attacker hostile; an AI turret hitting this ship as a
				// bystander does not.
				if (autoTurretAtID == null || autoTurretAtID.IsCurrentlyControlledByHuman() || autoTurretAtID.SpaceTargetIDsTargeted.Contains(this.ShipID))
				{
					// AttackingShips_RepRemoved limits the loss to once per attacking ship, and
					// the length check keeps FactionID inside RepLevels.
					if (PhotonNetwork.isMasterClient && attackingShip.GetIsPlayerShip() && this.FactionID != -1 && this.FactionID < 6 && !this.IsFlagged && !this.IsAbandoned() && !this.NoRepLossOnKilled && !this.IsInfected && this.ShipTypeID != EShipType.E_BEACON && !this.AttackingShips_RepRemoved.Contains(attackingShip.ShipID) && PLServer.Instance != null && this.FactionID < PLServer.Instance.RepLevels.Length)
					{
						bool flag = this.HasModifier(EShipModifierType.SUBSPACE_COMMS);
						bool flag2 = this.HasModifier(EShipModifierType.REPUTABLE);
						// Non-short-circuit bool operators: the report goes through when comms are
						// open or the ship has subspace comms. The attacker is recorded after this
						// block in both branches, so a blocked report is never retried.
						if (!(bool)PLServer.Instance.LongRangeCommsDisabled | flag)
						{
							if ((bool)PLServer.Instance.LongRangeCommsDisabled & flag)
							{
								PLServer.Instance.AddToShipLog_OneString("INFO", "[STR0] was somehow able to still report with blocked long range comms!", Color.white, false, PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.ShipNameValue), null, null, -1, 0);
							}
							ObscuredInt[] repLevels = PLServer.Instance.RepLevels;
							int factionID = this.FactionID;
							// repLevels refers to the server's own array, so this lowers the
							// stored faction reputation. A REPUTABLE ship costs 2 in total.
							repLevels[factionID] -= 1;
							PLServer.Instance.AddToShipLog_OneStringLocalized("REP", "-1 Rep for [STR0] (due to attacking ship)", Color.white, false, PLGlobal.GetFactionTextForFactionID(this.FactionID), null, null, -1, 0);
							if (flag2)
							{
								PLServer.Instance.AddToShipLog_OneString("INFO", "[STR0] appears to have been important!", Color.white, false, PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.ShipNameValue), null, null, -1, 0);
								repLevels[factionID] -= 1;
								PLServer.Instance.AddToShipLog_OneStringLocalized("REP", "Additional -1 Rep for [STR0] (due to attacking ship)", Color.white, false, PLGlobal.GetFactionTextForFactionID(this.FactionID), null, null, -1, 0);
							}
						}
						else
						{
							PLServer.Instance.AddToShipLog("REP", "Long range transmission blocked (prevented Reputation loss)", Color.white, false, null, null, -1, 0);
						}
						this.AttackingShips_RepRemoved.Add(attackingShip.ShipID);
					}
					this.AddHostileShip(attackingShip);
				}
			}
			if (dmgType != EDamageType.E_INFECTED)
			{
				this.LastDamageRecievedTime = Time.time;
			}
			if (PhotonNetwork.isMasterClient)
			{
				this.AlertLevel = 2;
			}
		}
		// Hits over 5 damage drop the cloak, but only once the cloak has been on for more than 6
		// seconds.
		if (Time.time - this.LastCloakingSystemActivatedTime > 6f && dmg > 5f && PhotonNetwork.isMasterClient)
		{
			this.SetIsCloakingSystemActive(false);
			PLShipInfo.hasPlayedCloakOn = false;
			PLShipInfo.hasPlayedCloakPower = false;
		}
		// num scales system damage, num2 goes to TakeShieldDamage, and num3 scales hull damage,
		// keeping its default of 1 in every listed case. flag3 marks phase hits, which quadruple
		// system damage later.
		float num = 1f;
		float num2 = 1f;
		float num3 = 1f;
		bool flag3 = false;
		switch (dmgType)
		{
		case EDamageType.E_LIGHTNING:
			num3 = 1f;
			num2 = 4f;
			break;
		case EDamageType.E_BEAM:
			num = 1.1f;
			num3 = 1f;
			num2 = 0.85f;
			break;
		case EDamageType.E_SHIELD_PIERCE_PHYS:
			num2 = 5f;
			break;
		case EDamageType.E_INFECTED:
			num3 = 1f;
			num2 = 6f;
			break;
		case EDamageType.E_PHASE:
			flag3 = true;
			break;
		case EDamageType.E_COLLISION:
			if (this.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE || this.ShipTypeID == EShipType.E_DEATHSEEKER_DRONE_SC)
			{
				dmg *= 0.25f;
			}
			break;
		}
		// Returns before the Annihilator shield gain, the counters and the logs, so a
		// supershielded hit leaves no trace beyond the earlier bookkeeping.
		if (this.IsSupershieldActive())
		{
			return 0f;
		}
		// An Annihilator refills its own shield by 20% of the raw hit, counted before the sector,
		// beacon and galaxy multipliers. A 100-damage hit adds 20.
		if (attackingShip != null && attackingShip.MyShieldGenerator != null && attackingShip.ShipTypeID == EShipType.E_ANNIHILATOR)
		{
			attackingShip.MyShieldGenerator.Current += dmg * 0.2f;
		}
		float num4 = dmg;
		// Collisions inside alien space caves deal a tenth of their damage.
		if (dmgType == EDamageType.E_COLLISION && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ALIEN_SPACE_CAVE)
		{
			dmg *= 0.1f;
		}
		// A beacon stat of 0.2 gives a factor of 1.2. Player ships then take the _Other galaxy
		// modifier and all other ships take the _PS one.
		bool flag4 = IsDamageTypePhysical(dmgType);
		if (flag4)
		{
			dmg *= 1f + PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_PHYS_DMG_BOOST, false);
			if (this.GetIsPlayerShip())
			{
				dmg *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_PhysicalDamageBoost_Other;
			}
			else
			{
				dmg *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_PhysicalDamageBoost_PS;
			}
		}
		else
		{
			dmg *= 1f + PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_ENERGY_DMG_BOOST, false);
			if (this.GetIsPlayerShip())
			{
				dmg *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_EnergyDamageBoost_Other;
			}
			else
			{
				dmg *= PLGlobal.Instance.Galaxy.GenerationSettings.Mod_EnergyDamageBoost_PS;
			}
			// Each CPU of subtype 17 stores some incoming energy damage as DischargeAmount. For
			// example, 200 damage with a level multiplier of 1 at full power adds 0.2.
			foreach (PLShipComponent plshipComponent in this.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false))
			{
				if (plshipComponent != null && plshipComponent.SubType == 17)
				{
					PLCPU plcpu = plshipComponent as PLCPU;
					if (plcpu != null)
					{
						this.DischargeAmount += dmg * 0.001f * plcpu.LevelMultiplier(0.25f, 1f) * plcpu.GetPowerPercentInput();
					}
				}
			}
		}
		// The counters hold damage after all multipliers but before shields.
		if (flag4)
		{
			this.PhysicalDamageCounter += dmg;
		}
		else
		{
			this.EnergyDamageCounter += dmg;
		}
		// Holds a running total per attacker ShipID. The entry starts at 0 so that the += has a
		// key to read.
		if (attackingShip != null)
		{
			if (!this.IncomingDmg_ByShipID.ContainsKey(attackingShip.ShipID))
			{
				this.IncomingDmg_ByShipID.Add(attackingShip.ShipID, 0f);
			}
			Dictionary<int, float> incomingDmg_ByShipID = this.IncomingDmg_ByShipID;
			int shipID = attackingShip.ShipID;
			incomingDmg_ByShipID[shipID] += dmg;
		}
		num4 = dmg;
		if (this.ShieldIsActive)
		{
			float num5 = 1f;
			// The SHLD_WEAKPOINT weakness cancels the frequency resistance. Mode 0 resists energy
			// and mode 1 resists physical damage. A position amount of 30 gives a factor of 0.7.
			if (!this.IsSensorWeaknessActive(ESensorWeakness.SHLD_WEAKPOINT))
			{
				if (this.ShieldFreqMode == 0 && !flag4)
				{
					num5 *= 1f - (float)PLGlobal.GetShieldFreqPosAmt(this) * 0.01f;
				}
				else if (this.ShieldFreqMode == 1 && flag4)
				{
					num5 *= 1f - (float)PLGlobal.GetShieldFreqPosAmt(this) * 0.01f;
				}
			}
			float num6 = dmg;
			// TakeShieldDamage returns what gets through, so the logged shield damage is the
			// difference. A 100 hit that returns 40 logs 60.
			num4 = this.MyStats.TakeShieldDamage(num6, dmgType, num2, num5, autoTurretAtID);
			num6 = dmg - num4;
			if (attackingShip != null)
			{
				string text = "";
				if (autoTurretAtID != null)
				{
					text = " [" + autoTurretAtID.Name_NoTranslation + "]";
				}
				PLServer.Instance.AddToShipLog_FourString("DMG", "<color=white>[STR0]</color> damaged <color=white>[STR1]</color> for [STR2] shield damage[STR3]", Color.red, false, PLReadableStringManager.Instance.GetFormattedResultFromInputString(attackingShip.ShipNameValue), this.ShipNameValue, num6.ToString("0"), text, attackingShip, this, turretID, 0);
			}
			// The impact sound plays only when the shield actually absorbed something.
			if (num6 > 0f)
			{
				this.LastShldDamageRecievedTime = Time.time;
				PLMusic.SetRTPCValue("damage_amount", dmg);
				PLMusic.SetSwitch("location", "external", this.Exterior);
				if (dmgType == EDamageType.E_FIRE)
				{
					PLMusic.PostEvent("play_ship_generic_external_weapon_flamelance_shield_impact", this.Exterior);
				}
				else
				{
					PLMusic.PostEvent("play_generic_external_shield_engage", this.Exterior);
				}
			}
		}
		// Looks up the controlling player, whose talents reduce hull and system damage. The result
		// may be null, and then no talent applies.
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.MyStats.Ship.GetCurrentShipControllerPlayerID());
		if (num4 > 0f)
		{
			// Lightning has a 2-in-200 chance per hit to turn off startup switch 0 for every
			// client.
			if (dmgType == EDamageType.E_LIGHTNING && PhotonNetwork.isMasterClient && UnityEngine.Random.Range(0, 200) < 2)
			{
				PLServer.Instance.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.All, new object[]
				{
					this.ShipID,
					0,
					false
				});
			}
			if (dmgType == EDamageType.E_FIRE && PhotonNetwork.isMasterClient)
			{
				// Fire adds 30% of the hull-bound damage to reactor heat. Biohazard clamps each
				// increment, not the total, so 30 damage adds 0.6.
				this.MyStats.ReactorTempCurrent += num4 * 0.3f;
			}
			if (dmgType == EDamageType.E_BIOHAZARD && PhotonNetwork.isMasterClient)
			{
				this.AcidicAtmoBoostAlpha += Mathf.Clamp01(num4 * 0.02f);
			}
			// Scrapper turrets (subtype 16) hitting non-player ships roll 1 in 40 per hit, at most
			// once every 20 seconds.
			if (PhotonNetwork.isMasterClient && !this.GetIsPlayerShip() && autoTurretAtID != null && autoTurretAtID.SubType == 16 && Time.time - this.LastServerDroppedScrapperScrap > 20f && UnityEngine.Random.Range(0, 40) == 3)
			{
				this.LastServerDroppedScrapperScrap = Time.time;
				PLServer.Instance.photonView.RPC("CreateSpaceScrapAtLocation", PhotonTargets.All, new object[]
				{
					this.Exterior.transform.position + UnityEngine.Random.onUnitSphere,
					this.ShipID,
					true
				});
			}
			if (playerFromPlayerID != null)
			{
				// Each rank of talent 36 cuts 5%, so rank 3 gives 0.85. This also lowers the
				// returned value.
				num4 *= 1f - (float)playerFromPlayerID.Talents[36] * 0.05f;
			}
			// The hull damage actually applied, num7, drives the log and all subsystem damage
			// below.
			float num7 = this.MyStats.TakeHullDamage(num4 * num3, dmgType, attackingShip, autoTurretAtID);
			if (attackingShip != null)
			{
				string text2 = "";
				if (autoTurretAtID != null)
				{
					text2 = " [" + autoTurretAtID.Name_NoTranslation + "]";
				}
				PLServer.Instance.AddToShipLog_FourString("DMG", "<color=white>[STR0]</color> damaged <color=white>[STR1]</color> for [STR2] hull damage[STR3]", Color.red, false, PLReadableStringManager.Instance.GetFormattedResultFromInputString(attackingShip.ShipNameValue), PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.ShipNameValue), num7.ToString("0"), text2, null, null, -1, 0);
			}
			// Impact sounds play only for the ship being viewed, or for the player ship when no
			// pawn is viewed. They are throttled to hits over 15 and a random gap of 0.5 to 2.5
			// seconds.
			if ((PLNetworkManager.Instance.ViewedPawn == null && this.GetIsPlayerShip()) || (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this))
			{
				if (num4 > 15f && Time.time - this.LastHullDamageRecievedTime > 0.5f + UnityEngine.Random.Range(0f, 2f))
				{
					string text3 = "play_ship_generic_enemy_weapon_hit";
					string text4 = "";
					if (autoTurretAtID != null)
					{
						ESlotType actualSlotType = autoTurretAtID.ActualSlotType;
						if (actualSlotType != ESlotType.E_COMP_TURRET)
						{
							if (actualSlotType == ESlotType.E_COMP_MAINTURRET)
							{
								text3 = "play_ship_generic_external_weapon_maingun_impact";
							}
						}
						else
						{
							// Turret subtypes not listed keep the generic enemy hit sound.
							switch ((ETurretType)autoTurretAtID.SubType)
							{
							case ETurretType.SPREAD:
								text3 = "play_ship_generic_external_weapon_scattergun_impact";
								break;
							case ETurretType.BIO:
								text3 = "play_ship_generic_external_weapon_biohazard_impact";
								break;
							case ETurretType.RAILGUN:
							case ETurretType.BURST:
								text3 = "play_ship_generic_external_weapon_railgun_impact";
								break;
							}
						}
					}
					if (text3 != "")
					{
						PLMusic.SetRTPCValue("damage_amount", dmg);
						PLMusic.SetSwitch("location", "external", this.Exterior);
						PLMusic.PostEvent(text3, this.Exterior);
						if (text4 != "")
						{
							base.StartCoroutine(this.DelayedStopSFXEvent(text4, 0.3f));
						}
					}
					// The creak chance in percent is half the damage, rounded. A 60-damage hit
					// gives 30%, and 200 or more always creaks.
					if (UnityEngine.Random.Range(0, 100) < Mathf.RoundToInt(num4 * 0.5f))
					{
						PLMusic.SetRTPCValue("damage_amount", dmg);
						PLMusic.SetSwitch("location", "external", this.Exterior);
						PLMusic.PostEvent("play_ship_generic_internal_metal_creak", this.Exterior);
					}
				}
			}
			// System damage factor: talent 35 cuts 5% per rank, phase and system-damage hits
			// multiply by 4, then 0.5 and 0.7 leave 0.35. With no talents, a phase hit gives 1.4.
			float num8 = 1f;
			if (playerFromPlayerID != null)
			{
				num8 = 1f - (float)playerFromPlayerID.Talents[35] * 0.05f;
			}
			if (flag3 || dmgType == EDamageType.E_SYSTEM_DAMAGE)
			{
				num8 *= 4f;
			}
			num8 *= 0.5f;
			num8 *= 0.7f;
			// Collecting fragment 9 doubles system damage taken by the player ship.
			if (this.GetIsPlayerShip() && PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(9))
			{
				num8 *= 2f;
			}
			// An all-systems hit puts 15% of hull damage into each of systems 0 to 3. An explicit
			// target takes 15%, while the attuned weakness and the random pick take 5%.
			if (dmgType == EDamageType.E_ALL_SYSTEM_DMG)
			{
				for (int i = 0; i < 4; i++)
				{
					PLMainSystem systemFromID = this.GetSystemFromID(i);
					if (systemFromID != null)
					{
						systemFromID.TakeDamage(num7 * 0.15f * num * num8);
					}
				}
			}
			else if (SystemTargetID != -1)
			{
				PLMainSystem systemFromID2 = this.GetSystemFromID(SystemTargetID);
				if (systemFromID2 != null)
				{
					systemFromID2.TakeDamage(num7 * 0.15f * num * num8);
				}
			}
			else if (this.IsSensorWeaknessActive(ESensorWeakness.ATTUNE_DMG))
			{
				int sensorWeaknessDataFromID = this.GetSensorWeaknessDataFromID(0);
				PLMainSystem systemFromID3 = this.GetSystemFromID(sensorWeaknessDataFromID);
				if (systemFromID3 != null)
				{
					systemFromID3.TakeDamage(num7 * 0.05f * num * num8);
				}
			}
			else if (!bottomHit || this.MyStats.GetShipComponent<PLHullPlating>(ESlotType.E_COMP_HULLPLATING, false) == null)
			{
				int num9 = 4;
				// Picks a system from randomNum. For example, 0.25 gives 1075.25, which rounds to
				// 1075; 1075 mod 4 is 3, the computer. A negative result maps to no system and is
				// skipped.
				int num10 = Mathf.RoundToInt(randomNum * 4301f) % num9;
				PLMainSystem systemFromID4 = this.GetSystemFromID(num10);
				if (systemFromID4 != null)
				{
					systemFromID4.TakeDamage(num7 * 0.05f * num * num8);
				}
			}
			// Updated only when the hull was hit, which feeds the sound throttle above.
			this.LastHullDamageRecievedTime = Time.time;
		}
		// Runs even when shields absorbed everything.
		this.DestroySelfIfDead(attackingShip);
		return num4;
	}

	/// <summary>
	/// Waits the given seconds, then posts the stop event on the ship exterior.
	/// </summary>
	private IEnumerator DelayedStopSFXEvent(string stopEvent, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		PLMusic.PostEvent(stopEvent, this.Exterior);
		yield break;
	}

	/// <summary>
	/// Weakness IDs 1 to 3 last 60 seconds and all others last 30.
	/// </summary>
	public static int GetSensorWeaknessTimeInSeconds(ESensorWeakness weakness)
	{
		int num = 30;
		if ((int)weakness >= 1 && (int)weakness <= 3)
		{
			num = 60;
		}
		return num;
	}

	/// <summary>
	/// Runs from 0 at the start to 1 at expiry, in server milliseconds. A 30-second weakness
	/// started at 10000 ms, read at 25000 ms, ends at 40000 ms and gives 1 - 15000/30000 = 0.5. The
	/// method expects SensorWeaknessActiveStartTime to be allocated.
	/// </summary>
	public float GetCurrentSensorWeaknessLifetimeAlpha(ESensorWeakness weakness)
	{
		int sensorWeaknessTimeInSeconds = PLShipInfoBase.GetSensorWeaknessTimeInSeconds(weakness);
		int num = this.SensorWeaknessActiveStartTime[(int)weakness] + sensorWeaknessTimeInSeconds * 1000;
		int estimatedServerMs = PLServer.Instance.GetEstimatedServerMs();
		return 1f - ((float)num - (float)estimatedServerMs) / (float)(sensorWeaknessTimeInSeconds * 1000);
	}

	public bool IsSensorWeaknessActive(ESensorWeakness weakness)
	{
		// Null and range checks come before indexing, so an unset array or an unknown ID reads as
		// inactive.
		return this.SensorWeaknessActiveStartTime != null && (int)weakness >= 0 && this.SensorWeaknessActiveStartTime.Length > (int)weakness && PLGlobal.WithinTimeLimit(PLServer.Instance.GetEstimatedServerMs(), this.SensorWeaknessActiveStartTime[(int)weakness], PLShipInfoBase.GetSensorWeaknessTimeInSeconds(weakness) * 1000);
	}

	[PunRPC]
	public void AddSensorWeakness(int weaknessID, int startTime, int data)
	{
		// Created on first use: start times at int.MinValue read as inactive, and data at -1 reads
		// as no data.
		if (this.SensorWeaknessActiveStartTime == null || this.SensorWeaknessData == null)
		{
			this.SensorWeaknessActiveStartTime = new int[6];
			this.SensorWeaknessData = new int[6];
			for (int i = 0; i < this.SensorWeaknessActiveStartTime.Length; i++)
			{
				this.SensorWeaknessActiveStartTime[i] = int.MinValue;
			}
			for (int i = 0; i < this.SensorWeaknessData.Length; i++)
			{
				this.SensorWeaknessData[i] = -1;
			}
		}
		if (weaknessID >= 0 && this.SensorWeaknessActiveStartTime.Length > weaknessID && this.SensorWeaknessData.Length > weaknessID)
		{
			// Clearing every start time keeps at most one weakness active, since a new one
			// replaces the last. Stored data of the others stays.
			for (int i = 0; i < this.SensorWeaknessActiveStartTime.Length; i++)
			{
				this.SensorWeaknessActiveStartTime[i] = int.MinValue;
			}
			this.SensorWeaknessActiveStartTime[weaknessID] = startTime;
			this.SensorWeaknessData[weaknessID] = data;
			this.LastRecievedWeaknessTime = Time.time;
		}
	}

	/// <summary>
	/// Returns -1 when nothing is stored. In TakeDamage, -1 maps to no system, so no attuned damage
	/// lands.
	/// </summary>
	public int GetSensorWeaknessDataFromID(int weaknessID)
	{
		if (this.SensorWeaknessData == null)
		{
			return -1;
		}
		if (weaknessID >= 0 && this.SensorWeaknessData.Length > weaknessID)
		{
			return this.SensorWeaknessData[weaknessID];
		}
		return -1;
	}

	public virtual void DestroySelfIfDead(PLShipInfoBase attackingShip)
	{
		// A hull at 0.01 or less counts as dead. The academy drone counter rises whenever an
		// academy exists. Academy ships then refill their hull instead of being destroyed.
		if (PhotonNetwork.isMasterClient && this.MyStats != null && this.MyStats.HullCurrent <= 0.01f)
		{
			if (PLAcademy.Instance != null)
			{
				PLAcademy.Instance.DronesKilledCount++;
			}
			if (this.ShipTypeID == EShipType.E_ACADEMY && this.MyHull != null)
			{
				this.MyHull.Current = this.MyStats.HullMax;
				return;
			}
			this.DestroySelf(attackingShip);
		}
	}

	/// <summary>
	/// Equal bravery gives 0.5, and being braver by 1 gives 0.15. The result is not clamped.
	/// </summary>
	public float GetChanceOfIntimidation(PLShipInfoBase otherShip)
	{
		float num = this.BehaviorChance_Bravery - otherShip.BehaviorChance_Bravery;
		return 0.5f - num * 0.35f;
	}

	/// <summary>
	/// HasBeenDestroyed stops a second destruction. Player ships explode with the flag true and are
	/// removed without a kill log or scrap.
	/// </summary>
	public virtual void DestroySelf(PLShipInfoBase attackingShip)
	{
		if (this.HasBeenDestroyed)
		{
			return;
		}
		if (this.GetIsPlayerShip())
		{
			this.AboutToBeDestroyed();
			PLServer.Instance.photonView.RPC("ClientCreateShipExplosion", PhotonTargets.All, new object[]
			{
				this.Exterior.transform.position,
				this.Exterior.transform.rotation,
				this.ShipExplosionID,
				true
			});
			PhotonNetwork.Destroy(this.ShipRoot);
			return;
		}
		if (!this.GetIsPlayerShip())
		{
			if (attackingShip != null)
			{
				PLServer.Instance.AddToShipLog_ThreeString("SK", "<color=white>[STR0]</color> destroyed <color=white>[STR1]</color>", Color.red, false, PLReadableStringManager.Instance.GetFormattedResultFromInputString(attackingShip.ShipNameValue), PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.ShipNameValue), "", null, null, -1, 0);
			}
			PLGameProgressManager.Instance.OnEnemyShipDestroyed();
			PLNetworkManager.Instance.SendStatEvent("DefeatEnemyShip", base.GetType().ToString(), true);
			this.AboutToBeDestroyed();
			PLServer.Instance.photonView.RPC("ClientCreateShipExplosion", PhotonTargets.All, new object[]
			{
				this.Exterior.transform.position,
				this.Exterior.transform.rotation,
				this.ShipExplosionID,
				false
			});
			// Important and mission components always drop. They are kept in list so the random
			// drops below skip them.
			if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
			{
				List<PLShipComponent> list = new List<PLShipComponent>();
				foreach (PLShipComponent plshipComponent in this.MyStats.AllComponents)
				{
					if (plshipComponent != null)
					{
						if (plshipComponent.ImportantItem || plshipComponent.ActualSlotType == ESlotType.E_COMP_MISSION_COMPONENT)
						{
							PLServer.Instance.photonView.RPC("CreateSpecificShipScrapAtLocation", PhotonTargets.All, new object[]
							{
								this.Exterior.transform.position + UnityEngine.Random.onUnitSphere * 20f,
								this.Exterior.transform.position,
								(int)plshipComponent.getHash(),
								true
							});
							list.Add(plshipComponent);
						}
					}
				}
				if (this.DropScrap)
				{
					List<PLShipComponent> list2 = new List<PLShipComponent>();
					list2.AddRange(this.MyStats.AllComponents);
					// Drops components that cannot fall on death and those already dropped, then
					// shuffles the rest with a Fisher–Yates pass using the shared static rng.
					list2.RemoveAll((PLShipComponent item) => !item.CanBeDroppedOnShipDeath || list.Contains(item));
					int num = list2.Count;
					while (num > 1)
					{
						num--;
						int index = PLShipInfoBase.rng.Next(num + 1);
						PLShipComponent value = list2[index];
						list2[index] = list2[num];
						list2[num] = value;
					}
					// Drop count: 2, plus one per whole 3000 credits, plus 2 with any modifier,
					// capped at 5. With 7000 credits and a modifier, 2 + 2 + 2 = 6, clamped to 5.
					int num2 = 2 + this.CreditsLeftBehind / 3000;
					if (this.GetModifiers() != 0)
					{
						num2 += 2;
					}
					num2 = Mathf.Clamp(num2, 0, 5);
					for (int j = 0; j < num2; j++)
					{
						// Takes the next shuffled component while enabled ones remain. Otherwise
						// hash -1 spawns generic scrap.
						if (this.EnableDropScrapOfOwnComponents && list2.Count > 0 && list2[0] != null)
						{
							PLServer.Instance.photonView.RPC("CreateSpecificShipScrapAtLocation", PhotonTargets.All, new object[]
							{
								this.Exterior.transform.position + UnityEngine.Random.onUnitSphere * 20f,
								this.Exterior.transform.position,
								(int)list2[0].getHash(),
								false
							});
							list2.RemoveAt(0);
						}
						else
						{
							PLServer.Instance.photonView.RPC("CreateSpecificShipScrapAtLocation", PhotonTargets.All, new object[]
							{
								this.Exterior.transform.position + UnityEngine.Random.onUnitSphere * 20f,
								this.Exterior.transform.position,
								-1,
								false
							});
						}
					}
					// Receives the important items already dropped, by ref.
					this.LeaveExtraScrap(ref list);
				}
			}
			// Only the owning client removes the networked ship root.
			if (base.photonView != null && base.photonView.isMine)
			{
				PhotonNetwork.Destroy(this.ShipRoot);
			}
		}
	}

	/// <summary>
	/// Aggressiveness 1 gives 0.1 and aggressiveness 0 gives 1. Trade uses the same formula.
	/// </summary>
	public float GetChanceOfDiplomacy(PLShipInfoBase otherShip)
	{
		return 1f - this.BehaviorChance_Aggressiveness * 0.9f;
	}

	public float GetChanceOfTrade(PLShipInfoBase otherShip)
	{
		return 1f - this.BehaviorChance_Aggressiveness * 0.9f;
	}

	/// <summary>
	/// The science lab target maps to the computer system. Any other target returns null.
	/// </summary>
	public virtual PLMainSystem GetSystemFromETarget(ETarget inTarget)
	{
		switch (inTarget)
		{
		case ETarget.E_TARGET_ENGINEERING:
			return this.EngineeringSystem;
		case ETarget.E_TARGET_WEAPONS:
			return this.WeaponsSystem;
		case ETarget.E_TARGET_LIFESUPPORT:
			return this.LifeSupportSystem;
		case ETarget.E_TARGET_SCIENCELAB:
			return this.ComputerSystem;
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns the first auto turret whose AutoTurretID matches, or null when none matches or
	/// MyStats is unset.
	/// </summary>
	public PLTurret GetAutoTurretAtID(int inID)
	{
		if (this.MyStats != null)
		{
			foreach (PLShipComponent plshipComponent in this.MyStats.GetComponentsOfType(ESlotType.E_COMP_AUTO_TURRET, false))
			{
				PLTurret plturret = plshipComponent as PLTurret;
				if (plturret != null && plturret.AutoTurretID == inID)
				{
					return plturret;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Regular turrets are searched before main turrets, and the first matching TurretID wins.
	/// </summary>
	public PLTurret GetTurretAtID(int inID)
	{
		if (this.MyStats != null)
		{
			List<PLShipComponent> componentsOfType = this.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false);
			componentsOfType.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET, false));
			foreach (PLShipComponent plshipComponent in componentsOfType)
			{
				PLTurret plturret = plshipComponent as PLTurret;
				if (plturret != null && plturret.TurretID == inID)
				{
					return plturret;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// IDs 0 to 3 follow the order that the system damage in TakeDamage relies on. Other IDs return
	/// null, which callers skip.
	/// </summary>
	public virtual PLMainSystem GetSystemFromID(int inID)
	{
		switch (inID)
		{
		case 0:
			return this.EngineeringSystem;
		case 1:
			return this.WeaponsSystem;
		case 2:
			return this.LifeSupportSystem;
		case 3:
			return this.ComputerSystem;
		default:
			return null;
		}
	}
}
