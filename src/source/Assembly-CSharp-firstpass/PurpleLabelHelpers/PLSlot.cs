/*
 * A list of PLSlotItem entries that also carries a slot type, two item limits and a lock flag.
 */
using System.Collections.Generic;

public class PLSlot : List<PLSlotItem>
{
	public ESlotType Type;

	public int MaxItems;

	public int GlobalMaxItems;

	public bool Locked;
}
