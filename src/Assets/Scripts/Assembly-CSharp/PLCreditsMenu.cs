/*
 * Builds and plays a scrolling credits roll on the shared dynamic UI menu. Start lays out every
 * entry once as a CreditsLine whose rect is in normalized units, with y growing down the roll;
 * some entries are fixed and three name lists are loaded from text resources. Update advances
 * creditsTime, which the user can scrub with an input axis, and switches the music at set menu
 * lifetimes. Each Draw turns creditsTime into a scroll offset and draws only the lines inside the
 * 900-unit view. Lines that go unseen for more than two frames have their UI command removed, and
 * it is rebuilt if they scroll back in.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PLCreditsMenu : PLMenu
{
	/// <summary>
	/// One entry of the roll. DrawRect x is a horizontal fraction centred on 0.5, and y is a
	/// position along the roll. Command is created lazily on the first visible Draw, and
	/// LastProcessedFrame lets PLCreditsMenu.Draw find and remove commands that are no longer
	/// shown.
	/// </summary>
	private class CreditsLine
	{
		public DBM_Command Command;

		public Rect DrawRect;

		public int LastProcessedFrame;

		/// <summary>
		/// The base class draws nothing; subclasses create and position their own command.
		/// </summary>
		public virtual void Draw(float inYOffset, float width, float height)
		{
		}
	}

	private class CreditsLine_Text : CreditsLine
	{
		protected string Text;

		protected float Size;

		public CreditsLine_Text(string inText, Rect inRect, float inSize = 1f)
		{
			base.DrawRect = inRect;
			Text = inText;
			Size = inSize;
		}

		private float ScreenSizeMultiplier()
		{
			return 1f;
		}

		/// <summary>
		/// Maps roll coordinates to centred pixels: x' = (x - 0.5) * width and y' = (1 - (y -
		/// offset + 0.5)) * height. With width 1450, x 0.25 gives -362.5. With height 900, a line
		/// at y 0 and offset 0 gives 450, and y' grows as the offset grows.
		/// </summary>
		public override void Draw(float inYOffset, float width, float height)
		{
			if (Command == null)
			{
				// The font size passed here is replaced on the next lines, so FontSize is always
				// set from Size every frame.
				Command = new DBM_Text(new Rect((base.DrawRect.x - 0.5f) * width, (1f - (base.DrawRect.y - inYOffset + 0.5f)) * height, base.DrawRect.width * width, base.DrawRect.height * height), Color.white, Text, (int)Size, TextAnchor.MiddleCenter, false);
				PLUIDynamicBasicMenu.Instance.AddCommand(Command);
			}
			DBM_Text dBM_Text = Command as DBM_Text;
			// For example, Size 1.5 gives 24 and Size 3.5 gives 56.
			dBM_Text.FontSize = Mathf.RoundToInt(16f * Size * ScreenSizeMultiplier());
			dBM_Text.Rect = new Rect((base.DrawRect.x - 0.5f) * width, (1f - (base.DrawRect.y - inYOffset + 0.5f)) * height, base.DrawRect.width * width, base.DrawRect.height * height);
			if (dBM_Text.Element_Label != null)
			{
				// Disabling raycasts keeps the scrolling text from catching clicks meant for the
				// Back button.
				dBM_Text.Element_Label.raycastTarget = false;
				dBM_Text.Element_Label.rectTransform.localPosition = dBM_Text.Rect.position;
			}
		}
	}

	/// <summary>
	/// Shrinks long names so they fit a column: Size *= Clamp(30 / length, 0.3, 1). A 60-character
	/// name gets 0.5, a 10-character name stays at 1, and a 120-character name is floored at 0.3.
	/// An empty name divides to infinity and clamps to 1.
	/// </summary>
	private class CreditsLine_BackerName : CreditsLine_Text
	{
		public CreditsLine_BackerName(string inText, Rect inRect, float inSize = 1f)
			: base(inText, inRect, inSize)
		{
			Size *= Mathf.Clamp(30f / Text.Length, 0.3f, 1f);
		}
	}

	private class CreditsLine_Image : CreditsLine
	{
		private Sprite Image;

		public CreditsLine_Image(Sprite inImage, Rect inRect)
		{
			Image = inImage;
			base.DrawRect = inRect;
		}

		public override void Draw(float inYOffset, float width, float height)
		{
			if (Command == null)
			{
				Command = new DBM_Image(new Rect((base.DrawRect.x - 0.5f) * width, (1f - (base.DrawRect.y - inYOffset + 0.5f)) * height, base.DrawRect.width * width, base.DrawRect.height * height), Color.white, Image, UnityEngine.UI.Image.Type.Simple);
				PLUIDynamicBasicMenu.Instance.AddCommand(Command);
			}
			DBM_Image dBM_Image = Command as DBM_Image;
			Command.Rect = new Rect((base.DrawRect.x - 0.5f) * width, (1f - (base.DrawRect.y - inYOffset + 0.5f)) * height, base.DrawRect.width * width, base.DrawRect.height * height);
			if (dBM_Image.Element_Image != null)
			{
				// Scales the sprite so its longer side matches the rect height, which keeps the
				// aspect ratio. A 200x100 sprite in a 0.1 rect at height 900 gets scale 90/200 =
				// 0.45, so it is drawn at 90x45.
				float num = Command.Rect.height / Mathf.Max(Image.rect.width, Image.rect.height);
				dBM_Image.Element_Image.rectTransform.localPosition = Command.Rect.position;
				dBM_Image.Element_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Image.rect.width * num);
				dBM_Image.Element_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Image.rect.height * num);
			}
		}
	}

	private string credits = "";

	private List<CreditsLine> AllLines = new List<CreditsLine>();

	private string[] creditLines;

	/// <summary>
	/// Scroll clock in seconds. It starts at -5 so the roll holds for five seconds, because Draw
	/// clamps negative values to 0.
	/// </summary>
	private float creditsTime;

	/// <summary>
	/// Tracks which music switch has already happened, so each switch in Update fires only once.
	/// </summary>
	private int musicIndex;

	public static GUIStyle CreditsTextStyleNormal = new GUIStyle();

	public override void OnClose()
	{
		base.OnClose();
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		base.borderHeight = 1f;
		base.borderWidth = 1f;
		MenuTitle = PLLocalize.Localize("Credits");
		// Each entry's y comes from the running value num. A step of 0.05 is one name row, and
		// larger steps leave gaps between sections.
		creditsTime = -5f;
		float num = 0f;
		PLMusic.Instance.PlayMusic("mx_colunion_v4");
		CreditsTextStyleNormal.font = PLGlobal.Instance.MainFont;
		CreditsTextStyleNormal.alignment = TextAnchor.MiddleCenter;
		CreditsTextStyleNormal.normal.textColor = Color.white;
		TextAsset textAsset = (TextAsset)Resources.Load("alphabacker_names");
		string text = textAsset.text;
		// When the asset's text is empty, its raw bytes are decoded with the platform default
		// encoding instead.
		if (text == "")
		{
			text = Encoding.Default.GetString(textAsset.bytes);
		}
		string[] array = text.Split('\n');
		AllLines.Add(new CreditsLine_Text("PULSAR: LOST COLONY", new Rect(0.5f, num, 1f, 0.4f), 3.5f));
		num += 0.075f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("DEVELOPED BY") + " BRIGHTFERN STUDIO", new Rect(0.5f, num, 1f, 0.4f), 2f));
		num += 0.2f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("PROGRAMMING"), new Rect(0.25f, num, 0.2f, 0.8f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text("Jordan Miles", new Rect(0.25f, num, 0.2f, 0.4f), 1.5f));
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("ART"), new Rect(0.25f, num, 0.2f, 0.8f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text("Sam Whitley", new Rect(0.25f, num, 0.2f, 0.4f), 1.5f));
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("WRITING"), new Rect(0.25f, num, 0.2f, 0.8f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text("Casey Brook", new Rect(0.25f, num, 0.2f, 0.4f), 1.5f));
		num += 0.2f;
		// Resets y so the right-hand column (x 0.75) starts level with the left column's first
		// header at 0.275 (0 + 0.075 + 0.2).
		num = 0.275f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("Sound Design").ToUpper(), new Rect(0.75f, num, 0.2f, 0.4f), 1.5f));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text("Tonefield Sound", new Rect(0.75f, num, 0.2f, 0.4f)));
		num += 0.05f;
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("ORIGINAL MUSIC BY"), new Rect(0.75f, num, 0.2f, 0.4f), 1.5f));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text("Robin Hale", new Rect(0.75f, num, 0.2f, 0.8f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text("Taylor Quinn", new Rect(0.75f, num, 0.2f, 0.8f)));
		num += 0.2f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("NARRATOR"), new Rect(0.75f, num, 0.2f, 0.4f), 1.5f));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text("Morgan Reese", new Rect(0.75f, num, 0.2f, 0.8f)));
		// Steps y back up so the centred section below starts close under the longer right-hand
		// column.
		num -= 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("SPECIAL THANKS"), new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text("nightowl", new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("Our friends and family for supporting us"), new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("Everyone who has submitted a bug report or feedback"), new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.25f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("THANKS TO OUR KICKSTARTER BACKERS FOR MAKING THIS GAME POSSIBLE!"), new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.2f;
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("SCENARIO DESIGNERS"), new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.07f;
		AllLines.Add(new CreditsLine_BackerName("Dana Fischer", new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_BackerName("Riley and Jamie Porter", new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("UNIFORMED OFFICERS"), new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.07f;
		AllLines.Add(new CreditsLine_BackerName("Pat Walsh", new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_BackerName("Lee Duran", new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_BackerName("Kim Harlow", new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_BackerName("Erik Lund", new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		AllLines.Add(new CreditsLine_BackerName("Noel Avery Grant", new Rect(0.5f, num, 0.2f, 0.4f)));
		num += 0.05f;
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("KICKSTARTER ALPHA TESTERS"), new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.1f;
		// Lays names three per row at x 0.2, 0.5 and 0.8, moving down 0.05 per row. The bounds
		// checks handle a last row with fewer names; for example, 7 names give rows at i = 0, 3
		// and 6, and the last row holds one name.
		for (int i = 0; i < array.Length; i += 3)
		{
			AllLines.Add(new CreditsLine_BackerName(array[i], new Rect(0.2f, num, 0.2f, 0.4f)));
			if (array.Length > i + 1)
			{
				AllLines.Add(new CreditsLine_BackerName(array[i + 1], new Rect(0.5f, num, 0.2f, 0.4f)));
			}
			if (array.Length > i + 2)
			{
				AllLines.Add(new CreditsLine_BackerName(array[i + 2], new Rect(0.8f, num, 0.2f, 0.4f)));
			}
			num += 0.05f;
		}
		// The second and third lists use the same load, fallback decode and three-column layout as
		// the first.
		TextAsset textAsset2 = (TextAsset)Resources.Load("backer_names");
		string text2 = textAsset2.text;
		if (text2 == "")
		{
			text2 = Encoding.Default.GetString(textAsset2.bytes);
		}
		string[] array2 = text2.Split('\n');
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("KICKSTARTER BACKERS"), new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.1f;
		for (int j = 0; j < array2.Length; j += 3)
		{
			AllLines.Add(new CreditsLine_BackerName(array2[j], new Rect(0.2f, num, 0.2f, 0.4f)));
			if (array2.Length > j + 1)
			{
				AllLines.Add(new CreditsLine_BackerName(array2[j + 1], new Rect(0.5f, num, 0.2f, 0.4f)));
			}
			if (array2.Length > j + 2)
			{
				AllLines.Add(new CreditsLine_BackerName(array2[j + 2], new Rect(0.8f, num, 0.2f, 0.4f)));
			}
			num += 0.05f;
		}
		TextAsset textAsset3 = (TextAsset)Resources.Load("supporter_names");
		string text3 = textAsset3.text;
		if (text3 == "")
		{
			text3 = Encoding.Default.GetString(textAsset3.bytes);
		}
		string[] array3 = text3.Split('\n');
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("KICKSTARTER SUPPORTERS"), new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.1f;
		for (int k = 0; k < array3.Length; k += 3)
		{
			AllLines.Add(new CreditsLine_BackerName(array3[k], new Rect(0.2f, num, 0.2f, 0.4f)));
			if (array3.Length > k + 1)
			{
				AllLines.Add(new CreditsLine_BackerName(array3[k + 1], new Rect(0.5f, num, 0.2f, 0.4f)));
			}
			if (array3.Length > k + 2)
			{
				AllLines.Add(new CreditsLine_BackerName(array3[k + 2], new Rect(0.8f, num, 0.2f, 0.4f)));
			}
			num += 0.05f;
		}
		num += 0.4f;
		AllLines.Add(new CreditsLine_Text(PLLocalize.Localize("Contact us if you backed us and your name does not appear!"), new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.2f;
		num += 0.4f;
		AllLines.Add(new CreditsLine_Image(Resources.Load<Sprite>("Powered_By_Teamspeak"), new Rect(0.5f, num, 0.1f, 0.1f)));
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text("Powered by Teamspeak", new Rect(0.5f, num, 0.2f, 0.1f), 1.5f));
		num += 0.4f;
		AllLines.Add(new CreditsLine_Image(Resources.Load<Sprite>("POWEREDBY_WWISE_LOGO_REV_Med_PNG"), new Rect(0.5f, num, 0.2f, 0.2f)));
		num += 0.1f;
		AllLines.Add(new CreditsLine_Text("Powered by Wwise © 2006 – 2015* Audiokinetic Inc. All rights reserved.", new Rect(0.5f, num, 1f, 0.4f), 1.5f));
		num += 0.6f;
		AllLines.Add(new CreditsLine_Text("Copyright 2016-2021 Brightfern Studio, LLC", new Rect(0.5f, num, 0.2f, 0.4f), 1.5f));
		num += 0.2f;
		AllLines.Add(new CreditsLine_Image(Resources.Load<Sprite>("Leafy_Logo"), new Rect(0.5f, num, 0.2f, 0.2f)));
		num += 0.33f;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// Clears any commands left in the shared menu, then adds only the Back button. Credit
		// lines add their own commands later as they scroll into view.
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(-620f, 400f, 120f, 50f), Color.white, PLLocalize.Localize("Back"), CloseMenu, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	public override void Update()
	{
		base.Update();
		creditsTime += Time.deltaTime;
		// Subtracts the input axis value each frame, so the user can fast-forward or rewind the
		// roll.
		creditsTime += PLInput.Instance.GetAxis(PLInputBase.EInputActionName.everything01) * -1f;
		// Caps the offset Draw uses at 42 units of roll (420 * 0.1); the lower bound keeps the
		// start delay.
		creditsTime = Mathf.Clamp(creditsTime, -5f, 420f);
		// Music timing uses the menu's lifetime, not creditsTime, so scrubbing the roll does not
		// change when the tracks switch.
		if (musicIndex == 0 && base.lifetime > 160f)
		{
			musicIndex = 1;
			PLMusic.Instance.PlayMusic("mx_wd_corp_v3");
		}
		else if (musicIndex == 1 && base.lifetime > 350f)
		{
			musicIndex = 2;
			PLMusic.Instance.PlayMusic("mx_AllGent_Heist");
		}
	}

	public void CloseMenu()
	{
		MainMenu.CloseActiveMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
		base.width = 1450f;
		base.height = 900f;
		base.BorderRect = new Rect((0f - base.width) * 0.5f, (0f - base.height) * 0.5f + PosOffset.y, base.width, base.height);
		// At 0.1 roll units per second, an entry at y 2.0 reaches the top reference point after 20
		// seconds of scrolling.
		float num = Mathf.Clamp(creditsTime, 0f, float.MaxValue) * 0.1f;
		foreach (CreditsLine allLine in AllLines)
		{
			float num2 = (allLine.DrawRect.y - num) * height;
			// Draws a line only while its distance from the offset, in pixels, is between minus
			// its own height and the view height plus its height. For example, with a rect height
			// of 0.4 at 900 that margin is 360 pixels.
			if (num2 - allLine.DrawRect.height * height <= height && num2 >= (0f - allLine.DrawRect.height) * height)
			{
				allLine.LastProcessedFrame = Time.frameCount;
				allLine.Draw(num, width, height);
			}
		}
		// Frees the UI element of any line skipped for more than two frames. Nulling Command makes
		// that line's next Draw create a fresh one.
		foreach (CreditsLine allLine2 in AllLines)
		{
			if (allLine2.Command != null && Time.frameCount - allLine2.LastProcessedFrame > 2)
			{
				PLUIDynamicBasicMenu.Instance.RemoveCommand(allLine2.Command);
				allLine2.Command = null;
			}
		}
	}
}
