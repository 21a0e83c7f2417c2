/*
 * A row with two labels, left and right, in their own styles; it always reports a fixed height of
 * 16 px.
 */
using UnityEngine;

public class PLBottomRightMenuSubItemTwoLines : PLBottomRightMenuSubItemBase
{
	public PLBottomRightMenuSubItemTwoLines(string inTextLeft, string inTextRight)
	{
		this.TextLeft = inTextLeft;
		this.TextRight = inTextRight;
	}

	public override float Draw(float startLeft, float startTop, bool heightOnly)
	{
		// The tint is applied before the visibility check, so it remains on GUI.color even when
		// the row is hidden.
		GUI.color = this.TextColor;
		if (!this.Visible)
		{
			return 0f;
		}
		float num = 25f;
		GUI.Label(new Rect(startLeft + num + 10f, startTop, (float)PLBottomRightMenu.MenuWidth, 20f), this.TextLeft, PLGlobal.Instance.guiStyleBottomRightSubMenuItemLeft);
		// The right label's rect starts 25 px left of startLeft and spans the full MenuWidth.
		GUI.Label(new Rect(startLeft - num, startTop, (float)PLBottomRightMenu.MenuWidth, 20f), this.TextRight, PLGlobal.Instance.guiStyleBottomRightSubMenuItemRight);
		return 16f;
	}

	public string TextLeft;

	public string TextRight;

	public Color TextColor = Color.white;
}
