/*
 * Shows a single-choice list as a blue box holding the chosen option's text, and when open lists
 * every option below it for clicking. Clicks come from the owning menu's mouseUpThisFrame flag,
 * which the control clears whenever it acts on a click.
 */
using System;


using System.Collections.Generic;

using UnityEngine;

public class PLDropDown : PLHUDItem
{
	public PLDropDown(PLMenu inMenu) : 
		base(inMenu)
	{
		this.m_CurrentIndex = 0;
	}

	/// <summary>
	/// The key is the list position at the time of adding, and Draw uses that key as the new index.
	/// </summary>
	public void AddOption(string inText)
	{
		this.m_Options.Add(new KeyValuePair<int, string>(this.m_Options.Count, inText));
	}

	public override void Draw(Rect inRect, bool inputEnabled)
	{
		base.Draw(inRect, inputEnabled);
		// Resets an out-of-range index to 0, e.g. after Options is replaced with a shorter list.
		if (this.CurrentIndex >= this.m_Options.Count || this.CurrentIndex < 0)
		{
			this.CurrentIndex = 0;
		}
		if (this.m_Options.Count > 0)
		{
			Graphics.DrawTexture(this.DrawRect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, Color.blue);
			GUI.Label(this.DrawRect, this.m_Options[this.CurrentIndex].Value.ToString(), PLGlobal.Instance.guiStyleMenuSmallLabel);
			if (this.IsOpen)
			{
				// Rows start 5 below the box and step by its height: a box at y 100 with height 20
				// puts rows at 125, 145 and so on.
				float num = inRect.yMax + 5f;
				foreach (KeyValuePair<int, string> keyValuePair in this.m_Options)
				{
					Rect rect = new Rect(inRect.x, num, inRect.width, inRect.height);
					GUI.Label(rect, keyValuePair.Value.ToString(), PLGlobal.Instance.guiStyleMenuSmallLabel);
					if (this.m_Menu.mouseUpThisFrame && rect.Contains(this.m_Menu.MousePosition))
					{
						this.IsOpen = false;
						// Clearing the flag here stops the check below from reopening the list on
						// the same click.
						this.m_Menu.mouseUpThisFrame = false;
						this.CurrentIndex = keyValuePair.Key;
						break;
					}
					num += inRect.height;
				}
			}
			if (this.m_Menu.mouseUpThisFrame)
			{
				if (inRect.Contains(this.m_Menu.MousePosition))
				{
					this.IsOpen = true;
					this.m_Menu.mouseUpThisFrame = false;
				}
				else
				{
					this.IsOpen = false;
				}
			}
		}
	}

	public List<KeyValuePair<int, string>> Options
	{
		get
		{
			return this.m_Options;
		}
		set
		{
			this.m_Options = value;
		}
	}

	public int CurrentIndex
	{
		get
		{
			return this.m_CurrentIndex;
		}
		set
		{
			this.m_CurrentIndex = value;
		}
	}

	public bool IsOpen
	{
		get
		{
			return this.m_IsOpen;
		}
		set
		{
			this.m_IsOpen = value;
		}
	}

	private int m_CurrentIndex;

	private bool m_IsOpen;

	private List<KeyValuePair<int, string>> m_Options = new List<KeyValuePair<int, string>>();
}
