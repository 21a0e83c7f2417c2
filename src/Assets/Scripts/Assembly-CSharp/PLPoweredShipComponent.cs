/// <summary>
/// Base for components that draw power. Both constructors set IsPowered and call Startup, which
/// marks power active; Shutdown zeroes the power request and deactivates. Maximum usage is stored
/// raw in m_MaxPowerUsage_Watts (500 by default). The CalculatedMaxPowerUsage_Watts getter returns
/// that value times the beacon efficiency multiplier for the slot type, while its setter writes the
/// raw field. GetPowerPercentInput divides received watts by the calculated maximum, so 3000 of
/// 6000 gives 0.5. It returns 1 when there are no ShipStats, in a preview, or when the maximum is
/// zero. The extra line shows raw MW, or the calculated value in green once the multiplier drops
/// below 0.99.
/// </summary>
public class PLPoweredShipComponent : PLShipComponent
{
	protected float m_InputPower_Watts;

	protected bool isPowerActive;

	protected float m_RequestPowerUsage_Percent = 0.5f;

	protected float m_RequestPowerUsage_Limit = 0.5f;

	protected float m_MaxPowerUsage_Watts = 500f;

	protected float m_InternalSysInst_PowerLimitPercent = 1f;

	private int m_SysInstConduit = -1;

	public float InputPower_Watts
	{
		get
		{
			return m_InputPower_Watts;
		}
		set
		{
			m_InputPower_Watts = value;
		}
	}

	public float RequestPowerUsage_Percent
	{
		get
		{
			return m_RequestPowerUsage_Percent;
		}
		set
		{
			m_RequestPowerUsage_Percent = value;
		}
	}

	public float RequestPowerUsage_Limit
	{
		get
		{
			return m_RequestPowerUsage_Limit;
		}
		set
		{
			m_RequestPowerUsage_Limit = value;
		}
	}

	public float CalculatedMaxPowerUsage_Watts
	{
		get
		{
			return m_MaxPowerUsage_Watts * PLBeaconInfo.GetPowerEfficiencyMultiplierForSlotType(base.ActualSlotType);
		}
		set
		{
			m_MaxPowerUsage_Watts = value;
		}
	}

	public bool IsPowerActive
	{
		get
		{
			return isPowerActive;
		}
		set
		{
			isPowerActive = value;
		}
	}

	public float InternalSysInst_PowerLimitPercent
	{
		get
		{
			return m_InternalSysInst_PowerLimitPercent;
		}
		set
		{
			m_InternalSysInst_PowerLimitPercent = value;
		}
	}

	public int SysInstConduit
	{
		get
		{
			return m_SysInstConduit;
		}
		set
		{
			m_SysInstConduit = value;
		}
	}

	public PLPoweredShipComponent(string inName, string inDesc, ESlotType inType)
		: base(inName, inDesc, inType)
	{
		IsPowered = true;
		Startup();
	}

	public PLPoweredShipComponent(ESlotType inType)
		: base(inType)
	{
		IsPowered = true;
		Startup();
	}

	protected virtual void Startup()
	{
		isPowerActive = true;
	}

	protected virtual void Shutdown()
	{
		m_RequestPowerUsage_Percent = 0f;
		isPowerActive = false;
	}

	public override float GetCalculatedMaxPowerUsage_Watts()
	{
		return CalculatedMaxPowerUsage_Watts;
	}

	public override string GetExtraLineRight()
	{
		if (CalculatedMaxPowerUsage_Watts >= m_MaxPowerUsage_Watts * 0.99f)
		{
			return base.GetExtraLineRight() + m_MaxPowerUsage_Watts + " MW\n";
		}
		return base.GetExtraLineRight() + "<color=#00FF00>" + CalculatedMaxPowerUsage_Watts + " MW</color>\n";
	}

	public override string GetExtraLineLeft()
	{
		return base.GetExtraLineLeft() + "Power Usage\n";
	}

	public float GetPowerPercentInput()
	{
		if (ShipStats != null && !ShipStats.isPreview && !(m_MaxPowerUsage_Watts == 0f))
		{
			return m_InputPower_Watts / CalculatedMaxPowerUsage_Watts;
		}
		return 1f;
	}
}
