/*
 * Runs the video settings screen through UI singletons and offers static helpers that build a
 * filtered resolution list and find where the saved resolution sits in it.
 */
using System;


using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class PLVideoSettingsMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		PLUIVideoSettingsMenu.Instance.Enter();
	}

	public static Resolution[] GetResolutions()
	{
		List<Resolution> list = new List<Resolution>();
		Resolution[] resolutions = Screen.resolutions;
		List<int> list2 = new List<int>();
		foreach (Resolution resolution in resolutions)
		{
			// Packs width and height into one key, e.g. 1920 | 1080 << 16, so each size is handled
			// once.
			int item = resolution.width | resolution.height << 16;
			if (!list2.Contains(item))
			{
				list2.Add(item);
				List<Resolution> list3 = new List<Resolution>();
				int num = 0;
				for (int j = 0; j < resolutions.Length; j++)
				{
					if (resolution.width == resolutions[j].width && resolution.height == resolutions[j].height)
					{
						num = Mathf.Max(resolutions[j].refreshRate, num);
						list3.Add(resolutions[j]);
					}
				}
				// Keeps only the highest refresh rate for each size: 1920x1080 at 60 and 144
				// leaves just the 144 entry, and ties are all kept.
				foreach (Resolution resolution2 in list3)
				{
					if (resolution2.refreshRate == num)
					{
						list.Add(resolution2);
					}
				}
			}
		}
		return list.ToArray();
	}

	public static int GetActiveResolutionIndex()
	{
		int num = 0;
		foreach (Resolution resolution in PLVideoSettingsMenu.GetResolutions())
		{
			if (resolution.height == PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ResY") && resolution.width == PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ResX") && resolution.refreshRate == PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("RefreshRate"))
			{
				return num;
			}
			num++;
		}
		// -1 when no listed entry matches ResX, ResY and RefreshRate, such as a saved 60 Hz mode
		// whose size is only listed at 144 Hz.
		return -1;
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIVideoSettingsMenu.Instance.Activate();
		PLUISettingsTopBar.Instance.Activate();
	}
}
