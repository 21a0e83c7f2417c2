/*
 * Shield generator ship component. The constructor sets integrity, charge rate, minimum integrity,
 * price and power per type, then fills the shield. AddStats adds this generator's level-scaled
 * values into the ship totals, and ShipUpdate charges the generator from those ship-wide totals
 * each frame. Tick requests full power while charging and a quarter otherwise.
 */
using UnityEngine;

public class PLShieldGenerator : PLPoweredShipComponent
{
	private float m_Current;

	/// <summary>
	/// Base integrity before level scaling; CurrentMax applies the multiplier.
	/// </summary>
	private float m_Max;

	public float ChargeRateMax;

	/// <summary>
	/// Set to half the charge rate by SetStats.
	/// </summary>
	public float RecoveryRate;

	public float MinIntegrityAfterDamage;

	public float MinIntegrityForBubble = 5f;

	/// <summary>
	/// ShipUpdate adds the recovery rate only while Current is below this value.
	/// </summary>
	public int MinIntegrityToCreateBubble;

	public PLShieldGenerator(EShieldGeneratorType inType, int inLevel = 0) : base(ESlotType.E_COMP_SHLD)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.m_IconTexture = (Texture2D)Resources.Load("Icons/18_Shields");
		this.SysInstConduit = 1;
		this.CargoVisualPrefabID = 8;
		switch (inType)
		{
		case EShieldGeneratorType.E_SG_HEAVY_TACTICAL_HOLOSCREEN:
			this.SetStats("Heavy Tactical Holoscreen", "A reinforced version of the tactical holoscreen. It holds more integrity but charges slowly.", 420f, 8f, 110f, 3000, 4200f);
			break;
		case EShieldGeneratorType.E_SG_CGF_MINI:
			this.SetStats("C.G.F. Mini Shield Generator", "Small shield generator made by the Colonial Gear Foundry. Weak, but it recovers quickly.", 200f, 13f, 40f, 1200, 2200f);
			break;
		case EShieldGeneratorType.E_SG_CGF_LIGHT:
			this.SetStats("C.G.F. Light Shield Generator", "Light shield generator made by the Colonial Gear Foundry. A reliable choice for small vessels.", 290f, 12f, 70f, 2000, 3000f);
			break;
		case EShieldGeneratorType.E_SG_CGF_HEAVY_SHIELD_GEN:
			this.SetStats("C.G.F. Heavy Shield Generator", "Heavy shield generator made by the Colonial Gear Foundry. It trades charge speed for integrity.", 400f, 11f, 120f, 3300, 4200f);
			break;
		case EShieldGeneratorType.E_SG_CGF_HEAVY_MK3:
			this.SetStats("C.G.F. Heavy Shield Generator MK3", "The third revision of the Colonial Gear Foundry's heavy shield generator.", 480f, 12f, 130f, 5200, 5200f);
			break;
		case EShieldGeneratorType.E_SG_GTC_BLUE_GOOSE:
			this.SetStats("G.T.C. Blue Goose", "Gentlemen Trade Commission shield generator with a very fast charge rate.", 350f, 16f, 80f, 4000, 4400f);
			break;
		case EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD:
			this.SetStats("W.D. Particle Shield", "W.D. Corporation shield generator that is more resistant to physical damage.", 320f, 10f, 80f, 2600, 3600f);
			break;
		case EShieldGeneratorType.E_SG_WD_PARTICLE_SHIELD_UP:
			this.SetStats("W.D. Particle Shield MK2", "Upgraded W.D. Corporation particle shield with even more resistance to physical damage.", 400f, 11f, 90f, 4200, 4600f);
			break;
		case EShieldGeneratorType.E_SG_BEAM_SHIELDS:
			this.SetStats("Beam Shield Generator", "Shield generator tuned to absorb beam weapons.", 330f, 11f, 80f, 3400, 4000f);
			break;
		case EShieldGeneratorType.E_SG_SECOND_HULL:
			this.SetStats("Second Hull", "A huge integrity reserve that acts almost like a second hull. It barely recharges.", 600f, 4f, 200f, 6500, 3000f);
			break;
		case EShieldGeneratorType.E_SG_SUPERIOR_BEAM_SHIELDS:
			this.SetStats("Superior Beam Shield Generator", "An improved beam shield with strong resistance to beam weapons.", 420f, 12f, 100f, 7800, 5000f);
			break;
		case EShieldGeneratorType.E_CORBINS_WALL:
			this.SetStats("Corbin's Wall", "A legendary shield generator with enormous integrity.", 650f, 9f, 160f, 11000, 6500f);
			break;
		case EShieldGeneratorType.E_FORTIFIED_HOLOSCREEN:
			this.SetStats("Fortified Holoscreen", "A holoscreen fortified with additional emitters.", 520f, 10f, 130f, 8500, 5600f);
			break;
		case EShieldGeneratorType.E_DENSE_PARTICLE_SHIELD:
			this.SetStats("Dense Particle Shield", "A dense particle field that is very resistant to physical damage.", 470f, 10f, 110f, 7200, 5400f);
			break;
		case EShieldGeneratorType.E_TETRAGONAL_SURFACE:
			this.SetStats("Tetragonal Surface", "A faceted shield that resists damage that is neither physical nor beam.", 460f, 12f, 110f, 7600, 5400f);
			break;
		case EShieldGeneratorType.E_XC7_SHIELDS:
			this.SetStats("XC-7 Shield Generator", "Experimental military shield generator.", 560f, 14f, 140f, 12000, 7000f);
			this.Experimental = true;
			break;
		case EShieldGeneratorType.E_GRIMCUTLASS_SHIELDS:
			this.SetStats("Grim Cutlass Shield Generator", "Shield generator salvaged from the Grim Cutlass.", 540f, 13f, 130f, 10000, 6600f);
			break;
		case EShieldGeneratorType.E_SYVASSI_SHIELDS:
			this.SetStats("Sylvassi Shield Generator", "Alien shield technology with a remarkable charge rate.", 500f, 18f, 100f, 14000, 6000f);
			break;
		case EShieldGeneratorType.E_POLYTECH_SHIELDS:
			this.SetStats("Polytech Shield Generator", "Shield generator built by the Polytech Federation.", 480f, 15f, 110f, 9000, 5600f);
			break;
		default:
			this.SetStats("Tactical Holoscreen", "Standard shield generator found on many ships. It offers balanced integrity and charge rate.", 300f, 9f, 70f, 1800, 3000f);
			break;
		}
		// Must come after the switch, because CurrentMax reads the m_Max that SetStats sets.
		this.m_Current = this.CurrentMax;
	}

	/// <summary>
	/// For the default Tactical Holoscreen: 300 integrity, 9 charge rate, so a 4.5 recovery rate,
	/// 70 minimum integrity, price 1800, 3000 watts.
	/// </summary>
	private void SetStats(string inName, string inDesc, float inMax, float inChargeRate, float inMinIntegrityAfterDamage, int inPrice, float inPower)
	{
		this.Name = inName;
		this.Desc = inDesc;
		this.m_Max = inMax;
		this.ChargeRateMax = inChargeRate;
		this.RecoveryRate = inChargeRate * 0.5f;
		this.MinIntegrityAfterDamage = inMinIntegrityAfterDamage;
		this.m_MarketPrice = inPrice;
		this.m_MaxPowerUsage_Watts = inPower;
	}

	public float Current
	{
		get
		{
			return this.m_Current;
		}
		set
		{
			this.m_Current = value;
		}
	}

	public float CurrentMax
	{
		get
		{
			return this.m_Max * this.LevelMultiplier(0.2f, 1f);
		}
	}

	public int MinIntegrityAfterDamageScaled
	{
		get
		{
			return Mathf.RoundToInt(this.MinIntegrityAfterDamage * this.LevelMultiplier(0.2f, 1f));
		}
	}

	/// <summary>
	/// Refills the shield after base initialisation, so a generator starts full when added to an
	/// inventory.
	/// </summary>
	public override void Init(PLInventory inInventory, int inNetID)
	{
		base.Init(inInventory, inNetID);
		this.Current = this.CurrentMax;
	}

	/// <summary>
	/// Several generators add into the same totals. Live charge rate is scaled by power input: a
	/// level-scaled rate of 9 at 50% power adds 4.5.
	/// </summary>
	public override void AddStats(PLShipStats inStats)
	{
		float chargeRate = this.ChargeRateMax * this.LevelMultiplier(0.5f, 1f);
		inStats.ShieldsMax += this.CurrentMax;
		inStats.ShieldsCurrent += this.Current;
		inStats.ShieldsChargeRateMax += chargeRate;
		inStats.ShieldsChargeRate += chargeRate * this.GetPowerPercentInput();
		inStats.ShieldsRecoveryRate += this.RecoveryRate * this.LevelMultiplier(0.5f, 1f);
	}

	public override void Tick()
	{
		base.Tick();
		if (this.ShipStats == null || this.ShipStats.isPreview)
		{
			return;
		}
		this.IsPowerActive = true;
		// Compares this generator's Current with the ship-wide maximum.
		this.m_RequestPowerUsage_Percent = (this.Current < this.ShipStats.ShieldsMax) ? 1f : 0.25f;
	}

	/// <summary>
	/// Charges from the ship totals, not the generator's own fields, and clamps between 0 and
	/// ShieldsMax. Example: Current 100, rate 9, frame 0.02 s gives 100.18.
	/// </summary>
	public static void ShipUpdate(PLShieldGenerator inShieldGenerator, PLShipInfoBase inShipInfo)
	{
		if (inShieldGenerator == null || inShipInfo.HasBeenDestroyed)
		{
			return;
		}
		float chargeRate = inShipInfo.MyStats.ShieldsChargeRate;
		if (inShieldGenerator.Current < inShieldGenerator.MinIntegrityToCreateBubble)
		{
			chargeRate += inShipInfo.MyStats.ShieldsRecoveryRate;
		}
		inShieldGenerator.Current = Mathf.Clamp(inShieldGenerator.Current + chargeRate * Time.deltaTime, 0f, inShipInfo.MyStats.ShieldsMax);
	}

	public override string GetStatLineLeft()
	{
		// Labels line up one-to-one with the values from GetStatLineRight.
		return PLLocalize.Localize("Integrity", false) + "\n" + PLLocalize.Localize("Charge Rate", false) + "\n" + PLLocalize.Localize("Min. Integrity", false);
	}

	public override string GetStatLineRight()
	{
		return this.CurrentMax.ToString("0") + "\n" + (this.ChargeRateMax * this.LevelMultiplier(0.5f, 1f)).ToString("0") + "\n" + this.MinIntegrityAfterDamageScaled.ToString("0");
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		// Levels run from 0 to 4 here because of the 3.7 factor; a draw of 0.9 with rarity 1 gives
		// round(3.33) = 3.
		return new PLShieldGenerator((EShieldGeneratorType)(plrand.Next() % (int)EShieldGeneratorType.E_SG_ID_MAX), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 3.7f));
	}

	public static PLShipComponent CreateShieldGeneratorFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLShieldGenerator((EShieldGeneratorType)inSubType, inLevel);
	}
}
