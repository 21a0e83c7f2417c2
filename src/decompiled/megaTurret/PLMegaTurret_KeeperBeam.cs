/*
 * Main-slot weapon built on the laser turret rather than the mega turret, so none of the mega
 * turret's charge or release-timing logic applies. It is created for sub type 2, sets beam time
 * and damage-check fields of its own, uses its own prefab and draws level-scaled power.
 */
using UnityEngine;

public class PLMegaTurret_KeeperBeam : PLLaserTurret
{
	public PLMegaTurret_KeeperBeam(int inLevel = 0, int inSubTypeData = 1)
		: base(inLevel, inSubTypeData)
	{
		Name = "Keeper Beam";
		Desc = "Powerful beam weapon that once belonged to an alien piece of technology. Though it seems to have been used for an alternate purpose, it is capable of imparting heavy damage on any ship that crosses into it. Outfitted on a common ship, it has a max range of 14 km.";
		m_Damage = 120f;
		SubType = 2;
		m_MarketPrice = 19200;
		FireDelay = 5f;
		CargoVisualPrefabID = 5;
		TurretRange = 14000f;
		// The slot type is set to main turret so the weapon fits the slot the other main turrets
		// use.
		m_SlotType = ESlotType.E_COMP_MAINTURRET;
		BeamActiveTime = 1.6f;
		DamageChecksPerSecond = 2f;
		m_IconTexture = (Texture2D)Resources.Load("Icons/8_Weapons");
		m_AutoAimMinDotPrd = 0.99f;
		m_Laser_xzScale = 300f;
		m_Laser_yScale = 100f;
		AutoAimEnabled = true;
		IsMainTurret = true;
		// Unlike the mega turrets it has no tracking missiles.
		HasTrackingMissileCapability = false;
	}

	public override void UpdateMaxPowerUsageWatts()
	{
		// Power draw is a fixed 21800 W scaled by LevelMultiplier(0.2, 1) rather than a constant
		// field.
		CalculatedMaxPowerUsage_Watts = 21800f * LevelMultiplier(0.2f, 1f);
	}

	protected override bool AutoAimTrackingIsEnabled()
	{
		// Same rule as the mega turret: tracking only for bot controllers or drone ships.
		PLPlayer controller = PLServer.Instance.GetPlayerFromPlayerID(ShipStats.Ship.GetCurrentTurretControllerPlayerID(TurretID));
		bool isBot = false;
		if (controller != null && controller.IsBot)
		{
			isBot = true;
		}
		return isBot || ShipStats.Ship.IsDrone;
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/MegaTurret3";
	}
}
