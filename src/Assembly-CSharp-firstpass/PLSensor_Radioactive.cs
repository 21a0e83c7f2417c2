/*
 * Radiation sensor component that adds level- and power-scaled detection to ship stats and
 * recomputes its own power ceiling from its level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLSensor_Radioactive : PLSensor
{
	public PLSensor_Radioactive(int inLevel = 0)
	{
		this.Name = "Radioactivity";
		this.SensorShortName = "Radiation";
		this.SensorLogName = "RAD";
		this.Desc = "Detects radioactive materials or armed nukes in the nearby area.";
		this.Level = inLevel;
		this.m_Detection = 1f;
		this.m_MarketPrice = 1200;
		this.UpdateMaxPowerWatts();
		this.SubType = 2;
		this.SysInstConduit = 0;
	}

	private void UpdateMaxPowerWatts()
	{
		this.m_MaxPowerUsage_Watts = 200f * this.LevelMultiplier(0.5f, 1f);
	}

	public override void Tick()
	{
		// Refreshed before base.Tick so a level change takes effect in the same tick.
		this.UpdateMaxPowerWatts();
		base.Tick();
	}

	public override void AddStats(PLShipStats inStats)
	{
		// Adds rather than assigns, so each installed radiation sensor accumulates into one
		// RADetection total.
		inStats.RADetection += (this.Detection * this.GetPowerPercentInput() * this.LevelMultiplier(2f, 1.5f));
	}
}
