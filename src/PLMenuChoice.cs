/*
 * Represents one entry in a tree of menu entries drawn with Unity's immediate-mode GUI. Each entry
 * registers itself with the main menu when it is built, and AddSubChoice creates a child that
 * points back to its parent. Draw runs on each GUI pass. It sets target colour, font size and
 * position from the entry's depth and advances the menu's shared CurrentY cursor, which lays out
 * the entries that follow. Update then eases the live colour and position toward those targets and
 * handles hover and click. ChangeIndex moves the menu's selection among siblings, wrapping at both
 * ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLMenuChoice
{
	/// <summary>
	/// Root constructor: it sets no name, tip, callback or parent. Registration with the menu
	/// happens before the styles are filled in.
	/// </summary>
	public PLMenuChoice(bool inIsRootChoice, PLMainMenu inMenu)
	{
		this.IsRootChoice = inIsRootChoice;
		inMenu.AddChoice(this);
		this.MyTextStyle.alignment = TextAnchor.MiddleLeft;
		this.MyTextStyle.font = inMenu.MenuFont;
		this.MyTipStyle.font = inMenu.MenuFont;
		this.MyTipStyle.fontSize = 12;
		this.MyTipStyle.fontStyle = FontStyle.Italic;
	}

	public PLMenuChoice(string inName, string inTip, PLMenuChoice.OnActivateDel inOnActivate, PLMainMenu inMenu, PLMenuChoice inParent)
	{
		this.Name = inName;
		this.Tip = inTip;
		this.IsRootChoice = false;
		this.OnActivate = inOnActivate;
		this.ParentChoice = inParent;
		inMenu.AddChoice(this);
		this.MyTextStyle.alignment = TextAnchor.MiddleLeft;
		this.MyTextStyle.font = inMenu.MenuFont;
		this.MyTipStyle.font = inMenu.MenuFont;
		this.MyTipStyle.fontSize = 12;
		this.MyTipStyle.fontStyle = FontStyle.Italic;
	}

	/// <summary>
	/// The child gets this entry as its parent and is appended last, so its sibling order is the
	/// order in which it was added.
	/// </summary>
	public PLMenuChoice AddSubChoice(string inName, string inTip, PLMenuChoice.OnActivateDel inOnActivate, PLMainMenu inMenu)
	{
		PLMenuChoice plmenuChoice = new PLMenuChoice(inName, inTip, inOnActivate, inMenu, this);
		this.SubChoices.Add(plmenuChoice);
		return plmenuChoice;
	}

	public void ResetChildren()
	{
		foreach (PLMenuChoice plmenuChoice in this.SubChoices)
		{
			plmenuChoice.ResetValues();
		}
	}

	/// <summary>
	/// Parks the entry far off to the left, between -1200 and -850. Update then slides it in, and
	/// the random spread staggers the arrival of siblings.
	/// </summary>
	public void ResetValues()
	{
		this.MyCurrentXOffset = -800f - UnityEngine.Random.Range(50f, 400f);
		this.MyTextColor = Color.black;
	}

	/// <summary>
	/// Depth must be a valid index into menu.MenuItemWidth and MenuItemHeight. The value stored
	/// here is what Update compares against menu.CurrentDepth, so Draw has to run before hover can
	/// work.
	/// </summary>
	public void Draw(int depth, PLMainMenu menu, bool isActive)
	{
		this.Depth = depth;
		switch (depth)
		{
		// Top level uses black when selected or active and white otherwise. Level 1 uses white or
		// grey, and deeper levels are always white.
		case 0:
			this.MyTextStyle.fontSize = 34;
			if (menu.CurrentChoiceSelection == this || isActive)
			{
				this.TargetColor = Color.black;
			}
			else
			{
				this.TargetColor = Color.white;
			}
			break;
		case 1:
			this.MyTextStyle.fontSize = 22;
			if (menu.CurrentChoiceSelection == this || isActive)
			{
				this.TargetColor = Color.white;
			}
			else
			{
				this.TargetColor = Color.grey;
			}
			break;
		case 2:
			this.MyTextStyle.fontSize = 16;
			this.TargetColor = Color.white;
			break;
		default:
			this.MyTextStyle.fontSize = 16;
			this.TargetColor = Color.white;
			break;
		}
		// The target is the cursor as earlier entries left it, so the entry glides to where the
		// layout now places it.
		this.TargetCurrentY = menu.CurrentY;
		if (this.IsHidden)
		{
			this.TargetCurrentXOffset = -800f;
		}
		else
		{
			this.TargetCurrentXOffset = 0f;
		}
		// X is 5% of screen width plus 50 per depth level plus the animated offset. For example,
		// at 1920 wide, depth 1 and offset 0, x = 96 + 50 = 146.
		if (depth > 0)
		{
			this.DrawRect = new Rect((float)Screen.width * 0.05f + 50f * (float)depth + this.MyCurrentXOffset, this.MyCurrentY, menu.MenuItemWidth[depth], menu.MenuItemHeight[depth]);
		}
		else
		{
			this.DrawRect = new Rect((float)Screen.width * 0.05f + 50f * (float)depth + this.MyCurrentXOffset, this.MyCurrentY, menu.MenuItemWidth[depth], menu.MenuItemHeight[depth]);
		}
		// Hidden entries do not advance the cursor, so visible entries below close the gap.
		if (!this.IsHidden)
		{
			menu.CurrentY += menu.MenuItemHeight[depth];
		}
		this.MyTextStyle.normal.textColor = this.MyTextColor;
		GUI.Label(this.DrawRect, this.Name, this.MyTextStyle);
		// The tip is drawn 30 right of and 3 below the label. Twice its wrapped height is added to
		// the cursor so later entries make room. The extended rect covers label plus tip, so hover
		// holds while the pointer is over the tip.
		if (menu.CurrentChoiceSelection == this && !this.IsHidden)
		{
			Rect drawRect = new Rect(this.DrawRect.x + 30f, this.DrawRect.yMax + 3f, 250f, 20f);
			this.MyTipStyle.normal.textColor = Color.white;
			GUI.Label(drawRect, this.Tip, this.MyTipStyle);
			float num = this.MyTipStyle.CalcHeight(new GUIContent(this.Tip), 250f) * 2f;
			menu.CurrentY += num;
			this.ExtendedDrawRect = new Rect(this.DrawRect.x, this.DrawRect.y, this.DrawRect.width, this.DrawRect.height + num + 3f);
		}
		else
		{
			this.ExtendedDrawRect = this.DrawRect;
		}
	}

	public void Update(PLMainMenu menu)
	{
		// The blend factor is deltaTime*14, about 0.23 per frame at 60 fps, so each value closes
		// most of the gap within a few frames.
		this.MyTextColor = Color.Lerp(this.MyTextColor, this.TargetColor, Time.deltaTime * 14f);
		this.MyCurrentY = Mathf.Lerp(this.MyCurrentY, this.TargetCurrentY, Time.deltaTime * 14f);
		this.MyCurrentXOffset = Mathf.Lerp(this.MyCurrentXOffset, this.TargetCurrentXOffset, Time.deltaTime * 14f);
		Vector3 updatedMousePosition = PLStandaloneInputModule.Instance.GetUpdatedMousePosition(false);
		// Flips Y, because input positions count up from the bottom while GUI rects count down
		// from the top.
		Vector2 b = new Vector2(updatedMousePosition.x, (float)Screen.height - updatedMousePosition.y);
		// Hover counts only for entries at the menu's current depth whose parent is the menu's
		// current choice, so entries at other levels cannot steal the selection.
		if (this.ExtendedDrawRect.Contains(b) && menu.CurrentDepth == this.Depth && menu.CurrentMenuChoice == this.ParentChoice && !this.IsHidden)
		{
			menu.CurrentChoiceSelection = this;
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.click))
			{
				menu.CurrentChoiceSelection.OnActivate();
			}
		}
	}

	/// <summary>
	/// Searches by reference and returns -1 if this entry is not among the parent's children.
	/// </summary>
	private int GetIndex(PLMenuChoice inParentChoice)
	{
		int num = 0;
		foreach (PLMenuChoice plmenuChoice in inParentChoice.SubChoices)
		{
			if (plmenuChoice == this)
			{
				return num;
			}
			num++;
		}
		return -1;
	}

	/// <summary>
	/// Does nothing for an entry with no parent. The index wraps, so up from 0 gives -1 and becomes
	/// Count-1, and down from the last gives Count and becomes 0. An index of -1 from a failed
	/// search also ends on the last sibling.
	/// </summary>
	public void ChangeIndex(PLMainMenu menu, bool isUp)
	{
		PLMenuChoice parentChoice = this.ParentChoice;
		if (this.ParentChoice != null)
		{
			int num = this.GetIndex(parentChoice);
			if (num != -1)
			{
				if (isUp)
				{
					num--;
				}
				else
				{
					num++;
				}
			}
			if (num >= parentChoice.SubChoices.Count)
			{
				num = 0;
			}
			else if (num < 0)
			{
				num = parentChoice.SubChoices.Count - 1;
			}
			menu.CurrentChoiceSelection = parentChoice.SubChoices[num];
		}
	}

	public bool IsActive
	{
		get
		{
			return this.m_IsActive;
		}
		set
		{
			this.m_IsActive = value;
		}
	}

	public bool IsRootChoice
	{
		get
		{
			return this.m_IsRootChoice;
		}
		set
		{
			this.m_IsRootChoice = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return this.m_IsSelected;
		}
		set
		{
			this.m_IsSelected = value;
		}
	}

	public string Name
	{
		get
		{
			return this.m_Name;
		}
		set
		{
			this.m_Name = value;
		}
	}

	public PLMenuChoice.OnActivateDel OnActivate
	{
		get
		{
			return this.m_OnActivate;
		}
		set
		{
			this.m_OnActivate = value;
		}
	}

	public List<PLMenuChoice> SubChoices
	{
		get
		{
			return this.m_SubChoices;
		}
		set
		{
			this.m_SubChoices = value;
		}
	}

	public string Tip
	{
		get
		{
			return this.m_Tip;
		}
		set
		{
			this.m_Tip = value;
		}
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

	public Rect ExtendedDrawRect
	{
		get
		{
			return this.m_ExtendedDrawRect;
		}
		set
		{
			this.m_ExtendedDrawRect = value;
		}
	}

	public PLMenuChoice ParentChoice
	{
		get
		{
			return this.m_ParentChoice;
		}
		set
		{
			this.m_ParentChoice = value;
		}
	}

	private GUIStyle MyTextStyle = new GUIStyle();

	private GUIStyle MyTipStyle = new GUIStyle();

	private Color MyTextColor = Color.white;

	private Color TargetColor = Color.white;

	/// <summary>
	/// Both start at -400, off-screen above, so a new entry slides down on its first Update frames.
	/// </summary>
	private float MyCurrentY = -400f;

	public float TargetCurrentY = -400f;

	private float MyCurrentXOffset = -400f;

	private float TargetCurrentXOffset = -400f;

	/// <summary>
	/// Entries start hidden and take no layout space until cleared.
	/// </summary>
	public bool IsHidden = true;

	private Rect m_DrawRect;

	private Rect m_ExtendedDrawRect;

	private PLMenuChoice m_ParentChoice;

	private bool m_IsSelected;

	private bool m_IsActive;

	private string m_Name;

	private string m_Tip;

	private int Depth;

	private bool m_IsRootChoice;

	private PLMenuChoice.OnActivateDel m_OnActivate;

	private List<PLMenuChoice> m_SubChoices = new List<PLMenuChoice>();

	public delegate void OnActivateDel();
}
