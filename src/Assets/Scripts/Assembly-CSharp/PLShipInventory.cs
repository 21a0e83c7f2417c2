/// <summary>
/// Ship inventory helpers. A component is added to the slot given by its SlotType, and each setter
/// writes one field on the slot that ForceGetSlot returns for the given type.
/// </summary>
public class PLShipInventory : PLInventory
{
	public bool AddComponent(PLShipComponent inComponent)
	{
		return AddItem(inComponent, inComponent.SlotType);
	}

	public void SetSlotLimit(ESlotType inType, int inMaxItems)
	{
		ForceGetSlot(inType).MaxItems = inMaxItems;
	}

	public void SetSlot_IsLocked(ESlotType inType, bool inIsLocked)
	{
		ForceGetSlot(inType).Locked = inIsLocked;
	}

	public void SetGlobalSlotLimit(ESlotType inType, int inMaxItems)
	{
		ForceGetSlot(inType).GlobalMaxItems = inMaxItems;
	}
}
