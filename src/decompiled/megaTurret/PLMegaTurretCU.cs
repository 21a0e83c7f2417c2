/*
 * Long-range main-turret variant. It inherits all the charge, timing, hit and beam logic of the
 * base mega turret and changes only its stats, its beam colour, explosion ID 1 and its prefab.
 */
using UnityEngine;

public class PLMegaTurretCU : PLMegaTurret
{
	/// <summary>
	/// Sub type 1 matches case 1 of CreateMainTurretFromHash.
	/// </summary>
	public PLMegaTurretCU(int inLevel = 0, int inSubTypeData = 1)
		: base()
	{
		Name = "CU Long Range";
		Desc = "An impressive beam weapon that was designed for use in the Colonial Union Fleet. It has a max range of 14 km.";
		m_Damage = 550f;
		SubType = 1;
		m_MarketPrice = 19200;
		FireDelay = 16f;
		m_MaxPowerUsage_Watts = 13800f;
		CargoVisualPrefabID = 5;
		TurretRange = 14000f;
		BeamColor = new Color(1.5f, 1.5f, 0.1f);
		MegaTurretExplosionID = 1;
		Level = inLevel;
		m_AutoAimMinDotPrd = 0.99f;
		AutoAimEnabled = true;
		IsMainTurret = true;
		HasTrackingMissileCapability = true;
		TrackerMissileReloadTime = 11f;
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/MegaTurret2";
	}
}
