/*
 * Cycles through a list of text options with left and right arrow buttons, drawing the current
 * option as a label and calling the index-updated delegate after each step. Arrow clicks come from
 * the menu's mouseUpThisFrame flag, which DrawArrow consumes.
 */
using System;


using System.Collections.Generic;

using UnityEngine;

public class PLLeftRightSelector : PLHUDItem
{
	public PLLeftRightSelector(PLMenu inMenu, OnIndexUpdatedDel inDel) : 
		base(inMenu)
	{
		this.m_CurrentIndex = 0;
		this.m_OnIndexUpdated = inDel;
		this.LabelStyle = PLGlobal.Instance.guiStyleSelectorLabel;
	}

	public void ClearOptions()
	{
		this.m_Options.Clear();
	}

	public int OptionCount()
	{
		return this.m_Options.Count;
	}

	public override void Draw(Rect inRect, bool inputEnabled)
	{
		base.Draw(inRect, inputEnabled);
		// Skips the label when there are no options or the index is out of range, including the -1
		// a left click leaves on an empty list.
		if (this.m_Options.Count > 0 && this.m_CurrentIndex != -1 && this.m_Options.Count > this.CurrentIndex)
		{
			GUI.Label(inRect, this.m_Options[this.CurrentIndex].Value, this.LabelStyle);
		}
		// Stepping wraps: with 3 options, left from 0 goes to 2 and right from 2 goes to 0.
		if (this.DrawArrow(new Rect(inRect.x, inRect.y, this.DrawHeight, this.DrawHeight), false) && inputEnabled)
		{
			this.CurrentIndex--;
			if (this.CurrentIndex < 0)
			{
				this.CurrentIndex = this.m_Options.Count - 1;
			}
			this.OnIndexUpdated();
		}
		// The right arrow sits 30 in from the right edge whatever DrawHeight is.
		if (this.DrawArrow(new Rect(inRect.xMax - 30f, inRect.y, this.DrawHeight, this.DrawHeight), true) && inputEnabled)
		{
			this.CurrentIndex++;
			if (this.CurrentIndex >= this.m_Options.Count)
			{
				this.CurrentIndex = 0;
			}
			this.OnIndexUpdated();
		}
	}

	/// <summary>
	/// Returns true on a click inside the arrow and clears the menu's click flag, even when the
	/// caller's inputEnabled is false; tints white on hover and gray otherwise, then restores
	/// GUI.color.
	/// </summary>
	private bool DrawArrow(Rect inRect, bool isRight)
	{
		bool result = false;
		Texture2D texture = PLGlobal.Instance.RightArrow;
		Color color = default(Color);
		Color color2 = GUI.color;
		if (!isRight)
		{
			texture = PLGlobal.Instance.LeftArrow;
		}
		if (inRect.Contains(this.m_Menu.MousePosition))
		{
			color = Color.white;
			if (this.m_Menu.mouseUpThisFrame)
			{
				this.m_Menu.mouseUpThisFrame = false;
				result = true;
			}
		}
		else
		{
			color = Color.gray;
		}
		GUI.color = color;
		GUI.DrawTexture(inRect, texture);
		GUI.color = color2;
		return result;
	}

	public void AddOption(string inText)
	{
		this.m_Options.Add(new KeyValuePair<int, string>(this.m_Options.Count, inText));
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

	public OnIndexUpdatedDel OnIndexUpdated
	{
		get
		{
			return this.m_OnIndexUpdated;
		}
		set
		{
			this.m_OnIndexUpdated = value;
		}
	}

	private int m_CurrentIndex;

	private OnIndexUpdatedDel m_OnIndexUpdated;

	protected GUIStyle LabelStyle;

	protected float DrawHeight = 30f;

	private List<KeyValuePair<int, string>> m_Options = new List<KeyValuePair<int, string>>();
}
