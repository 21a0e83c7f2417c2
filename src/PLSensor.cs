/*
 * Base class for ship sensors in the sensor slot, sharing one icon. Subclasses set detection and
 * add their own stats. This base formats the detection stat line and, on each Tick, requests power
 * equal to the computer system's health ratio.
 */
using UnityEngine;

public class PLSensor : PLPoweredShipComponent
{
	protected float m_Detection;

	public string SensorShortName;

	public string SensorLogName;

	protected float Detection
	{
		get
		{
			return m_Detection;
		}
		set
		{
			m_Detection = value;
		}
	}

	public PLSensor()
		: base(ESlotType.E_COMP_SENS)
	{
		m_IconTexture = Resources.Load("Icons/Sensors_03") as Texture2D;
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Detection") + "\n";
	}

	public override string GetStatLineRight()
	{
		// The stat line uses the same level factor (2, 1.5) that the EM and life-form sensors
		// apply in AddStats, but it is not scaled by power input.
		return (m_Detection * LevelMultiplier(2f, 1.5f)).ToString("0.0") + "\n";
	}

	/// <summary>
	/// Only subtype 0 (EM) is rebuilt here; any other subtype, including life-form 3 and quantum 1,
	/// returns null.
	/// </summary>
	public static PLShipComponent CreateSensorFromHash(int inSubType, int inLevel, int inSubTypeData)
	{

		if (inSubType == 0)
		{
			return new PLSensor_EM(inLevel);
		}

		return null;
	}

	public override void Tick()
	{
        if (ShipStats != null && ShipStats.Ship.ComputerSystem != null)
        {
			m_RequestPowerUsage_Percent = ShipStats.Ship.ComputerSystem.GetHealthRatio();
        }
        else
        {
			// Without ship stats or a computer system, the sensor requests full power.
			m_RequestPowerUsage_Percent = 1f;
        }
		base.Tick();
	}
}
