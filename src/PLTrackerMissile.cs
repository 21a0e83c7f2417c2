/*
 * Describes one tracker missile ship component, with stats chosen by missile type in the
 * constructor. SubTypeData holds the rounds left and AmmoCapacity the full load, and the two feed
 * the ammo stat line and the sell or buy price. Static factories build instances from a stored
 * subtype hash or from a seeded random roll. The stat line overrides give left-side labels and
 * right-side values that must stay in the same row order.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLTrackerMissile : PLShipComponent
{
    /// <summary>
    /// PrefabID 0 and AmmoCapacity 20 are preset, so each case sets only what differs.
    /// REACTOR_TARGETED keeps both presets.
    /// </summary>
    public PLTrackerMissile(ETrackerMissileType inType, int inLevel = 0, int inSubTypeData = 0) : base(ESlotType.E_COMP_TRACKERMISSILE)
    {
        this.Level = inLevel;
        this.SubType = (int)inType;
        this.PrefabID = 0;
        this.AmmoCapacity = 20;
        switch (inType)
        {
            case ETrackerMissileType.WD_SPECIAL:
                this.Desc = "Tracker missile with greatly increased physical damage due to an upgraded W.D. warhead.";
                this.Damage = 480f;
                this.Speed = 6f;
                this.DamageType = EDamageType.E_PHYSICAL;
                this.m_MarketPrice = 2500;
                this.MissileRefillPrice = 120;
                this.PrefabID = 1;
                break;
            case ETrackerMissileType.SHIELD_PIERCE:
                this.Desc = "Tracker missile that is focused on disabling enemy shields.";
                this.Damage = 180f;
                this.Speed = 4f;
                this.DamageType = EDamageType.E_SHIELD_PIERCE_PHYS;
                this.m_MarketPrice = 3100;
                this.MissileRefillPrice = 200;
                this.PrefabID = 2;
                this.AmmoCapacity = 12;
                break;
            case ETrackerMissileType.REACTOR_TARGETED:
                this.Desc = "Missile with unique tracking technology that will seek out and damage a targeted ship's reactor.";
                this.Damage = 205f;
                this.Speed = 4f;
                this.DamageType = EDamageType.E_REACTOR_TARGETED_PHYS;
                this.m_MarketPrice = 2500;
                this.MissileRefillPrice = 150;
                break;
            case ETrackerMissileType.STRAIGHTSHOT:
                this.Desc = "Missile with very limited tracking capability but has high damage and speed.";
                this.Damage = 650f;
                this.Speed = 10f;
                this.DamageType = EDamageType.E_PHYSICAL;
                this.m_MarketPrice = 5500;
                this.MissileRefillPrice = 300;
                this.PrefabID = 3;
                this.AmmoCapacity = 15;
                break;
            case ETrackerMissileType.BIO:
                this.Desc = "Dangerous missile that inflicts acidic damage.";
                this.Damage = 550f;
                this.Speed = 8f;
                this.DamageType = EDamageType.E_BIOHAZARD;
                this.m_MarketPrice = 8500;
                this.MissileRefillPrice = 800;
                this.PrefabID = 4;
                this.AmmoCapacity = 10;
                break;
            case ETrackerMissileType.ARMOR_PIERCE:
                this.Desc = "Hardened tracker missile designed to deal damage to armored targets";
                this.Damage = 300f;
                this.Speed = 8f;
                this.DamageType = EDamageType.E_ARMOR_PIERCE_PHYS;
                this.m_MarketPrice = 3500;
                this.MissileRefillPrice = 200;
                this.PrefabID = 5;
                this.AmmoCapacity = 10;
                break;
            case ETrackerMissileType.SYSTEM_DAMAGE:
                this.Desc = "Special missile that inflicts 4x extra damage to the targeted system. In addition it can start fires on enemy crewed ships and deals 2x damage to warp drive charge";
                this.Damage = 260f;
                this.Speed = 8f;
                this.DamageType = EDamageType.E_SYSTEM_DAMAGE;
                this.m_MarketPrice = 4500;
                this.MissileRefillPrice = 200;
                this.PrefabID = 6;
                this.AmmoCapacity = 10;
                break;
            case ETrackerMissileType.FB_MISSILE:
                this.Desc = "Special missile that inflicts 4x extra damage to the targeted system. In addition it can start fires on enemy crewed ships and deals 2x damage to warp drive charge";
                this.Damage = 310f;
                this.Speed = 8f;
                this.DamageType = EDamageType.E_SYSTEM_DAMAGE;
                this.m_MarketPrice = 6000;
                this.MissileRefillPrice = 300;
                this.PrefabID = 7;
                this.AmmoCapacity = 12;
                break;
            case ETrackerMissileType.TORPEDO:
                this.Desc = "Torpedo";
                this.Damage = 410f;
                this.Speed = 2f;
                this.DamageType = EDamageType.E_PHYSICAL;
                this.m_MarketPrice = 6000;
                this.MissileRefillPrice = 300;
                this.PrefabID = 5;
                this.AmmoCapacity = 12;
                this.AI_MinTargetingRange = 150f;
                this.AI_Linecast_EdgeExtents = 5f;
                break;
            // Any type not listed, including an int from CreateTrackerMissileFromHash that matches
            // no case, gets these stats. That means PrefabID 0 and a load of 40.
            default:
                this.Desc = "Fast and agile homing missile suitable for damaging quicker ships.";
                this.Damage = 360f;
                this.Speed = 12f;
                this.DamageType = EDamageType.E_PHYSICAL;
                this.m_MarketPrice = 1850;
                this.MissileRefillPrice = 80;
                this.AmmoCapacity = 40;
                break;
        }

        this.Name = GetNameFromSubtype(inType);
        // On the master client an inSubTypeData of 0 means a new item, so it starts full, e.g. the
        // default type starts with 40. On other clients, or with a nonzero value, the value passes
        // through as is, so a client keeps 0.
        if (PhotonNetwork.isMasterClient && inSubTypeData == 0)
        {
            this.SubTypeData = (short)this.AmmoCapacity;
            return;
        }
        this.SubTypeData = (short)inSubTypeData;
    }

    /// <summary>
    /// Types without a case, such as the default tracker, fall through to the generic name.
    /// </summary>
    public static string GetNameFromSubtype(ETrackerMissileType inType)
    {
        switch (inType)
        {
            case ETrackerMissileType.WD_SPECIAL:
                return "W.D. Special";
            case ETrackerMissileType.SHIELD_PIERCE:
                return "Shield Piercer";
            case ETrackerMissileType.REACTOR_TARGETED:
                return "Reactor Buster";
            case ETrackerMissileType.STRAIGHTSHOT:
                return "Straight Shot";
            case ETrackerMissileType.BIO:
                return "Acid Missile";
            case ETrackerMissileType.ARMOR_PIERCE:
                return "Armor Piercing Missile";
            case ETrackerMissileType.SYSTEM_DAMAGE:
                return "System Damage Missile";
            case ETrackerMissileType.FB_MISSILE:
                return "F.B. Missile";
            case ETrackerMissileType.TORPEDO:
                return "Torpedo";
        }
        return "Tracker Missile";
    }

    public float GetDamageAmount()
    {
        return this.Damage * this.LevelMultiplier(0.1f, 1f);
    }

    /// <summary>
    /// Its rows must line up with GetStatLineRight: Damage, Speed, Ammo Capacity, after the base
    /// rows.
    /// </summary>
    public override string GetStatLineLeft()
    {
        return base.GetStatLineLeft() + "\n" + PLLocalize.Localize("Damage", false) + "\n" + PLLocalize.Localize("Speed", false) + "\n" + PLLocalize.Localize("Ammo Capacity", false);
    }

    public override string GetStatLineRight()
    {
        // Speed is shown times five, so Speed 12 displays as 60. Damage is rounded to a whole
        // number.
        return base.GetStatLineRight() + "\n" + this.GetDamageAmount().ToString("0") + "\n" + (this.Speed * 5f).ToString("0") + "\n" + this.AmmoCapacity.ToString();
    }

    /// <summary>
    /// The subtype int is cast straight to the enum, so an unknown value builds the default missile
    /// and keeps the given ammo count.
    /// </summary>
    public static PLShipComponent CreateTrackerMissileFromHash(int inSubType, int inLevel, int inSubTypeData)
    {
        return new PLTrackerMissile((ETrackerMissileType)inSubType, inLevel, inSubTypeData);
    }

    /// <summary>
    /// Scales the base price by the fraction of ammo left. With a base price of 1850 and 10 of 40
    /// rounds, 1850 × 0.25 = 462.5, which Mathf.RoundToInt rounds to 462. An empty launcher is
    /// worth 0. Every constructor branch gives a positive AmmoCapacity, so the division never
    /// divides by zero.
    /// </summary>
    public override int GetScaledMarketPrice(bool inIsSellPrice)
    {
        return Mathf.RoundToInt((float)base.GetScaledMarketPrice(inIsSellPrice) * ((float)this.SubTypeData / (float)this.AmmoCapacity));
    }

    /// <summary>
    /// The same seed always gives the same missile. The first float splits into four 10% bands, for
    /// armor pierce, system damage, shield pierce and straight shot. The other 60% picks enum value
    /// Next() % 3.
    /// </summary>
    public static new PLShipComponent CreateRandom(float inRarity, int inSeed)
    {
        PLRand plrand = new PLRand(inSeed);
        float num = plrand.NextFloat();
        if (num < 0.1f)
        {
            return new PLTrackerMissile(ETrackerMissileType.ARMOR_PIERCE, 0, 0);
        }
        if (num < 0.2f)
        {
            return new PLTrackerMissile(ETrackerMissileType.SYSTEM_DAMAGE, 0, 0);
        }
        if (num < 0.3f)
        {
            return new PLTrackerMissile(ETrackerMissileType.SHIELD_PIERCE, 0, 0);
        }
        if (num < 0.4f)
        {
            return new PLTrackerMissile(ETrackerMissileType.STRAIGHTSHOT, 0, 0);
        }
        return new PLTrackerMissile((ETrackerMissileType)(plrand.Next() % 3), 0, 0);
    }

    /// <summary>
    /// Base damage before the level multiplier in GetDamageAmount.
    /// </summary>
    public float Damage;

    public float Speed;

    public EDamageType DamageType;

    public int PrefabID;

    /// <summary>
    /// The full load that SubTypeData is filled to, and the divisor in GetScaledMarketPrice.
    /// </summary>
    public int AmmoCapacity;

    public int TargetedSystemID;

    public int MissileRefillPrice;

    /// <summary>
    /// Both AI values keep these defaults for every type except TORPEDO, which lowers them to 150
    /// and 5.
    /// </summary>
    public float AI_MinTargetingRange = 300f;

    public float AI_Linecast_EdgeExtents = 50f;
}
