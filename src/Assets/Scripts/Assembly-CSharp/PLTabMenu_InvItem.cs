/*
 * Handles one inventory entry in the tab menu's drag and drop through shared fields on PLTabMenu.
 * Hovering records the item and whether it lies in the local player's inventory or the target's.
 * Dragging out with ButtonA held makes it the dragged item, and dragging back over it cancels the
 * drag. While dragged, its label fades toward half alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLTabMenu_InvItem : MonoBehaviour
{
	private UILabel m_Label;

	private UITexture m_BG;

	private PLPawnItem m_Item;

	public PLPawnItem Item
	{
		get
		{
			return m_Item;
		}
		set
		{
			m_Item = value;
		}
	}

	private void Start()
	{
		m_Label = GetComponent<UILabel>();
		m_BG = GetComponentInChildren<UITexture>();
		OnHoverOut();
	}

	private void Update()
	{
		if (Item != null)
		{
			float num = 1f;
			if (PLTabMenu.Instance != null && Item == PLTabMenu.Instance.Inv_CurrentDraggedItem)
			{
				num = 0.5f;
			}
			// Eases alpha by deltaTime times 9 of the remaining gap; at 60 fps that is 15% per
			// frame.
			m_Label.alpha = Mathf.Lerp(m_Label.alpha, num, Time.deltaTime * 9f);
		}
	}

	public void OnHoverOver()
	{
		if (m_Label != null)
		{
			// Alpha is saved and restored because setting color replaces it, which would undo the
			// drag fade.
			float alpha = m_Label.alpha;
			m_Label.color = Color.black;
			m_Label.alpha = alpha;
		}
		if (m_BG != null)
		{
			m_BG.color = Color.white;
		}
		if (!(PLTabMenu.Instance != null) || Item == null)
		{
			return;
		}
		bool flag = false;
		// Found in any local inventory list means LOCAL; otherwise TARGET_INV, including when
		// there is no local player.
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			foreach (List<PLPawnItem> allItem in PLNetworkManager.Instance.LocalPlayer.MyInventory.GetAllItems(false))
			{
				if (allItem.Contains(Item))
				{
					flag = true;
					break;
				}
			}
		}
		if (flag)
		{
			PLTabMenu.Instance.Inv_HoverOverSection = EInvHoverAreas.LOCAL;
		}
		else
		{
			PLTabMenu.Instance.Inv_HoverOverSection = EInvHoverAreas.TARGET_INV;
		}
		PLTabMenu.Instance.Inv_HoveringOverItem = Item;
	}

	public void OnDragOut()
	{
		OnHoverOut();
		// A drag starts only if nothing is already being dragged and ButtonA is held.
		if (!(PLTabMenu.Instance != null) || Item == null || !(PLTabMenu.Instance.Inv_CurrentDraggedItem == null) || !PLInput.Instance.GetButton(PLInputBase.EInputActionName.ButtonA))
		{
			return;
		}
		bool flag = false;
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			foreach (List<PLPawnItem> allItem in PLNetworkManager.Instance.LocalPlayer.MyInventory.GetAllItems(false))
			{
				if (allItem.Contains(Item))
				{
					flag = true;
					break;
				}
			}
		}
		if (flag)
		{
			PLTabMenu.Instance.Inv_HoverOverSection = EInvHoverAreas.LOCAL;
		}
		else
		{
			PLTabMenu.Instance.Inv_HoverOverSection = EInvHoverAreas.TARGET_INV;
		}
		PLTabMenu.Instance.Inv_CurrentDraggedItem = Item;
	}

	public void OnDragOver()
	{
		OnHoverOver();
		// Dragging back over the same item clears the drag.
		if (PLTabMenu.Instance != null && Item == PLTabMenu.Instance.Inv_CurrentDraggedItem)
		{
			PLTabMenu.Instance.Inv_CurrentDraggedItem = null;
		}
	}

	public void OnHoverOut()
	{
		if (m_Label != null)
		{
			float alpha = m_Label.alpha;
			m_Label.color = Color.white;
			m_Label.alpha = alpha;
		}
		if (m_BG != null)
		{
			m_BG.color = Color.black;
		}
		// Clears the hover only if it still points to this item, so a newer hover from another
		// entry is kept.
		if (PLTabMenu.Instance != null && Item == PLTabMenu.Instance.Inv_HoveringOverItem)
		{
			PLTabMenu.Instance.Inv_HoveringOverItem = null;
		}
	}
}
