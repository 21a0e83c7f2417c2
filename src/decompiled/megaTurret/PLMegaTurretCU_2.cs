/*
 * Higher-damage long-range main turret. It keeps the base charge, timing and beam logic, with 700
 * damage, more power draw, its own beam colour and a 9 s tracker missile reload.
 */
using UnityEngine;

public class PLMegaTurretCU_2 : PLMegaTurret
{
	/// <summary>
	/// Sub type 5 matches case 5 of CreateMainTurretFromHash, and it shares the long-range prefab
	/// below.
	/// </summary>
	public PLMegaTurretCU_2(int inLevel = 0, int inSubTypeData = 1)
		: base()
	{
		Name = "Modified CU Long Range";
		Desc = "An impressive beam weapon that was designed for use in the Colonial Union Fleet. This one has had custom modifications for extra damage. It has a max range of 14 km. ";
		m_Damage = 700f;
		SubType = 5;
		m_MarketPrice = 19200;
		FireDelay = 16f;
		m_MaxPowerUsage_Watts = 15600f;
		CargoVisualPrefabID = 5;
		TurretRange = 14000f;
		BeamColor = new Color(0.1f, 0.5f, 1.5f);
		MegaTurretExplosionID = 1;
		Level = inLevel;
		m_AutoAimMinDotPrd = 0.99f;
		AutoAimEnabled = true;
		IsMainTurret = true;
		HasTrackingMissileCapability = true;
		TrackerMissileReloadTime = 9f;
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/MegaTurret2";
	}
}
