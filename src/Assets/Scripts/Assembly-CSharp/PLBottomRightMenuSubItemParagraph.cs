/*
 * Draws a wrapped text row built from PreText + Text + PostText. Its height is measured with
 * CalcHeight over the inner width (MenuWidth - 50), and 25 px of spacing is added to the returned
 * height.
 */
using UnityEngine;

public class PLBottomRightMenuSubItemParagraph : PLBottomRightMenuSubItemBase
{
	public PLBottomRightMenuSubItemParagraph(string inText)
	{
		this.Text = inText;
	}

	public override float Draw(float startLeft, float startTop, bool heightOnly)
	{
		if (this.Visible)
		{
			float num = 25f;
			GUIContent content = new GUIContent(this.PreText + this.Text + this.PostText);
			float num2 = PLGlobal.Instance.guiStyleBottomRightSubMenuItemSmallText.CalcHeight(content, (float)PLBottomRightMenu.MenuWidth - num * 2f);
			GUI.Label(new Rect(startLeft + num + 10f, startTop, (float)PLBottomRightMenu.MenuWidth - num * 2f, 20f), this.PreText + this.Text + this.PostText, PLGlobal.Instance.guiStyleBottomRightSubMenuItemSmallText);
			return num2 + 25f;
		}
		return 0f;
	}

	public string Text;

	public string PreText = "";

	public string PostText = "";
}
