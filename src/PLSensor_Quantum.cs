/// <summary>
/// Quantum sensor, subtype 1, with base detection 1 and a 200 W power cap times a level factor
/// refreshed each Tick. AddStats adds to QTDetection with level factor (2, 1), not the (2, 1.5) the
/// stat line shows.
/// </summary>
public class PLSensor_Quantum : PLSensor
{
	public PLSensor_Quantum(int inLevel = 0)
	{
		Name = "Quantum Properties";
		SensorShortName = "Quantum";
		SensorLogName = "QT";
		Desc = "A precise instrument that can detect quantum properties.";
		Level = inLevel;
		m_Detection = 1f;
		m_MarketPrice = 1200;
		UpdateMaxPowerWatts();
		SubType = 1;
		SysInstConduit = 0;
	}

	private void UpdateMaxPowerWatts()
	{
		m_MaxPowerUsage_Watts = 200f * LevelMultiplier(0.5f, 1f);
	}

	public override void Tick()
	{
		UpdateMaxPowerWatts();
		base.Tick();
	}

	public override void AddStats(PLShipStats inStats)
	{
		inStats.QTDetection += Detection * GetPowerPercentInput() * LevelMultiplier(2f, 1f);
	}
}
