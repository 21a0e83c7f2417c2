/*
 * Base for menu widgets: Draw records the rect and input flag on each call, so subclasses call it
 * before drawing.
 */
using UnityEngine;

public class PLHUDItem
{
	public PLHUDItem(PLMenu inMenu)
	{
		this.m_Menu = inMenu;
	}

	public Rect DrawRect
	{
		get
		{
			return this.m_DrawRect;
		}
		set
		{
			this.m_DrawRect = value;
		}
	}

	public virtual void Draw(Rect inRect, bool inputEnabled)
	{
		this.m_InputEnabled = inputEnabled;
		this.m_DrawRect = inRect;
	}

	protected PLMenu m_Menu;

	protected Rect m_DrawRect;

	protected bool m_InputEnabled;
}
