/*
 * Keeps one static list of bottom-right menu items shared by every instance and ticks each item in
 * Update. AddMenuItem ignores null and duplicate items and calls an item's Start only when it is
 * first added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLBottomRightMenu : MonoBehaviour
{
	private void Start()
	{
	}

	public static void AddMenuItem(PLBottomRightMenuItem inItem)
	{
		if (inItem != null && !PLBottomRightMenu.MyMenuItems.Contains(inItem))
		{
			inItem.Start();
			PLBottomRightMenu.MyMenuItems.Add(inItem);
		}
	}

	public static void RemoveMenuItem(PLBottomRightMenuItem inItem)
	{
		if (PLBottomRightMenu.MyMenuItems.Contains(inItem))
		{
			PLBottomRightMenu.MyMenuItems.Remove(inItem);
		}
	}

	public static void ClearMenuItems()
	{
		PLBottomRightMenu.MyMenuItems.Clear();
	}

	private void Update()
	{
		foreach (PLBottomRightMenuItem menuItem in PLBottomRightMenu.MyMenuItems)
		{
			if (menuItem != null)
			{
				menuItem.Update();
			}
		}
	}

	private void OnGUI()
	{
	}

	/// <summary>
	/// Pixel width that items and sub-items use for their rects and text wrapping.
	/// </summary>
	public static float MenuWidth = 330f;

	private static List<PLBottomRightMenuItem> MyMenuItems = new List<PLBottomRightMenuItem>();
}
