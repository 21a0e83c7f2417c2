/*
 * Represents one equipment slot in the inventory tab and writes hover and drag events into the tab
 * menu's shared state. Slots with Index 0 or below never register hover or start drags. Dragging
 * out while shoot is held makes this slot's item the dragged item, and dragging back over the same
 * slot cancels it.
 */
using UnityEngine;

public class PLInvEquipmentSlot : MonoBehaviour
{
	public UILabel NameLabel;

	public UILabel IndexLabel;

	public UITexture Icon;

	public UISprite Outline;

	public int Index;

	public PLPawnItem Item;

	private bool IsMouseOver;

	private void Start()
	{
		// Clears hover state at start, which also releases the menu's hover index if it points
		// here.
		OnHoverOut();
	}

	private void Update()
	{
		// The outline lights white only while some item is being dragged over this slot.
		if (PLTabMenu.Instance.Inv_CurrentDraggedItem != null && IsMouseOver)
		{
			Outline.color = Color.white;
		}
		else
		{
			Outline.color = Color.grey * 0.3f;
		}
	}

	public void OnHoverOver()
	{
		if (PLTabMenu.Instance != null && Index > 0)
		{
			PLTabMenu.Instance.Inv_HoverOverEquipmentIndex = Index;
			PLTabMenu.Instance.Inv_HoverOverSection = EInvHoverAreas.EQUIPMENT;
		}
		if (Index > 0)
		{
			IsMouseOver = true;
		}
	}

	public void OnHoverOut()
	{
		// The shared index is cleared only if it still names this slot, so a late leave event
		// cannot erase another slot's claim.
		if (PLTabMenu.Instance != null && PLTabMenu.Instance.Inv_HoverOverEquipmentIndex == Index)
		{
			PLTabMenu.Instance.Inv_HoverOverEquipmentIndex = -1;
		}
		IsMouseOver = false;
	}

	public void OnDragOut()
	{
		OnHoverOut();
		if (PLTabMenu.Instance != null && Item != null && PLTabMenu.Instance.Inv_CurrentDraggedItem == null && Index > 0 && PLInput.Instance.GetButton(PLInputBase.EInputActionName.shoot))
		{
			PLTabMenu.Instance.Inv_HoverOverSection = EInvHoverAreas.EQUIPMENT;
			PLTabMenu.Instance.Inv_CurrentDraggedItem = Item;
		}
	}

	public void OnDragOver()
	{
		OnHoverOver();
		// Dragging the item back over its own slot drops the drag.
		if (PLTabMenu.Instance != null && Item == PLTabMenu.Instance.Inv_CurrentDraggedItem)
		{
			PLTabMenu.Instance.Inv_CurrentDraggedItem = null;
		}
	}
}
