/*
 * Defines an automated railgun turret with fixed base stats. It keeps the unscaled power cap in
 * m_BaseMaxPower. Every Tick outside preview it recomputes the real cap from that base and the
 * level multiplier. It also offers a seeded random constructor and a constructor keyed by level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLAutoTurret : PLTurret
{
	private Quaternion AutoLocalRotation;

	private Vector3 m_TrackingPosition;

	private float m_BaseMaxPower;

	public PLAutoTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		Name = "Automated Railgun Turret";
		Desc = "A fully automated turret system designed to fire without direct crew control.";
		m_Damage = 50f;
		FireDelay = 4.5f;
		SubType = 0;
		m_SlotType = ESlotType.E_COMP_AUTO_TURRET;
		m_MarketPrice = 2800;
		m_ProjSpeed = 400f;
		AutoAimPowerUsageRequest = 1f;
		m_BaseMaxPower = 1500f;
		m_MaxPowerUsage_Watts = m_BaseMaxPower;
		Level = inLevel;
		TurretRange = 4000f;
	}

	private void UpdateMaxPowerWatts()
	{
		// Computes from the base every time, so repeated ticks do not compound the multiplier.
		m_MaxPowerUsage_Watts = m_BaseMaxPower * LevelMultiplier(0.5f, 1f);
	}

	public override void Tick()
	{
		base.Tick();
		if (!ShipStats.isPreview)
		{
			UpdateMaxPowerWatts();
		}
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/Turret";
	}

	public override string GetShortDesc()
	{
		return "AUTO TURRET";
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand rand = new PLRand(inSeed);
		// Discards the first value of the seeded sequence.
		rand.Next();
		// Raising the roll to inRarity skews it low. For example, 0.5 with rarity 2 gives 0.25*2.7
		// = 0.675, which rounds to level 1. A roll in [0,1) yields levels 0 to 3.
		int inLevel = Mathf.RoundToInt(Mathf.Pow((float)rand.NextDouble(), inRarity) * 2.7f);
		return new PLAutoTurret(inLevel);
	}

	public static PLShipComponent CreateAutoTurretFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLAutoTurret(inLevel, inSubTypeData);
	}
}
