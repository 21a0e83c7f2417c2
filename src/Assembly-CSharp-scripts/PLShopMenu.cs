/*
 * Orders the item shop grid's children by the menu's SortMode: mode 0 sorts by item name, mode 1
 * by short description, and any other value by each ware's price in its own sell or buy view. A
 * child without a shop item display, or a missing menu, falls back to ordering by x position.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLItemShopGrid : UIGrid
{
	public PLItemShopMenu ItemShopMenu;

	protected override void Sort(List<Transform> list)
	{
		// list.Sort below reorders the whole list after the base sort, so the base ordering
		// survives only where the comparer returns 0 (and List.Sort is not stable).
		base.Sort(list);
		list.Sort(delegate(Transform p1, Transform p2)
		{
			PLShopItemDisplay wareFromTransform = GetWareFromTransform(p1);
			PLShopItemDisplay wareFromTransform2 = GetWareFromTransform(p2);
			if (wareFromTransform != null && wareFromTransform2 != null && ItemShopMenu != null)
			{
				if (ItemShopMenu.SortMode == 0)
				{
					return wareFromTransform.GetItemName(false).CompareTo(wareFromTransform2.GetItemName(false));
				}
				if (ItemShopMenu.SortMode == 1)
				{
					return wareFromTransform.GetShortDesc().CompareTo(wareFromTransform2.GetShortDesc());
				}
				return wareFromTransform.GetPrice(wareFromTransform.IsSellView).CompareTo(wareFromTransform2.GetPrice(wareFromTransform2.IsSellView));
			}
			return p1.position.x.CompareTo(p2.position.x);
		});
	}

	private PLShopItemDisplay GetWareFromTransform(Transform inTransform)
	{
		return inTransform.GetComponent<PLShopItemDisplay>();
	}
}
