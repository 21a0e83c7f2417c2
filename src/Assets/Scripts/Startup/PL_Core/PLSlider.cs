/*
 * Draws a horizontal slider whose value, from 0 to 1, follows a held mouse inside its rect, and
 * shows the caller-set ValueString beside the handle.
 */
using System;


using UnityEngine;

public class PLSlider : PLHUDItem
{
	public PLSlider(PLMenu inMenu, float inValue) : 
		base(inMenu)
	{
		this.m_CurrentValue = inValue;
	}

	public override void Draw(Rect inRect, bool inputEnabled)
	{
		base.Draw(inRect, inputEnabled);
		if (Event.current.type == EventType.Repaint)
		{
			GUI.DrawTexture(inRect, PLGlobal.Instance.SliderBG);
			// The hold flag is cleared once used so no other widget reacts to the same press.
			if (this.m_Menu.mouseDownHoldThisFrame && inRect.Contains(this.m_Menu.MousePosition) && inputEnabled)
			{
				float num = (this.m_Menu.MousePosition.x - inRect.x) / inRect.width;
				// Snaps to steps of 0.05: a press at 37% of the width gives 7.4 steps, rounded to
				// 7, so 0.35.
				num = (float)Mathf.RoundToInt(num * 20f) / 20f;
				if (num >= 0f || num <= 1f)
				{
					this.m_CurrentValue = num;
				}
				this.m_Menu.mouseDownHoldThisFrame = false;
			}
			// The handle is a square half the rect's height, centered on the value's x position.
			float num2 = inRect.height * 0.5f;
			float x = inRect.x + inRect.width * this.m_CurrentValue;
			Rect rect = new Rect(x - num2 * 0.5f, inRect.y + inRect.height * 0.5f - num2 * 0.5f, num2, num2);
			GUI.DrawTexture(rect, PLGlobal.Instance.SliderHandle);
			GUI.Label(new Rect(rect.x + 15f, rect.y, 100f, inRect.height), this.m_ValueString, PLGlobal.Instance.guiStyleMenuSmallLabel);
		}
	}

	public float CurrentValue
	{
		get
		{
			return this.m_CurrentValue;
		}
		set
		{
			this.m_CurrentValue = value;
		}
	}

	public string ValueString
	{
		get
		{
			return this.m_ValueString;
		}
		set
		{
			this.m_ValueString = value;
		}
	}

	private float m_CurrentValue;

	private string m_ValueString = "";
}
