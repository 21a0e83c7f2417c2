/// <summary>
/// Electromagnetic sensor, subtype 0, and the only subtype that CreateSensorFromHash rebuilds. It
/// has base detection 1 and a 1200 W power cap times a level factor, recomputed each Tick. AddStats
/// feeds EMDetection, scaled by power input and level.
/// </summary>
public class PLSensor_EM : PLSensor
{
	public PLSensor_EM(int inLevel = 0)
	{
		Name = "Electromagnetic Sensor";
		SensorShortName = "EM";
		SensorLogName = "EM";
		Desc = "Provides information on a target ship's systems and power levels.";
		m_Detection = 1f;
		Level = inLevel;
		m_MarketPrice = 1200;
		UpdateMaxPowerWatts();
		SubType = 0;
		SysInstConduit = 0;
	}

	private void UpdateMaxPowerWatts()
	{
		m_MaxPowerUsage_Watts = 1200f * LevelMultiplier(0.5f, 1f);
	}

	public override void Tick()
	{
		UpdateMaxPowerWatts();
		base.Tick();
	}

	public override void AddStats(PLShipStats inStats)
	{
		inStats.EMDetection += Detection * GetPowerPercentInput() * LevelMultiplier(2f, 1.5f);
	}
}
