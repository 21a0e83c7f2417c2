/*
 * A ware that can sit in an inventory slot. It holds its slot type, the inventory that owns it,
 * its current slot and a dragging flag, each behind a plain property.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLSlotItem : PLWare
{
	/// <summary>
	/// Unlike the other two constructors, this one leaves name and description unset.
	/// </summary>
	public PLSlotItem()
	{
		this.m_SlotType = ESlotType.E_COMP_NONE;
	}

	public PLSlotItem(ESlotType inType)
	{
		this.m_SlotType = inType;
		this.m_Name = "N/A";
		this.m_Desc = "N/A";
	}

	public PLSlotItem(string inName, string inDesc, ESlotType inType)
	{
		this.m_SlotType = inType;
		this.m_Name = inName;
		this.m_Desc = inDesc;
	}

	public virtual void OnReSort()
	{
	}

	public PLInventory Inventory
	{
		get
		{
			return this.m_Inventory;
		}
		set
		{
			this.m_Inventory = value;
		}
	}

	public ESlotType ActualSlotType
	{
		get
		{
			return this.m_SlotType;
		}
		set
		{
			this.m_SlotType = value;
		}
	}

	public PLSlot Slot
	{
		get
		{
			return this.m_Slot;
		}
		set
		{
			this.m_Slot = value;
		}
	}

	public bool IsDraggingEnabled
	{
		get
		{
			return this.m_IsDraggingEnabled;
		}
		set
		{
			this.m_IsDraggingEnabled = value;
		}
	}

	/// <summary>
	/// Init only records the inventory; overrides can add further setup.
	/// </summary>
	public virtual void Init(PLInventory inInventory)
	{
		this.m_Inventory = inInventory;
	}


	protected ESlotType m_SlotType;

	private PLSlot m_Slot;

	private PLInventory m_Inventory;

	/// <summary>
	/// Dragging stays allowed until something turns it off.
	/// </summary>
	private bool m_IsDraggingEnabled = true;
}
