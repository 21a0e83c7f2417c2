/*
 * Defines nuclear device ship components. The constructor fills in fixed stats for each
 * ENuclearDeviceType, and both CreateRandom and CreateNuclearDeviceFromHash build through it. The
 * stat-line methods show those stats scaled by LevelMultiplier. AddStats adds a signature to the
 * ship's PLShipStats that grows once the ship's NuclearLaunchStage reaches 2, plus the
 * intimidation bonus as a fraction.
 */
using UnityEngine;

public class PLNuclearDevice : PLShipComponent
{
	protected float m_MaxDamage;

	protected float m_Range;

	protected float m_FuelBurnRate;

	protected float m_TurnRate;

	protected float m_IntimidationBonus;

	protected float m_Health;

	public float MaxDamage
	{
		get
		{
			return m_MaxDamage;
		}
		set
		{
			m_MaxDamage = value;
		}
	}

	public float Range
	{
		get
		{
			return m_Range;
		}
		set
		{
			m_Range = value;
		}
	}

	public float FuelBurnRate
	{
		get
		{
			return m_FuelBurnRate;
		}
		set
		{
			m_FuelBurnRate = value;
		}
	}

	public float TurnRate
	{
		get
		{
			return m_TurnRate;
		}
		set
		{
			m_TurnRate = value;
		}
	}

	public float IntimidationBonus
	{
		get
		{
			return m_IntimidationBonus;
		}
		set
		{
			m_IntimidationBonus = value;
		}
	}

	protected float Health
	{
		get
		{
			return m_Health;
		}
		set
		{
			m_Health = value;
		}
	}

	/// <summary>
	/// Intimidation 10 and health 200 are set before the switch, so every type starts from them;
	/// only WD_TACTICAL overrides intimidation, lowering it to 5. Any value outside the listed
	/// cases falls to the default label and gets W.D. Small stats.
	/// </summary>
	public PLNuclearDevice(ENuclearDeviceType inType, int inLevel = 0)
		: base(ESlotType.E_COMP_NUCLEARDEVICE)
	{
		m_IconTexture = (Texture2D)Resources.Load("Icons/80_Thrusters");
		Level = inLevel;
		base.SubType = (int)inType;
		m_IntimidationBonus = 10f;
		m_Health = 200f;
		switch (inType)
		{
		case ENuclearDeviceType.WD_SMALL:
		default:
			Name = "W.D. Small";
			Desc = "A scaled back, cheaper version of the W.D. Large.";
			m_MaxDamage = 3800f;
			m_Range = 4000f;
			m_FuelBurnRate = 6f;
			m_TurnRate = 0.12f;
			m_MarketPrice = 6750;
			CargoVisualPrefabID = 15;
			break;
		case ENuclearDeviceType.WD_LARGE:
			Name = "W.D. Large";
			Desc = "W.D. Corp's prime nuclear device. It is one of the most damaging nuclear devices on the market.";
			m_MaxDamage = 5500f;
			m_Range = 6000f;
			m_FuelBurnRate = 8f;
			m_TurnRate = 0.06f;
			m_MarketPrice = 12000;
			CargoVisualPrefabID = 15;
			break;
		case ENuclearDeviceType.CU_ENFORCER:
			Name = "C.U. Enforcer";
			Desc = "A nuclear device occasionally used by the Colonial Union Fleet. Though these nukes are not often fired, they are more common than other Colonial Union nuclear devices.";
			m_MaxDamage = 3600f;
			m_Range = 3000f;
			m_FuelBurnRate = 2.5f;
			m_TurnRate = 0.18f;
			m_MarketPrice = 7950;
			CargoVisualPrefabID = 13;
			break;
		case ENuclearDeviceType.CU_PEACEKEEPER:
			Name = "C.U. Peacekeeper";
			Desc = "A powerful nuclear device designed by the Colonial Union. Though its name would seem contrary to its use, the Colonial Union Fleet normally uses the Peacekeeper as a deterrent for combat, rather than an end to it.";
			m_MaxDamage = 5000f;
			m_Range = 5000f;
			m_FuelBurnRate = 5f;
			m_TurnRate = 0.09f;
			m_MarketPrice = 15000;
			CargoVisualPrefabID = 13;
			break;
		case ENuclearDeviceType.EXP_MEGATON:
			Name = "Project Megaton";
			Desc = "Of unknown origin, this nuclear device is utterly devastating. Its sheer power implies that it was intended for some use beyond the scope of mere ship-to-ship combat.";
			m_MaxDamage = 50000f;
			m_Range = 70000f;
			m_FuelBurnRate = 5f;
			m_TurnRate = 0.09f;
			m_MarketPrice = 82000;
			CargoVisualPrefabID = 57;
			break;
		case ENuclearDeviceType.WD_TACTICAL:
			Name = "Tactical Nuke";
			Desc = "Small nuke designed for close-range combat.";
			m_MaxDamage = 850f;
			m_Range = 2000f;
			m_FuelBurnRate = 5f;
			m_TurnRate = 0.25f;
			m_MarketPrice = 1850;
			m_IntimidationBonus = 5f;
			CargoVisualPrefabID = 15;
			break;
		}
	}

	/// <summary>
	/// The type and the level both come from one PLRand seeded with inSeed. Half the draws give a
	/// Tactical Nuke, and the rest cast Next() % 3 to the type enum. The level is
	/// RoundToInt(draw^inRarity * 3): a draw of 0.5 with rarity 2 gives 0.25 * 3 = 0.75, which
	/// rounds to level 1. A larger inRarity therefore pulls levels toward 0 for draws below 1.
	/// </summary>
	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand pLRand = new PLRand(inSeed);
		if (pLRand.NextFloat() < 0.5f)
		{
			return new PLNuclearDevice(ENuclearDeviceType.WD_TACTICAL, Mathf.RoundToInt(Mathf.Pow((float)pLRand.NextDouble(), inRarity) * 3f));
		}
		return new PLNuclearDevice((ENuclearDeviceType)(pLRand.Next() % 3), Mathf.RoundToInt(Mathf.Pow((float)pLRand.NextDouble(), inRarity) * 3f));
	}

	/// <summary>
	/// inSubTypeData is ignored and the subtype is cast straight to the type enum, so an unknown
	/// value builds a W.D. Small through the constructor's default.
	/// </summary>
	public static PLShipComponent CreateNuclearDeviceFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLNuclearDevice((ENuclearDeviceType)inSubType, inLevel);
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Max Damage") + "\n" + PLLocalize.Localize("Damage Range") + "\n" + PLLocalize.Localize("Fuel Burn Rate") + "\n" + PLLocalize.Localize("Turn Speed");
	}

	/// <summary>
	/// Each value lines up by position with a label in GetStatLineLeft. Damage scales with
	/// LevelMultiplier(0.15f), range and turn speed with LevelMultiplier(0.2f), and fuel burn is
	/// not scaled. Turn speed is shown times 100, so W.D. Small's 0.12 reads as 12 before level
	/// scaling.
	/// </summary>
	public override string GetStatLineRight()
	{
		return (MaxDamage * LevelMultiplier(0.15f)).ToString("0") + "\n" + (Range * LevelMultiplier(0.2f)).ToString("0") + "\n" + m_FuelBurnRate.ToString("0.0") + "\n" + (m_TurnRate * 100f * LevelMultiplier(0.2f)).ToString("0");
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + "\n" + PLLocalize.Localize("Intimidation");
	}

	public override string GetExtraLineRight()
	{
		// Shows the bonus as a percent: +10% for most types and +5% for the Tactical Nuke.
		return base.GetExtraLineRight() + "\n+" + IntimidationBonus.ToString("0") + "%";
	}

	public override void AddStats(PLShipStats inStats)
	{
		// Each device adds 1 to the signature, and 20 more once NuclearLaunchStage is 2 or higher.
		inStats.RASignature += 1f;
		if (inStats.Ship.NuclearLaunchStage >= 2)
		{
			inStats.RASignature += 20f;
		}
		// The percent is turned into a fraction, so 10 adds 0.1 to the ship total.
		inStats.IntimidationBonus += IntimidationBonus * 0.01f;
	}
}
