/*
 * A row that calls its delegate, passing itself, when clicked. Update hit-tests the mouse against
 * the position from the last Draw to set MouseIsOver. Draw tints the button by its hover and
 * enabled state and fires the delegate only when IsEnabled is set. When CaptainOnly is set, the
 * local player must also have class ID 0.
 */
using System;
using UnityEngine;

public class PLBottomRightMenuSubItemChoiceButton : PLBottomRightMenuSubItemBase
{
	public PLBottomRightMenuSubItemChoiceButton(string inText, BRMenu_ButtonActivateDelegate inDele)
	{
		this.Text = inText;
		this.Delegate = inDele;
	}

	public override void Update()
	{
		base.Update();
		Vector3 mousePosition = Input.mousePosition;
		// Input.mousePosition counts y from the bottom of the screen and GUI rects count from the
		// top, so y is flipped.
		mousePosition.y = (float)Screen.height - mousePosition.y;
		// The hover rect spans the full MenuWidth from the last draw position, which is wider than
		// the button.
		if (new Rect(this.LastDrawPos.x, this.LastDrawPos.y, (float)PLBottomRightMenu.MenuWidth, (float)this.Height).Contains(mousePosition) && (!this.CaptainOnly || (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)))
		{
			this.MouseIsOver = true;
			return;
		}
		this.MouseIsOver = false;
	}

	public override float Draw(float startLeft, float startTop, bool heightOnly)
	{
		if (!this.Visible)
		{
			return 0f;
		}
		this.LastDrawPos = new Vector2(startLeft, startTop);
		float num = 25f;
		if (this.MouseIsOver && this.IsEnabled)
		{
			GUI.color = this.HoverColor;
		}
		else if (!this.IsEnabled || (this.CaptainOnly && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() != 0))
		{
			// A disabled button, or a captain-only button seen by another class, draws at half of
			// NormalColor.
			GUI.color = this.NormalColor * 0.5f;
		}
		else
		{
			GUI.color = this.NormalColor;
		}
		// The button is inset 35 px and is MenuWidth - 50 wide, which is 280 px at the default
		// width.
		if (GUI.Button(new Rect(startLeft + num + 10f, startTop, (float)PLBottomRightMenu.MenuWidth - num * 2f, (float)this.Height), this.Text, PLGlobal.Instance.guiStyleBottomRightSubMenuChoiceButton) && (!this.CaptainOnly || (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)) && this.IsEnabled)
		{
			this.Delegate.Invoke(this);
		}
		return (float)this.Height;
	}

	public string Text;

	private BRMenu_ButtonActivateDelegate Delegate;

	public Color NormalColor = Color.gray;

	public Color HoverColor = Color.white;

	public bool CaptainOnly = true;

	public bool IsEnabled = true;

	public bool MouseIsOver;

	private Vector2 LastDrawPos;

	/// <summary>
	/// Update and Draw in this class use this 25 px field; it hides the inherited Height of the
	/// same name.
	/// </summary>
	private int Height = 25;
}
