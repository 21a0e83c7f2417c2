/*
 * Sets a heavy PLTurret's stats in the constructor: 170 damage, FireDelay 3.5, projectile speed
 * 1200, range 5000, price 3200. PLRailgunTurretAncient runs this constructor first and then
 * overwrites most of these values.
 */
using UnityEngine;

public class PLRailgunTurret : PLTurret
{
	public PLRailgunTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		this.Name = "Railgun Turret";
		this.Desc = "Turret that fires fast, heavy slugs. It deals high physical damage but needs time to charge.";
		this.m_Damage = 170f;
		this.SubType = 0;
		this.FireDelay = 3.5f;
		this.m_MarketPrice = 3200;
		this.m_MaxPowerUsage_Watts = 5000f;
		this.m_ProjSpeed = 1200f;
		this.TurretRange = 5000f;
		this.CargoVisualPrefabID = 3;
		this.Level = inLevel;
		this.SubTypeData = (short)inSubTypeData;
		this.FireTurretSoundSFX = "play_ship_generic_external_weapon_railgun_shoot";
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/RailgunTurret";
	}
}
