/*
 * Keeps items grouped into one PLSlot per ESlotType, created on demand, plus a flat list of all
 * items. Adding an item puts it in its slot, records that slot on the item and appends it to the
 * list; RemoveItem takes it out of both. Swap exchanges two items' slot membership and then lets
 * each item resort.
 */
using System.Collections.Generic;

public class PLInventory
{
    public PLSlot GetSlot(ESlotType inType)
    {
        if (this.m_TypeToItems.ContainsKey(inType))
        {
            // An unknown type returns null; ForceGetSlot creates the slot instead.
            return this.m_TypeToItems[inType];
        }
        return null;
    }

    public IEnumerable<PLSlot> GetAllSlots()
    {
        return this.m_TypeToItems.Values;
    }

    public void Swap(PLSlotItem a, PLSlotItem b)
    {
        if (a != null && b != null)
        {
            PLSlot slot = a.Slot;
            PLSlot slot2 = b.Slot;
            // Each item is added to the other slot before being removed from its own, and OnReSort
            // runs only after both moves.
            slot2.Add(a);
            slot2.Remove(b);
            slot.Add(b);
            slot.Remove(a);
            a.OnReSort();
            b.OnReSort();
        }
    }

    private Dictionary<ESlotType, PLSlot> m_TypeToItems = new Dictionary<ESlotType, PLSlot>();

    protected PLSlot ForceGetSlot(ESlotType inType)
    {
        PLSlot pLSlot = this.GetSlot(inType);
        if (pLSlot == null)
        {
            pLSlot = new PLSlot();
            pLSlot.Type = inType;
            this.m_TypeToItems[inType] = pLSlot;
        }
        return pLSlot;
    }

    protected bool AddItem(PLSlotItem inItem, ESlotType inSlotType)
    {
        this.ForceGetSlot(inSlotType);
        this.INTERNAL_AddItem(inItem, inSlotType);
        return true;
    }

    protected bool StrongAddItem(PLSlotItem inItem, ESlotType inSlotType)
    {
        // INTERNAL_AddItem creates the slot if needed, so this gives the same result as AddItem.
        this.INTERNAL_AddItem(inItem, inSlotType);
        return true;
    }

    protected void RemoveItem(PLSlotItem inItem)
    {
        PLSlot slot = inItem.Slot;
        if (slot != null)
        {
            slot.Remove(inItem);
        }
        // The item is removed from the flat list even when it has no slot.
        this.AllSlotItems.Remove(inItem);
    }

    private void INTERNAL_AddItem(PLSlotItem inItem, ESlotType inSlotType)
    {
        PLSlot pLSlot = this.ForceGetSlot(inSlotType);
        pLSlot.Add(inItem);
        inItem.Slot = pLSlot;
        // The flat list does not check for duplicates, so adding the same item twice lists it
        // twice.
        this.AllSlotItems.Add(inItem);
    }

    private List<PLSlotItem> m_AllSlotItems = new List<PLSlotItem>();

    public List<PLSlotItem> AllSlotItems
    {
        get
        {
            return this.m_AllSlotItems;
        }
        // Replacing the list does not change any slot contents.
        set
        {
            this.m_AllSlotItems = value;
        }
    }
}
