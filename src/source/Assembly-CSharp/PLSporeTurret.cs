/*
 * Sets the spore turret's fixed stats, its level and its prefab path; firing is left to the
 * PLTurret base class.
 */
using UnityEngine;

public class PLSporeTurret : PLTurret
{
	public PLSporeTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		this.Name = "Spore Turret";
		this.Desc = "";
		this.m_Damage = 550f;
		this.SubType = 8;
		this.m_MarketPrice = 2800;
		this.m_MaxPowerUsage_Watts = 900f;
		this.m_ProjSpeed = 500f;
		this.FireDelay = 10f;
		this.TurretRange = 60000f;
		this.Level = inLevel;
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/SporeTurret";
	}
}
