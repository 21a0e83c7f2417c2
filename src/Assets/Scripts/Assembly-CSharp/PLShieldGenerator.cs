using UnityEngine;

public class PLShieldGenerator : PLPoweredShipComponent
{
	public PLShieldGenerator(EShieldGeneratorType inType, int inLevel = 0) : base(ESlotType.E_COMP_SHLD)
	{
	}
}
