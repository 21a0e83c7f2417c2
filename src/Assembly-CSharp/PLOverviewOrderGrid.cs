/*
 * Orders the grid's children by the type of the displayed order each child belongs to. A child is
 * matched to its order by comparing its transform with each order's Root in the tab menu's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLOverviewOrderGrid : UIGrid
{
	protected override void Sort(List<Transform> list)
	{
		// List.Sort is unstable, so the order left by the base sort is not kept among children
		// with equal types.
		base.Sort(list);
		list.Sort(delegate(Transform p1, Transform p2)
		{
			DisplayOrder orderFromTransform = GetOrderFromTransform(p1);
			DisplayOrder orderFromTransform2 = GetOrderFromTransform(p2);
			if (orderFromTransform != null && orderFromTransform2 != null)
			{
				int num = (int)orderFromTransform.MyType;
				int value = (int)orderFromTransform2.MyType;
				return num.CompareTo(value);
			}
			return -1;
		});
	}

	/// <summary>
	/// Linear search of the tab menu's displayed orders; returns null when no Root matches.
	/// </summary>
	private DisplayOrder GetOrderFromTransform(Transform inTransform)
	{
		foreach (DisplayOrder overview_AllDisplayedOrder in PLTabMenu.Instance.Overview_AllDisplayedOrders)
		{
			if (overview_AllDisplayedOrder != null && overview_AllDisplayedOrder.Root != null && overview_AllDisplayedOrder.Root.transform == inTransform)
			{
				return overview_AllDisplayedOrder;
			}
		}
		return null;
	}
}
