/*
 * Defines a scrapper variant of the laser turret. Its constructor replaces the inherited stats,
 * sound cues and market data with its own values, and the class points the turret at its own
 * prefab path.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLScrapperTurret : PLLaserTurret
{
	/// <summary>
	/// The base is always built with zeros, and the caller's level and subtype data are assigned
	/// below. UpdateMaxPowerUsageWatts is called last so that it runs after every stat here has
	/// been set.
	/// </summary>
	public PLScrapperTurret(int inLevel = 0, int inSubTypeData = 0) : base(0, 0)
	{
		Name = "Scrapper Turret";
		Desc = "Laser turret that has been modified by the W.D. Corporation. It can rip off chunks of hull and create scrap that can be sold or processed.";
		m_Damage = 36f;
		FireDelay = 4f;
		SubType = 16;
		m_MarketPrice = 3500;
		Level = inLevel;
		SubTypeData = (short)inSubTypeData;
		TurretRange = 8000f;
		CargoVisualPrefabID = 3;
		Experimental = true;
		PlayShootSFX = "play_ship_generic_external_weapon_laser_shoot";
		StopShootSFX = "";
		PlayProjSFX = "play_ship_generic_external_weapon_laser_projectile";
		StopProjSFX = "stop_ship_generic_external_weapon_laser_projectile";
		UpdateMaxPowerUsageWatts();
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/ScrapperTurret";
	}
}
