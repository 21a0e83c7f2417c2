/*
 * Models a ship reactor component. The constructor fills in one of several reactor variants. The
 * display methods build tooltip text, and the stat hooks add the reactor's maximum temperature and
 * EM signature to the ship's stats. The static ShipUpdate runs once per ship update. It simulates
 * core temperature and coolant, computes the boosted output ceiling, and splits that power among
 * powered components. It reads the per-component limits that SetPowerLevels writes at most every
 * half second, and the powered-component list that GetAllPoweredComponents caches on PLShipStats
 * and refreshes at most once a second. Tick rescales EnergyOutputMax for subtypes 11 and 12.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLReactor : PLShipComponent
{
	/// <summary>
	/// Builds a reactor from explicit values rather than a variant. isActive starts true, so
	/// ShipUpdate counts this reactor as active.
	/// </summary>
	public PLReactor(string inName, string inDesc, float inOutputMax, float inSignature) : base(inName, inDesc, ESlotType.E_COMP_REACTOR)
	{
		this.EnergyOutputMax = inOutputMax;
		this.EnergySignatureAmt = inSignature;
		this.isActive = true;
	}

	public override string GetAdditionalLineLeft()
	{
		// Each label matches, line for line, a value returned by GetAdditionalLineRight.
		return "Perf (Output + Sig + Other)\nPerformance Total\nCost Ratio\nBalance Ratio";
	}

	public override string GetAdditionalLineRight()
	{
		// Worked example for the default variant, taking the level multiplier as 1. Output 15000
		// gives 0.75 and signature 18 gives 0.1. For the other score, heat 1 gives 0.33, TempMax
		// 1800 gives 0.18 and cooldown 20 gives 0, for 0.51. Performance is 1.36. At a scaled
		// price of 2100 the cost ratio is 1.36/2100*3000 ≈ 1.94, and the balance is ≈ 3.30.
		float outputScore = 0.00005f * this.CalcEnergyOutputMax();
		float signatureScore = 1f - 0.05f * this.EnergySignatureAmt;
		float otherScore = (2f - this.HeatOutput) * 0.33f + this.TempMax * 0.0001f + (1f - this.EmergencyCooldownTime * 0.05f) * 0.33f;
		float performanceTotal = outputScore + signatureScore + otherScore;
		// The market price is an int cast to float, so a scaled price of 0 gives an infinite cost
		// ratio instead of throwing.
		float costRatio = performanceTotal / (float)this.GetScaledMarketPrice(true);
		costRatio *= 3000f;
		float balanceRatio = performanceTotal + costRatio;
		return string.Format("({0} + {1} + {2})\n{3}\n{4}\n{5}", new object[]
		{
			outputScore.ToString("0.0"),
			signatureScore.ToString("0.0"),
			otherScore.ToString("0.0"),
			performanceTotal.ToString("0.0"),
			costRatio.ToString("0.0"),
			balanceRatio.ToString("0.0")
		});
	}

	public override string GetExtraLineRight()
	{
		// HeatOutput is shown as a rounded percentage, so 1.6 appears as "160%" and 0.85 as "85%".
		return base.GetExtraLineRight() + Mathf.RoundToInt(this.HeatOutput * 100f).ToString() + "%\n" + this.EnergySignatureAmt.ToString("0.0") + "\n";
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Heat Output", false) + "\n" + PLLocalize.Localize("EM Signature", false) + "\n";
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Max Temp", false) + "\n" + PLLocalize.Localize("Emer. Cooldown", false) + "\n" + PLLocalize.Localize("Output", false);
	}

	public override string GetStatLineRight()
	{
		// Max temperature and output use the same level multiplier as AddStats and
		// CalcEnergyOutputMax, while the emergency cooldown is shown unscaled.
		return (this.TempMax * this.LevelMultiplier(0.1f, 1f)).ToString("0") + " kP\n" + this.EmergencyCooldownTime.ToString("0.0") + " sec\n" + (this.GetDisplayedEnergyOutputMax() * this.LevelMultiplier(0.1f, 1f)).ToString("0") + " MW";
	}

	public float CalcEnergyOutputMax()
	{
		// Gives the level-scaled ceiling that ShipUpdate adds to auxiliary power. For subtypes 11
		// and 12, EnergyOutputMax is the value Tick last wrote.
		float output = this.EnergyOutputMax * this.LevelMultiplier(0.1f, 1f);
		return output;
	}

	private float GetDisplayedEnergyOutputMax()
	{
		// For these two variants the tooltip shows the fixed constructor output rather than the
		// value that varies at runtime.
		switch ((EReactorType)this.SubType)
		{
		case EReactorType.E_REAC_STRONGPOINT:
			return this.OriginalEnergyOutputMax;
		case EReactorType.THERMOCORE_REACTOR:
			return this.OriginalEnergyOutputMax;
		}
		return this.EnergyOutputMax;
	}

	public override void AddStats(PLShipStats inStats)
	{
		// The stat is accumulated rather than assigned. ShipUpdate clamps core temperature against
		// this total, and Equip rescales the current temperature by it.
		inStats.ReactorTempMax += this.TempMax * this.LevelMultiplier(0.1f, 1f);
	}

	public override void FinalLateAddStats(PLShipStats inStats)
	{
		base.FinalLateAddStats(inStats);
		// Runs after the base late stats, so the signature grows with how much of the output is in
		// use. For example, a signature of 18 at 50% usage adds 9. The usage value is the one
		// ShipUpdate last stored.
		inStats.EMSignature += this.EnergySignatureAmt * inStats.ReactorTotalUsagePercent;
	}

	public static float GetInternalSysInstPowerUsagePercentForComponent(PLPoweredShipComponent inComp)
	{
		// A conduit index of -1 or one past the end of the ship's array means no per-conduit
		// limit, so the method returns a full 1.
		if (inComp.SysInstConduit != -1 && inComp.SysInstConduit < inComp.ShipStats.Ship.PowerPercent_SysIntConduits.Length)
		{
			return inComp.ShipStats.Ship.PowerPercent_SysIntConduits[inComp.SysInstConduit];
		}
		return 1f;
	}

	public static void ShipUpdate(PLShipInfoBase inShipInfo, PLReactor shipReactor)
	{
		// Talents are read from a friendly player of class 4. Player ships, or ships with no
		// ship-scoped match, fall back to the unscoped lookup, which can still be null.
		PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(4, inShipInfo);
		if (cachedFriendlyPlayerOfClass == null || inShipInfo.GetIsPlayerShip())
		{
			cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(4);
		}
		float pumpCooling = 0f;
		// Coolant drains only while some remains. Pump cooling is the pump state squared times
		// 0.2, so state 2 gives 0.8. That drains 0.006 per second before the talent and Abyss
		// factors. The subtraction is not clamped, so the level can dip slightly below zero, which
		// then stops draining.
		if (inShipInfo.ReactorCoolantLevelPercent > 0f)
		{
			pumpCooling = Mathf.Pow((float)inShipInfo.ReactorCoolingPumpState, 2f) * 0.2f;
			float coolantUseFactor = 1f;
			if (cachedFriendlyPlayerOfClass != null)
			{
				// Each point of talent 20 cuts coolant use by 8%.
				coolantUseFactor = 1f - (float)cachedFriendlyPlayerOfClass.Talents[20] * 0.08f;
			}
			if (inShipInfo == PLAbyssShipInfo.Instance)
			{
				coolantUseFactor *= 0.5f;
			}
			inShipInfo.ReactorCoolantLevelPercent -= pumpCooling * 0.0075f * Time.deltaTime * coolantUseFactor;
		}
		float heatFactor = 1f;
		if (cachedFriendlyPlayerOfClass != null)
		{
			// Each point of talent 46 cuts heat generation by 2%.
			heatFactor *= 1f - (float)cachedFriendlyPlayerOfClass.Talents[46] * 0.02f;
		}
		float passiveCooling = 0.55f;
		// Overclock keeps only 10% of passive cooling (0.055) and adds 20% more heat.
		if (inShipInfo.Reactor_OCActive)
		{
			passiveCooling *= 0.1f;
			heatFactor *= 1.2f;
		}
		float targetTempVel;
		// ReactorBoostedOutputMax is only recomputed further down, so this check sees the previous
		// update's value. Heat is generated only with a ceiling above 250 and a reactor present;
		// otherwise the core cools at a fixed -15.
		if (inShipInfo.MyStats.ReactorBoostedOutputMax > 250f && shipReactor != null)
		{
			// Usage is clamped to 1 here because it can exceed 1. Example at full usage, heat 1,
			// factors 1 and no pump: (1 - 0.55) * 135 = 60.75 per second. With pump state 2 the
			// result is (1 - 1.75) * 135 = -101.25.
			targetTempVel = (Mathf.Clamp01(inShipInfo.MyStats.ReactorTotalUsagePercent) * shipReactor.HeatOutput * inShipInfo.MyStats.ReactorHeatOutputFactor * heatFactor - (passiveCooling + pumpCooling * 1.5f)) * 135f;
		}
		else
		{
			targetTempVel = -15f;
		}
		// The stored velocity is limited to -30..75 and then eased toward the target at a rate of
		// 0.2 per second. The temperature advances by the target plus 10% of that smoothed
		// velocity.
		inShipInfo.MyStats.ReactorTempVel = Mathf.Clamp(inShipInfo.MyStats.ReactorTempVel, -30f, 75f);
		inShipInfo.MyStats.ReactorTempVel = Mathf.Lerp(inShipInfo.MyStats.ReactorTempVel, targetTempVel, Time.deltaTime * 0.2f);
		inShipInfo.MyStats.ReactorTempCurrent += (targetTempVel + inShipInfo.MyStats.ReactorTempVel * 0.1f) * Time.deltaTime;
		// Keeps the temperature between 7% and 102.5% of the maximum, so 126..1845 for a maximum
		// of 1800. The headroom above 100% lets the following >= check fire.
		inShipInfo.MyStats.ReactorTempCurrent = Mathf.Clamp(inShipInfo.MyStats.ReactorTempCurrent, inShipInfo.MyStats.ReactorTempMax * 0.07f, inShipInfo.MyStats.ReactorTempMax * 1.025f);
		// Only the master client triggers an overheat, and only while cooling is enabled,
		// instability is above 0.05 and the ship is not already overheated.
		if (inShipInfo.MyStats.ReactorTempCurrent >= inShipInfo.MyStats.ReactorTempMax && inShipInfo.CoreInstability > 0.05f && shipReactor != null && inShipInfo.ReactorCoolingEnabled && !inShipInfo.IsReactorOverheated() && PhotonNetwork.isMasterClient)
		{
			PLServer.Instance.ServerShipOverheat(inShipInfo.ShipID);
		}
		int activeReactorCount = 0;
		List<PLPoweredShipComponent> allPoweredComponents = PLReactor.GetAllPoweredComponents(inShipInfo.MyStats);
		// Example: a discharge of 0.5 adds 0.5^1.35 * 40000 ≈ 15680 watts. This is added after the
		// talent 45 bonus of +2% per point, so the bonus does not apply to it.
		float outputMax = inShipInfo.AuxOutputPowerAmount;
		if (shipReactor != null)
		{
			outputMax += shipReactor.CalcEnergyOutputMax();
		}
		if (cachedFriendlyPlayerOfClass != null)
		{
			outputMax *= 1f + (float)cachedFriendlyPlayerOfClass.Talents[45] * 0.02f;
		}
		outputMax += Mathf.Pow(inShipInfo.DischargeAmount, 1.35f) * 40000f;
		// The 0.01 keeps the ceiling above zero before the output factor is applied. The division
		// below only runs when the ceiling exceeds 0.01.
		inShipInfo.MyStats.ReactorBoostedOutputMax = (0.01f + outputMax) * inShipInfo.MyStats.ReactorOutputFactor;
		if (inShipInfo.Reactor_OCActive)
		{
			// Overclock boosts by 1.5 when the ship has its own MyReactor and by 1.2 otherwise.
			// This tests inShipInfo.MyReactor, not the shipReactor argument.
			if (inShipInfo.MyReactor != null)
			{
				inShipInfo.MyStats.ReactorBoostedOutputMax *= 1.5f;
			}
			else
			{
				inShipInfo.MyStats.ReactorBoostedOutputMax *= 1.2f;
			}
		}
		foreach (PLPoweredShipComponent plpoweredShipComponent in allPoweredComponents)
		{
			// Each equipped CPU of subtype 25 multiplies the ceiling again, so two such CPUs
			// compound their bonuses.
			if (plpoweredShipComponent != null && plpoweredShipComponent.IsEquipped && plpoweredShipComponent.ActualSlotType == ESlotType.E_COMP_CPU && plpoweredShipComponent.SubType == 25)
			{
				inShipInfo.MyStats.ReactorBoostedOutputMax *= 1f + 0.03f * plpoweredShipComponent.LevelMultiplier(0.25f, 1f);
			}
		}
		// Request limits are recomputed at most every 0.5 seconds. Conduits 0-3 reuse their stored
		// levels, and index 4 stores the overall power limit.
		if (Time.time - inShipInfo.MyStats.LastReactorSetPowerLevelsTime > 0.5f)
		{
			inShipInfo.MyStats.LastReactorSetPowerLevelsTime = Time.time;
			for (int i = 0; i < 5; i++)
			{
				if (i != 4)
				{
					PLReactor.SetPowerLevels(inShipInfo.MyStats, i, inShipInfo.SystemPowerLevels[i]);
				}
				else
				{
					PLReactor.SetPowerLevels(inShipInfo.MyStats, 4, inShipInfo.ReactorTotalPowerLimitPercent);
				}
			}
		}
		PLShipInfo plshipInfo = inShipInfo as PLShipInfo;
		// An overheated reactor, a startup step below 1, or an unset first switch on the startup
		// board each cut all power. Only the overheat branch raises IsEmergencyCooling; the other
		// two leave it as it was.
		if (inShipInfo.IsReactorOverheated())
		{
			inShipInfo.IsEmergencyCooling = true;
			inShipInfo.MyStats.ReactorTotalUsagePercent = 0f;
			inShipInfo.MyStats.ReactorTotalOutput = 0f;
			foreach (PLPoweredShipComponent plpoweredShipComponent2 in allPoweredComponents)
			{
				plpoweredShipComponent2.InputPower_Watts = 0f;
				plpoweredShipComponent2.RequestPowerUsage_Limit = 0f;
			}
		}
		else if (plshipInfo != null && plshipInfo.StartupStepIndex < 1)
		{
			inShipInfo.MyStats.ReactorTotalUsagePercent = 0f;
			inShipInfo.MyStats.ReactorTotalOutput = 0f;
			foreach (PLPoweredShipComponent plpoweredShipComponent3 in allPoweredComponents)
			{
				plpoweredShipComponent3.InputPower_Watts = 0f;
				plpoweredShipComponent3.RequestPowerUsage_Limit = 0f;
			}
		}
		else if (plshipInfo != null && plshipInfo.StartupSwitchBoard != null && !plshipInfo.StartupSwitchBoard.GetLateStatus(0))
		{
			inShipInfo.MyStats.ReactorTotalUsagePercent = 0f;
			inShipInfo.MyStats.ReactorTotalOutput = 0f;
			foreach (PLPoweredShipComponent plpoweredShipComponent4 in allPoweredComponents)
			{
				plpoweredShipComponent4.InputPower_Watts = 0f;
				plpoweredShipComponent4.RequestPowerUsage_Limit = 0f;
			}
		}
		else
		{
			inShipInfo.IsEmergencyCooling = false;
			if (inShipInfo.MyStats.ReactorBoostedOutputMax > 0.01f)
			{
				// This divides the previous update's total output by the new ceiling, so the ratio
				// can exceed 1 when the ceiling drops.
				inShipInfo.MyStats.ReactorTotalUsagePercent = inShipInfo.MyStats.ReactorTotalOutput / inShipInfo.MyStats.ReactorBoostedOutputMax;
			}
			else
			{
				inShipInfo.MyStats.ReactorTotalUsagePercent = 0f;
			}
			foreach (PLShipComponent plshipComponent in inShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_REACTOR, false))
			{
				if (typeof(PLReactor).IsAssignableFrom(plshipComponent.GetType()))
				{
					PLReactor plreactor = (PLReactor)plshipComponent;
					if (plreactor != null && plreactor.isActive)
					{
						activeReactorCount++;
					}
				}
			}
			float requestedPower = 0f;
			foreach (PLPoweredShipComponent plpoweredShipComponent5 in allPoweredComponents)
			{
				if (plpoweredShipComponent5 != null && !plpoweredShipComponent5.InCargoSlot())
				{
					// Per-conduit limits are refreshed before any request is summed, so both
					// passes below use the same values.
					plpoweredShipComponent5.InternalSysInst_PowerLimitPercent = PLReactor.GetInternalSysInstPowerUsagePercentForComponent(plpoweredShipComponent5);
				}
			}
			foreach (PLPoweredShipComponent plpoweredShipComponent6 in allPoweredComponents)
			{
				if (plpoweredShipComponent6.IsPowerActive && !plpoweredShipComponent6.InCargoSlot())
				{
					// A component's draw is its maximum watts times the tightest of three
					// fractions: the conduit-group limit, its own requested percent, and the
					// internal conduit limit.
					float request = plpoweredShipComponent6.CalculatedMaxPowerUsage_Watts * Mathf.Min(new float[]
					{
						plpoweredShipComponent6.RequestPowerUsage_Limit,
						plpoweredShipComponent6.RequestPowerUsage_Percent,
						plpoweredShipComponent6.InternalSysInst_PowerLimitPercent
					});
					requestedPower += request;
				}
			}
			float powerScale = 1f;
			// Over-budget requests are scaled down evenly. For example, 20000 W requested against
			// a 15000 W ceiling at a 100% limit gives a scale of 0.75 for every component.
			if (requestedPower > inShipInfo.MyStats.ReactorBoostedOutputMax * inShipInfo.ReactorTotalPowerLimitPercent)
			{
				powerScale = Mathf.Clamp01(inShipInfo.MyStats.ReactorBoostedOutputMax * inShipInfo.ReactorTotalPowerLimitPercent / requestedPower);
			}
			// The total is rebuilt from scratch, and the next update uses it as the usage
			// numerator.
			inShipInfo.MyStats.ReactorTotalOutput = 0f;
			foreach (PLPoweredShipComponent plpoweredShipComponent7 in allPoweredComponents)
			{
				if (plpoweredShipComponent7.IsPowerActive && !plpoweredShipComponent7.InCargoSlot())
				{
					float power = plpoweredShipComponent7.CalculatedMaxPowerUsage_Watts * Mathf.Min(new float[]
					{
						plpoweredShipComponent7.RequestPowerUsage_Limit,
						plpoweredShipComponent7.RequestPowerUsage_Percent,
						plpoweredShipComponent7.InternalSysInst_PowerLimitPercent
					}) * powerScale;
					plpoweredShipComponent7.InputPower_Watts = power;
					inShipInfo.MyStats.ReactorTotalOutput += power;
				}
				else
				{
					// Inactive components and components in cargo slots draw nothing.
					plpoweredShipComponent7.InputPower_Watts = 0f;
				}
			}
		}
	}

	public override void Tick()
	{
		base.Tick();
		// Skipping a zero maximum temperature avoids dividing by it below.
		if (this.ShipStats != null && this.ShipStats.ReactorTempMax != 0f)
		{
			if (this.SubType == 11)
			{
				// Output follows the temperature ratio, floored at 2%. With a base of 38000 at
				// 2250 of 4500 the output is 19000, and a cold core still gives 760.
				this.EnergyOutputMax = this.OriginalEnergyOutputMax * Mathf.Clamp(this.ShipStats.ReactorTempCurrent / this.ShipStats.ReactorTempMax, 0.02f, 1f);
				return;
			}
			if (this.SubType == 12)
			{
				float healthSum = 0f;
				int systemCount = 0;
				// Averages the health ratio of systems 0-3. For example, healths 1, 1, 0.5 and 0.5
				// average 0.75, turning 24000 into 18000. When no system is found, full output is
				// kept.
				for (int i = 0; i < 4; i++)
				{
					PLMainSystem plmainSystem = this.ShipStats.Ship.GetSystemFromID(i);
					if (plmainSystem != null)
					{
						healthSum += plmainSystem.GetHealthRatio();
						systemCount++;
					}
				}
				if (systemCount != 0)
				{
					healthSum /= (float)systemCount;
				}
				else
				{
					healthSum = 1f;
				}
				this.EnergyOutputMax = this.OriginalEnergyOutputMax * healthSum;
			}
		}
	}

	public static List<PLPoweredShipComponent> GetAllPoweredComponents(PLShipStats inShipStats)
	{
		// The list lives on PLShipStats and is rebuilt at most once per second. Every caller gets
		// the same instance, so components added or removed can appear up to a second late.
		if (Time.time - inShipStats.LastPoweredComponentUpdateTime > 1f)
		{
			inShipStats.LastPoweredComponentUpdateTime = Time.time;
			inShipStats.AllPoweredComponents.Clear();
			foreach (PLShipComponent plshipComponent in inShipStats.AllComponents)
			{
				if (plshipComponent != null && plshipComponent.IsPowered)
				{
					PLPoweredShipComponent plpoweredShipComponent = plshipComponent as PLPoweredShipComponent;
					if (plpoweredShipComponent != null)
					{
						inShipStats.AllPoweredComponents.Add(plpoweredShipComponent);
					}
				}
			}
		}
		return inShipStats.AllPoweredComponents;
	}

	public PLReactor(EReactorType inType, int inLevel = 0) : base(ESlotType.E_COMP_REACTOR)
	{
		this.m_IconTexture = (Resources.Load("Icons/28_Reactor") as Texture2D);
		this.Level = inLevel;
		this.SubType = (int)inType;
		// The default heat of 1 is set before the switch; only ThermoCore and Sylvassi override
		// it.
		this.HeatOutput = 1f;
		switch (inType)
		{
		case EReactorType.E_REAC_WD_NULL_POINT_REACTOR_A:
		// Any value not listed, for example an unknown subtype from CreateReactorFromHash, becomes
		// the basic Null Point Reactor.
		default:
			this.Name = "Null Point Reactor";
			this.Desc = "Produces reliable energy output. The design of this reactor was inspired by Old Wars technology, and it is used on many active ships today.";
			this.EnergyOutputMax = 15000f;
			this.EnergySignatureAmt = 18f;
			this.TempMax = 1800f;
			this.EmergencyCooldownTime = 20f;
			this.m_MarketPrice = 2100;
			this.CargoVisualPrefabID = 11;
			break;
		case EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B:
			this.Name = "Reinforced Null Point Reactor";
			this.Desc = "State-of-the-art energy generation with impressive output. Uses advanced cooling systems coupled with reinforced alloys that can withstand high temperatures. This reactor is not only powerful, but safe.";
			this.EnergyOutputMax = 18000f;
			this.EnergySignatureAmt = 16f;
			this.TempMax = 2400f;
			this.EmergencyCooldownTime = 10f;
			this.m_MarketPrice = 3300;
			this.CargoVisualPrefabID = 12;
			break;
		case EReactorType.E_REAC_CU_FUSION_REACTOR:
			this.Name = "Colonial Fusion Reactor";
			this.Desc = "Reliable, safe, and efficient, this reactor was designed for the Colonial Union Fleet but has become one of the most commonly used reactors even on civilian and transport ships. It is tried and true technology.";
			this.EnergyOutputMax = 14500f;
			this.EnergySignatureAmt = 4f;
			this.TempMax = 2200f;
			this.EmergencyCooldownTime = 5f;
			this.m_MarketPrice = 2000;
			this.CargoVisualPrefabID = 13;
			break;
		case EReactorType.E_REAC_CU_FUSION_REACTOR_MK2:
			this.Name = "Military-Grade Fusion Reactor";
			this.Desc = "Newer version of the Colonial Fusion Reactor. Has increased energy output and can handle higher core temperatures. It is frequently used on Colonial Union military and police vessels.";
			this.EnergyOutputMax = 17000f;
			this.EnergySignatureAmt = 5f;
			this.TempMax = 3000f;
			this.EmergencyCooldownTime = 7f;
			this.m_MarketPrice = 5600;
			this.CargoVisualPrefabID = 14;
			break;
		case EReactorType.E_REAC_CU_FUSION_REACTOR_MK3:
			this.Name = "Advanced Fusion Reactor";
			this.Desc = "Superior version of the Military-Grade Fusion Reactor. Has increased energy output and can handle higher core temperatures. It is used on select ships in the Colonial Union Fleet.";
			this.EnergyOutputMax = 22000f;
			this.EnergySignatureAmt = 6f;
			this.TempMax = 3200f;
			this.EmergencyCooldownTime = 7f;
			this.m_MarketPrice = 10600;
			this.CargoVisualPrefabID = 14;
			break;
		case EReactorType.E_REAC_PF_ANTIMATTER_REACTOR:
			this.Name = "P.F. Anti-Matter Reactor";
			this.Desc = "Polytechnic Federation technology. These reactors were salvaged from destroyed P.F. vessels, studied, and recreated to work within the constraints of more common ships.";
			this.EnergyOutputMax = 25000f;
			this.EnergySignatureAmt = 7f;
			this.TempMax = 2200f;
			this.EmergencyCooldownTime = 5f;
			this.m_MarketPrice = 13800;
			this.CargoVisualPrefabID = 15;
			break;
		case EReactorType.E_POLYTECH_ORIGINAL:
			this.Name = "P.F. Anti-Matter Reactor (Unmodified)";
			this.Desc = "Polytechnic Federation technology";
			this.EnergyOutputMax = 30000f;
			this.EnergySignatureAmt = 9f;
			this.TempMax = 2600f;
			this.EmergencyCooldownTime = 5f;
			this.m_MarketPrice = 10800;
			this.CargoVisualPrefabID = 15;
			break;
		case EReactorType.E_REAC_FB_MINI_REACTOR:
			this.Name = "Fluffy Biscuit Jumbo Reactor";
			this.Desc = "A standard reactor for Fluffy Biscuit Co. delivery ships. It produces a small output but is fairly difficult to detect.";
			this.EnergyOutputMax = 12600f;
			this.EnergySignatureAmt = 3f;
			this.TempMax = 1800f;
			this.EmergencyCooldownTime = 2f;
			this.m_MarketPrice = 1950;
			this.CargoVisualPrefabID = 11;
			break;
		case EReactorType.E_REAC_GTC_QUIET_CUPCAKE:
			this.Name = "G.T.C. Quiet Cupcake";
			this.Desc = "A modified Fluffy Biscuit Co. reactor also known as a murmur engine. It is an Alliance of Gentlemen favorite due to its small EM signature. If a crew does not want its presence known, this reactor will surely help in that endeavor.";
			this.EnergyOutputMax = 14800f;
			this.EnergySignatureAmt = 3f;
			this.TempMax = 3500f;
			this.EmergencyCooldownTime = 5f;
			this.m_MarketPrice = 2950;
			this.CargoVisualPrefabID = 11;
			break;
		case EReactorType.ANCIENT_REACTOR:
			this.Name = "Ancient Reactor";
			this.Desc = "- NO INFO -";
			this.EnergyOutputMax = 50000f;
			this.EnergySignatureAmt = 1f;
			this.TempMax = 4500f;
			this.EmergencyCooldownTime = 5f;
			this.m_MarketPrice = 2550;
			// Ancient and Roland reactors are excluded from dropping when their ship dies.
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EReactorType.ROLAND_REACTOR:
			this.Name = "Roland Reactor";
			this.Desc = "Custom reactor built for a CU Roland-class starship. It is capable of large output and can function smoothly despite very high temperatures.";
			this.EnergyOutputMax = 23000f;
			this.EnergySignatureAmt = 8f;
			this.TempMax = 3600f;
			this.EmergencyCooldownTime = 10f;
			this.m_MarketPrice = 16000;
			this.CargoVisualPrefabID = 14;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EReactorType.THERMOCORE_REACTOR:
			this.Name = "ThermoCore Reactor";
			this.Desc = "An experimental reactor that provides more power the hotter the core temperature. Due to high risk associated with this reactor, it has not been approved for standard commercial use.";
			this.EnergyOutputMax = 38000f;
			this.EnergySignatureAmt = 10f;
			this.TempMax = 4500f;
			this.EmergencyCooldownTime = 20f;
			this.m_MarketPrice = 56000;
			this.CargoVisualPrefabID = 14;
			this.HeatOutput = 1.6f;
			this.Experimental = true;
			break;
		case EReactorType.E_REAC_STRONGPOINT:
			this.Name = "Strongpoint Reactor";
			this.Desc = "High-performing reactor that links all the ship systems to boost output. Damaged ship systems will lower the output of the reactor.";
			this.EnergyOutputMax = 24000f;
			this.EnergySignatureAmt = 10f;
			this.TempMax = 3200f;
			this.EmergencyCooldownTime = 12f;
			this.m_MarketPrice = 13600;
			this.CargoVisualPrefabID = 14;
			this.Experimental = true;
			break;
		case EReactorType.E_LEAKING_REACTOR:
			this.Name = "Leaky Reactor";
			this.Desc = "Powerful reactor that occasionally spews radiation. Label reads “DO NOT USE”.";
			this.EnergyOutputMax = 21000f;
			this.EnergySignatureAmt = 14f;
			this.TempMax = 3900f;
			this.EmergencyCooldownTime = 10f;
			this.m_MarketPrice = 8600;
			this.CargoVisualPrefabID = 14;
			this.Experimental = true;
			break;
		case EReactorType.E_SYLVASSI_REACTOR:
			this.Name = "Sylvassi Reactor";
			this.Desc = "A competent reactor with a lower maximum temperature. It is usually used on refurbished Sylvassi ships.";
			this.EnergyOutputMax = 20000f;
			this.EnergySignatureAmt = 4f;
			this.TempMax = 1400f;
			this.HeatOutput = 0.85f;
			this.EmergencyCooldownTime = 10f;
			this.m_MarketPrice = 8600;
			this.CargoVisualPrefabID = 14;
			break;
		}
		// Records the base output after the variant is chosen. Tick scales from it, and the
		// tooltip shows it for two variants.
		this.OriginalEnergyOutputMax = this.EnergyOutputMax;
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		// The same seed always gives the same reactor. The type is chosen from enum values 0-6.
		// The level is NextDouble raised to the rarity power, times 4.21, then rounded, giving
		// 0..4; a higher rarity pushes it toward 0. For example, 0.8² * 4.21 ≈ 2.69 gives level 3.
		return new PLReactor((EReactorType)(plrand.Next() % 7), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 4.21f));
	}

	public static PLShipComponent CreateReactorFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		// inSubTypeData is not used; only the subtype and level affect the result.
		return new PLReactor((EReactorType)inSubType, inLevel);
	}

	public static float GetPowerLevelOfType(PLShipStats inStats, int inID)
	{
		// An overheated ship reports 0 for every conduit, including index 4.
		if (inStats.Ship.IsReactorOverheated())
		{
			return 0f;
		}
		if (inID != 4)
		{
			// A static scratch list is cleared and refilled on every call, so the method is not
			// reentrant.
			PLReactor.MatchingSlotTypes.Clear();
			float inputPower = 0f;
			// Conduit groups: 0 is engines and warp; 1 is CPU, sensors, cloak and polytech module;
			// 2 is shields and powered armor; 3 is turrets. Any other ID below 4 uses group 0.
			switch (inID)
			{
			case 1:
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_CPU);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_SENS);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_SENSORDISH);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_CLOAKING_SYS);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_POLYTECH_MODULE);
				break;
			case 0:
			default:
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_THRUSTER);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_INERTIA_THRUSTER);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_MANEUVER_THRUSTER);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_WARP);
				break;
			case 2:
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_SHLD);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_POWERED_ARMOR);
				break;
			case 3:
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_TURRET);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_AUTO_TURRET);
				PLReactor.MatchingSlotTypes.Add(ESlotType.E_COMP_MAINTURRET);
				break;
			}
			List<PLShipComponent> allComponents = inStats.AllComponents;
			for (int i = 0; i < allComponents.Count; i++)
			{
				PLShipComponent plshipComponent = allComponents[i];
				if (plshipComponent != null && plshipComponent.IsPowered && !plshipComponent.InCargoSlot())
				{
					bool matches = false;
					for (int j = 0; j < PLReactor.MatchingSlotTypes.Count; j++)
					{
						if (plshipComponent.ActualSlotType == PLReactor.MatchingSlotTypes[j])
						{
							matches = true;
						}
					}
					if (matches)
					{
						PLPoweredShipComponent plpoweredShipComponent = plshipComponent as PLPoweredShipComponent;
						if (plpoweredShipComponent != null && plpoweredShipComponent.IsPowerActive)
						{
							inputPower += plpoweredShipComponent.InputPower_Watts;
						}
					}
				}
			}
			// Summed input watts over the conduit's maximum usage. A maximum of 0 yields infinity
			// or NaN rather than an exception.
			return inputPower / inStats.GetMaxUsageOfConduitID(inID);
		}
		return inStats.ReactorTotalUsagePercent;
	}

	public static void SetPowerLevels(PLShipStats inShipStats, int inID, float level)
	{
		List<ESlotType> slotTypes = new List<ESlotType>();
		if (inID < 4)
		{
			// The level is written back first, so ShipUpdate's periodic call, which passes this
			// stored value, keeps it unchanged.
			inShipStats.Ship.SystemPowerLevels[inID] = level;
			switch (inID)
			{
			case 1:
				slotTypes.Add(ESlotType.E_COMP_CPU);
				slotTypes.Add(ESlotType.E_COMP_SENS);
				slotTypes.Add(ESlotType.E_COMP_SENSORDISH);
				slotTypes.Add(ESlotType.E_COMP_CLOAKING_SYS);
				slotTypes.Add(ESlotType.E_COMP_POLYTECH_MODULE);
				break;
			case 0:
			default:
				slotTypes.Add(ESlotType.E_COMP_THRUSTER);
				slotTypes.Add(ESlotType.E_COMP_INERTIA_THRUSTER);
				slotTypes.Add(ESlotType.E_COMP_MANEUVER_THRUSTER);
				slotTypes.Add(ESlotType.E_COMP_WARP);
				break;
			case 2:
				slotTypes.Add(ESlotType.E_COMP_SHLD);
				slotTypes.Add(ESlotType.E_POWERED_ARMOR);
				break;
			case 3:
				slotTypes.Add(ESlotType.E_COMP_TURRET);
				slotTypes.Add(ESlotType.E_COMP_MAINTURRET);
				slotTypes.Add(ESlotType.E_COMP_AUTO_TURRET);
				break;
			}
			List<PLShipComponent> allComponents = inShipStats.AllComponents;
			List<PLPoweredShipComponent> activeComponents = new List<PLPoweredShipComponent>();
			float requestedPower = 0f;
			float maxPower = 0f;
			foreach (PLShipComponent plshipComponent in allComponents)
			{
				if (plshipComponent != null && plshipComponent.IsPowered)
				{
					bool matches = false;
					foreach (ESlotType slotType in slotTypes)
					{
						if (plshipComponent.ActualSlotType == slotType)
						{
							matches = true;
						}
					}
					if (matches)
					{
						PLPoweredShipComponent plpoweredShipComponent = plshipComponent as PLPoweredShipComponent;
						if (plpoweredShipComponent != null)
						{
							// Components in cargo get a zero limit and count toward neither the
							// request nor the maximum.
							if (plpoweredShipComponent.InCargoSlot())
							{
								plpoweredShipComponent.RequestPowerUsage_Limit = 0f;
							}
							else
							{
								if (plpoweredShipComponent.IsPowerActive)
								{
									// While overheated, active components get a zero limit and are
									// left out of the scaling list.
									if (inShipStats.Ship.IsReactorOverheated())
									{
										plpoweredShipComponent.RequestPowerUsage_Limit = 0f;
									}
									else
									{
										requestedPower += plpoweredShipComponent.RequestPowerUsage_Percent * plpoweredShipComponent.CalculatedMaxPowerUsage_Watts;
										activeComponents.Add(plpoweredShipComponent);
									}
								}
								// The maximum counts every installed matching component, active or
								// not, so the budget depends on the installed hardware.
								maxPower += plpoweredShipComponent.CalculatedMaxPowerUsage_Watts;
							}
						}
					}
				}
			}
			if (inShipStats.ReactorBoostedOutputMax > 0.1f)
			{
				float maxPowerRatio = maxPower / inShipStats.ReactorBoostedOutputMax;
				// The ratio cancels, leaving level times maxPower. Example: level 0.5 with 10000 W
				// installed gives a budget of 5000. Requests of 8000 then scale by 0.625, so each
				// limit becomes its requested percent times 0.625.
				float powerBudget = level * maxPowerRatio * inShipStats.ReactorBoostedOutputMax;
				float limitScale = 1f;
				if (requestedPower > powerBudget)
				{
					limitScale = powerBudget / requestedPower;
				}
				using (List<PLPoweredShipComponent>.Enumerator enumerator3 = activeComponents.GetEnumerator())
				{
					while (enumerator3.MoveNext())
					{
						PLPoweredShipComponent plpoweredShipComponent2 = enumerator3.Current;
						plpoweredShipComponent2.RequestPowerUsage_Limit = plpoweredShipComponent2.RequestPowerUsage_Percent * limitScale;
					}
					return;
				}
			}
			// With a ceiling of 0.1 or less, every active component in the group is limited to
			// zero.
			using (List<PLPoweredShipComponent>.Enumerator enumerator3 = activeComponents.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					PLPoweredShipComponent plpoweredShipComponent3 = enumerator3.Current;
					plpoweredShipComponent3.RequestPowerUsage_Limit = 0f;
				}
				return;
			}
		}
		// Index 4 only stores the overall limit, and IDs above 4 change nothing.
		if (inID == 4)
		{
			inShipStats.Ship.ReactorTotalPowerLimitPercent = level;
		}
	}

	public override void Unequip()
	{
		base.Unequip();
	}

	public override void Equip()
	{
		base.Equip();
		// Keeps the temperature fraction when swapping reactors. For example, 900 of 1800 becomes
		// 1500 with a new TempMax of 3000.
		this.ShipStats.ReactorTempCurrent = Mathf.Clamp01(this.ShipStats.ReactorTempCurrent / this.ShipStats.ReactorTempMax) * this.TempMax;
	}

	/// <summary>
	/// Scratch list shared by every GetPowerLevelOfType call.
	/// </summary>
	private static List<ESlotType> MatchingSlotTypes = new List<ESlotType>();

	public float EnergyOutputMax;
	public float EnergySignatureAmt;
	public float TempMax;
	public float EmergencyCooldownTime;
	public float HeatOutput;
	/// <summary>
	/// ShipUpdate counts reactors with this flag set.
	/// </summary>
	public bool isActive;
	/// <summary>
	/// Unscaled output from construction, used as the base for Tick and for the tooltip.
	/// </summary>
	private float OriginalEnergyOutputMax;
}
