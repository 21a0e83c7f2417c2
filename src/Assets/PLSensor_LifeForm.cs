/// <summary>
/// Life-form sensor component. Its constructor sets subtype 3 and base detection 0.2. Each Tick
/// recomputes its 200 W power cap times a level factor. AddStats adds detection, scaled by power
/// input and level, to LFDetection.
/// </summary>
public class PLSensor_LifeForm : PLSensor
{
	public PLSensor_LifeForm(int inLevel = 0)
	{
		Name = "Life Forms";
		SensorShortName = "Life";
		SensorLogName = "LIFE";
		Desc = "Detects and analyzes life forms on a target ship.";
		Level = inLevel;
		Detection = 0.2f;
		m_MarketPrice = 1200;
		UpdateMaxPowerWatts();
		SubType = 3;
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
		inStats.LFDetection += Detection * GetPowerPercentInput() * LevelMultiplier(2f, 1.5f);
	}
}
