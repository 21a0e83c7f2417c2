using UnityEngine;

public class PLSensorDish : PLPoweredShipComponent
{
	public PLSensorDish(ESensorDishType inType, int inLevel = 0) : base(ESlotType.E_COMP_SENSORDISH)
	{
	}
}
