/*
 * Sets up a laser turret variant. The constructor passes zeros to the base and then overwrites the
 * name, description, damage, fire delay, subtype 4, price, range and cargo visual, along with the
 * requested level and subtype data. Power draw and the prefab path are overridden.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PLFocusLaserTurret : PLLaserTurret
{
    public PLFocusLaserTurret(int inLevel = 0, int inSubTypeData = 0) : base(0, 0)
    {
        this.Name = "Focused Laser Turret";
        this.Desc = "High powered laser weapon that is particularly powerful against hulls and ship systems. It is also capable of shooting down some missiles.";
        this.m_Damage = 100f;
        this.FireDelay = 6f;
        this.SubType = 4;
        this.m_MarketPrice = 9500;
        this.Level = inLevel;
        this.SubTypeData = (short)inSubTypeData;
        this.TurretRange = 8000f;
        this.CargoVisualPrefabID = 3;
    }

    public override void UpdateMaxPowerUsageWatts()
    {
        // The 12000 W base draw is scaled by the level-dependent factor from LevelMultiplier.
        this.m_MaxPowerUsage_Watts = 12000f * LevelMultiplier(0.2f, 1f);
    }

    protected override string GetTurretPrefabPath()
    {
        return "NetworkPrefabs/Component_Prefabs/FocusLaserTurret";
    }
}
