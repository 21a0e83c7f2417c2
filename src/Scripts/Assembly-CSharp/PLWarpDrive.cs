/*
 * Builds warp drive ship components whose stats come from a per-subtype table in the constructor.
 * AddStats folds those stats into the ship totals, scaled by level and power input. Update
 * requests power only while the ship is prepping a warp charge. On a warp, OnWarpTo resets
 * SubTypeData, then ChargePrograms hands out charge points to installed programs. It then notifies
 * every ship component and every pawn inventory item. The stat-line methods render the same
 * figures for display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLWarpDrive : PLPoweredShipComponent
{
	/// <summary>
	/// Base warp charge rate; AddStats scales it by level and power input.
	/// </summary>
	public float ChargeSpeed;

	/// <summary>
	/// Base range in galaxy units; the stat display multiplies it by 100.
	/// </summary>
	public float WarpRange;

	/// <summary>
	/// Drives both EM signature and a QT signature 1.35 times larger.
	/// </summary>
	public float EnergySignatureAmt;

	/// <summary>
	/// Charge points ChargePrograms can hand out per call, before beacon scaling.
	/// </summary>
	public int NumberOfChargingNodes;

	/// <summary>
	/// Power (3000 W) and node count are set as defaults first. The final else branch never sets
	/// power, so the standard module keeps 3000 W. Any subtype value not matched falls through to
	/// that standard module.
	/// </summary>
	public PLWarpDrive(EWarpDriveType inType, int inLevel = 0, short inSubTypeData = 0) : base(ESlotType.E_COMP_WARP)
	{
		this.Level = inLevel;
		this.SubType = (int)inType;
		this.m_IconTexture = (Texture2D)Resources.Load("Icons/17_Warp");
		this.m_MaxPowerUsage_Watts = 3000f;
		this.NumberOfChargingNodes = 1;
		this.SubTypeData = inSubTypeData;
		this.SysInstConduit = 8;
		if (inType == EWarpDriveType.E_WARPDR_CU_LONGRANGE_JUMP_MODULE)
		{
			this.Name = "Long Range Jump Module";
			this.Desc = "Long range warp drive used by many expeditionary and frontier vessels. It allows ships to traverse large distances but suffers from a below-average charge speed.";
			this.ChargeSpeed = 2f;
			this.WarpRange = 0.095f;
			this.EnergySignatureAmt = 8f;
			this.m_MarketPrice = 2300;
			this.m_MaxPowerUsage_Watts = 4000f;
			this.NumberOfChargingNodes = 4;
			this.CargoVisualPrefabID = 17;
		}
		else if (inType == EWarpDriveType.E_WARPDR_CU_EXTREMERANGE_JUMP_MODULE)
		{
			this.Name = "Ludicrous Range Jump Module";
			this.Desc = "Warp drive with an extremely long range. Though it can cross great distances, it has a loud signature and few program charges.";
			this.ChargeSpeed = 2f;
			this.WarpRange = 0.12f;
			this.EnergySignatureAmt = 12f;
			this.m_MarketPrice = 8200;
			this.m_MaxPowerUsage_Watts = 7000f;
			this.NumberOfChargingNodes = 3;
			this.CargoVisualPrefabID = 17;
		}
		else if (inType == EWarpDriveType.E_WARPDR_GTC_SNAPPY_CRICKET)
		{
			this.Name = "G.T.C. Snappy Cricket";
			this.Desc = "Fast charging warp drive with good range. This device is good for fast getaways.";
			this.ChargeSpeed = 4.6f;
			this.WarpRange = 0.055f;
			this.EnergySignatureAmt = 8f;
			this.m_MarketPrice = 3800;
			this.m_MaxPowerUsage_Watts = 3000f;
			this.NumberOfChargingNodes = 3;
			this.CargoVisualPrefabID = 18;
		}
		else if (inType == EWarpDriveType.E_WARPDR_GTC_SILENT_CRICKET)
		{
			this.Name = "G.T.C. Silent Cricket";
			this.Desc = "Low signature warp drive with good range. It is favored by many crews in the Alliance of Gentlemen.";
			this.ChargeSpeed = 1.4f;
			this.WarpRange = 0.065f;
			this.EnergySignatureAmt = 3f;
			this.m_MarketPrice = 3800;
			this.m_MaxPowerUsage_Watts = 3000f;
			this.NumberOfChargingNodes = 4;
			this.CargoVisualPrefabID = 18;
		}
		else if (inType == EWarpDriveType.E_WARPDR_CU_WORKHORSE)
		{
			this.Name = "\"Workhorse\" Jump Drive";
			this.Desc = "Warp drive that provides reasonable jump capability and above average computational power. It is commonly used by supply ships.";
			this.ChargeSpeed = 3f;
			this.WarpRange = 0.075f;
			this.EnergySignatureAmt = 12f;
			this.m_MarketPrice = 2900;
			this.m_MaxPowerUsage_Watts = 4000f;
			this.NumberOfChargingNodes = 5;
			this.CargoVisualPrefabID = 17;
		}
		else if (inType == EWarpDriveType.E_WARPDR_GTC_CUSTOM)
		{
			this.Name = "G.T.C. Custom";
			this.Desc = "A Gentlemen Trade Commission original warp drive. It provides increased computational power and a low signature.";
			this.ChargeSpeed = 2f;
			this.WarpRange = 0.055f;
			this.EnergySignatureAmt = 2.5f;
			this.m_MarketPrice = 4900;
			this.m_MaxPowerUsage_Watts = 6000f;
			this.NumberOfChargingNodes = 7;
			this.CargoVisualPrefabID = 17;
		}
		else if (inType == EWarpDriveType.E_WARPDR_EXPLORERS)
		{
			this.Name = "Explorers United Jump Drive";
			this.Desc = "Pricey but robust warp drive with a very long range. It was designed specifically for members of the ‘Explorers United’ intergalactic spacefaring organization, but it is available for general use.";
			this.ChargeSpeed = 3f;
			this.WarpRange = 0.12f;
			this.EnergySignatureAmt = 9f;
			this.m_MarketPrice = 10000;
			this.m_MaxPowerUsage_Watts = 6000f;
			this.NumberOfChargingNodes = 5;
			this.CargoVisualPrefabID = 17;
		}
		else if (inType == EWarpDriveType.E_WARPDR_WDJUMP)
		{
			this.Name = "W.D. Jump Drive";
			this.Desc = "Standard warp drive for W.D. Corporation vessels. It has decent range but a very loud signature.";
			this.ChargeSpeed = 3f;
			this.WarpRange = 0.08f;
			this.EnergySignatureAmt = 18f;
			this.m_MarketPrice = 2600;
			this.m_MaxPowerUsage_Watts = 3000f;
			this.NumberOfChargingNodes = 3;
			this.CargoVisualPrefabID = 17;
		}
		else if (inType == EWarpDriveType.E_WARPDR_WDMILITARYJUMP)
		{
			this.Name = "W.D. Military Jump Drive";
			this.Desc = "A more advanced warp drive for W.D. Corporation combat vessels. It has a long range and is quieter than the W.D. Corp’s standard jump drive.";
			this.ChargeSpeed = 4f;
			this.WarpRange = 0.1f;
			this.EnergySignatureAmt = 12f;
			this.m_MarketPrice = 4000;
			this.m_MaxPowerUsage_Watts = 4500f;
			this.NumberOfChargingNodes = 4;
			this.CargoVisualPrefabID = 17;
		}
		else if (inType == EWarpDriveType.E_WARPDR_DARKDRIVE)
		{
			this.Name = "Dark Drive";
			this.Desc = "Warp drive with no signature. Because of its potential for malicious use, it has been labelled contraband by the Colonial Union.";
			this.ChargeSpeed = 4.5f;
			this.WarpRange = 0.08f;
			this.EnergySignatureAmt = 0f;
			this.m_MarketPrice = 8000;
			this.m_MaxPowerUsage_Watts = 4500f;
			this.NumberOfChargingNodes = 2;
			this.CargoVisualPrefabID = 17;
			this.Contraband = true;
		}
		else if (inType == EWarpDriveType.E_WARPDR_SNAPDRIVE)
		{
			this.Name = "Snap Drive";
			this.Desc = "Designed to ‘warp in a snap’, this drive has an incredibly fast charge speed. However, it also has an extremely loud EM signature and small jump range.";
			this.ChargeSpeed = 6f;
			this.WarpRange = 0.06f;
			this.EnergySignatureAmt = 22f;
			this.m_MarketPrice = 16000;
			this.m_MaxPowerUsage_Watts = 12000f;
			this.NumberOfChargingNodes = 4;
			this.CargoVisualPrefabID = 17;
			this.Contraband = true;
		}
		else if (inType == EWarpDriveType.E_WARPDR_PARALLEL)
		{
			this.Name = "WD XW-5 Prototype Config 1";
			this.Desc = "A W.D. Corporation warp drive installed with a prototype quantum charger that allows for the drive to charge programs in tandem instead of in sequence. Every installed program will be charged by one point per drive activation.";
			this.ChargeSpeed = 2f;
			this.WarpRange = 0.09f;
			this.EnergySignatureAmt = 18f;
			this.m_MarketPrice = 7600;
			this.m_MaxPowerUsage_Watts = 7000f;
			this.NumberOfChargingNodes = 0;
			this.CargoVisualPrefabID = 17;
			this.Experimental = true;
		}
		else if (inType == EWarpDriveType.E_OLDWARS_SUPER_JUMPER)
		{
			this.Name = "Old Wars Super Jumper";
			this.Desc = "A peculiar warp drive that increases warp range each time the manual program charge is activated. The warp range resets each jump.";
			this.ChargeSpeed = 1.5f;
			this.WarpRange = 0.06f;
			this.EnergySignatureAmt = 11f;
			this.m_MarketPrice = 5600;
			this.m_MaxPowerUsage_Watts = 2000f;
			this.NumberOfChargingNodes = 4;
			this.CargoVisualPrefabID = 17;
		}
		else if (inType == EWarpDriveType.SUB_WARPDRIVE)
		{
			this.Name = "URV Drive";
			this.Desc = ".";
			this.ChargeSpeed = 100f;
			this.WarpRange = 0f;
			this.EnergySignatureAmt = 11f;
			this.m_MarketPrice = 5600;
			this.m_MaxPowerUsage_Watts = 1f;
			this.NumberOfChargingNodes = 5;
			this.CargoVisualPrefabID = 17;
		}
		else
		{
			this.Name = "Standard Jump Module";
			this.Desc = "Standard-issue warp drive installed in most Colonial Union Fleet vessels. A combination of reliable charge speed and decent range makes it a commonly used technology, even outside the Colonial Union.";
			this.ChargeSpeed = 3.3f;
			this.WarpRange = 0.06f;
			this.EnergySignatureAmt = 8f;
			this.m_MarketPrice = 1800;
			this.NumberOfChargingNodes = 3;
			this.CargoVisualPrefabID = 16;
		}
	}

	public override void AddStats(PLShipStats inStats)
	{
		// Charge rate depends on the current power input, so an unpowered drive adds nothing here.
		inStats.WarpChargeRate += this.ChargeSpeed * this.LevelMultiplier(0.25f, 1f) * this.GetPowerPercentInput();
		// Each point of SubTypeData adds 0.05 range, clamped to 0..5. For example, 3 adds 0.15,
		// and any value above 5 adds 0.25. This bonus ignores level and power.
		inStats.WarpRange += this.WarpRange * this.LevelMultiplier(0.2f, 1f) + (float)Mathf.Clamp((int)this.SubTypeData, 0, 5) * 0.05f;
		// EM and QT signatures also scale with power input. At full power, an amount of 8 gives EM
		// 8 and QT 10.8.
		inStats.EMSignature += this.EnergySignatureAmt * this.GetPowerPercentInput();
		inStats.QTSignature += this.EnergySignatureAmt * 1.35f * this.GetPowerPercentInput();
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		// Level is a random fraction raised to inRarity, times 2.7, then rounded. For example, 0.5
		// with rarity 2 gives 0.25 × 2.7 = 0.675, which rounds to 1. A higher inRarity pushes
		// levels lower.
		return new PLWarpDrive((EWarpDriveType)(plrand.Next() % 4), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 2.7f), 0);
	}

	public static PLShipComponent CreateWarpDriveFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		// SubTypeData is narrowed to short here.
		return new PLWarpDrive((EWarpDriveType)inSubType, inLevel, (short)inSubTypeData);
	}

	public List<PLWarpDriveProgram> GetActiveChargingPrograms()
	{
		List<PLWarpDriveProgram> list = new List<PLWarpDriveProgram>();
		List<PLShipComponent> componentsOfType = this.ShipStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false);
		foreach (PLShipComponent plshipComponent in componentsOfType)
		{
			PLWarpDriveProgram plwarpDriveProgram = (PLWarpDriveProgram)plshipComponent;
			if (plwarpDriveProgram != null)
			{
				list.Add(plwarpDriveProgram);
			}
		}
		return list;
	}

	public override void Update()
	{
		base.Update();
		// Power is requested only during the prepping stage. In any other stage, or with no ship,
		// the request drops to zero and the drive reads as inactive.
		if (this.ShipStats != null && this.ShipStats.Ship != null && this.ShipStats.Ship.WarpChargeStage == EWarpChargeStage.E_WCS_PREPPING)
		{
			this.m_RequestPowerUsage_Percent = 1f;
			this.IsPowerActive = true;
		}
		else
		{
			this.m_RequestPowerUsage_Percent = 0f;
			this.IsPowerActive = false;
		}
	}

	/// <summary>
	/// chargeToFull fills each visited program to its maximum. overrideChargeCount replaces the
	/// node-based budget; -1 means use nodes.
	/// </summary>
	public void ChargePrograms(bool chargeToFull = false, int overrideChargeCount = -1)
	{
		// Each call counts as one jump toward talent research. The counter stops at zero.
		if (PLServer.Instance != null && PLServer.Instance.JumpsNeededToResearchTalent > 0)
		{
			PLServer.Instance.JumpsNeededToResearchTalent--;
		}
		if (this.ShipStats.Ship != null)
		{
			// The ship is notified before any program levels change.
			this.ShipStats.Ship.OnProgramsCharged();
		}
		List<PLWarpDriveProgram> activeChargingPrograms = this.GetActiveChargingPrograms();
		// A SubType of 13 uses a separate path, taken only for a plain call without chargeToFull
		// or an override. Every program gains one level up to its MaxLevelCharges, with no budget,
		// and the method returns early.
		if (!chargeToFull && overrideChargeCount == -1 && this.SubType == 13)
		{
			foreach (PLWarpDriveProgram plwarpDriveProgram in activeChargingPrograms)
			{
				if (plwarpDriveProgram != null && plwarpDriveProgram.MaxLevelCharges > plwarpDriveProgram.Level)
				{
					plwarpDriveProgram.Level++;
				}
			}
			return;
		}
		// Programs are charged in the order set by this comparer, so earlier programs fill first.
		activeChargingPrograms.Sort(new WarpDriveProgramIndexComparer());
		// Budget = nodes × (1 + beacon bonus), rounded. For example, 3 nodes with a 0.25 bonus
		// gives 3.75, which rounds to 4. With zero nodes the budget is zero.
		int num = Mathf.RoundToInt((float)this.NumberOfChargingNodes * (1f + PLBeaconInfo.GetBeaconStatAdditive(EBeaconType.E_PROGRAM_RECHARGER, (this.ShipStats.Ship != null) ? this.ShipStats.Ship.GetIsPlayerShip() : false)));
		if (overrideChargeCount != -1)
		{
			num = overrideChargeCount;
		}
		foreach (PLWarpDriveProgram plwarpDriveProgram2 in activeChargingPrograms)
		{
			// Once the budget is spent, later programs receive nothing.
			if (num <= 0)
			{
				break;
			}
			if (plwarpDriveProgram2 != null)
			{
				// Filling to full does not reduce the budget. Every program is therefore filled,
				// unless the starting budget is zero, in which case none are charged even with
				// chargeToFull.
				if (chargeToFull)
				{
					plwarpDriveProgram2.Level = plwarpDriveProgram2.MaxLevelCharges;
				}
				else
				{
					// Greedy fill example: a budget of 4 and a first program 2 short raises it by
					// 2, leaving 2. A next program 5 short gets those 2, and the budget hits 0.
					int num2 = plwarpDriveProgram2.MaxLevelCharges - plwarpDriveProgram2.Level;
					if (num2 <= num)
					{
						plwarpDriveProgram2.Level += num2;
						num -= num2;
					}
					else
					{
						plwarpDriveProgram2.Level += num;
						num = 0;
					}
				}
			}
		}
	}

	public void OnWarpTo(int hubID)
	{
		// Nothing happens unless the hub ID is non-negative, the galaxy knows it, and its sector
		// entry is not null.
		if (PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.AllSectorInfos != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(hubID) && hubID >= 0)
		{
			PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[hubID];
			if (plsectorInfo != null)
			{
				// Clearing SubTypeData removes the range bonus AddStats adds from it.
				this.SubTypeData = 0;
				// Programs are charged with the normal node budget before components and items
				// hear about the warp.
				this.ChargePrograms(false, -1);
				foreach (PLShipComponent plshipComponent in this.ShipStats.AllComponents)
				{
					plshipComponent.OnWarpToSector(plsectorInfo);
				}
				// Items of every pawn with a player and inventory are notified, not only the
				// ship's crew.
				foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
				{
					if (plpawn != null && plpawn.GetPlayer() != null && plpawn.GetPlayer().MyInventory != null)
					{
						foreach (PLPawnItem plpawnItem in plpawn.GetPlayer().MyInventory.AllItems)
						{
							if (plpawnItem != null)
							{
								plpawnItem.OnWarp();
							}
						}
					}
				}
			}
		}
	}

	public override string GetStatLineLeft()
	{
		// The three labels pair line by line with GetStatLineRight; keep both in the same order.
		return PLLocalize.Localize("Charge Rate", false) + "\n" + PLLocalize.Localize("Range", false) + "\n" + PLLocalize.Localize("Charges Per Fuel", false);
	}

	public override string GetStatLineRight()
	{
		// Values are rounded to whole numbers. Range shows ×100, so 0.06 at level multiplier 1
		// reads 6. The third line shows the raw node count, without beacon scaling.
		return (this.ChargeSpeed * this.LevelMultiplier(0.25f, 1f)).ToString("0") + "\n" + (this.WarpRange * 100f * this.LevelMultiplier(0.2f, 1f)).ToString("0") + "\n" + this.NumberOfChargingNodes.ToString("0");
	}

	public override string GetExtraLineRight()
	{
		// The signature appends one decimal place to the base extra lines, matching the label
		// GetExtraLineLeft adds.
		return base.GetExtraLineRight() + this.EnergySignatureAmt.ToString("0.0") + "\n";
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + PLLocalize.Localize("Signature", false) + "\n";
	}
}
