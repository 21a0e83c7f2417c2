/// <summary>
/// Biscuit bomb ship component built on the nuclear device base. Its stats depend on the bomb type,
/// and a static factory rebuilds one from a stored sub-type number.
/// </summary>
public class PLBiscuitBombComponent : PLNuclearDevice
{
	public PLBiscuitBombComponent(BiscuitBombType inType, int inLevel)
		: base(ENuclearDeviceType.MAX, inLevel)
	{
		m_SlotType = ESlotType.E_COMP_BISCUIT_BOMB;
		Level = inLevel;
		SubType = (int)inType;
		// Only the default type gets its stats set here; any other type keeps the base device's
		// values.
		if (inType == BiscuitBombType.FluffyBiscuitCoDefault)
		{
			Name = "Biscuit Bomb";
			Desc = "Standard-issue biscuit bomb for Fluffy Biscuit Co. delivery vessels. It is a powerful EMP device that can shut down all enemy ships in a sector.";
			m_MaxDamage = 3200f;
			m_Range = 6000f;
			m_FuelBurnRate = 6f;
			m_TurnRate = 0.12f;
		}
	}

	public static PLShipComponent CreateBiscuitBombFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		// The sub-type number is cast straight back to the bomb type, and inSubTypeData is not
		// used.
		return new PLBiscuitBombComponent((BiscuitBombType)inSubType, inLevel);
	}
}
