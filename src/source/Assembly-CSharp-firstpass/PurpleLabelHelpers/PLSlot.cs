using System.Collections.Generic;

public class PLSlot : List<PLSlotItem>
{
	public ESlotType Type;
}
