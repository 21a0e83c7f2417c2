/*
 * Describes one timed status effect on a pawn. The constructor picks a default duration, a range
 * and an optional visual prefab from the effect type, then scales the duration by strength to get
 * EndTime. GetTypeAsString maps the type to a display label.
 */
using UnityEngine;

public class PawnStatusEffect
{
    public string PawnEffectPrefabName = "";

    public int StartTime;

    public int EndTime;

    public int DefaultDurationMs;

    public float Strength;

    public float Range;

    public EPawnStatusEffectType Type;

    public Vector3 PawnEffectPrefab_Offset;

    /// <summary>
    /// The start time is in milliseconds, and strength scales both the stored value and the
    /// duration.
    /// </summary>
    public PawnStatusEffect(int start, EPawnStatusEffectType type, float strength)
    {
        this.StartTime = start;
        this.Type = type;
        this.Strength = strength;
        this.Range = 0f;
        // 120000 is the default for every type that neither switch case below overrides.
        this.DefaultDurationMs = 120000;
        switch (type)
        {
            case EPawnStatusEffectType.REVIVAL:
                {
                    this.DefaultDurationMs = 300000;
                    break;
                }
            // The team variants get a range of 7. All other types keep a range of 0.
            case EPawnStatusEffectType.SPICY_TEAM:
            case EPawnStatusEffectType.HEAL_TEAM:
                {
                    this.Range = 7f;
                    this.DefaultDurationMs = 300000;
                    break;
                }
        }
        // Only HEAL_TEAM, SPICY_TEAM and MOLTEN get a prefab name and an offset of one unit down.
        // Every other type keeps the empty name and a zero offset.
        switch (type)
        {
            case EPawnStatusEffectType.HEAL_TEAM:
                {
                    this.PawnEffectPrefabName = "HealBerryAOE";
                    this.PawnEffectPrefab_Offset = new UnityEngine.Vector3(0f, -1f, 0f);
                    break;

                }
            case EPawnStatusEffectType.SPICY_TEAM:
                {
                    this.PawnEffectPrefabName = "SpicyAOE";
                    this.PawnEffectPrefab_Offset = new UnityEngine.Vector3(0f, -1f, 0f);
                    break;

                }
            case EPawnStatusEffectType.MOLTEN:
                {
                    this.PawnEffectPrefabName = "Molten";
                    this.PawnEffectPrefab_Offset = new UnityEngine.Vector3(0f, -1f, 0f);
                    break;
                }

        }
        // As an example, a HEAL_TEAM effect started at 1000 with strength 0.5 gets EndTime = 1000
        // + round(300000 × 0.5) = 151000. A strength of 0 makes EndTime equal to start, and a
        // negative strength puts EndTime before start.
        this.EndTime = start + UnityEngine.Mathf.RoundToInt ((float)this.DefaultDurationMs * strength);
    }

    public string GetTypeAsString()
    {
        switch (this.Type)
        {
            case EPawnStatusEffectType.ACCURACY:
                {
                    return "Accuracy Bonus";
                }
            case EPawnStatusEffectType.HEARTY:
                {
                    return "Damage Resistance";
                }
            case EPawnStatusEffectType.EMERGENCY:
                {
                    return "Fire Resistance";
                }
            case EPawnStatusEffectType.HEALTH_REGEN:
                {
                    return "Health Regen";
                }
            case EPawnStatusEffectType.OXYGEN:
                {
                    return "Oxygen Bonus";
                }
            case EPawnStatusEffectType.REVIVAL:
                {
                    return "Long Life Biscuit";
                }
            case EPawnStatusEffectType.STAMINA:
                {
                    return "Stamina Bonus";
                }
            case EPawnStatusEffectType.SUPER_FULL:
                {
                    return "Super Full";
                }
            // SPICY and SPICY_TEAM share one label, and HEAL_TEAM reuses the HEALTH_REGEN label.
            // Any type not listed falls through to the empty string.
            case EPawnStatusEffectType.SPICY:
            case EPawnStatusEffectType.SPICY_TEAM:
                {
                    return "Increased weapon damage";
                }
            case EPawnStatusEffectType.LUCKY:
                {
                    return "Increased biscuit sell success chance";
                }
            case EPawnStatusEffectType.MOLTEN:
                {
                    return "Damaging nearby enemies";
                }
            case EPawnStatusEffectType.GRENADE_DMG_UP:
                {
                    return "Increased grenade damage";
                }
            case EPawnStatusEffectType.HEAL_TEAM:
                {
                    return "Health Regen";
                }
            case EPawnStatusEffectType.GUN_COOLING:
                {
                    return "Gun Cooling";
                }
            case EPawnStatusEffectType.LIFESTEAL:
                {
                    return "Lifesteal";
                }
        }
        return "";
    }
}
