/*
 * Configures a light PLTurret wholly in its constructor: 60 damage, FireDelay 1.8, projectile
 * speed 800, range 4000, 0.2 heat on fire, price 2400. The caller's level and subtype data are
 * stored, the latter narrowed to short.
 */
using UnityEngine;

public class PLDefenderTurret : PLTurret
{
	public PLDefenderTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		this.Name = "Defender Turret";
		this.Desc = "A light, quick-firing turret designed for drones and escort craft.";
		this.m_Damage = 60f;
		this.SubType = 13;
		this.FireDelay = 1.8f;
		this.m_MarketPrice = 2400;
		this.m_MaxPowerUsage_Watts = 3000f;
		this.m_ProjSpeed = 800f;
		this.TurretRange = 4000f;
		this.HeatGeneratedOnFire = 0.2f;
		this.CargoVisualPrefabID = 3;
		this.Level = inLevel;
		this.SubTypeData = (short)inSubTypeData;
		this.FireTurretSoundSFX = "play_ship_generic_external_weapon_railgun_shoot";
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/DefenderTurret";
	}
}
