/*
 * Shows the in-game manual as scrollable pages of sprite images grouped into categories. Start
 * sorts each category's sprites by name and builds one PLManualImage per sprite. OnEnter clears
 * the UI and forgets every cached command, so they are all recreated. Each Draw creates missing
 * category buttons down the left side and moves the scroll position with the wheel and gamepad. It
 * then lays out the current category's objects top to bottom by their Height and draws those near
 * the view. Objects not drawn for more than two frames lose their commands, which keeps the UI
 * element count bounded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class PLManualCategory
{
	public string Name;

	/// <summary>
	/// Button for this category, created lazily in PLManualMenu.Draw and nulled in OnEnter.
	/// </summary>
	public DBM_Command Command;

	public PLManualCategory(string inName)
	{
		Name = inName;
	}
}

public class PLManualObject
{
	public DBM_Command Command;

	public PLManualCategory Category;

	/// <summary>
	/// Time.frameCount of the last Draw call. PLManualMenu removes the command once this is more
	/// than 2 frames old.
	/// </summary>
	public int LastProcessedFrame;

	/// <summary>
	/// Laid-out height used to stack objects. It stays -1 until a Draw has measured it, so stacking
	/// uses whatever value is current.
	/// </summary>
	public float Height = -1f;

	public virtual void Draw(Rect inRect)
	{
	}
}

public class PLManualText : PLManualObject
{
	private string Text;

	private float Size;

	public PLManualText(string inText, PLManualCategory inCategory, float inSize = 1f)
	{
		Text = inText;
		Category = inCategory;
		Size = inSize;
		// Turns bracket colour tags into Unity rich-text tags; [-] closes any of them. Blue and
		// green map to specific hex shades.
		Text = Text.Replace("[color=red]", "<color=red>");
		Text = Text.Replace("[color=blue]", "<color=#3a95d4>");
		Text = Text.Replace("[color=green]", "<color=#00c521>");
		Text = Text.Replace("[color=yellow]", "<color=yellow>");
		Text = Text.Replace("[-]", "</color>");
	}

	public override void Draw(Rect inRect)
	{
		if (Command == null)
		{
			Command = new DBM_Text(inRect, Color.white, Text, (int)Size, TextAnchor.MiddleCenter, false);
			PLUIDynamicBasicMenu.Instance.AddCommand(Command);
		}
		DBM_Text dBM_Text = Command as DBM_Text;
		// Overrides the size given at creation: Size 1.5 gives RoundToInt(18) = 18 points.
		dBM_Text.FontSize = Mathf.RoundToInt(12f * Size);
		dBM_Text.Rect = inRect;
		if (dBM_Text.Element_Label != null)
		{
			// Text does not block clicks meant for the controls beneath it.
			dBM_Text.Element_Label.raycastTarget = false;
			dBM_Text.Element_Label.rectTransform.localPosition = dBM_Text.Rect.position;
			// Height is only measured once the label element exists, from the extents of its
			// generated text.
			Height = dBM_Text.Element_Label.cachedTextGenerator.rectExtents.height;
		}
	}
}

public class PLManualImage : PLManualObject
{
	private Sprite Image;

	private float Size;

	public PLManualImage(Sprite inImage, PLManualCategory inCategory, float inSize = 1f)
	{
		Image = inImage;
		Category = inCategory;
		Size = inSize;
	}

	public override void Draw(Rect inRect)
	{
		// Scales the sprite to the given width and keeps its aspect ratio. A 1000x1500 sprite in a
		// 2000-wide rect gives num = 0.5 and Height = 3000.
		float num = Image.rect.width / inRect.width;
		Height = Image.rect.height / num;
		inRect.height = Height;
		if (Command == null)
		{
			Command = new DBM_Image(inRect, Color.white, Image, UnityEngine.UI.Image.Type.Simple);
			PLUIDynamicBasicMenu.Instance.AddCommand(Command);
		}
		DBM_Image dBM_Image = Command as DBM_Image;
		Command.Rect = inRect;
		if (dBM_Image.Element_Image != null)
		{
			dBM_Image.Element_Image.rectTransform.localPosition = Command.Rect.position;
			// A top-centre pivot makes the rect's y the image's top edge, which matches how
			// PLManualMenu stacks pages downward.
			dBM_Image.Element_Image.rectTransform.pivot = new Vector2(0.5f, 1f);
			dBM_Image.Element_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, inRect.width);
			dBM_Image.Element_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, inRect.height);
			dBM_Image.Element_Image.preserveAspect = true;
		}
	}
}

public class PLManualMenu : PLMenu
{
	private List<PLManualObject> ManualObjs = new List<PLManualObject>();

	private List<PLManualCategory> ManualCategorys = new List<PLManualCategory>();

	/// <summary>
	/// Shared IMGUI style, configured in Start.
	/// </summary>
	public static GUIStyle ManualTextStyleNormal = new GUIStyle();

	/// <summary>
	/// Offset applied to every page's y; Draw clamps it between the content's negative extent + 600
	/// and 0.
	/// </summary>
	private float m_ScrollPosition;

	private float m_ScrollVelocity;

	private Rect m_ControlsContentRect;

	private PLManualCategory CurrentCategory;

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		MenuTitle = "Game Manual";
		ManualTextStyleNormal.font = PLGlobal.Instance.MainFont;
		ManualTextStyleNormal.alignment = TextAnchor.UpperLeft;
		ManualTextStyleNormal.normal.textColor = Color.white;
		ManualTextStyleNormal.wordWrap = true;
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, the XML parser does not fetch external DTDs or entities.
		xmlDocument.XmlResolver = null;
		TextAsset textAsset = Resources.Load("manual") as TextAsset;
		if (textAsset != null)
		{
			// If the TextAsset exposes no text, its raw bytes are decoded with the platform
			// default encoding and parsed instead.
			if (textAsset.text != "")
			{
				xmlDocument.LoadXml(textAsset.text);
			}
			else
			{
				string xml = Encoding.Default.GetString(textAsset.bytes);
				xmlDocument.LoadXml(xml);
			}
		}
		// Each category's sprites are sorted by asset name, so page order follows their names.
		Array.Sort(PLGlobal.Instance.ManualPages_Images_Intro, (Sprite a, Sprite b) => a.name.CompareTo(b.name));
		Array.Sort(PLGlobal.Instance.ManualPages_Images_Captain, (Sprite a, Sprite b) => a.name.CompareTo(b.name));
		Array.Sort(PLGlobal.Instance.ManualPages_Images_Pilot, (Sprite a, Sprite b) => a.name.CompareTo(b.name));
		Array.Sort(PLGlobal.Instance.ManualPages_Images_Scientist, (Sprite a, Sprite b) => a.name.CompareTo(b.name));
		Array.Sort(PLGlobal.Instance.ManualPages_Images_Weapons, (Sprite a, Sprite b) => a.name.CompareTo(b.name));
		Array.Sort(PLGlobal.Instance.ManualPages_Images_Engineer, (Sprite a, Sprite b) => a.name.CompareTo(b.name));
		Array.Sort(PLGlobal.Instance.ManualPages_Images_Galaxy, (Sprite a, Sprite b) => a.name.CompareTo(b.name));
		Array.Sort(PLGlobal.Instance.ManualPages_Images_CrewAI, (Sprite a, Sprite b) => a.name.CompareTo(b.name));
		// Categories are added in this order, and their buttons are stacked in the same order.
		// Every category holds only image pages.
		PLManualCategory pLManualCategory = new PLManualCategory(PLLocalize.Localize("Intro"));
		ManualCategorys.Add(pLManualCategory);
		for (int i = 0; i < PLGlobal.Instance.ManualPages_Images_Intro.Length; i++)
		{
			ManualObjs.Add(new PLManualImage(PLGlobal.Instance.ManualPages_Images_Intro[i], pLManualCategory));
		}
		PLManualCategory pLManualCategory2 = new PLManualCategory(PLLocalize.Localize("Captain"));
		ManualCategorys.Add(pLManualCategory2);
		for (int j = 0; j < PLGlobal.Instance.ManualPages_Images_Captain.Length; j++)
		{
			ManualObjs.Add(new PLManualImage(PLGlobal.Instance.ManualPages_Images_Captain[j], pLManualCategory2));
		}
		PLManualCategory pLManualCategory3 = new PLManualCategory(PLLocalize.Localize("Pilot"));
		ManualCategorys.Add(pLManualCategory3);
		for (int k = 0; k < PLGlobal.Instance.ManualPages_Images_Pilot.Length; k++)
		{
			ManualObjs.Add(new PLManualImage(PLGlobal.Instance.ManualPages_Images_Pilot[k], pLManualCategory3));
		}
		PLManualCategory pLManualCategory4 = new PLManualCategory(PLLocalize.Localize("Scientist"));
		ManualCategorys.Add(pLManualCategory4);
		for (int l = 0; l < PLGlobal.Instance.ManualPages_Images_Scientist.Length; l++)
		{
			ManualObjs.Add(new PLManualImage(PLGlobal.Instance.ManualPages_Images_Scientist[l], pLManualCategory4));
		}
		PLManualCategory pLManualCategory5 = new PLManualCategory(PLLocalize.Localize("Weapons Spec."));
		ManualCategorys.Add(pLManualCategory5);
		for (int m = 0; m < PLGlobal.Instance.ManualPages_Images_Weapons.Length; m++)
		{
			ManualObjs.Add(new PLManualImage(PLGlobal.Instance.ManualPages_Images_Weapons[m], pLManualCategory5));
		}
		PLManualCategory pLManualCategory6 = new PLManualCategory(PLLocalize.Localize("Engineer"));
		ManualCategorys.Add(pLManualCategory6);
		for (int n = 0; n < PLGlobal.Instance.ManualPages_Images_Engineer.Length; n++)
		{
			ManualObjs.Add(new PLManualImage(PLGlobal.Instance.ManualPages_Images_Engineer[n], pLManualCategory6));
		}
		PLManualCategory pLManualCategory7 = new PLManualCategory(PLLocalize.Localize("Galaxy Info"));
		ManualCategorys.Add(pLManualCategory7);
		for (int num = 0; num < PLGlobal.Instance.ManualPages_Images_Galaxy.Length; num++)
		{
			ManualObjs.Add(new PLManualImage(PLGlobal.Instance.ManualPages_Images_Galaxy[num], pLManualCategory7));
		}
		PLManualCategory pLManualCategory8 = new PLManualCategory(PLLocalize.Localize("Crew AI"));
		ManualCategorys.Add(pLManualCategory8);
		for (int num2 = 0; num2 < PLGlobal.Instance.ManualPages_Images_CrewAI.Length; num2++)
		{
			ManualObjs.Add(new PLManualImage(PLGlobal.Instance.ManualPages_Images_CrewAI[num2], pLManualCategory8));
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// ClearCommands removes all UI elements, so every cached Command reference is nulled
		// below. Draw then creates each one again instead of reusing a removed element.
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		foreach (PLManualCategory manualCategory in ManualCategorys)
		{
			manualCategory.Command = null;
		}
		foreach (PLManualObject manualObject in ManualObjs)
		{
			manualObject.Command = null;
		}
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(-810f, 400f, 250f, 50f), Color.red, PLLocalize.Localize("Back"), CloseMenu, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	public void ScrollDown()
	{
		// A negative shift moves the pages up, revealing content lower down, since page y is
		// computed as offset minus m_ScrollPosition.
		m_ScrollPosition -= 500f;
		PLMusic.PostEvent("play_titlemenu_ui_click", PLUIDynamicBasicMenu.Instance.gameObject);
	}

	public void ScrollUp()
	{
		m_ScrollPosition += 500f;
		PLMusic.PostEvent("play_titlemenu_ui_click", PLUIDynamicBasicMenu.Instance.gameObject);
	}

	public void CloseMenu()
	{
		MainMenu.CloseActiveMenu();
		PLMusic.PostEvent("play_titlemenu_ui_exit", PLUIDynamicBasicMenu.Instance.gameObject);
	}

	public void ClickCategory(PLManualCategory category)
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", PLUIDynamicBasicMenu.Instance.gameObject);
		CurrentCategory = category;
		// Returns to the top of the newly selected category.
		m_ScrollPosition = 0f;
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		// The first category is selected by default the first time Draw runs.
		if (CurrentCategory == null && ManualCategorys.Count > 0)
		{
			CurrentCategory = ManualCategorys[0];
		}
		float num = 300f;
		int num2 = 0;
		foreach (PLManualCategory category in ManualCategorys)
		{
			if (CurrentCategory == category)
			{
				GUI.color = Color.white;
			}
			else
			{
				GUI.color = Color.grey;
			}
			if (category.Command == null)
			{
				// Category buttons stack 55 apart starting 300 below BorderRect.y. The lambda
				// captures the loop's category, so each button selects its own.
				category.Command = new DBM_Button(new Rect(-810f, BorderRect.y + num, 250f, 50f), Color.white, category.Name, delegate
				{
					ClickCategory(category);
				}, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
				PLUIDynamicBasicMenu.Instance.AddCommand(category.Command);
			}
			num -= 55f;
			num2++;
		}
		// The mouse wheel moves the view directly; gamepad buttons instead steer a velocity toward
		// ±260 units/s.
		m_ScrollPosition += PLInput.Instance.GetAxis(PLInputBase.EInputActionName.scroll_wheel) * 10f;
		float num3 = 0f;
		if (PLInput.Instance.InGamepadMode)
		{
			if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.scroll_up))
			{
				num3 = 260f;
			}
			else if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.scroll_down))
			{
				num3 = -260f;
			}
		}
		// Velocity eases toward the target at a rate of deltaTime*3 per frame, so it ramps up and
		// coasts down rather than stopping at once.
		m_ScrollVelocity = Mathf.Lerp(m_ScrollVelocity, num3, Time.deltaTime * 3f);
		m_ScrollPosition += m_ScrollVelocity * Time.deltaTime;
		num = 0f;
		foreach (PLManualObject manualObj in ManualObjs)
		{
			// num holds the negative running total of earlier page heights. The first page sits at
			// 400 - m_ScrollPosition, and each later page sits one Height lower.
			float num4 = (num + 400f - m_ScrollPosition);
			if (manualObj.Category == CurrentCategory)
			{
				// Only pages within 3000 units of the origin are drawn. Height is still subtracted
				// for the others, using the value they last measured.
				if (num4 > -3000f && num4 < 3000f)
				{
					manualObj.LastProcessedFrame = Time.frameCount;
					manualObj.Draw(new Rect(BorderRect.x + 130f, num4, 2000f, 100f));
					if (manualObj.Command.element != null)
					{
						// Moves the page to the front of its siblings so it renders beneath later
						// UI such as the buttons.
						manualObj.Command.element.Root.transform.SetAsFirstSibling();
					}
				}
				num -= manualObj.Height;
			}
		}
		foreach (PLManualObject manualObj2 in ManualObjs)
		{
			// Pages from other categories or outside the window stop being drawn. Two frames after
			// that, their commands are removed, and a later Draw recreates them.
			if (!(manualObj2.Command != null) || Time.frameCount - manualObj2.LastProcessedFrame <= 2)
			{
				continue;
			}
			PLUIDynamicBasicMenu.Instance.RemoveCommand(manualObj2.Command);
			manualObj2.Command = null;
		}
		// num is now minus the total height. With 5000 of pages, scrolling is limited to [-4400,
		// 0].
		m_ScrollPosition = Mathf.Clamp(m_ScrollPosition, num + 600f, 0f);
		m_ControlsContentRect = BorderRect;
		m_ControlsContentRect.width = BorderRect.width - 50f;
		m_ControlsContentRect.height = num - BorderRect.y;
	}
}
