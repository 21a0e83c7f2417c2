/*
 * Laser turret variant. The constructor passes level and subtype data to the base, then overwrites
 * name, description, damage 60, fire delay 5, price 2000 and the infected damage type. Overrides
 * supply the power draw, damage label and prefab path.
 */
using UnityEngine;

public class PLCorruptedLaserTurret : PLLaserTurret
{
	public PLCorruptedLaserTurret(int inLevel = 0, int inSubTypeData = 0) : base(inLevel, inSubTypeData)
	{
		this.Name = "Corrupted Laser Turret";
		this.Desc = "A laser turret overgrown by the infection. Its beam carries the corruption into whatever it hits.";
		this.m_Damage = 60f;
		this.SubType = 7;
		this.FireDelay = 5f;
		this.m_MarketPrice = 2000;
		this.LaserDamageType = EDamageType.E_INFECTED;
	}

	public override void UpdateMaxPowerUsageWatts()
	{
		// Base draw is 3000 W, scaled by the level multiplier.
		this.m_MaxPowerUsage_Watts = 3000f * this.LevelMultiplier(0.2f, 1f);
	}

	protected override string GetDamageTypeString()
	{
		return "INFECTED (BEAM)";
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/CorruptedLaserTurret";
	}
}
