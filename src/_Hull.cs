/*
 * Models a ship's hull component: its integrity pool, its armor and defense values, how they feed
 * the ship's totals, and per-frame repair and damage. The enum-based constructor picks base stats
 * per hull type and doubles the maximum. Init then refills Current to the level-scaled maximum,
 * and AddStats adds the level-scaled figures to the shared PLShipStats. Tick and OnWarpToSector
 * change Current by subtype or ship condition, and Tick clamps it at the end of the frame, so
 * Current can leave its range only between a warp and the next Tick. Static factories build hulls
 * from a seed or from a saved subtype and level.
 */
using UnityEngine;

public class PLHull : PLShipComponent
{
	/// <summary>
	/// Builds a hull from explicit values. Unlike the enum constructor, this stores the maximum as
	/// given, without doubling it, and Current starts at that unscaled maximum.
	/// </summary>
	public PLHull(string inName, string inDesc, float inMaxHull, float inArmor, float inDefense, float inSysProtection) : base(inName, inDesc, ESlotType.E_COMP_HULL)
	{
		this.m_Max = inMaxHull;
		this.m_Current = this.Max;
		this.m_Armor = inArmor;
		this.m_Defense = inDefense;
		this.m_IconTexture = (Texture2D)Resources.Load("Icons/20_Hull");
	}

	public override string GetStatLineLeft()
	{
		// Subtype 9 gets a third row for the highest armor it can reach. The left and right stat
		// lines are split on "\n", so both must keep the same row order.
		if (this.SubType == 9)
		{
			return PLLocalize.Localize("Integrity", false) + "\n" + PLLocalize.Localize("Armor", false) + "\n" + PLLocalize.Localize("Armor (Max)", false);
		}
		return PLLocalize.Localize("Integrity", false) + "\n" + PLLocalize.Localize("Armor", false);
	}

	public override string GetStatLineRight()
	{
		if (this.SubType == 9)
		{
			// Armor is shown multiplied by 250. The third figure matches GetArmorForLayeredHull's
			// ceiling of 2, since 2 × 250 = 500 before level scaling.
			return (this.m_Max * base.LevelMultiplier(0.2f, 1f)).ToString("0") + "\n" + (this.Armor * 250f * base.LevelMultiplier(0.15f, 1f)).ToString("0") + "\n" + (500f * base.LevelMultiplier(0.15f, 1f)).ToString("0");
		}
		return (this.m_Max * base.LevelMultiplier(0.2f, 1f)).ToString("0") + "\n" + (this.Armor * 250f * base.LevelMultiplier(0.15f, 1f)).ToString("0");
	}

	public override void Init(PLInventory inInventory, int inNetID)
	{
		base.Init(inInventory, inNetID);
		// Refills integrity to the level-scaled maximum, replacing the unscaled value set in the
		// constructor. For a 1760 base maximum this sets Current to 1760 × LevelMultiplier(0.2f,
		// 1f).
		this.Current = this.Max * base.LevelMultiplier(0.2f, 1f);
	}

	/// <summary>
	/// Level and SubType are set before the switch, so the stored subtype always equals the type
	/// passed in, even when the stats come from the default case.
	/// </summary>
	public PLHull(EHullType inType, int inLevel = 0) : base(ESlotType.E_COMP_HULL)
	{
		this.m_IconTexture = (Texture2D)Resources.Load("Icons/20_Hull");
		this.Level = inLevel;
		this.SubType = (int)inType;
		switch (inType)
		{
		case EHullType.E_CCG_LIGHT_HULL:
			this.Name = "C.C.G. Light Hull";
			this.Desc = "A lighter mass version of the C.C.G. Hull. It was designed by the W.D. Corporation and uses a carbon-carbon-graphite bond for increased strength and reduced mass.";
			this.m_Max = 750f;
			this.m_Armor = 0.15f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 1550;
			break;
		case EHullType.E_CCG_HULL:
		// The default label shares this case, so any EHullType value without its own case gets the
		// standard hull stats.
		default:
			this.Name = "C.C.G. Hull";
			this.Desc = "Designed by the W.D. Corporation after the Old Wars. It uses a carbon-carbon-graphite bond for increased strength and reduced mass. Famous for its reliability.";
			this.m_Max = 880f;
			this.m_Armor = 0.3f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 3550;
			this.CargoVisualPrefabID = 1;
			break;
		case EHullType.E_PHASEDRONE_HULL:
			this.Name = "Phase Drone Hull";
			this.Desc = "A special hull designed for a phase drone. It can withstand a multitude of warps in a short span of time.";
			this.m_Max = 550f;
			this.m_Armor = 0.4f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 2750;
			this.CargoVisualPrefabID = 1;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_NANO_ACTIVE_HULL:
			this.Name = "Nano-Active Hull";
			this.Desc = "Utilizing Polytechnic Federation technology, this component employs trillions of nano-bots that repair segments of the hull during warp travel.";
			this.m_Max = 810f;
			this.m_Armor = 0.2f;
			this.m_Defense = 0.4f;
			this.m_MarketPrice = 4250;
			this.CargoVisualPrefabID = 4;
			break;
		case EHullType.E_CCG_MILITARYGRADE:
			this.Name = "C.C.G. Hull - Military Grade";
			this.Desc = "W.D. Corporation's high-end C.C.G. hull. Very dense and durable, it is specially designed for warships and combat vessels.";
			this.m_Max = 1250f;
			this.m_Armor = 0.4f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 8200;
			this.CargoVisualPrefabID = 6;
			break;
		case EHullType.E_CORRUPTED_DRONE_HULL:
			this.Name = "Sentry Drone Hull";
			this.Desc = "A massive and sturdy hull designed by Tricorp for its sentry drones.";
			this.m_Max = 5800f;
			this.m_Armor = 0.3f;
			this.m_Defense = 0.3f;
			this.m_MarketPrice = -1;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_INFECTED_CARRIER_HULL:
			this.Name = "Infected Carrier Hull";
			this.Desc = "";
			this.m_Max = 3600f;
			this.m_Armor = 0.75f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 750;
			this.CargoVisualPrefabID = 1;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_INFECTED_FIGHTER_HULL:
			this.Name = "Infected Fighter Hull";
			this.Desc = "";
			this.m_Max = 750f;
			this.m_Armor = 0.35f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 1550;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_DESTROYER_HULL:
			this.Name = "W.D. Destroyer Hull";
			this.Desc = "Custom hull for a W.D. Destroyer-class starship. It has a high integrity and is well-armored.";
			this.m_Max = 1250f;
			this.m_Armor = 0.6f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 4000;
			this.CargoVisualPrefabID = 6;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_LAYERED_HULL:
			this.Name = "Layered Hull";
			this.Desc = "A hull with armor that scales with its current integrity. Due to layers of reinforced plates, its armoring is stronger when the hull integrity is lower.";
			this.m_Max = 700f;
			this.m_Armor = 0f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 8000;
			this.CargoVisualPrefabID = 6;
			this.Experimental = true;
			break;
		case EHullType.E_NANO_MACHINES:
			this.Name = "Nano Machines";
			this.Desc = "A swarm of nano machines.";
			this.m_Max = 9350f;
			this.m_Armor = 0.15f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 25000;
			this.CargoVisualPrefabID = 6;
			this.Experimental = true;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_DEATHSEEKER_SC_HULL:
			this.Name = "Deathwarden Hull";
			this.Desc = "A sturdy hull designed for the Deathwarden drone.";
			this.m_Max = 2850f;
			this.m_Armor = 0.55f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 8200;
			this.CargoVisualPrefabID = 6;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_OBSOLETE_HULL:
			this.Name = "Discount C.C.G. Hull";
			this.Desc = "A cheaper version of the C.C.G. Hull.";
			this.m_Max = 200f;
			this.m_Armor = 0.05f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 500;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_HUMAN_OLDWARS_HULL:
			this.Name = "Interceptor Hull";
			this.Desc = "This hull is exceptionally strong and has unique properties that allow field repairs, yet it isn’t compatible with shields.";
			this.m_Max = 700f;
			this.m_Armor = 1f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 8200;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_WARP_GUARDIAN_HULL:
			this.Name = "Warp Guardian Hull";
			this.Desc = "This hull is exceptionally strong";
			this.m_Max = 90000f;
			this.m_Armor = 1f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 8200;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EHullType.E_POLYTECH_HULL:
			this.Name = "Polytech Hull";
			this.Desc = "Utilizing Polytechnic Federation technology, this component employs trillions of nano-bots that repair segments of the hull during warp travel.";
			this.m_Max = 1210f;
			this.m_Armor = 0.2f;
			this.m_Defense = 0.4f;
			this.m_MarketPrice = 4250;
			this.CargoVisualPrefabID = 4;
			break;
		case EHullType.SUB_HULL:
			this.Name = "URV Hull";
			this.Desc = "Well-armored.";
			this.m_Max = 800f;
			this.m_Armor = 0.5f;
			this.m_Defense = 0.2f;
			this.m_MarketPrice = 9000;
			this.CargoVisualPrefabID = 6;
			this.CanBeDroppedOnShipDeath = false;
			break;
		}
		// Doubling comes after the switch, so every type gets it: the standard hull's 880 becomes
		// 1760, and Current is then filled to that doubled value.
		this.m_Max *= 2f;
		this.m_Current = this.Max;
	}

	/// <summary>
	/// Armor grows as the ship's total integrity falls. The ratio is clamped to 0..1, inverted and
	/// doubled, giving 0 at full health and 2 at zero. For example, 300 of 1200 gives (1 - 0.25) ×
	/// 2 = 1.5. Without stats, or with a zero maximum, it returns 0, which also avoids dividing by
	/// zero.
	/// </summary>
	private float GetArmorForLayeredHull()
	{
		if (this.ShipStats != null && this.ShipStats.HullMax != 0f)
		{
			return (1f - Mathf.Clamp01(this.ShipStats.HullCurrent / this.ShipStats.HullMax)) * 2f;
		}
		return 0f;
	}

	public override void AddStats(PLShipStats inStats)
	{
		// Max, Armor and Defense are stored unscaled and are scaled here with different level
		// factors. Current is added as it is, because Init and Tick already keep it on the scaled
		// range.
		inStats.HullMax += this.Max * base.LevelMultiplier(0.2f, 1f);
		inStats.HullCurrent += this.Current;
		inStats.HullArmor += this.Armor * base.LevelMultiplier(0.15f, 1f);
		inStats.HullDefense += this.Defense * base.LevelMultiplier(0.5f, 1f);
		// Subtype 5 raises the ship's EM signature by 5 while the ship's alert level is above
		// zero.
		if (this.SubType == 5 && this.ShipStats.Ship.AlertLevel > 0)
		{
			inStats.EMSignature += 5f;
		}
	}

	public float Current
	{
		get
		{
			return this.m_Current;
		}
		// The setter does no clamping. Values above the cap or below zero persist until the next
		// Tick clamps them.
		set
		{
			this.m_Current = value;
		}
	}

	/// <summary>
	/// This is the base maximum before level scaling. The effective cap is Max ×
	/// LevelMultiplier(0.2f, 1f), as AddStats and Tick compute it.
	/// </summary>
	public float Max
	{
		get
		{
			return this.m_Max;
		}
		set
		{
			this.m_Max = value;
		}
	}

	public float Armor
	{
		get
		{
			return this.m_Armor;
		}
		set
		{
			this.m_Armor = value;
		}
	}

	public float Defense
	{
		get
		{
			return this.m_Defense;
		}
		set
		{
			this.m_Defense = value;
		}
	}

	/// <summary>
	/// The remainder of Next() by 4 picks the hull type. The level is a seeded roll raised to
	/// inRarity, scaled by 3.7 and rounded: a roll of 0.5 with rarity 2 gives 0.25 × 3.7 = 0.925,
	/// which is level 1.
	/// </summary>
	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		return new PLHull((EHullType)(plrand.Next() % 4), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 3.7f));
	}

	/// <summary>
	/// Rebuilds a hull from its saved subtype and level through the enum constructor, so the stats
	/// come from the same table as for a new hull.
	/// </summary>
	public static PLShipComponent CreateHullFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLHull((EHullType)inSubType, inLevel);
	}

	public override void OnWarpToSector(PLSectorInfo sectorInfo)
	{
		base.OnWarpToSector(sectorInfo);
		// Two subtypes repair only on arrival in a sector not yet visited: subtype 3 closes 20% of
		// the gap to the ship's total HullMax, and subtype 16 closes 35%. For example, Current 400
		// and HullMax 1400 under subtype 3 give 400 + 0.2 × 1000 = 600. The target is the ship
		// total, so Tick's clamp may cut the result back to this hull's own cap.
		if (this.SubType == 3)
		{
			if (!sectorInfo.Visited)
			{
				this.Current = Mathf.Lerp(this.Current, this.ShipStats.HullMax, 0.2f);
			}
		}
		else if (this.SubType == 16 && !sectorInfo.Visited)
		{
			this.Current = Mathf.Lerp(this.Current, this.ShipStats.HullMax, 0.35f);
		}
	}

	public override void Tick()
	{
		base.Tick();
		// Nothing runs without ship stats, and this early return keeps every step below from
		// reading a null ShipStats.
		if (this.ShipStats == null)
		{
			return;
		}
		// Armor is recomputed every frame from the integrity ratio, so any Armor value set
		// elsewhere for subtype 9 is overwritten.
		if (this.SubType == 9)
		{
			this.Armor = this.GetArmorForLayeredHull();
		}
		// Per-second regeneration, scaled by frame time, applies only while the hull is equipped
		// on a ship that has not been destroyed and long-range comms are not disabled. Subtype 6
		// gains 65 per second and subtype 11 gains 16.
		if (this.ShipStats.Ship != null && !this.ShipStats.Ship.HasBeenDestroyed && this.IsEquipped && PLServer.Instance != null && !PLServer.Instance.LongRangeCommsDisabled)
		{
			if (this.SubType == 6)
			{
				this.Current += 65f * Time.deltaTime;
			}
			if (this.SubType == 11)
			{
				this.Current += 16f * Time.deltaTime;
			}
		}
		// Subtype 12 regenerates 6 per second under the same ship conditions, but without the
		// server or comms check.
		if (this.ShipStats.Ship != null && this.SubType == 12 && !this.ShipStats.Ship.HasBeenDestroyed && this.IsEquipped)
		{
			this.Current += 6f * Time.deltaTime;
		}
		// Test ships regenerate 1000 per second whatever the hull subtype is.
		if (this.ShipStats.Ship != null && this.ShipStats.Ship.IsTestShip && !this.ShipStats.Ship.HasBeenDestroyed && this.IsEquipped)
		{
			this.Current += 1000f * Time.deltaTime;
		}
		// Ships of the tentacle-eye type regenerate 4 per second on top of any other gains.
		if (this.ShipStats.Ship != null && this.ShipStats.Ship.ShipTypeID == EShipType.E_ALIEN_TENTACLE_EYE && !this.ShipStats.Ship.HasBeenDestroyed && this.IsEquipped)
		{
			this.Current += 4f * Time.deltaTime;
		}
		// In a sector whose current encounter disables shields, the ship takes 10 infected damage
		// at most once per second. This happens only outside warp, after the game has started,
		// while the player ship survives, and only on the master client. LastSectorDamageTime
		// starts at float.MinValue, so the first hit lands at once.
		if (PLServer.Instance != null && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().DisableShieldsInSector && !this.ShipStats.Ship.InWarp && PLServer.Instance.GameHasStarted && !PLServer.Instance.PlayerShipIsDestroyed && Time.time - this.LastSectorDamageTime > 1f && PhotonNetwork.isMasterClient)
		{
			this.LastSectorDamageTime = Time.time;
			this.ShipStats.Ship.TakeDamage(10f, true, EDamageType.E_INFECTED, 1f, -1, null, -1);
		}
		// This runs last, so every gain above is capped to 0..Max × LevelMultiplier(0.2f, 1f) in
		// the same frame.
		this.Current = Mathf.Clamp(this.Current, 0f, this.Max * base.LevelMultiplier(0.2f, 1f));
	}

	private float m_Current;

	private float m_Max;

	private float m_Armor;

	private float m_Defense;

	private float LastSectorDamageTime = float.MinValue;
}
