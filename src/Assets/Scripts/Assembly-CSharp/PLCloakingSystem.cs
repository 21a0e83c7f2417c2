/*
 * Cloaking device ship component. Each Tick it requests full power while the ship's cloak is on or
 * priming. While the cloak is on but receiving under 75% of its power, it accumulates low-power
 * time, and after LowPowerTime_Max seconds the master client switches the cloak off.
 */
using UnityEngine;

public class PLCloakingSystem : PLPoweredShipComponent
{
	/// <summary>
	/// Static, so one limit is shared by every cloaking system.
	/// </summary>
	public static float LowPowerTime_Max = 5f;

	/// <summary>
	/// Seconds spent under 75% power while cloaked; grows with low power, shrinks with enough
	/// power, and is zeroed whenever the cloak is off.
	/// </summary>
	private float LowPowerTime;

	public PLCloakingSystem(ECloakingSystemType inType, int inLevel = 0) : base(ESlotType.E_COMP_CLOAKING_SYS)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.CargoVisualPrefabID = 23;
		if (inType == ECloakingSystemType.E_SYVASSI)
		{
			this.Name = "Sylvassi Cloaking System";
			this.Desc = "Alien cloaking technology that needs far less power than its human counterparts.";
			this.m_MarketPrice = 16000;
			this.m_MaxPowerUsage_Watts = 4000f;
		}
		else
		{
			this.Name = "Cloaking System";
			this.Desc = "Hides the ship from sensors while it has enough power. The cloak drops when firing weapons.";
			this.m_MarketPrice = 9000;
			this.m_MaxPowerUsage_Watts = 9000f;
		}
	}

	public float GetLowerPowerTime()
	{
		return this.LowPowerTime;
	}

	public override void Tick()
	{
		base.Tick();
		if (this.ShipStats == null || this.ShipStats.isPreview || this.ShipStats.Ship == null)
		{
			return;
		}
		PLShipInfoBase ship = this.ShipStats.Ship;
		// Priming counts too, so the system already draws power before the cloak is fully active.
		bool active = ship.GetIsCloakingSystemActive() || ship.GetIsCloakingSystemBeingPrimed();
		this.IsPowerActive = active;
		this.m_RequestPowerUsage_Percent = active ? 1f : 0f;
		if (!ship.GetIsCloakingSystemActive())
		{
			this.LowPowerTime = 0f;
			return;
		}
		// Example: at 50% input the timer gains one second per second and reaches 5 after five
		// seconds; above 75% it falls back at the same rate, not below zero.
		if (this.GetPowerPercentInput() < 0.75f)
		{
			this.LowPowerTime += Time.deltaTime;
			// Only the master client turns the cloak off; other clients just count.
			if (this.LowPowerTime >= LowPowerTime_Max && PhotonNetwork.isMasterClient)
			{
				ship.SetIsCloakingSystemActive(false);
			}
		}
		else
		{
			this.LowPowerTime = Mathf.Max(0f, this.LowPowerTime - Time.deltaTime);
		}
	}

	/// <summary>
	/// SubTypeData is accepted for the shared factory signature but not used.
	/// </summary>
	public static PLShipComponent CreateCloakingSystemFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLCloakingSystem((ECloakingSystemType)inSubType, inLevel);
	}
}
