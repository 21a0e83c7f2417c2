using UnityEngine;

public class PLCaptainsChair : PLShipComponent
{
	public PLCaptainsChair(ECaptainsChairType inType, int inLevel = 0, int inSubTypeData = 0) : base(ESlotType.E_COMP_CAPTAINS_CHAIR)
	{
	}
}
