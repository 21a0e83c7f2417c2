using UnityEngine;

public class PLCloakingSystem : PLPoweredShipComponent
{
	public PLCloakingSystem(ECloakingSystemType inType, int inLevel = 0) : base(ESlotType.E_COMP_CLOAKING_SYS)
	{
	}
}
