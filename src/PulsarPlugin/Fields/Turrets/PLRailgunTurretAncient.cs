/*
 * Runs the PLRailgunTurret constructor first, which supplies level, subtype data, visual prefab ID
 * and shoot sound. It then overwrites damage, FireDelay, price, power, speed and range, and marks
 * the turret Experimental.
 */
using UnityEngine;

public class PLRailgunTurretAncient : PLRailgunTurret
{
	public PLRailgunTurretAncient(int inLevel = 0, int inSubTypeData = 0) : base(inLevel, inSubTypeData)
	{
		this.Name = "Ancient Railgun Turret";
		this.Desc = "A railgun of unknown origin. Its slugs travel faster and hit harder than any modern design.";
		this.m_Damage = 240f;
		this.SubType = 18;
		this.FireDelay = 4f;
		this.m_MarketPrice = 14000;
		this.m_MaxPowerUsage_Watts = 7000f;
		this.m_ProjSpeed = 1600f;
		this.TurretRange = 7000f;
		this.Experimental = true;
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/RailgunTurretAncient";
	}
}
