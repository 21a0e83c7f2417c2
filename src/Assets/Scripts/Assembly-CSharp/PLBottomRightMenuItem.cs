/*
 * A panel in the bottom-right corner with a title and a stack of sub-items. Start places it
 * off-screen to the right. Draw sets the target position and height from visibility and the summed
 * sub-item heights. Update eases the current values toward those targets at deltaTime * 4, so the
 * panel slides and resizes smoothly. Draw returns CurrentHeight so a caller can stack panels
 * upward from startBottomY.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLBottomRightMenuItem
{
	public PLBottomRightMenuItem(string inTitle)
	{
		this.Title = inTitle;
	}

	public virtual void Start()
	{
		this.CurrentX = (float)(Screen.width + 50);
		this.TargetHeight = 40f;
	}

	public virtual void Update()
	{
		this.CurrentHeight = Mathf.Lerp(this.CurrentHeight, this.TargetHeight, Time.deltaTime * 4f);
		this.CurrentX = Mathf.Lerp(this.CurrentX, this.TargetX, Time.deltaTime * 4f);
		this.CurrentY = Mathf.Lerp(this.CurrentY, this.TargetY, Time.deltaTime * 4f);
		foreach (PLBottomRightMenuSubItemBase plbottomRightMenuSubItemBase in this.AllSubMenuItems)
		{
			if (plbottomRightMenuSubItemBase != null)
			{
				plbottomRightMenuSubItemBase.Update();
			}
		}
	}

	public virtual float Draw(float startBottomY, bool heightOnly)
	{
		GUI.color = Color.white;
		float num = 0f;
		// A hidden panel stops drawing once it has slid past Screen.width + 25 and then reports
		// zero height.
		if (!this.Visible && this.CurrentX > (float)(Screen.width + 25))
		{
			return 0f;
		}
		if (this.Visible)
		{
			this.TargetX = (float)Screen.width - PLBottomRightMenu.MenuWidth - 5f;
		}
		else
		{
			this.TargetX = (float)(Screen.width + 50);
		}
		// The first real draw snaps the height and Y to their targets, so a new panel doesn't grow
		// in from zero height.
		if (this.FirstDraw && !heightOnly)
		{
			this.CurrentHeight = this.TargetHeight;
			this.CurrentY = startBottomY - this.TargetHeight;
			this.FirstDraw = false;
		}
		// OnGUI runs once per event, so the background is drawn only on Repaint; with heightOnly,
		// layout is computed without drawing.
		if (!heightOnly && Event.current.type == EventType.Repaint)
		{
			Graphics.DrawTexture(new Rect(this.CurrentX, this.CurrentY, (float)PLBottomRightMenu.MenuWidth, this.CurrentHeight), PLGlobal.Instance.BlackPixel_84);
		}
		// Keeps the bottom edge anchored at startBottomY while the height changes.
		this.TargetY = startBottomY - this.CurrentHeight;
		if (!heightOnly)
		{
			GUI.Label(new Rect(this.CurrentX + 20f, this.CurrentY + 20f, (float)PLBottomRightMenu.MenuWidth, 30f), this.Title, PLGlobal.Instance.guiStyleBottomRightMenuItemTitle);
		}
		// Reserves 50 px for the title, then stacks the sub-items; two TwoLines rows give a target
		// height of 50 + 16 + 16 = 82.
		num += 50f;
		float num2 = 0f;
		foreach (PLBottomRightMenuSubItemBase plbottomRightMenuSubItemBase in this.AllSubMenuItems)
		{
			if (plbottomRightMenuSubItemBase != null)
			{
				num2 += plbottomRightMenuSubItemBase.Draw(this.CurrentX, this.CurrentY + 50f + num2, heightOnly);
			}
		}
		num += num2;
		this.TargetHeight = num;
		return this.CurrentHeight;
	}

	public List<PLBottomRightMenuSubItemBase> AllSubMenuItems = new List<PLBottomRightMenuSubItemBase>();

	public string Title;

	public float CurrentX;

	public float TargetX;

	public float CurrentY;

	public float TargetY;

	public float CurrentHeight;

	public float TargetHeight;

	public bool Expanded;

	public bool Visible = true;

	public int SortRank;

	private bool FirstDraw = true;
}
