/*
 * Sets an energy PLTurret's stats in the constructor: 150 damage, FireDelay 3, projectile speed
 * 1000, range 6000, 0.15 heat on fire. Its overrides give the "ENERGY" damage label and the prefab
 * path, and no FireTurretSoundSFX is assigned here.
 */
using UnityEngine;

public class PLSylvassiTurret : PLTurret
{
	public PLSylvassiTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		this.Name = "Sylvassi Turret";
		this.Desc = "Alien turret that fires energy bolts with little heat buildup.";
		this.m_Damage = 150f;
		this.SubType = 17;
		this.FireDelay = 3f;
		this.m_MarketPrice = 12000;
		this.m_MaxPowerUsage_Watts = 5500f;
		this.m_ProjSpeed = 1000f;
		this.TurretRange = 6000f;
		this.HeatGeneratedOnFire = 0.15f;
		this.CargoVisualPrefabID = 3;
		this.Level = inLevel;
		this.SubTypeData = (short)inSubTypeData;
	}

	protected override string GetDamageTypeString()
	{
		return "ENERGY";
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/SylvassiTurret";
	}
}
