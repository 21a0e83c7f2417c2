/*
 * Runs a three-tab ship computer screen (status, search, programs) whose tab roots sit 512 units
 * apart on one strip, which Update slides so the active tab shows through a clipping panel. Start
 * precomputes widget keys and the shield-mode format strings. SetupUI must then build the widgets,
 * storing them in fields and in the UIElements dictionary under those same keys. Each frame,
 * Update reads ship state into the widgets, advances the search state machine and lays out program
 * icons. DoInput handles tab clicks, the search bar and program drag-and-drop, while OnButtonClick
 * dispatches on button names. While crew control is off, only the manual-override panel and button
 * are shown or processed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tab and search state live in ActiveTabIndex, CurrentSearchStatus, CurrentSearchType and
/// CurrentSearchString, all shared by the input handlers and Update. Program selection and dragging
/// are tracked separately in CurrentSelectedProgram and CurrentDraggedProgram.
/// </summary>
public class PLScientistComputerScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		// NGUI colour markup shows the positive amount in green and the penalty in red. The minus
		// or plus sign is part of the format itself, so Update passes the same unsigned penalty
		// amount to either string. Both strings are localized once here, not on every frame.
		this.cShieldFreqMode0 = new PLCachedFormatString<int, int>("[00FF00]{0}% " + PLLocalize.Localize("ENERGY DEFENSE", false) + "[-]\n[FF0000]-{1}% " + PLLocalize.Localize("DETECTION", false) + "[-]", -1, -1);
		this.cShieldFreqMode1 = new PLCachedFormatString<int, int>("[00FF00]{0}% " + PLLocalize.Localize("PHYSICAL DEFENSE", false) + "[-]\n[FF0000]+{1}% " + PLLocalize.Localize("SIGNATURE", false) + "[-]", -1, -1);
		this.ScreenID = 7;
		this.CanHaveNoSignal = false;
		// Builds the four corner keys once, so Update can look them up every frame without string
		// concatenation. They must spell exactly the keys SetupProgramsPanel registers: corner j
		// and its position holder j.
		this.cached_Programs_SelectedProgramCorner_strings = new string[4];
		this.cached_Programs_SelectedProgramCorner_stringsLocation = new string[4];
		for (int i = 0; i < 4; i++)
		{
			this.cached_Programs_SelectedProgramCorner_strings[i] = "Programs_SelectedProgramCorner" + i.ToString();
			this.cached_Programs_SelectedProgramCorner_stringsLocation[i] = "Programs_SelectedProgramCornerPosition" + i.ToString();
		}
		// Twelve program slots and five charge squares per slot, matching the loop bounds in
		// SetupProgramsPanel and Update. A charge-square key such as
		// "Programs_ProgramItemLabelFG3,2" stays distinct from label key
		// "Programs_ProgramItemLabelFG3" because of the comma.
		this.cached_Programs_ProgramItemFG_strings = new string[12];
		this.cached_Programs_ProgramItemFG_Cooldown_strings = new string[12];
		this.cached_Programs_ProgramItemFG_stringsLabels = new string[12];
		this.cached_Programs_ProgramItemFG_stringsChargeSquares = new string[12, 5];
		for (int i = 0; i < 12; i++)
		{
			this.cached_Programs_ProgramItemFG_strings[i] = "Programs_ProgramItemFG" + i.ToString();
			this.cached_Programs_ProgramItemFG_Cooldown_strings[i] = "Programs_ProgramItemFG_Cooldown" + i.ToString();
			this.cached_Programs_ProgramItemFG_stringsLabels[i] = "Programs_ProgramItemLabelFG" + i.ToString();
			for (int j = 0; j < 5; j++)
			{
				this.cached_Programs_ProgramItemFG_stringsChargeSquares[i, j] = "Programs_ProgramItemLabelFG" + i.ToString() + "," + j.ToString();
			}
		}
	}

	/// <summary>
	/// Clears the collections before rebuilding, so a second SetupUI call replaces widgets rather
	/// than appending to the lists. UIElements entries are assigned through the indexer, so they
	/// would be overwritten anyway.
	/// </summary>
	protected override void SetupUI()
	{
		base.SetupUI();
		this.SearchSubPanels.Clear();
		this.AllTopLabels.Clear();
		this.SearchSubPanels.Clear();
		this.UIElements.Clear();
		// Update shows this panel instead of ComputerPanel while the ship's CrewControlEnabled is
		// false.
		this.EnableCrewControlPanel = this.CreatePanel("Crew Control", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		base.CreateLabel("Local control of ship systems has been automatically disabled for your safety.", new Vector3(256f, -50f), 15, this.UI_White, this.EnableCrewControlPanel.transform, UIWidget.Pivot.Top);
		float num = 250f;
		// Centres the 250-wide button on x 256: it starts at 256 - 125 = 131 and ends at 381.
		this.EnableCrewControl_Btn = base.CreateButtonEditable("EnableCrewControl_Btn", "Manual Override", new Vector3(256f - num * 0.5f, -200f), new Vector2(num, 75f), this.UI_White, out this.EnableCrewControl_Btn_Label, this.EnableCrewControlPanel.transform, UIWidget.Pivot.TopLeft);
		this.EnableCrewControl_Btn_Label.fontSize = 56;
		this.ComputerPanel = this.CreatePanel("Computer", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		// vector is the offset of each tab root inside BottomRootPanel, and b is the step between
		// tabs. Status sits at x -256, Search at 256 and Programs at 768.
		Vector3 vector = new Vector3(-256f, 206f, 0f);
		Vector3 b = new Vector3(512f, 0f, 0f);
		this.BottomClippingPanel = this.CreateClippingPanel("BottomClippingPanel", new Vector3(9f, 50f, 0f), new Vector2(494f, 485f), null, UIWidget.Pivot.TopLeft);
		this.BottomRootPanel = this.CreateBlankPanel("BottomRootPanel", Vector3.zero, new Vector2(512f, 512f), this.BottomClippingPanel.transform, UIWidget.Pivot.TopLeft);
		this.StatusRootPanel = this.CreateBlankPanel("StatusPanel", vector, new Vector2(512f, 512f), this.BottomRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.SearchRootPanel = this.CreateBlankPanel("SearchPanel", vector + b, new Vector2(512f, 512f), this.BottomRootPanel.transform, UIWidget.Pivot.TopLeft);
		// Despite its name, this is a blank widget rather than a clipping panel; Update pins its
		// local position to (271, -281) every frame.
		this.SearchClippingPanel = this.CreateBlankPanel("SearchSubRootPanel", Vector3.zero, new Vector2(512f, 512f), this.SearchRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.SearchSubRootPanel = this.CreateBlankPanel("SearchSubRootPanel", Vector3.zero, new Vector2(512f, 512f), this.SearchClippingPanel.transform, UIWidget.Pivot.TopLeft);
		this.SearchStartPanel = this.CreateBlankPanel("SearchStartPanel", Vector3.zero, new Vector2(512f, 512f), this.SearchSubRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.SearchSearchingPanel = this.CreateBlankPanel("SearchSearchingPanel", Vector3.zero, new Vector2(512f, 512f), this.SearchSubRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.SearchResultPanel = this.CreateBlankPanel("SearchResultPanel", Vector3.zero, new Vector2(512f, 512f), this.SearchSubRootPanel.transform, UIWidget.Pivot.TopLeft);
		// Order matters: Update makes visible only the entry whose list index equals
		// (int)CurrentSearchStatus. This list must therefore follow the start, searching, result
		// order of the enum values.
		this.SearchSubPanels.Add(this.SearchStartPanel);
		this.SearchSubPanels.Add(this.SearchSearchingPanel);
		this.SearchSubPanels.Add(this.SearchResultPanel);
		this.ProgramsRootPanel = this.CreateBlankPanel("ProgramsPanel", vector + b * 2f, new Vector2(512f, 512f), this.BottomRootPanel.transform, UIWidget.Pivot.TopLeft);
		// SetupTopLinks spaces the labels by this array's length, but DoInput hit-tests exactly
		// three tabs. Adding a tab needs both places changed.
		this.TopLabelStrings = new string[]
		{
			"Status",
			"Search",
			"Programs"
		};
		// TopLabelStrings must be assigned before this call, since SetupTopLinks divides by its
		// length. The sub-screen setup needs the root panels created above.
		this.SetupTopLinks();
		this.SetupUIForSubScreens();
		// On this ship type, all three tab roots are moved under ComputerPanel, so they no longer
		// slide with BottomRootPanel. The Search and Programs roots are shifted off to new
		// positions, each with a black texture placed over it. IsActiveTabIndex treats every tab
		// as active for this ship type.
		if (base.MyScreenHubBase.OptionalShipInfo != null && base.MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.E_POLYTECH_SHIP)
		{
			// The black textures are created at the roots' old positions and only moved onto the
			// shifted roots after the reparenting and offsets below.
			UITexture uitexture = base.CreateTexture(PLGlobal.Instance.BlackPixel, this.SearchRootPanel.transform.position, new Vector2(512f, 512f), Color.black, this.ComputerPanel.transform, UIWidget.Pivot.TopLeft);
			UITexture uitexture2 = base.CreateTexture(PLGlobal.Instance.BlackPixel, this.ProgramsRootPanel.transform.position, new Vector2(512f, 512f), Color.black, this.ComputerPanel.transform, UIWidget.Pivot.TopLeft);
			this.StatusRootPanel.transform.SetParent(this.ComputerPanel.transform);
			this.SearchRootPanel.transform.SetParent(this.ComputerPanel.transform);
			this.ProgramsRootPanel.transform.SetParent(this.ComputerPanel.transform);
			// Anchors are reset after SetParent, so the widgets lay out relative to their new
			// parent.
			this.StatusRootPanel.ResetAnchors();
			this.SearchRootPanel.ResetAnchors();
			this.ProgramsRootPanel.ResetAnchors();
			this.SearchRootPanel.transform.localPosition += new Vector3(-1024f, -1024f);
			this.ProgramsRootPanel.transform.localPosition += new Vector3(-2048f, -1024f);
			uitexture.transform.position = this.SearchRootPanel.transform.position;
			uitexture2.transform.position = this.ProgramsRootPanel.transform.position;
			uitexture.depth = 400;
			uitexture2.depth = 401;
		}
	}

	/// <summary>
	/// For the Polytech ship, a non-strict check reports every index as active. A strict check
	/// returns whether the PLUIScreen at that index of UiScreenEachTabIndex is capturing the mouse.
	/// An index outside that array falls through to comparing with ActiveTabIndex, as every other
	/// ship does. Example: non-Polytech with ActiveTabIndex 1 gives true only for index 1.
	/// </summary>
	private bool IsActiveTabIndex(int index, bool requireStrictInput = false)
	{
		if (base.MyScreenHubBase.OptionalShipInfo != null && base.MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.E_POLYTECH_SHIP)
		{
			if (!requireStrictInput)
			{
				return true;
			}
			for (int i = 0; i < this.UiScreenEachTabIndex.Length; i++)
			{
				if (i == index)
				{
					return this.UiScreenEachTabIndex[i].IsCapturingMouse;
				}
			}
		}
		return this.ActiveTabIndex == index;
	}

	/// <summary>
	/// Places the label at (width/2, -height/2) under a top-left pivot, which centres it on the
	/// background texture. Unlike CreateSquareButtonEditable, it does not add the texture to
	/// AllButtons.
	/// </summary>
	protected UITexture CreateMaintenenceButton(string inButtonName, string inButtonText, Vector3 inPosition, Vector2 inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
	{
		UITexture uitexture = base.CreateTexture(PLGlobal.Instance.MaintenenceButtonBG, inPosition, inSize, Color.white, inParent, inPivot);
		uitexture.name = inButtonName;
		base.CreateLabel(inButtonText, new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f), 10, inColor, uitexture.cachedTransform, UIWidget.Pivot.Center);
		return uitexture;
	}

	/// <summary>
	/// Same layout as CreateMaintenenceButton, but it returns the label through outLabel so callers
	/// can restyle it, and it registers the texture in AllButtons.
	/// </summary>
	protected UITexture CreateSquareButtonEditable(string inButtonName, string inButtonText, Vector3 inPosition, Vector2 inSize, Color inColor, out UILabel outLabel, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
	{
		UITexture uitexture = base.CreateTexture(PLGlobal.Instance.MaintenenceButtonBG, inPosition, inSize, Color.white, inParent, inPivot);
		uitexture.name = inButtonName;
		UILabel uilabel = base.CreateLabel(inButtonText, new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f), 10, inColor, uitexture.cachedTransform, UIWidget.Pivot.Center);
		outLabel = uilabel;
		this.AllButtons.Add(uitexture);
		return uitexture;
	}

	/// <summary>
	/// Draws the tab bar twice. White labels sit on the outline sprite, and black copies sit on a
	/// fill sprite inside a 120-wide clipping mask. Update shifts the mask's clip offset so the
	/// filled highlight, with its black text, shows over the active tab.
	/// </summary>
	private void SetupTopLinks()
	{
		this.TopLinksBarSize = new Vector2(490f, 32f);
		UISprite uisprite = base.CreateSprite(base.MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(256f, -64f, 0f), this.TopLinksBarSize, this.UI_White, this.ComputerPanel.transform, UIWidget.Pivot.Center);
		this.TopLinksMaskPanel = base.CreateClippingPanel("LinksBarBGMask", Vector3.zero, new Vector2(120f, 64f), uisprite.cachedTransform, UIWidget.Pivot.TopLeft);
		this.TopLinksInteriorBar = base.CreateSprite(base.MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", Vector3.zero, this.TopLinksBarSize, this.UI_White, this.TopLinksMaskPanel.cachedTransform, UIWidget.Pivot.TopLeft);
		// The fill bar is kept one depth above its outline sprite so it draws on top.
		this.TopLinksInteriorBar.depth = uisprite.depth + 1;
		uisprite.depth = uisprite.depth;
		// Moves the mask's top-left corner to the bar's top-left: (-245, 16) relative to the
		// centre-pivoted 490x32 bar.
		this.TopLinksMaskPanel.transform.localPosition = new Vector3(-this.TopLinksBarSize.x * 0.5f, this.TopLinksBarSize.y * 0.5f);
		// The three labels split the bar into four equal gaps: 490 / (3 + 1) = 122.5. Labels then
		// centre at 122.5, 245 and 367.5, the same spacing DoInput and Update use.
		this.TopBarMargin = this.TopLinksBarSize.x / (float)(this.TopLabelStrings.Length + 1);
		for (int i = 0; i < this.TopLabelStrings.Length; i++)
		{
			UILabel uilabel = base.CreateLabel(this.TopLabelStrings[i], new Vector3(this.TopBarMargin * (float)(i + 1) + 10f, -64f, 0f), 12, Color.white, this.ComputerPanel.transform, UIWidget.Pivot.Center);
			int depth = uilabel.depth;
			this.AllTopLabels.Add(uilabel);
			// The black copy takes the white label's original depth, and the white label is raised
			// one above it.
			base.CreateLabel(this.TopLabelStrings[i], new Vector3(this.TopBarMargin * (float)(i + 1), -this.TopLinksBarSize.y * 0.5f, 0f), 12, Color.black, this.TopLinksInteriorBar.cachedTransform, UIWidget.Pivot.Center).depth = depth;
			uilabel.depth = depth + 1;
		}
	}

	/// <summary>
	/// SetupProgramsPanel reads BottomClippingPanel.width, so it relies on SetupUI having created
	/// that panel earlier.
	/// </summary>
	private void SetupUIForSubScreens()
	{
		this.SetupStatusPanel();
		this.SetupSearchPanel();
		this.SetupProgramsPanel();
	}

	/// <summary>
	/// Three readouts sit at x 100, 256 and 412; Update fills in their values. Below them is a
	/// 250-wide damage-type track centred on 256, with a fixed centre tick and a moving marker that
	/// Update keeps within 125 units of the centre. The Modulate and Static buttons use the names
	/// OnButtonClick dispatches on.
	/// </summary>
	private void SetupStatusPanel()
	{
		base.CreateSprite(base.MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", new Vector3(256f, -76f), new Vector2(475f, 88f), new Color(0.05f, 0.05f, 0.05f, 0.95f), this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.UIElements["Status_EMDetTitle"] = base.CreateLabel("EM Detection", new Vector3(100f, -55f, 0f), 12, this.UI_Grey, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.Status_EMDet = base.CreateLabel("", new Vector3(100f, -90f, 0f), 24, this.UI_White, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.UIElements["MainScreen_EMLabelTop"] = base.CreateLabel("EM Signature", new Vector3(256f, -55f), 12, this.UI_Grey, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.MainScreen_EMLabel = base.CreateLabel("0.0", new Vector3(256f, -90f), 24, this.UI_White, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.UIElements["Status_CybTitle"] = base.CreateLabel("Cyberdefense", new Vector3(412f, -55f, 0f), 12, this.UI_Grey, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.Status_Cyb = base.CreateLabel("", new Vector3(412f, -90f, 0f), 24, this.UI_White, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.UIElements["Status_ShieldFreqModeTitle"] = base.CreateLabel("SHIELD FREQ. MODE", new Vector3(256f, -240f), 12, Color.white, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.UIElements["Status_DmgTypeRatioBG"] = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(256f, -270f), new Vector2(250f, 4f), this.UI_DarkGrey, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.UIElements["Status_DmgTypeRatioCenter"] = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(256f, -270f), new Vector2(4f, 8f), this.UI_Grey, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.Status_DmgTypeRatioValue = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(256f, -270f), new Vector2(4f, 16f), this.UI_White, this.StatusRootPanel.transform, UIWidget.Pivot.Center);
		this.Status_ModulateBtn = base.CreateButtonEditable("ModulateBtn", "MODULATE", new Vector3(60f, -300f), new Vector2(180f, 40f), Color.grey, out this.Status_ModulateBtnLabel, this.StatusRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.Status_StaticBtn = base.CreateButtonEditable("StaticBtn", "STATIC", new Vector3(272f, -300f), new Vector2(180f, 40f), Color.grey, out this.Status_StaticBtnLabel, this.StatusRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.Status_FreqBonuses = base.CreateLabel("", new Vector3(256f, -360f), 18, Color.white, this.StatusRootPanel.transform, UIWidget.Pivot.Top);
	}

	/// <summary>
	/// Lays out a 3x3 keypad of 72-unit buttons with 5-unit gaps, starting at y 151, so each row or
	/// column steps 77. After each third digit, x resets and y drops by 77. Nine digits leave y at
	/// 151 - 3*77 = -80 for the bottom row of Back, 0 and Search at x -15, 62 and 139.
	/// </summary>
	private void SetupSearchPanel()
	{
		float num = 0f;
		float num2 = 151f;
		float num3 = num;
		float num4 = num2;
		float num5 = 5f;
		Vector2 vector = new Vector2(72f, 72f);
		this.NumberPadButtons.Clear();
		for (int i = 1; i <= 9; i++)
		{
			// The button names ("NumberPad1" and so on) are the keys that OnButtonClick and
			// ShouldProcessButton match against.
			UISprite item = base.CreateButton("NumberPad" + i.ToString("0"), i.ToString("0"), new Vector3(num3 - 15f, num4, 0f), vector, Color.white, this.SearchStartPanel.transform, UIWidget.Pivot.TopLeft);
			this.NumberPadButtons.Add(item);
			num3 += vector.x + num5;
			if (i % 3 == 0)
			{
				num4 -= vector.y + num5;
				num3 = num;
			}
		}
		this.NumberPadButtons.Add(base.CreateButton("NumberPadBack", "<-", new Vector3(num3 - 15f, num4, 0f), vector, Color.white, this.SearchStartPanel.transform, UIWidget.Pivot.TopLeft));
		num3 += vector.x + num5;
		this.NumberPadButtons.Add(base.CreateButton("NumberPad0", "0", new Vector3(num3 - 15f, num4, 0f), vector, Color.white, this.SearchStartPanel.transform, UIWidget.Pivot.TopLeft));
		num3 += vector.x + num5;
		this.NumberPadButtons.Add(base.CreateButton("NumberPadSearch", ">>", new Vector3(num3 - 15f, num4, 0f), vector, Color.white, this.SearchStartPanel.transform, UIWidget.Pivot.TopLeft));
		num4 = num2;
		// The search-type buttons form a column on the left, at x -226, stepping down from the
		// keypad's top row.
		this.UIElements["Search_SE_Btn"] = base.CreateButton("Search_SE_Btn", "SE", new Vector3(num - 256f + 15f, num4, 0f), vector, Color.white, this.SearchStartPanel.transform, UIWidget.Pivot.TopLeft);
		num4 -= vector.y + num5;
		this.UIElements["Search_GX_Btn"] = base.CreateButton("Search_GX_Btn", "GX", new Vector3(num - 256f + 15f, num4, 0f), vector, Color.white, this.SearchStartPanel.transform, UIWidget.Pivot.TopLeft);
		this.UIElements["Searching_Label"] = base.CreateLabel("Searching . . .", new Vector3(0f, 0f, 0f), 14, Color.white, this.SearchSearchingPanel.transform, UIWidget.Pivot.Center);
		this.UIElements["SearchResult_Name"] = base.CreateLabel("", new Vector3(-241f, 150f), 20, this.UI_White, this.SearchResultPanel.transform, UIWidget.Pivot.TopLeft);
		this.UIElements["SearchResult_StatsLeft"] = base.CreateLabel("", new Vector3(-241f, -180f), 12, this.UI_White, this.SearchResultPanel.transform, UIWidget.Pivot.BottomLeft);
		this.UIElements["SearchResult_StatsRight"] = base.CreateLabel("", new Vector3(216f, -180f), 12, this.UI_White, this.SearchResultPanel.transform, UIWidget.Pivot.BottomRight);
		// Update forces this paragraph's height to 720 on every frame.
		this.UIElements["SearchResult_Desc"] = base.CreateParagraph("Test", new Vector3(-241f, 112f), 12, 1875, 800, this.UI_White, this.SearchResultPanel.transform, UIWidget.Pivot.TopLeft);
		// Stays hidden until SetupSectorResult finds a sector. SetupGeneralInfoResult hides it
		// again.
		this.UIElements["SearchResult_FindSector"] = base.CreateButton("FindSector", "FIND", new Vector3(120f, 235f), new Vector2(100f, 70f), this.UI_White, this.SearchResultPanel.transform, UIWidget.Pivot.TopLeft);
		((UISprite)this.UIElements["SearchResult_FindSector"]).gameObject.SetActive(false);
		this.SearchResult_SectorPanel = this.CreateBlankPanel("SearchResult_SectorPanel", Vector3.zero, new Vector2(512f, 512f), this.SearchResultPanel.transform, UIWidget.Pivot.TopLeft);
		// SetupResult re-enables the sector panel for any search type other than GX.
		this.HideAllSearchResultPanels();
		this.CreateSearchBar();
	}

	private void HideAllSearchResultPanels()
	{
		this.SearchResult_SectorPanel.enabled = false;
	}

	/// <summary>
	/// The bar and its labels hang off SearchRootPanel, not the sub-panels, so they stay visible in
	/// every search state. DoInput hit-tests SearchBarSprite to return to the start state, and
	/// Update writes both labels.
	/// </summary>
	private void CreateSearchBar()
	{
		this.SearchBarSprite = base.CreateSprite(base.MyScreenHubBase.ScreenThemeAtlas, "button", new Vector3(210f, -80f, 0f), new Vector2(350f, 70f), this.UI_DarkGrey, this.SearchRootPanel.transform, UIWidget.Pivot.Center);
		this.SearchTypeLabel = base.CreateLabel("", new Vector3(60f, -80f, 0f), 24, this.UI_White, this.SearchRootPanel.transform, UIWidget.Pivot.Left);
		this.SearchStringLabel = base.CreateLabel("", new Vector3(150f, -80f, 0f), 24, this.UI_White, this.SearchRootPanel.transform, UIWidget.Pivot.Left);
	}

	/// <summary>
	/// Builds the selected-program detail panel (name, description, execute button), twelve slot
	/// backgrounds and four rotated corner brackets. Update positions the brackets around the
	/// selected slot.
	/// </summary>
	private void SetupProgramsPanel()
	{
		this.Programs_SelectedProgramPanel = base.CreateBlankPanel("Programs_SelectedProgramPanel", Vector3.zero, new Vector2(1f, 1f), this.ProgramsRootPanel.transform, UIWidget.Pivot.TopLeft);
		this.Programs_SelectedProgramNameLabel = base.CreateLabel("Name", new Vector3(this.BottomClippingPanel.width * 0.5f, -50f), 16, this.UI_White, this.Programs_SelectedProgramPanel.transform, UIWidget.Pivot.Top);
		this.Programs_SelectedProgramDescLabel = base.CreateParagraph("Desc", new Vector3(this.BottomClippingPanel.width * 0.5f, -85f), 12, 1500, 800, this.UI_White, this.Programs_SelectedProgramPanel.transform, UIWidget.Pivot.Top);
		float num = 300f;
		// Centres the 300-wide execute button on the clipping panel's width. Its name is the key
		// OnButtonClick dispatches on.
		this.Programs_SelectedProgramExecuteButton = this.CreateSquareButtonEditable("Programs_SelectedProgramExecuteButton", "EXECUTE PROGRAM", new Vector3(this.BottomClippingPanel.width * 0.5f - num * 0.5f, -205f), new Vector2(num, 45f), Color.white, out this.Programs_SelectedProgramExecuteButtonLabel, this.Programs_SelectedProgramPanel.transform, UIWidget.Pivot.TopLeft);
		this.Programs_SelectedProgramExecuteButtonLabel.fontSize = 90;
		this.ProgramBGs.Clear();
		for (int i = 0; i < 12; i++)
		{
			Rect rect = this.CreateProgramRectForIndex(i);
			string str = "Programs_ItemBG" + i.ToString();
			float num2 = 3f;
			// Grows each slot rect by 3 units on every side. Example: slot 0 at (60, -280, 70x70)
			// becomes (57, -277, 76x76). Update applies the same -3/+3 shift each frame as slot
			// positions change.
			rect = new Rect(rect.x - num2, rect.y + num2, rect.width + num2 * 2f, rect.height + num2 * 2f);
			this.UIElements[str] = base.CreateSprite(base.MyScreenHubBase.ScreenThemeAtlas, "small_button", new Vector3(rect.x, rect.y), new Vector2(rect.width, rect.height), Color.white, this.ProgramsRootPanel.transform, UIWidget.Pivot.TopLeft);
			this.ProgramBGs.Add((UISprite)this.UIElements[str]);
		}
		// Rotates the corners by -180, -90, 0 and 90 degrees, one quarter turn apart, so each
		// bracket faces a different corner of the slot.
		float num3 = -180f;
		for (int j = 0; j < 4; j++)
		{
			this.UIElements["Programs_SelectedProgramCornerPosition" + j.ToString()] = base.CreateBlankPanel("Programs_SelectedProgramCornerPosition" + j.ToString(), Vector3.zero, new Vector2(32f, 32f), this.ProgramsRootPanel.transform, UIWidget.Pivot.Center);
			this.UIElements["Programs_SelectedProgramCorner" + j.ToString()] = base.CreateTexture(PLGlobal.Instance.SelectedProgramCorner, Vector3.zero, new Vector2(32f, 32f), Color.white, this.UIElements["Programs_SelectedProgramCornerPosition" + j.ToString()].transform, UIWidget.Pivot.Center);
			this.UIElements["Programs_SelectedProgramCorner" + j.ToString()].transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, num3));
			num3 += 90f;
		}
	}

	/// <summary>
	/// Places a program by its SortID. A SortID of -1 yields an empty rect at the origin.
	/// </summary>
	public Rect CreateProgramRect(PLWarpDriveProgram inProgram)
	{
		return this.CreateProgramRectForIndex(inProgram.SortID);
	}

	/// <summary>
	/// Lays out a grid with five columns of 70-unit slots and 8-unit margins; rows go downward from
	/// y -280. Indices 10 and 11 are moved into a sixth column, rows 0 and 1. When the ship's
	/// program slot allows more than 10 items, x starts 35 further left to fit that column.
	/// Example: index 7 is column 2, row 1, giving (216, -358), or (181, -358) with more than 10
	/// slots.
	/// </summary>
	public Rect CreateProgramRectForIndex(int index)
	{
		float num = 60f;
		if (base.MyScreenHubBase != null && base.MyScreenHubBase.OptionalShipInfo != null)
		{
			PLSlot slot = base.MyScreenHubBase.OptionalShipInfo.MyStats.GetSlot(ESlotType.E_COMP_PROGRAM);
			if (slot != null && slot.MaxItems > 10)
			{
				num -= this.Programs_SlotSize * 0.5f;
			}
		}
		float num2 = -280f;
		int num3 = 5;
		if (index != -1)
		{
			int num4 = index % num3;
			int num5 = index / num3;
			if (index == 10)
			{
				num4 = 5;
				num5 = 0;
			}
			else if (index == 11)
			{
				num4 = 5;
				num5 = 1;
			}
			return new Rect(num + (float)num4 * this.Programs_SlotSize + this.Programs_Margin * (float)num4, num2 - (float)num5 * this.Programs_SlotSize - this.Programs_Margin * (float)num5, this.Programs_SlotSize, this.Programs_SlotSize);
		}
		return default(Rect);
	}

	/// <summary>
	/// Hit-tests one rect per slot up to the slot's MaxItems, or 10 when there is no ship info or
	/// slot. Each rect's y is negated into the mouse's downward space, and the first containing
	/// index wins. Example: mouse (100, 300) falls in slot 0's flipped rect (60, 280, 70x70),
	/// giving 0. A miss returns false with -1.
	/// </summary>
	public bool GetProgramIndexFromMousePosition(Vector2 mousePos, out int outIndex)
	{
		List<Rect> list = new List<Rect>();
		int num = 10;
		if (base.MyScreenHubBase.OptionalShipInfo != null)
		{
			PLSlot slot = base.MyScreenHubBase.OptionalShipInfo.MyStats.GetSlot(ESlotType.E_COMP_PROGRAM);
			if (slot != null)
			{
				num = slot.MaxItems;
			}
		}
		for (int i = 0; i < num; i++)
		{
			list.Add(this.CreateProgramRectForIndex(i));
		}
		int num2 = 0;
		foreach (Rect rect in list)
		{
			Rect rect2 = new Rect(rect.x, -rect.y, rect.width, rect.height);
			if (rect2.Contains(mousePos))
			{
				outIndex = num2;
				return true;
			}
			num2++;
		}
		outIndex = -1;
		return false;
	}

	/// <summary>
	/// Linear scan over the ship's program components for a matching SortID. It needs
	/// OptionalShipInfo to be set.
	/// </summary>
	public bool ProgramIndexTaken(int index)
	{
		using (List<PLShipComponent>.Enumerator enumerator = base.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.SortID == index)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first program component with that SortID. It returns null when no component
	/// matches or when the match is not a PLWarpDriveProgram.
	/// </summary>
	public PLWarpDriveProgram ProgramFromIndex(int index)
	{
		using (List<PLShipComponent>.Enumerator enumerator = base.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.SortID == index)
				{
					return enumerator.Current as PLWarpDriveProgram;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The hover sound plays only when the pointer moves onto a different processable button,
	/// because LastHoverButton remembers the last one; OnButtonMouseAway clears it. Alpha goes to 1
	/// even for buttons that are not processed.
	/// </summary>
	public override void OnButtonHover(UIWidget inButton)
	{
		base.OnButtonHover(inButton);
		if (this.ShouldProcessButton(inButton) && this.LastHoverButton != inButton)
		{
			this.LastHoverButton = inButton;
			this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
		}
		inButton.alpha = 1f;
	}

	/// <summary>
	/// Works in two stages. Keypad and search-type names are handled only on the Search tab in the
	/// start state. Execute, FindSector, Modulate and Static are then handled on any tab. With crew
	/// control off, only the override button reacts.
	/// </summary>
	public override void OnButtonClick(UIWidget inButton)
	{
		if (base.MyScreenHubBase.OptionalShipInfo.CrewControlEnabled)
		{
			if (this.IsActiveTabIndex(1, false) && this.CurrentSearchStatus == ESearchStatus.E_START_SEARCH)
			{
				string name = inButton.name;
				if (name != null)
				{
					if (!(name == "Search_SE_Btn"))
					{
						if (!(name == "Search_TI_Btn"))
						{
							if (!(name == "Search_UU_Btn"))
							{
								if (!(name == "Search_GX_Btn"))
								{
									if (!(name == "NumberPad0"))
									{
										if (!(name == "NumberPad1"))
										{
											if (!(name == "NumberPad2"))
											{
												if (!(name == "NumberPad3"))
												{
													if (!(name == "NumberPad4"))
													{
														if (!(name == "NumberPad5"))
														{
															if (!(name == "NumberPad6"))
															{
																if (!(name == "NumberPad7"))
																{
																	if (!(name == "NumberPad8"))
																	{
																		if (!(name == "NumberPad9"))
																		{
																			if (!(name == "NumberPadBack"))
																			{
																				if (name == "NumberPadSearch")
																				{
																					this.PerformSearch();
																					this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
																				}
																			}
																			else
																			{
																				this.NumberPadBack();
																				this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
																			}
																		}
																		else
																		{
																			this.TypeSearchNumber(9);
																		}
																	}
																	else
																	{
																		this.TypeSearchNumber(8);
																	}
																}
																else
																{
																	this.TypeSearchNumber(7);
																}
															}
															else
															{
																this.TypeSearchNumber(6);
															}
														}
														else
														{
															this.TypeSearchNumber(5);
														}
													}
													else
													{
														this.TypeSearchNumber(4);
													}
												}
												else
												{
													this.TypeSearchNumber(3);
												}
											}
											else
											{
												this.TypeSearchNumber(2);
											}
										}
										else
										{
											this.TypeSearchNumber(1);
										}
									}
									else
									{
										// Each digit is passed to TypeSearchNumber, which plays
										// the keypad sound itself, so no click sound is played
										// here.
										this.TypeSearchNumber(0);
									}
								}
								else
								{
									// Search types are numbered SE 0, TI 1, UU 2 and GX 3. Update
									// shows these abbreviations, and SetupResult treats 3 as a
									// general-info lookup and anything else as a sector lookup.
									this.CurrentSearchType = 3;
									this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
								}
							}
							else
							{
								this.CurrentSearchType = 2;
								this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
							}
						}
						else
						{
							this.CurrentSearchType = 1;
							this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
						}
					}
					else
					{
						this.CurrentSearchType = 0;
						this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
					}
				}
			}
			string name2 = inButton.name;
			if (name2 != null)
			{
				if (!(name2 == "FindSector"))
				{
					if (!(name2 == "Programs_SelectedProgramExecuteButton"))
					{
						if (name2 == "Programs_SelectedProgramDeleteButton")
						{
							this.DeleteSelectedProgram();
							this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
						}
						else if (name2 == "ModulateBtn")
						{
							// Applies the mode and its timestamp locally at once, then queues the
							// change for the master client. The strict tab check means that on the
							// Polytech ship, the status tab's screen must be capturing the mouse.
							if (base.MyScreenHubBase.OptionalShipInfo != null && this.IsActiveTabIndex(0, true))
							{
								base.MyScreenHubBase.OptionalShipInfo.ShieldFreqMode = 0;
								base.MyScreenHubBase.OptionalShipInfo.LastShieldFreqModeSetTime = Time.time;
								PLServer.Instance.QueueRPC("ServerSetShieldFreq", PhotonTargets.MasterClient, new object[]
								{
									base.MyScreenHubBase.OptionalShipInfo.ShipID,
									0
								});
								this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
							}
						}
						else if (name2 == "StaticBtn" && base.MyScreenHubBase.OptionalShipInfo != null && this.IsActiveTabIndex(0, true))
						{
							base.MyScreenHubBase.OptionalShipInfo.ShieldFreqMode = 1;
							base.MyScreenHubBase.OptionalShipInfo.LastShieldFreqModeSetTime = Time.time;
							PLServer.Instance.QueueRPC("ServerSetShieldFreq", PhotonTargets.MasterClient, new object[]
							{
								base.MyScreenHubBase.OptionalShipInfo.ShipID,
								1
							});
							this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
						}
					}
					else
					{
						this.ExecuteSelectedProgram();
						this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
					}
				}
				else
				{
					// Parses the typed digits as a sector ID and opens the starmap only for a
					// known, non-negative key. Example: "42" opens sector 42 if AllSectorInfos has
					// it. The click sound plays whether or not a sector was found.
					int inValue = -1;
					if (int.TryParse(this.CurrentSearchString, out inValue) && PLGlobal.Instance.Galaxy.AllSectorInfos != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(inValue) && inValue >= 0)
					{
						PLSectorInfo sector = PLGlobal.Instance.Galaxy.AllSectorInfos[inValue];
						PLStarmap.Instance.OpenStarmapToSector(sector);
					}
					this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
				}
			}
		}
		else if (!base.MyScreenHubBase.OptionalShipInfo.CrewControlEnabled)
		{
			string name3 = inButton.name;
			if (name3 == "EnableCrewControl_Btn")
			{
				// Sends the override straight to the master client; the local flag and panels
				// change only once the ship's CrewControlEnabled reports true.
				PLServer.Instance.photonView.RPC("SetCrewControlStatus", PhotonTargets.MasterClient, new object[]
				{
					base.MyScreenHubBase.OptionalShipInfo.ShipID,
					true
				});
				this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
			}
		}
	}

	/// <summary>
	/// Sends the ship ID and the selected program's NetID to every client. It needs both a selected
	/// program and ship info; otherwise nothing happens.
	/// </summary>
	private void ExecuteSelectedProgram()
	{
		if (this.CurrentSelectedProgram != null && base.MyScreenHubBase.OptionalShipInfo != null)
		{
			this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_complete");
			PLServer.Instance.photonView.RPC("ExecuteProgram", PhotonTargets.All, new object[]
			{
				base.MyScreenHubBase.OptionalShipInfo.ShipID,
				this.CurrentSelectedProgram.NetID
			});
		}
	}

	private void DeleteSelectedProgram()
	{
	}

	/// <summary>
	/// Backspace removes the last digit, for example "123" to "12". Pressed on an empty string, it
	/// instead clears the search type to -1, which blanks the type label in Update.
	/// </summary>
	private void NumberPadBack()
	{
		if (this.IsActiveTabIndex(1, false) && this.CurrentSearchStatus == ESearchStatus.E_START_SEARCH)
		{
			if (this.CurrentSearchString.Length > 0)
			{
				this.CurrentSearchString = this.CurrentSearchString.Substring(0, this.CurrentSearchString.Length - 1);
				return;
			}
			this.CurrentSearchType = -1;
		}
	}

	/// <summary>
	/// Accepts at most five digits: with "12345", a further digit is dropped. The keypad sound
	/// still plays whether or not a digit was accepted.
	/// </summary>
	private void TypeSearchNumber(int num)
	{
		if (this.IsActiveTabIndex(1, false) && this.CurrentSearchStatus == ESearchStatus.E_START_SEARCH && this.CurrentSearchString.Length < 5)
		{
			this.CurrentSearchString += num.ToString();
		}
		this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_keypad");
	}

	/// <summary>
	/// Only switches the state; Update counts one second in the searching state before switching to
	/// the result state and calling SetupResult.
	/// </summary>
	private void PerformSearch()
	{
		if (this.IsActiveTabIndex(1, false) && this.CurrentSearchStatus == ESearchStatus.E_START_SEARCH)
		{
			this.CurrentSearchStatus = ESearchStatus.E_SEARCHING;
		}
	}

	/// <summary>
	/// Dims buttons to 0.75 alpha on leave, while OnButtonHover raises them to 1. Update reads
	/// these alphas to keep the shield-mode buttons dimmed.
	/// </summary>
	public override void OnButtonMouseAway(UIWidget inButton)
	{
		base.OnButtonMouseAway(inButton);
		if (inButton == this.LastHoverButton)
		{
			this.LastHoverButton = null;
		}
		inButton.alpha = 0.75f;
	}

	/// <summary>
	/// Resets every result label to "Not Found" first, so a failed lookup leaves that text in
	/// place. GX (3) goes to the general-info lookup; any other type enables the sector panel and
	/// looks up a sector.
	/// </summary>
	private void SetupResult()
	{
		UILabel uilabel = (UILabel)this.UIElements["SearchResult_Name"];
		UILabel uilabel2 = (UILabel)this.UIElements["SearchResult_Desc"];
		UILabel uilabel3 = (UILabel)this.UIElements["SearchResult_StatsLeft"];
		UILabel uilabel4 = (UILabel)this.UIElements["SearchResult_StatsRight"];
		uilabel3.text = "";
		uilabel4.text = "";
		uilabel2.text = PLLocalize.Localize("Not Found", false);
		uilabel.text = PLLocalize.Localize("Not Found", false);
		this.HideAllSearchResultPanels();
		int currentSearchType = this.CurrentSearchType;
		if (currentSearchType == 3)
		{
			this.SetupGeneralInfoResult();
			return;
		}
		this.SearchResult_SectorPanel.enabled = true;
		this.SetupSectorResult();
	}

	/// <summary>
	/// Treats the typed number as a list index, valid from 0 to Count-1. Each stat adds one
	/// localized line to the left column and one to the right, so rows line up. Example: "2" with
	/// three entries shows entry 2; "3" fails and keeps "Not Found".
	/// </summary>
	private void SetupGeneralInfoResult()
	{
		int inValue = -1;
		if (int.TryParse(this.CurrentSearchString, out inValue) && PLGlobal.Instance.AllGeneralInfos != null && inValue >= 0 && PLGlobal.Instance.AllGeneralInfos.Count > inValue)
		{
			GeneralInfo generalInfo = PLGlobal.Instance.AllGeneralInfos[inValue];
			string text = "";
			string text2 = "";
			string text3 = "";
			UILabel uilabel = (UILabel)this.UIElements["SearchResult_Name"];
			UILabel uilabel2 = (UILabel)this.UIElements["SearchResult_Desc"];
			UILabel uilabel3 = (UILabel)this.UIElements["SearchResult_StatsLeft"];
			UILabel uilabel4 = (UILabel)this.UIElements["SearchResult_StatsRight"];
			((UISprite)this.UIElements["SearchResult_FindSector"]).gameObject.SetActive(false);
			foreach (GeneralInfoStat generalInfoStat in generalInfo.MyStats)
			{
				text2 = text2 + PLLocalize.Localize(generalInfoStat.Left, false) + "\n";
				text3 = text3 + PLLocalize.Localize(generalInfoStat.Right, false) + "\n";
			}
			text = generalInfo.Desc;
			uilabel3.spacingY = 18;
			uilabel4.spacingY = 18;
			uilabel3.text = text2;
			uilabel4.text = text3;
			uilabel2.text = PLLocalize.Localize(text, false);
			uilabel.text = PLLocalize.Localize(generalInfo.Name, false);
		}
	}

	/// <summary>
	/// Shows Faction and Status rows for the sector. A Distance row is added only when the current
	/// hub ID is a non-negative key of AllSectorInfos. Distance is the Euclidean gap between the
	/// two positions times 250, to one decimal: positions 0.1 apart give "25.0". The description is
	/// cleared and FindSector is shown.
	/// </summary>
	private void SetupSectorResult()
	{
		if (PLGlobal.Instance.Galaxy != null)
		{
			int inValue = -1;
			if (int.TryParse(this.CurrentSearchString, out inValue) && PLGlobal.Instance.Galaxy.AllSectorInfos != null && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(inValue) && inValue >= 0)
			{
				PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[inValue];
				if (plsectorInfo != null)
				{
					string text = "";
					string text2 = "";
					text = text + PLLocalize.Localize("Faction", false) + ": \n";
					text2 = text2 + PLGlobal.GetFactionTextForSector(plsectorInfo) + "\n";
					text = text + PLLocalize.Localize("Status", false) + ": \n";
					text2 = text2 + PLGlobal.GetStatusTextForSector(plsectorInfo) + "\n";
					if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLServer.Instance.GetCurrentHubID()) && PLServer.Instance.GetCurrentHubID() >= 0)
					{
						PLSectorInfo plsectorInfo2 = PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];
						if (plsectorInfo2 != null)
						{
							float num = Vector3.Distance(plsectorInfo2.Position, plsectorInfo.Position);
							text = text + PLLocalize.Localize("Distance", false) + ": \n";
							text2 = text2 + (num * 250f).ToString("0.0") + "\n";
						}
					}
					UILabel uilabel = (UILabel)this.UIElements["SearchResult_Name"];
					UILabel uilabel2 = (UILabel)this.UIElements["SearchResult_Desc"];
					UILabel uilabel3 = (UILabel)this.UIElements["SearchResult_StatsLeft"];
					UILabel uilabel4 = (UILabel)this.UIElements["SearchResult_StatsRight"];
					((UISprite)this.UIElements["SearchResult_FindSector"]).gameObject.SetActive(true);
					uilabel3.spacingY = 18;
					uilabel4.spacingY = 18;
					uilabel3.text = text;
					uilabel4.text = text2;
					uilabel.text = plsectorInfo.Name;
					uilabel2.text = "";
				}
			}
		}
	}

	/// <summary>
	/// BottomRootPanel is assigned inside SetupUI, so a non-null value shows that this screen's
	/// widgets exist.
	/// </summary>
	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.BottomRootPanel != null;
	}

	/// <summary>
	/// While the shield weak-point sensor weakness is active, the panel alternates on a two-second
	/// cycle. Time*0.5 mod 1 below 0.5 gives red. Example: t = 0.6 gives 0.3, which is red; t = 1.2
	/// gives 0.6, which is the normal colour.
	/// </summary>
	protected override Color TargetRootPanelColor()
	{
		if (base.MyScreenHubBase != null && base.MyScreenHubBase.OptionalShipInfo != null && base.MyScreenHubBase.OptionalShipInfo.IsSensorWeaknessActive(ESensorWeakness.SHLD_WEAKPOINT))
		{
			if ((Time.time * 0.5f) % 1f < 0.5f)
			{
				return this.UI_Red;
			}
			return base.TargetRootPanelColor();
		}
		else
		{
			return base.TargetRootPanelColor();
		}
	}

	public override void Update()
	{
		base.Update();
		// The panel colour is updated before the setup check, so it still follows
		// TargetRootPanelColor when the rest of Update is skipped.
		base.UpdatePanelToTargetRootPanelColor(this.ComputerPanel);
		if (this.UIIsSetup() && base.MyScreenHubBase.OptionalShipInfo != null && PLServer.Instance != null)
		{
			float alpha = this.Status_ModulateBtn.alpha;
			float alpha2 = this.Status_StaticBtn.alpha;
			PLServer.Instance.GetCachedFriendlyPlayerOfClass(2);
			int inAgility = PLGlobal.GetShieldFreqPosAmt(base.MyScreenHubBase.OptionalShipInfo);
			int inDetectionPenalty = PLGlobal.GetShieldFreqNegAmt(base.MyScreenHubBase.OptionalShipInfo);
			// The active mode's button is tinted, blue for Modulate or orange for Static, and the
			// other turns grey. Each keeps its current alpha, so hover dimming survives the colour
			// change.
			if (base.MyScreenHubBase.OptionalShipInfo.ShieldFreqMode == 0)
			{
				this.Status_ModulateBtn.color = new Color(0.3f, 0.3f, 1f, alpha);
				this.Status_StaticBtn.color = PLInGameUI.FromAlpha(Color.grey, alpha2);
				PLGlobal.SafeLabelSetText(this.Status_FreqBonuses, this.cShieldFreqMode0.ToString(inAgility, inDetectionPenalty));
			}
			else
			{
				this.Status_StaticBtn.color = new Color(1f, 0.6f, 0f, alpha2);
				this.Status_ModulateBtn.color = PLInGameUI.FromAlpha(Color.grey, alpha);
				PLGlobal.SafeLabelSetText(this.Status_FreqBonuses, this.cShieldFreqMode1.ToString(inAgility, inDetectionPenalty));
			}
			int num = 0;
			// Slot backgrounds are moved every frame because slot x depends on the current
			// program-slot MaxItems, which can change.
			foreach (UISprite uisprite in this.ProgramBGs)
			{
				Rect rect = this.CreateProgramRectForIndex(num);
				uisprite.transform.localPosition = new Vector3(rect.x - 3f, rect.y + 3f);
				num++;
			}
			this.Status_ModulateBtnLabel.color = this.Status_ModulateBtn.color;
			this.Status_StaticBtnLabel.color = this.Status_StaticBtn.color;
			PLGlobal.SafeLabelSetText(this.Status_EMDet, this.cStatus_EMDet.ToString(base.MyScreenHubBase.OptionalShipInfo.MyStats.EMDetection));
			if (this.MainScreen_EMLabel != null)
			{
				// The EM signature readout shows 0 while the cloaking system is active.
				PLGlobal.SafeLabelSetText(this.MainScreen_EMLabel, this.cMainScreen_EMLabel.ToString((base.MyScreenHubBase.OptionalShipInfo.GetIsCloakingSystemActive() ? 0f : base.MyScreenHubBase.OptionalShipInfo.MyStats.EMSignature)));
			}
			PLGlobal.SafeLabelSetText(this.Status_Cyb, this.cStatus_Cyb.ToString(base.MyScreenHubBase.OptionalShipInfo.MyStats.CyberDefenseRating));
			// Computes the damage balance as (P - E) / (average + 0.01) * 0.5, clamped to -1..1
			// and scaled to ±125 units. Example: E 0, P 10 gives average 5 and 10 / 5.01 * 0.5 ≈
			// 0.998, putting the marker near x 381. Equal counters, or both at zero, centre it at
			// 256.
			float num2 = (base.MyScreenHubBase.OptionalShipInfo.GetEnergyDamageCounterSmooth() + base.MyScreenHubBase.OptionalShipInfo.GetPhysicalDamageCounterSmooth()) * 0.5f;
			float num3 = Mathf.Clamp((base.MyScreenHubBase.OptionalShipInfo.GetPhysicalDamageCounterSmooth() - base.MyScreenHubBase.OptionalShipInfo.GetEnergyDamageCounterSmooth()) / (num2 + 0.01f) * 0.5f, -1f, 1f);
			num3 *= 125f;
			float x = this.Status_DmgTypeRatioValue.transform.localPosition.x;
			// The marker moves a deltaTime fraction of the way per frame. num4 is this frame's
			// step: moving left, toward energy, tints it blue; moving right, toward physical,
			// tints it orange, scaled by twice the step. It then fades back toward white.
			this.Status_DmgTypeRatioValue.transform.localPosition = Vector3.Lerp(this.Status_DmgTypeRatioValue.transform.localPosition, new Vector3(256f + num3, this.Status_DmgTypeRatioValue.transform.localPosition.y), Time.deltaTime);
			float num4 = x - this.Status_DmgTypeRatioValue.transform.localPosition.x;
			if (num4 > 0f)
			{
				this.Status_DmgTypeRatioValue.color = Color.Lerp(this.Status_DmgTypeRatioValue.color, new Color(0.3f, 0.3f, 1f), num4 * 2f);
			}
			else
			{
				this.Status_DmgTypeRatioValue.color = Color.Lerp(this.Status_DmgTypeRatioValue.color, new Color(1f, 0.6f, 0f), -num4 * 2f);
			}
			this.Status_DmgTypeRatioValue.color = Color.Lerp(this.Status_DmgTypeRatioValue.color, this.UI_White, Time.deltaTime * 0.5f);
			if (base.MyScreenHubBase.OptionalShipInfo.CrewControlEnabled)
			{
				PLGlobal.SafeGameObjectSetActive(this.ComputerPanel.gameObject, true);
				PLGlobal.SafeGameObjectSetActive(this.BottomClippingPanel.gameObject, true);
				PLGlobal.SafeGameObjectSetActive(this.EnableCrewControlPanel.gameObject, false);
			}
			else
			{
				PLGlobal.SafeGameObjectSetActive(this.ComputerPanel.gameObject, false);
				PLGlobal.SafeGameObjectSetActive(this.BottomClippingPanel.gameObject, false);
				PLGlobal.SafeGameObjectSetActive(this.EnableCrewControlPanel.gameObject, true);
			}
			// Tab index plus one drives both the highlight and the strip. Example: tab 2 gives a
			// clip offset of 3 * 122.5 = 367.5 and a strip x of -1024, which brings the Programs
			// root from 768 to -256, where Status sits on tab 0.
			this.xTopBarLerped = (float)(this.ActiveTabIndex + 1);
			this.searchYLerped = (float)this.CurrentSearchStatus;
			this.TopLinksMaskPanel.clipOffset = new Vector2(this.xTopBarLerped * this.TopBarMargin, 0f);
			this.BottomRootPanel.transform.localPosition = new Vector3((this.xTopBarLerped - 1f) * -512f, 0f, 0f);
			this.SearchClippingPanel.transform.localPosition = new Vector3(271f, -281f, 0f);
			UILabel uilabel = (UILabel)this.UIElements["SearchResult_Desc"];
			if (uilabel != null)
			{
				uilabel.height = 720;
			}
			// SearchTime resets whenever the state is not searching, so every search waits a full
			// second before SetupResult runs.
			if (this.CurrentSearchStatus == ESearchStatus.E_SEARCHING)
			{
				this.SearchTime += Time.deltaTime;
				if (this.SearchTime > 1f)
				{
					this.CurrentSearchStatus = ESearchStatus.E_SEARCH_RESULT;
					this.SetupResult();
				}
			}
			else
			{
				this.SearchTime = 0f;
			}
			// Only the sub-panel whose index equals the numeric search status is visible; the
			// others get alpha 0.
			int num5 = 0;
			int num6 = (int)this.CurrentSearchStatus;
			foreach (UIWidget uiwidget in this.SearchSubPanels)
			{
				float alpha3 = 0f;
				if (num5 == num6)
				{
					alpha3 = 1f;
				}
				uiwidget.alpha = alpha3;
				num5++;
			}
			if (this.IsActiveTabIndex(1, false))
			{
				if (this.SearchTypeLabel != null)
				{
					switch (this.CurrentSearchType)
					{
					case 0:
						this.SearchTypeLabel.text = "SE";
						break;
					case 1:
						this.SearchTypeLabel.text = "TI";
						break;
					case 2:
						this.SearchTypeLabel.text = "UU";
						break;
					case 3:
						this.SearchTypeLabel.text = "GX";
						break;
					default:
						this.SearchTypeLabel.text = "";
						break;
					}
				}
				if (this.SearchStringLabel != null)
				{
					this.SearchStringLabel.text = this.CurrentSearchString;
				}
			}
			// When a program is selected, the detail panel fades toward full alpha at rate 4 per
			// second; otherwise it fades toward 0. Execute shows as ready only once Level reaches
			// MaxLevelCharges.
			float target = 0f;
			if (this.CurrentSelectedProgram != null)
			{
				target = 1f;
				this.Programs_SelectedProgramNameLabel.text = this.CurrentSelectedProgram.Name;
				this.Programs_SelectedProgramDescLabel.text = this.CurrentSelectedProgram.Desc;
				if (this.CurrentSelectedProgram.Level >= this.CurrentSelectedProgram.MaxLevelCharges)
				{
					this.Programs_SelectedProgramExecuteButton.alpha = 1f;
					this.Programs_SelectedProgramExecuteButtonLabel.alpha = 1f;
					this.Programs_SelectedProgramExecuteButtonLabel.text = PLLocalize.Localize("EXECUTE PROGRAM", false);
					this.Programs_SelectedProgramExecuteButtonLabel.color = Color.Lerp(PLUIScreen.UI_PoweredBlue, this.UI_White, 0.2f);
				}
				else
				{
					this.Programs_SelectedProgramExecuteButton.alpha = 0.2f;
					this.Programs_SelectedProgramExecuteButtonLabel.alpha = 0.2f;
					this.Programs_SelectedProgramExecuteButtonLabel.text = PLLocalize.Localize("NOT READY", false);
					this.Programs_SelectedProgramExecuteButtonLabel.color = this.UI_DarkGrey;
				}
			}
			this.Programs_SelectedProgramPanel.alpha = Mathf.Lerp(this.Programs_SelectedProgramPanel.alpha, target, Time.deltaTime * 4f);
			// Each corner bracket moves toward the selected slot's centre plus its diagonal
			// direction times a spread. The spread is 105 when the panel is invisible and 35 when
			// it is fully visible, exactly the slot's half-width. DoInput resets the panel alpha
			// to 0 on each new selection, so the brackets close in from wide. Their alpha follows
			// the panel's alpha and fades out when nothing is selected.
			for (int i = 0; i < 4; i++)
			{
				float num7 = 0f;
				string key = this.cached_Programs_SelectedProgramCorner_strings[i];
				string key2 = this.cached_Programs_SelectedProgramCorner_stringsLocation[i];
				UITexture uitexture = (UITexture)this.UIElements[key];
				UIWidget uiwidget2 = this.UIElements[key2];
				if (uitexture != null && uiwidget2 != null)
				{
					if (this.CurrentSelectedProgram != null)
					{
						num7 = 1f;
						Vector3 vector = Vector3.zero;
						Vector3 b = Vector3.zero;
						float num8 = Mathf.Lerp(this.Programs_SlotSize * 0.5f, this.Programs_SlotSize * 1.5f, 1f - this.Programs_SelectedProgramPanel.alpha);
						Rect rect2 = this.CreateProgramRect(this.CurrentSelectedProgram);
						vector = new Vector3(rect2.x + rect2.width * 0.5f, rect2.y - rect2.height * 0.5f);
						switch (i)
						{
						case 0:
							b = new Vector3(1f, -1f);
							break;
						case 1:
							b = new Vector3(1f, 1f);
							break;
						case 2:
							b = new Vector3(-1f, 1f);
							break;
						case 3:
							b = new Vector3(-1f, -1f);
							break;
						}
						uiwidget2.transform.localPosition = Vector3.Lerp(uiwidget2.transform.localPosition, vector + b * num8, Time.deltaTime * 7.5f);
					}
					uitexture.alpha = Mathf.Lerp(uitexture.alpha, num7 * this.Programs_SelectedProgramPanel.alpha, Time.deltaTime * 5f);
				}
			}
			// The master client repairs slot assignments: a program with SortID -1, or repeating a
			// SortID already seen earlier in the list, takes the lowest index 0-11 that no program
			// holds. Example: two programs at 2 with 0 free leaves the second at 0. If all twelve
			// are taken, the SortID is left unchanged.
			List<PLShipComponent> componentsOfType = base.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false);
			if (PhotonNetwork.isMasterClient)
			{
				List<int> list = new List<int>();
				for (int j = 0; j < componentsOfType.Count; j++)
				{
					PLShipComponent plshipComponent = componentsOfType[j];
					if (plshipComponent.SortID == -1 || list.Contains((int)plshipComponent.SortID))
					{
						for (int k = 0; k < 12; k++)
						{
							if (!this.ProgramIndexTaken(k))
							{
								plshipComponent.SortID = (short)k;
								break;
							}
						}
					}
					list.Add((int)plshipComponent.SortID);
				}
			}
			// Backgrounds are shown at faint 0.05 alpha only for slots below the ship's MaxItems;
			// the rest are disabled.
			if (this.IsActiveTabIndex(2, false) && base.MyScreenHubBase.OptionalShipInfo.MyWarpDrive != null)
			{
				int maxItems = base.MyScreenHubBase.OptionalShipInfo.MyStats.GetSlot(ESlotType.E_COMP_PROGRAM).MaxItems;
				int num9 = 0;
				foreach (UISprite uisprite2 in this.ProgramBGs)
				{
					if (uisprite2 != null)
					{
						if (num9 < maxItems)
						{
							uisprite2.color = Color.white;
							uisprite2.alpha = 0.05f;
							uisprite2.enabled = true;
						}
						else
						{
							uisprite2.enabled = false;
						}
					}
					num9++;
				}
				// Each slot's icon, cooldown fill, label and five charge squares are created the
				// first time this loop finds the slot's key missing. Squares sit at x -25 to 15 in
				// steps of 10, below the icon.
				for (int l = 0; l < 12; l++)
				{
					string key3 = this.cached_Programs_ProgramItemFG_strings[l];
					string key4 = this.cached_Programs_ProgramItemFG_Cooldown_strings[l];
					string key5 = this.cached_Programs_ProgramItemFG_stringsLabels[l];
					if (!this.UIElements.ContainsKey(key3))
					{
						this.UIElements[key3] = base.CreateTexture(PLGlobal.Instance.BlackPixel, Vector3.zero, new Vector2(64f, 64f), Color.white, this.ProgramsRootPanel.transform, UIWidget.Pivot.Center);
						this.UIElements[key4] = base.CreateTexture(PLGlobal.Instance.ScreenSmallCircle_Fill, Vector3.zero, new Vector2(60f, 60f), PLUIScreen.UI_PoweredBlue * 0.8f, this.UIElements[key3].transform, UIWidget.Pivot.Center);
						((UITexture)this.UIElements[key4]).type = UIBasicSprite.Type.Filled;
						this.UIElements[key5] = base.CreateLabel("", Vector3.zero, 12, Color.white, this.UIElements[key3].transform, UIWidget.Pivot.Center);
						for (int m = 0; m < 5; m++)
						{
							this.UIElements[this.cached_Programs_ProgramItemFG_stringsChargeSquares[l, m]] = base.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(-25f + (float)m * 10f, -28f), new Vector2(8f, 8f), Color.white, this.UIElements[key3].transform, UIWidget.Pivot.TopLeft);
						}
					}
					UITexture uitexture2 = (UITexture)this.UIElements[key3];
					UITexture uitexture3 = (UITexture)this.UIElements[key4];
					UILabel uilabel2 = (UILabel)this.UIElements[key5];
					// Widget l is driven by the program at list position l, while its on-screen
					// position comes from that program's SortID. A widget's key index can
					// therefore differ from the slot it sits in.
					PLWarpDriveProgram plwarpDriveProgram = null;
					if (l < componentsOfType.Count)
					{
						plwarpDriveProgram = (componentsOfType[l] as PLWarpDriveProgram);
					}
					if (plwarpDriveProgram != null)
					{
						uilabel2.text = plwarpDriveProgram.ShortName;
						float activeTimerAlpha = plwarpDriveProgram.GetActiveTimerAlpha();
						// The cooldown fill shows only for a timer alpha above 0 and at most 0.99;
						// otherwise it is empty.
						if (activeTimerAlpha > 0f && activeTimerAlpha <= 0.99f)
						{
							uitexture3.fillAmount = activeTimerAlpha;
						}
						else
						{
							uitexture3.fillAmount = 0f;
						}
						// The dragged program's icon is placed by DoInput under the mouse, so
						// Update leaves it alone. The others sit at (rect.x + 35, rect.y - 32.5):
						// slot 0 lands at (95, -312.5).
						if (plwarpDriveProgram != this.CurrentDraggedProgram)
						{
							Rect rect3 = this.CreateProgramRect(plwarpDriveProgram);
							rect3 = new Rect(rect3.x, -rect3.y + 50f, rect3.width, rect3.height);
							Vector3 localPosition = new Vector3(rect3.x + rect3.width * 0.5f, -rect3.y + rect3.width * 0.25f);
							uitexture2.transform.localPosition = localPosition;
						}
						if (this.UIElements[key3] != null)
						{
							if (uitexture2.mainTexture != plwarpDriveProgram.IconTexture())
							{
								uitexture2.mainTexture = plwarpDriveProgram.IconTexture();
							}
							// Shows filled squares below Level, empty ones up to MaxLevelCharges,
							// and hides the rest. Example: Level 2 with a maximum of 4 shows two
							// filled, two empty and one hidden.
							for (int n = 0; n < 5; n++)
							{
								if (n < plwarpDriveProgram.Level)
								{
									this.UIElements[this.cached_Programs_ProgramItemFG_stringsChargeSquares[l, n]].enabled = true;
									((UITexture)this.UIElements[this.cached_Programs_ProgramItemFG_stringsChargeSquares[l, n]]).mainTexture = PLGlobal.Instance.ProgramCharge_Filled;
								}
								else if (n < plwarpDriveProgram.MaxLevelCharges)
								{
									this.UIElements[this.cached_Programs_ProgramItemFG_stringsChargeSquares[l, n]].enabled = true;
									((UITexture)this.UIElements[this.cached_Programs_ProgramItemFG_stringsChargeSquares[l, n]]).mainTexture = PLGlobal.Instance.ProgramCharge_Empty;
								}
								else
								{
									this.UIElements[this.cached_Programs_ProgramItemFG_stringsChargeSquares[l, n]].enabled = false;
								}
								this.UIElements[this.cached_Programs_ProgramItemFG_stringsChargeSquares[l, n]].color = this.UI_White;
							}
							// A program counts as just active if Last_Active_Time falls within
							// three frame times. Its icon then pulses between white and blue on a
							// sine of time*4, while the cooldown fill pulses in opposite phase.
							if (Time.time - plwarpDriveProgram.Last_Active_Time < Time.deltaTime * 3f)
							{
								float num10 = (Mathf.Sin(Time.time * 4f) + 1f) * 0.5f;
								uitexture2.color = Color.Lerp(this.UI_White, PLUIScreen.UI_PoweredBlue, num10);
								uitexture3.color = Color.Lerp(this.UI_White, PLUIScreen.UI_PoweredBlue, 1f - num10);
							}
							else
							{
								uitexture2.color = this.UI_White;
								uitexture3.color = this.UI_White;
							}
							uilabel2.color = uitexture2.color;
						}
					}
					else
					{
						// An empty slot hides its icon by alpha and clears its fill.
						uitexture2.alpha = 0f;
						uitexture3.fillAmount = 0f;
					}
				}
			}
		}
	}

	/// <summary>
	/// vector scales the normalized mouse position to 512-unit screen space with y growing
	/// downward; tab and program hit tests use it. vector2 is converted to UI space plus
	/// FinalMouseOffset for the search-bar test. All handling is skipped while crew control is off.
	/// </summary>
	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		Vector2 vector = new Vector2(inMouseLoc.x * 512f, inMouseLoc.y * 512f);
		Vector2 vector2 = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		vector2 += this.FinalMouseOffset;
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		if (base.MyScreenHubBase.OptionalShipInfo.CrewControlEnabled)
		{
			for (int i = 0; i < 3; i++)
			{
				float num = 80f;
				float num2 = 32f;
				// Each tab hit box is 80x32, centred on its label. Example: tab 1 spans x 205-285
				// and y 48-80.
				Rect rect = new Rect(this.TopBarMargin * (float)(i + 1) - num * 0.5f, 64f - num2 * 0.5f, num, num2);
				if (rect.Contains(vector) && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.MENU_MOUSE_CLICK) && inCapturingMouse)
				{
					this.ActiveTabIndex = i;
					this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
				}
			}
			if (this.SearchBarSprite != null)
			{
				Rect uirectOfWidget = this.GetUIRectOfWidget(this.SearchBarSprite);
				// The widget rect is shifted left by half its width and up by half its height
				// before the UI-space test.
				uirectOfWidget = new Rect(uirectOfWidget.x - uirectOfWidget.width * 0.5f, uirectOfWidget.y + uirectOfWidget.height * 0.5f, uirectOfWidget.width, uirectOfWidget.height);
				if (PLUIScreen.PointWithinUIRect(vector2, uirectOfWidget))
				{
					this.SearchBarSprite.color = this.UI_White;
					// Consuming mouseUpFrame limits the return to the start state to one per frame
					// flag. The typed string and type are kept, so they can be edited.
					if (this.mouseUpFrame && inCapturingMouse)
					{
						this.mouseUpFrame = false;
						this.CurrentSearchStatus = ESearchStatus.E_START_SEARCH;
						this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
					}
				}
				else
				{
					this.SearchBarSprite.color = this.UI_DarkGrey;
				}
			}
			// Drag-and-drop uses the strict tab check. Each program's hit rect is flipped into
			// mouse space and moved down 50. A press inside a rect starts a drag. Releasing within
			// 0.2 s counts as a tap and selects the program. A longer hold drops the program on
			// the slot under the mouse.
			if (this.IsActiveTabIndex(2, true))
			{
				PLWarpDrive myWarpDrive = base.MyScreenHubBase.OptionalShipInfo.MyWarpDrive;
				List<PLShipComponent> list = new List<PLShipComponent>();
				list.AddRange(base.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false));
				if (myWarpDrive != null)
				{
					int num3 = 0;
					foreach (PLShipComponent plshipComponent in list)
					{
						PLWarpDriveProgram plwarpDriveProgram = plshipComponent as PLWarpDriveProgram;
						string key = "Programs_ProgramItemFG" + num3.ToString();
						if (this.UIElements.ContainsKey(key) && this.UIElements[key] != null)
						{
							UITexture uitexture = this.UIElements[key] as UITexture;
							Rect rect2 = this.CreateProgramRect(plwarpDriveProgram);
							rect2 = new Rect(rect2.x, -rect2.y + 50f, rect2.width, rect2.height);
							if (plwarpDriveProgram == this.CurrentDraggedProgram)
							{
								// While dragging, the icon follows the mouse minus the grab
								// offset, so it does not jump to the cursor on pickup.
								Rect rect3 = new Rect(vector.x - this.Programs_DragMouseOffset.x, vector.y - this.Programs_DragMouseOffset.y, this.Programs_SlotSize, this.Programs_SlotSize);
								uitexture.transform.localPosition = new Vector3(rect3.x, -rect3.y);
							}
							if (this.CurrentDraggedProgram == null)
							{
								if (rect2.Contains(vector) && PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.MENU_MOUSE_CLICK) && inCapturingMouse)
								{
									this.CurrentDraggedProgram = plwarpDriveProgram;
									this.Programs_StartDragTime = Time.time;
									// The offset is measured from the icon's anchor: slot left
									// edge + 35 and rect y - 17.5 in mouse space.
									this.Programs_DragMouseOffset = vector - new Vector2(rect2.x + this.Programs_SlotSize * 0.5f, rect2.y - this.Programs_SlotSize * 0.25f);
								}
							}
							else if (!PLInput.Instance.GetButton(PLInputBase.EInputActionName.MENU_MOUSE_CLICK))
							{
								if (Time.time - this.Programs_StartDragTime < 0.2f)
								{
									this.CurrentSelectedProgram = this.CurrentDraggedProgram;
									this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
									// Resetting the panel alpha replays the detail fade-in and the
									// closing-in of the corner brackets.
									this.Programs_SelectedProgramPanel.alpha = 0f;
								}
								else
								{
									// The drop point is moved up 50 to undo the offset added to
									// the hit rects. The occupant of the target slot takes the
									// dragged program's old SortID. Example: dragging from slot 3
									// onto occupied slot 7 puts the occupant at 3 and the dragged
									// program at 7. A non-master client also reports the move to
									// the master.
									int num4 = -1;
									Vector2 mousePos = new Vector2(vector.x, vector.y - 50f);
									if (this.GetProgramIndexFromMousePosition(mousePos, out num4))
									{
										PLWarpDriveProgram plwarpDriveProgram2 = this.ProgramFromIndex(num4);
										if (plwarpDriveProgram2 != null)
										{
											plwarpDriveProgram2.SortID = this.CurrentDraggedProgram.SortID;
										}
										this.CurrentDraggedProgram.SortID = (short)num4;
										this.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
										if (!PhotonNetwork.isMasterClient)
										{
											PLServer.Instance.photonView.RPC("ClientMovedProgram", PhotonTargets.MasterClient, new object[]
											{
												base.MyScreenHubBase.OptionalShipInfo.ShipID,
												this.CurrentDraggedProgram.NetID,
												num4
											});
										}
									}
								}
								// Clearing the drag here ends it in the first loop pass that
								// handles the release.
								this.CurrentDraggedProgram = null;
							}
						}
						num3++;
					}
				}
			}
		}
	}

	/// <summary>
	/// With crew control off, only the override button is processed. With it on, the override
	/// button is rejected, and keypad or search-type buttons pass only on the Search tab in the
	/// start state. Example: "NumberPad5" on the Status tab returns false; "ModulateBtn" returns
	/// true.
	/// </summary>
	protected override bool ShouldProcessButton(UIWidget inButton)
	{
		bool result = inButton.name == "EnableCrewControl_Btn";
		if (!base.MyScreenHubBase.OptionalShipInfo.CrewControlEnabled)
		{
			return result;
		}
		if ((!this.IsActiveTabIndex(1, false) || this.CurrentSearchStatus != ESearchStatus.E_START_SEARCH) && inButton.name != null)
		{
			switch (inButton.name)
			{
			case "Search_SE_Btn":
			case "Search_TI_Btn":
			case "Search_UU_Btn":
			case "Search_GX_Btn":
			case "NumberPad0":
			case "NumberPad1":
			case "NumberPad2":
			case "NumberPad3":
			case "NumberPad4":
			case "NumberPad5":
			case "NumberPad6":
			case "NumberPad7":
			case "NumberPad8":
			case "NumberPad9":
			case "NumberPadBack":
			case "NumberPadSearch":
				return false;
			}
		}
		return !result;
	}

	public override bool SuitableForClass(int inClassID)
	{
		return inClassID == 2;
	}

	/// <summary>
	/// Needs the bot's pawn to be aboard a ship and this screen to have ship info. It re-enables
	/// crew control at most every 5 s per bot. It then picks a shield mode and, when priority 21 is
	/// non-zero, may run one charged program.
	/// </summary>
	public override void OptimizeForBot(PLBot inBot)
	{
		if (inBot != null && inBot.PlayerOwner != null && inBot.PlayerOwner.GetPawn() != null && inBot.PlayerOwner.GetPawn().CurrentShip != null && base.MyScreenHubBase.OptionalShipInfo != null)
		{
			if (!base.MyScreenHubBase.OptionalShipInfo.CrewControlEnabled && Time.time - inBot.LastSetCrewControlStatusTime > 5f)
			{
				if (inBot.PlayerOwner.GetPriorityLevel(8) > 3)
				{
					PLServer.Instance.photonView.RPC("TeamMessage", PhotonTargets.All, new object[]
					{
						"I just enabled crew control for the screens!",
						inBot.PlayerOwner.GetPlayerID()
					});
				}
				inBot.LastSetCrewControlStatusTime = Time.time;
				PLServer.Instance.photonView.RPC("SetCrewControlStatus", PhotonTargets.MasterClient, new object[]
				{
					base.MyScreenHubBase.OptionalShipInfo.ShipID,
					true
				});
			}
			// Chooses mode 0 when the active sub-priority's TypeData is 38, or when the level for
			// priority 51 is at least that for priority 52; otherwise mode 1. A change triggers
			// the push-button animation at most once every 5 seconds.
			int num = base.MyScreenHubBase.OptionalShipInfo.ShieldFreqMode;
			if (inBot.PlayerOwner.ActiveSubPriority != null && inBot.PlayerOwner.ActiveSubPriority.TypeData == 38)
			{
				num = 0;
			}
			else if (inBot.PlayerOwner.GetPriorityLevel(51) >= inBot.PlayerOwner.GetPriorityLevel(52))
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			if (num != base.MyScreenHubBase.OptionalShipInfo.ShieldFreqMode)
			{
				base.MyScreenHubBase.OptionalShipInfo.ShieldFreqMode = num;
				if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
				{
					inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
					inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
				}
			}
			if (inBot.PlayerOwner.GetPriorityLevel(21) != 0)
			{
				int num2 = 0;
				num2 = 450 - inBot.PlayerOwner.GetPriorityLevel(21) * 70;
				UnityEngine.Random.Range(0, Mathf.Max(25, num2));
				bool flag = false;
				// Counts ships that this ship detects and should be hostile to, but only when
				// GetCPEI returns non-null; MakesSenseToRun receives this count and the ship's
				// virus count.
				int num4 = 0;
				if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.GetCPEI() != null)
				{
					foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
					{
						if (plshipInfoBase != null && plshipInfoBase.MySensorObjectShip != null && plshipInfoBase != base.MyScreenHubBase.OptionalShipInfo && plshipInfoBase.MySensorObjectShip.IsDetectedBy(base.MyScreenHubBase.OptionalShipInfo) && base.MyScreenHubBase.OptionalShipInfo.ShouldBeHostileToShip(plshipInfoBase, true, true, true))
						{
							num4++;
						}
					}
				}
				int count = base.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false).Count;
				int priorityLevel = inBot.PlayerOwner.GetPriorityLevel(20);
				foreach (PLShipComponent plshipComponent in base.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_PROGRAM, false))
				{
					PLWarpDriveProgram plwarpDriveProgram = (PLWarpDriveProgram)plshipComponent;
					if (plwarpDriveProgram.Level >= plwarpDriveProgram.MaxLevelCharges)
					{
						// The run chance is 0.2 times the program's priority level, raised by 30%
						// per priority-20 level for viruses and clamped to 0..1. The wait since
						// the last run is (1 - chance) clamped to 0.2..1, times 5 s. A run happens
						// if r² > 1 - chance. Example: level 3 gives 0.6, a 2 s wait, and about a
						// 37% chance per check.
						float num5 = 0.2f * (float)inBot.PlayerOwner.GetProgramPriorityLevel(plwarpDriveProgram.SubType);
						if (plwarpDriveProgram.IsVirus)
						{
							num5 *= 1f + (float)priorityLevel * 0.3f;
						}
						num5 = Mathf.Clamp01(num5);
						if (num5 > 0f && Time.time - inBot.LastExecutedProgramTime > Mathf.Clamp(1f - num5, 0.2f, 1f) * 5f)
						{
							if (Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 2f) > 1f - num5 && plwarpDriveProgram.MakesSenseToRun(inBot, num4, count))
							{
								plwarpDriveProgram.Execute();
								flag = true;
							}
							// After the first program that runs, the bot sends an optional team
							// message, stamps the time and animates. The method then returns or
							// breaks, so at most one program runs per call.
							if (flag)
							{
								if ((int)inBot.PlayerOwner.TeamID == 0 && inBot.PlayerOwner.GetPriorityLevel(8) > 2)
								{
									PLServer.Instance.photonView.RPC("TeamMessage", PhotonTargets.All, new object[]
									{
										"I just ran the <" + plwarpDriveProgram.Name + "> program!",
										inBot.PlayerOwner.GetPlayerID()
									});
								}
								inBot.LastExecutedProgramTime = Time.time;
								if (inBot.PlayerOwner.GetPawn() != null && Time.time - inBot.PlayerOwner.GetPawn().LastAnimRPCTime > 5f)
								{
									inBot.PlayerOwner.GetPawn().LastAnimRPCTime = Time.time;
									inBot.PlayerOwner.GetPawn().photonView.RPC("Anim_PushButton", PhotonTargets.All, new object[0]);
									return;
								}
								break;
							}
						}
					}
				}
			}
		}
	}

	private UIWidget BottomRootPanel;

	private UIWidget StatusRootPanel;

	private UIWidget SearchRootPanel;

	private UIWidget SearchSubRootPanel;

	private UIWidget SearchStartPanel;

	private UIWidget SearchSearchingPanel;

	private UIWidget SearchResultPanel;

	private UIWidget SearchResult_SectorPanel;

	private UIWidget ProgramsRootPanel;

	private UIPanel BottomClippingPanel;

	private UIWidget SearchClippingPanel;

	private UIPanel TopLinksMaskPanel;

	private UISprite TopLinksInteriorBar;

	/// <summary>
	/// Holds the white tab labels, one per entry of TopLabelStrings.
	/// </summary>
	private List<UILabel> AllTopLabels = new List<UILabel>();

	private string[] TopLabelStrings;

	private Vector2 TopLinksBarSize;

	/// <summary>
	/// Holds widgets by key. The keys built in Start must match those written in the setup methods
	/// and read in Update.
	/// </summary>
	private Dictionary<string, UIWidget> UIElements = new Dictionary<string, UIWidget>();

	/// <summary>
	/// Gives the visible tab: 0 Status, 1 Search, 2 Programs. DoInput sets it, and Update turns it
	/// into the strip position and the highlight offset.
	/// </summary>
	public int ActiveTabIndex;

	private float xTopBarLerped;

	/// <summary>
	/// Gives the spacing between tab label centres: 122.5 for three tabs on the 490 bar.
	/// </summary>
	private float TopBarMargin;

	private UISprite Status_ModulateBtn;

	private UISprite Status_StaticBtn;

	private UILabel Status_ModulateBtnLabel;

	private UILabel Status_StaticBtnLabel;

	private UILabel Status_FreqBonuses;

	private UILabel Status_EMDet;

	private UILabel Status_QTDet;

	private UILabel Status_RADet;

	private UILabel Status_LFDet;

	private UILabel MainScreen_EMLabel;

	private UILabel MainScreen_QTLabel;

	private UILabel MainScreen_RALabel;

	private UILabel MainScreen_LFLabel;

	private PLCachedFormatString<float> cMainScreen_EMLabel = new PLCachedFormatString<float>("{0:F1}", -1f);

	private PLCachedFormatString<float> cMainScreen_QTLabel = new PLCachedFormatString<float>("{0:F1}", -1f);

	private PLCachedFormatString<float> cMainScreen_RALabel = new PLCachedFormatString<float>("{0:F1}", -1f);

	private PLCachedFormatString<float> cMainScreen_LFLabel = new PLCachedFormatString<float>("{0:F1}", -1f);

	private UILabel Status_Cyb;

	/// <summary>
	/// Holds the marker on the damage-type track; Update keeps it within 125 units of x 256.
	/// </summary>
	private UITexture Status_DmgTypeRatioValue;

	private UILabel SearchTypeLabel;

	private UILabel SearchStringLabel;

	private List<UISprite> NumberPadButtons = new List<UISprite>();

	/// <summary>
	/// Holds the search type: -1 for none, or 0-3 for SE, TI, UU and GX.
	/// </summary>
	private int CurrentSearchType = -1;

	/// <summary>
	/// Holds the typed digits, at most five, which the result methods and FindSector parse as an
	/// integer.
	/// </summary>
	private string CurrentSearchString = "";

	private UISprite SearchBarSprite;

	private float searchYLerped;

	/// <summary>
	/// Holds the program shown in the detail panel and targeted by Execute; a tap shorter than 0.2
	/// s sets it.
	/// </summary>
	private PLWarpDriveProgram CurrentSelectedProgram;

	/// <summary>
	/// Holds the program under the mouse during a drag, or null; Update skips placing its icon.
	/// </summary>
	private PLWarpDriveProgram CurrentDraggedProgram;

	/// <summary>
	/// Holds the search state; its numeric value selects the visible SearchSubPanels entry.
	/// </summary>
	private ESearchStatus CurrentSearchStatus;

	private float SearchTime;

	/// <summary>
	/// Records when a drag started; a release within 0.2 s of it counts as a tap.
	/// </summary>
	private float Programs_StartDragTime;

	private float Programs_LeftColumnWidth = 220f;

	/// <summary>
	/// Gives the slot size in units, used for rects, hit tests and the bracket spread. With
	/// Programs_Margin, it sets a column step of 78.
	/// </summary>
	private float Programs_SlotSize = 70f;

	private float Programs_Margin = 8f;

	private UIWidget Programs_SelectedProgramPanel;

	private UITexture Programs_SelectedProgramExecuteButton;

	private UILabel Programs_SelectedProgramExecuteButtonLabel;

	private UITexture Programs_SelectedProgramDeleteButton;

	private UILabel Programs_SelectedProgramDeleteButtonLabel;

	private UILabel Programs_SelectedProgramNameLabel;

	private UILabel Programs_SelectedProgramDescLabel;

	/// <summary>
	/// Stores the mouse offset from the icon anchor at pickup, so the dragged icon keeps its grab
	/// point.
	/// </summary>
	private Vector2 Programs_DragMouseOffset = Vector2.zero;

	private PLWarpDriveProgram Programs_SelectedProgram;

	private bool mouseDownFrame;

	/// <summary>
	/// Holds the start, searching and result panels, in that order.
	/// </summary>
	private List<UIWidget> SearchSubPanels = new List<UIWidget>();

	private UISprite ComputerPanel;

	private UISprite EnableCrewControlPanel;

	private UISprite EnableCrewControl_Btn;

	private UILabel EnableCrewControl_Btn_Label;

	/// <summary>
	/// Holds the twelve slot backgrounds, indexed by slot number.
	/// </summary>
	private List<UISprite> ProgramBGs = new List<UISprite>();

	private PLCachedFormatString<float> cStatus_EMDet = new PLCachedFormatString<float>("{0:F1}", -1f);

	private PLCachedFormatString<float> cStatus_Cyb = new PLCachedFormatString<float>("{0:F1}", -1f);

	private string[] cached_Programs_SelectedProgramCorner_strings;

	private string[] cached_Programs_SelectedProgramCorner_stringsLocation;

	private string[] cached_Programs_ProgramItemFG_strings;

	private string[] cached_Programs_ProgramItemFG_Cooldown_strings;

	private string[] cached_Programs_ProgramItemFG_stringsLabels;

	/// <summary>
	/// Matches the five charge squares the slot loops create and update.
	/// </summary>
	private const int maxChargeSquares = 5;

	private string[,] cached_Programs_ProgramItemFG_stringsChargeSquares;

	/// <summary>
	/// Holds one screen per tab, used only by strict IsActiveTabIndex checks on the Polytech ship.
	/// </summary>
	public PLUIScreen[] UiScreenEachTabIndex;

	/// <summary>
	/// Formats the Modulate bonus and penalty, in mode 0; cShieldFreqMode1 below formats Static, in
	/// mode 1.
	/// </summary>
	private PLCachedFormatString<int, int> cShieldFreqMode0;

	private PLCachedFormatString<int, int> cShieldFreqMode1;
}
