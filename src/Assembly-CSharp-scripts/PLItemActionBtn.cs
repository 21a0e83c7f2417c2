/*
 * Drives a labelled action button for one item. Each frame it checks whether the item is in the
 * local player's inventory and fades the label toward full or 0.3 opacity. Hover highlighting
 * applies only to owned items, and a click sends the label text as the action name in an RPC to
 * all clients.
 */
using UnityEngine;

public class PLItemActionBtn : MonoBehaviour
{
	public string Action;

	public UILabel Label;

	public UISprite Sprite;

	public PLPawnItem Item;

	private bool itemIsInLocalInventory;

	private void Start()
	{
		OnHoverOut();
	}

	private void Update()
	{
		// The flag is reset each frame, then set by scanning every item list returned by
		// GetAllItems(true).
		itemIsInLocalInventory = false;
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			foreach (System.Collections.Generic.List<PLPawnItem> item in PLNetworkManager.Instance.LocalPlayer.MyInventory.GetAllItems(true))
			{
				if (item.Contains(Item))
				{
					itemIsInLocalInventory = true;
					break;
				}
			}
		}
		if (Label != null)
		{
			if (itemIsInLocalInventory)
			{
				// Eases opacity at rate 9 per second toward 1 for owned items and 0.3 otherwise.
				Label.alpha = Mathf.Lerp(Label.alpha, 1f, Time.deltaTime * 9f);
			}
			else
			{
				Label.alpha = Mathf.Lerp(Label.alpha, 0.3f, Time.deltaTime * 9f);
			}
		}
	}

	public void OnHoverOver()
	{
		if (itemIsInLocalInventory)
		{
			if (Label != null)
			{
				// Assigning color would also overwrite alpha, so the faded value is saved and
				// restored.
				float alpha = Label.alpha;
				Label.color = Color.white;
				Label.alpha = alpha;
			}
			if (Sprite != null)
			{
				Sprite.color = Color.white;
			}
		}
	}

	public void OnHoverOut()
	{
		if (Label != null)
		{
			float alpha = Label.alpha;
			Label.color = Color.white * 0.85f;
			Label.alpha = alpha;
		}
		if (Sprite != null)
		{
			Sprite.color = Color.grey;
		}
	}

	public void OnClick()
	{
		if (Item != null && Label != null && PLNetworkManager.Instance.LocalPlayer != null)
		{
			// The visible label text travels as the action name, together with the item's NetID.
			PLNetworkManager.Instance.LocalPlayer.MyInventory.photonView.RPC("ItemOnAction", PhotonTargets.All, Item.NetID, Label.text);
		}
	}
}
