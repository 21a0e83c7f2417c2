using UnityEngine;

public class PLDistressSignal : PLShipComponent
{
	public PLDistressSignal(EDistressSignalType inType, int inLevel = 0) : base(ESlotType.E_COMP_DISTRESS_SIGNAL)
	{
	}
	public static PLShipComponent CreateDistressSignalFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLDistressSignal((EDistressSignalType)inSubType, inLevel);
	}
}
