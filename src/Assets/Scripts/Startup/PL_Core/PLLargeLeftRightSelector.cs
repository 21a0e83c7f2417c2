/*
 * Uses the large selector label style and 42-unit arrow squares, otherwise drawing like the base
 * selector.
 */
using UnityEngine;

public class PLLargeLeftRightSelector : PLLeftRightSelector
{
	public PLLargeLeftRightSelector(PLMenu inMenu, OnIndexUpdatedDel inDel) : 
		base(inMenu, inDel)
	{
		this.LabelStyle = PLGlobal.Instance.guiStyleSelectorLabelLarge;
		this.DrawHeight = 42f;
	}

	public override void Draw(Rect inRect, bool inputEnabled)
	{
		base.Draw(inRect, inputEnabled);
	}
}
