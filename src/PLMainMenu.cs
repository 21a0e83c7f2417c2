/*
 * Runs the title screen. Start builds a tree of PLMenuChoice nodes, and navigation is tracked
 * through ChoiceHistory, CurrentMenuChoice and CurrentDepth. ActiveMenus is a stack of PLMenu
 * overlays with index 0 on top. Adding a menu starts and enters it; closing one lets it veto, then
 * re-enters the menu beneath. Each frame, Update advances timers, eases the capsule positions and
 * either updates the top overlay or, in pre-game with no overlay, feeds menu input to the choice
 * tree. It also switches ambience and music.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One patch-notes entry. DrawPatchNotes prints the Name, then each Feature, then each Fix, 22
/// pixels apart.
/// </summary>
public class UpdateData
{
	public string Name = "";

	public List<string> Features = new List<string>();

	public List<string> Fixes = new List<string>();

	public string ReleaseNotesURL = "";

	public string YouTubeURL = "";
}

public class PLMainMenu : MonoBehaviour
{
	public void ClearUpdates()
	{
		this.m_Updates.Clear();
	}

	private void Start()
	{
		// One slot per level. The capsule drawers read index 0 for the big capsule and 1 for the
		// small one; every slot starts at zero.
		this.MenuItemMargin = new float[3];
		this.MenuItemWidth = new float[3];
		this.MenuItemHeight = new float[3];
		this.NextUpdateDateTime = DateTime.MinValue;
		this.RootMenuChoice = new PLMenuChoice(true, this);
		this.PlayChoice = this.RootMenuChoice.AddSubChoice("PLAY", "Play PULSAR: Lost Colony", new PLMenuChoice.OnActivateDel(this.OnActivatePLAY), this);
		this.ContinueChoice = this.RootMenuChoice.AddSubChoice("CONTINUE", "Continue a saved voyage", new PLMenuChoice.OnActivateDel(this.OnActivateCONTINUE), this);
		this.OptionsChoice = this.RootMenuChoice.AddSubChoice("OPTIONS", "Configure video, audio and game settings", new PLMenuChoice.OnActivateDel(this.OnActivateOPTIONS), this);
		this.CreditsChoice = this.RootMenuChoice.AddSubChoice("CREDITS", "View the credits", new PLMenuChoice.OnActivateDel(this.OnActivateCREDITS), this);
		this.CreditsChoice = this.RootMenuChoice.AddSubChoice("MANUAL", "View the game manual", new PLMenuChoice.OnActivateDel(this.OnActivateMANUAL), this);
		this.QuitChoice = this.RootMenuChoice.AddSubChoice("QUIT", "Quit the game", new PLMenuChoice.OnActivateDel(this.OnActivateQUIT), this);
		this.StartCrewChoice = this.PlayChoice.AddSubChoice("START CREW", "Select a ship and start a new voyage (Online)", new PLMenuChoice.OnActivateDel(this.OnActivateSTART_CREW), this);
		this.JoinCrewChoice = this.PlayChoice.AddSubChoice("JOIN CREW", "Join an existing crew (Online)", new PLMenuChoice.OnActivateDel(this.OnActivateJOIN_CREW), this);
		this.VideoOptionsChoice = this.OptionsChoice.AddSubChoice("VIDEO", "View or change your video settings", new PLMenuChoice.OnActivateDel(this.OnActivateVIDEO_SETTINGS), this);
		this.AudioOptionsChoice = this.OptionsChoice.AddSubChoice("AUDIO", "View or change your audio settings", new PLMenuChoice.OnActivateDel(this.OnActivateAUDIO_SETTINGS), this);
		this.GameOptionsChoice = this.OptionsChoice.AddSubChoice("GAME", "View or change your game settings", new PLMenuChoice.OnActivateDel(this.OnActivateGAME_SETTINGS), this);
		this.OnlineOptionsChoice = this.OptionsChoice.AddSubChoice("ONLINE", "View or change your multiplayer settings", new PLMenuChoice.OnActivateDel(this.OnActivateMULTIPLAYER_SETTINGS), this);
		this.ControlsOptionsChoice = this.OptionsChoice.AddSubChoice("CONTROLS", "View or change the controls", new PLMenuChoice.OnActivateDel(this.OnActivateCONTROLS_SETTINGS), this);
		this.ConfirmQuitChoice = this.QuitChoice.AddSubChoice("CONFIRM QUIT", "Quit the game.", new PLMenuChoice.OnActivateDel(this.OnActivateCONFIRM_QUIT), this);
		this.CancelQuitChoice = this.QuitChoice.AddSubChoice("CANCEL QUIT", "Keep playing PULSAR!", new PLMenuChoice.OnActivateDel(this.OnActivateCANCEL_QUIT), this);
		// Goes through the setter: root is pushed onto ChoiceHistory, and the depth moves from the
		// initial -1 to 0 with the first sub-choice selected. Because playedFirstClick is still
		// false, this first change makes no click sound.
		this.CurrentMenuChoice = this.RootMenuChoice;
		// With no stored region, the region selection overlay opens and Start returns without
		// connecting.
		if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion") == "")
		{
			this.AddActiveMenu(new PLRegionSelect());
			return;
		}
		PLGlobal.ConnectToPhotonUsingSavedRegion();
	}

	public bool InMenuThatCannotBeClosed()
	{
		// True only when the top overlay refuses to be closed by the user.
		return this.ActiveMenus.Count > 0 && !this.ActiveMenus[0].UserCanClose();
	}

	public void Open()
	{
		// Restarts the 0.2 s delay before patch notes appear and the logo fade.
		this.MenuOpenTime = 0f;
	}

	/// <summary>
	/// Returns the new entry so the caller can fill Features and Fixes. Entries are displayed in
	/// the order they are added.
	/// </summary>
	public UpdateData AddUpdate(string inName)
	{
		UpdateData updateData = new UpdateData();
		updateData.Name = inName;
		this.m_Updates.Add(updateData);
		return updateData;
	}

	public void AddChoice(PLMenuChoice inChoice)
	{
		this.AllChoices.Add(inChoice);
	}

	public bool IsActive()
	{
		return this.ActiveMenus.Count > 0;
	}

	private void OnActivatePLAY()
	{
		// Without a saved player name, PLAY opens name entry instead of descending into the PLAY
		// choices.
		if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlayerName") == "")
		{
			this.AddActiveMenu(new PLInputPlayerNameMenu());
			return;
		}
		this.CurrentMenuChoice = this.PlayChoice;
	}

	private void OnActivateCONTINUE()
	{
		this.AddActiveMenu(new PLLoadGameMenu());
	}

	private void OnActivateOPTIONS()
	{
		this.CurrentMenuChoice = this.OptionsChoice;
	}

	private void OnActivateCREDITS()
	{
		this.AddActiveMenu(new PLCreditsMenu());
	}

	private void OnActivateMANUAL()
	{
		this.AddActiveMenu(new PLManualMenu());
	}

	private void OnActivateQUIT()
	{
		this.CurrentMenuChoice = this.QuitChoice;
	}

	private void OnActivateSTART_CREW()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", PLGlobal.Instance.gameObject);
		this.AddActiveMenu(new PLCreateGameMenu(false));
	}

	private void OnActivateJOIN_CREW()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", PLGlobal.Instance.gameObject);
		this.AddActiveMenu(new PLJoinGameMenu());
	}

	private void OnActivateOFFLINE_CREW()
	{
		// Behaves exactly like START CREW, including the click sound.
		this.OnActivateSTART_CREW();
	}

	private void OnActivateCHALLENGES()
	{
	}

	private void OnActivateTHE_ACADEMY()
	{
	}

	private void OnActivateVIDEO_SETTINGS()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", PLGlobal.Instance.gameObject);
		this.AddActiveMenu(new PLVideoSettingsMenu());
	}

	private void OnActivateAUDIO_SETTINGS()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", PLGlobal.Instance.gameObject);
		this.AddActiveMenu(new PLAudioSettingsMenu());
	}

	private void OnActivateGAME_SETTINGS()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", PLGlobal.Instance.gameObject);
		this.AddActiveMenu(new PLGameSettingsMenu());
	}

	private void OnActivateMULTIPLAYER_SETTINGS()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", PLGlobal.Instance.gameObject);
		this.AddActiveMenu(new PLMultiplayerSettingsMenu());
	}

	private void OnActivateCONTROLS_SETTINGS()
	{
		PLMusic.PostEvent("play_sx_playermenu_click_major", PLGlobal.Instance.gameObject);
		this.AddActiveMenu(new PLControlsMenu());
	}

	private void OnActivateCONFIRM_QUIT()
	{
		// Killing the process ends everything at once, so the stat event with seconds since
		// startup (two decimals) is sent first.
		PLNetworkManager.Instance.SendStatEvent("GameEnd", Time.realtimeSinceStartup.ToString("0.00"), false);
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}

	private void OnActivateCANCEL_QUIT()
	{
		// Pops back from the quit choices to the previous level.
		this.GoBackOneDepth();
	}

	public PLMenu GetTopActiveMenu()
	{
		if (this.ActiveMenus.Count > 0)
		{
			return this.ActiveMenus[0];
		}
		return null;
	}

	public void AddActiveMenu(PLMenu inMenu)
	{
		// Inserted before Start and OnEnter run, so the menu is already on top during both. The
		// menu it covers gets no call here.
		this.ActiveMenus.Insert(0, inMenu);
		inMenu.Start(this);
		inMenu.OnEnter();
	}

	public void CloseActiveMenu()
	{
		// AttemptCloseMenu can veto; if it returns false, nothing changes. The newly uncovered
		// menu gets OnEnter again, so menus must cope with re-entry.
		if (this.ActiveMenus.Count > 0 && this.ActiveMenus[0].AttemptCloseMenu())
		{
			this.ActiveMenus[0].OnClose();
			this.ActiveMenus.RemoveAt(0);
			if (this.ActiveMenus.Count > 0)
			{
				this.ActiveMenus[0].OnEnter();
			}
		}
	}

	public void CloseAllActiveMenus()
	{
		// Closes every overlay from the top down without asking AttemptCloseMenu, and re-enters
		// none of them.
		foreach (PLMenu plmenu in this.ActiveMenus)
		{
			plmenu.OnClose();
		}
		this.ActiveMenus.Clear();
	}

	public int GetActiveMenuCount()
	{
		return this.ActiveMenus.Count;
	}

	private PLMenuChoice GetBigCapsuleChoice()
	{
		PLMenuChoice result = null;
		// At depth 0 the big capsule follows the hovered root choice; deeper, it stays on the
		// opened parent choice.
		if (this.CurrentDepth == 0)
		{
			result = this.CurrentChoiceSelection;
		}
		else
		{
			result = this.CurrentMenuChoice;
		}
		return result;
	}

	private void DrawBigCapsule()
	{
		if (this.GetBigCapsuleChoice() != null && Event.current.type == EventType.Repaint)
		{
			// Scales the texture to the item height. For example, height 60 on a 30 px texture
			// gives scale 2, so a 200 px texture becomes 400 wide. With an item width of 300, left
			// is -100, putting the right edge at 300. A narrower capsule clamps left to 0.
			float num = this.MenuItemHeight[0] / (float)this.BigMenuItemCapsule.height;
			float left = Mathf.Min(0f, this.MenuItemWidth[0] - (float)this.BigMenuItemCapsule.width * num);
			Graphics.DrawTexture(new Rect(left, this.LC_CurrentY, (float)this.BigMenuItemCapsule.width * num, (float)this.BigMenuItemCapsule.height * num), this.BigMenuItemCapsule);
		}
	}

	private void DrawSmallCapsule()
	{
		if (this.CurrentChoiceSelection != null && Event.current.type == EventType.Repaint)
		{
			float num = this.MenuItemHeight[1] / (float)this.SmallMenuItemCapsule.height;
			// Unlike the big capsule, left is not clamped, so the right edge always sits at
			// MenuItemWidth[1]. It is tinted black.
			float left = this.MenuItemWidth[1] - (float)this.SmallMenuItemCapsule.width * num;
			Graphics.DrawTexture(new Rect(left, this.SC_CurrentY, (float)this.SmallMenuItemCapsule.width * num, (float)this.SmallMenuItemCapsule.height * num), this.SmallMenuItemCapsule, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, Color.black);
		}
	}

	private void DrawPatchNotes()
	{
		if (this.MenuOpenTime < 0.2f)
		{
			return;
		}
		float num = 15f;
		// The notes column starts 300 px from the right screen edge, and labels sit 15 px further
		// left.
		float num2 = (float)Screen.width - 300;
		// The countdown line is skipped when no date or name is set, or when the name is "next
		// update".
		if (this.NextUpdateDateTime != DateTime.MinValue && this.NextUpdateName != "" && this.NextUpdateName != "next update")
		{
			TimeSpan timeSpan = DateTime.UtcNow - this.NextUpdateDateTime;
			string text = "Next update will be available soon";
			// A negative span means the update date lies ahead, and the days are rounded up. For
			// example, 30 hours ahead gives ceil(1.25) = 2, "2 days until", and 5 hours gives 1,
			// "1 day until". Past dates keep the default text.
			if (timeSpan.TotalHours < 0.0)
			{
				int num3 = Mathf.CeilToInt((float)(-timeSpan.TotalHours / 24.0));
				if (num3 > 1)
				{
					text = num3.ToString() + " days until " + this.NextUpdateName + "!";
				}
				else if (num3 == 1)
				{
					text = num3.ToString() + " day until " + this.NextUpdateName + "!";
				}
			}
			GUI.Label(new Rect(num2 - 15f, num, 300f, 30f), text, PLGlobal.Instance.guiStylePatchText);
			// The countdown takes 50 px; each later line takes 22.
			num += 50f;
		}
		foreach (UpdateData updateData in this.m_Updates)
		{
			GUI.Label(new Rect(num2 - 15f, num, 300f, 30f), updateData.Name, PLGlobal.Instance.guiStylePatchTitle);
			num += 22f;
			foreach (string text2 in updateData.Features)
			{
				GUI.Label(new Rect(num2 - 15f, num, 300f, 30f), text2, PLGlobal.Instance.guiStylePatchText);
				num += 22f;
			}
			foreach (string text3 in updateData.Fixes)
			{
				GUI.Label(new Rect(num2 - 15f, num, 300f, 30f), text3, PLGlobal.Instance.guiStylePatchText);
				num += 22f;
			}
		}
	}

	private void DrawPULSARLogo()
	{
		if (Event.current.type == EventType.Repaint)
		{
			// Alpha is MenuOpenTime minus 0.2, clamped: the logo is invisible for 0.2 s and opaque
			// from 1.2 s. It is 30% of the screen wide, half as tall, and centred on 25% of the
			// screen height.
			Color color = new Color(1f, 1f, 1f, Mathf.Clamp01(this.MenuOpenTime - 0.2f));
			float num = (float)Screen.width * 0.3f;
			Vector2 vector = new Vector2(num, num * 0.5f);
			Graphics.DrawTexture(new Rect(((float)Screen.width - 50f) * 0.05f, (float)Screen.height * 0.25f - vector.y * 0.5f, vector.x, vector.y), PLGlobal.Instance.Texture_PULSARLogo, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, color);
		}
	}

	private void OnGUI()
	{
		// Uses the same gate as Update, so the top overlay is neither drawn nor updated during the
		// intro or while a video plays.
		if (PLGlobal.IntroFinished && !PLCameraSystem.Instance.IsVideoPlayer_Playing() && this.ActiveMenus.Count > 0)
		{
			this.ActiveMenus[0].Draw(true);
		}
	}

	private void DrawSubChoices(PLMenuChoice choice, int depth)
	{
		// Depth-first: each child is drawn, then its subtree at depth + 1. The highlight flag is
		// set for the open choice.
		foreach (PLMenuChoice plmenuChoice in choice.SubChoices)
		{
			plmenuChoice.Draw(depth, this, plmenuChoice == this.CurrentMenuChoice);
			this.DrawSubChoices(plmenuChoice, depth + 1);
		}
	}

	private void GoBackOneDepth()
	{
		// The front of ChoiceHistory is the current choice. Dropping it leaves the previous one,
		// which is assigned through the field so the setter does not push it again. For example,
		// history [OPTIONS, ROOT] at depth 1 becomes [ROOT] at depth 0.
		if (this.ChoiceHistory.Count > 0)
		{
			this.ChoiceHistory.RemoveAt(0);
		}
		if (this.ChoiceHistory.Count > 0)
		{
			this.m_CurrentMenuChoice = this.ChoiceHistory[0];
			this.OnNewMenuDepth(this.CurrentDepth - 1);
			PLMusic.PostEvent("play_titlemenu_ui_exit", base.gameObject);
			return;
		}
		// With an empty history, it falls back to root at depth 0 without pushing root, and no
		// exit sound plays.
		this.m_CurrentMenuChoice = this.RootMenuChoice;
		this.OnNewMenuDepth(0);
	}

	public bool ContainsActiveMenuOfType(Type inType)
	{
		foreach (PLMenu plmenu in this.ActiveMenus)
		{
			if (plmenu.GetType() == inType)
			{
				return true;
			}
		}
		return false;
	}

	private void OnApplicationFocus(bool focus)
	{
		if (this.ActiveMenus.Count > 0)
		{
			this.ActiveMenus[0].OnApplicationFocus(focus);
		}
	}

	private void Update()
	{
		// Unscaled timers keep running when timeScale is 0, while the capsule easing below uses
		// scaled deltaTime.
		this.MenuOpenTime += Time.unscaledDeltaTime;
		this.Lifetime += Time.unscaledDeltaTime;
		if (this.GetBigCapsuleChoice() != null)
		{
			// Each frame moves deltaTime × 13 of the remaining distance, about 0.22 at 60 fps,
			// which eases towards the target.
			this.LC_CurrentY = Mathf.Lerp(this.LC_CurrentY, this.GetBigCapsuleChoice().TargetCurrentY, Time.deltaTime * 13f);
		}
		if (this.CurrentDepth > 0 && this.CurrentChoiceSelection != null)
		{
			this.SC_CurrentY = Mathf.Lerp(this.SC_CurrentY, this.CurrentChoiceSelection.TargetCurrentY, Time.deltaTime * 13f);
		}
		// Counts seconds with no overlay open and resets to zero while any is open.
		if (this.ActiveMenus.Count == 0)
		{
			this.TimeWithoutMenuOpen += Time.unscaledDeltaTime;
		}
		else
		{
			this.TimeWithoutMenuOpen = 0f;
		}
		bool flag = false;
		// An open overlay takes all updates. The choice tree gets input only with no overlay and
		// during pre-game.
		if (this.ActiveMenus.Count > 0)
		{
			if (PLGlobal.IntroFinished && !PLCameraSystem.Instance.IsVideoPlayer_Playing())
			{
				this.ActiveMenus[0].Update();
			}
		}
		else if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.IsInPreGame)
		{
			if (PLInput.Instance.GetButtonDown(PLInput.EInputActionName.EIA_MENU_BACK))
			{
				this.GoBackOneDepth();
			}
			if (PLInput.Instance.GetButtonDown(PLInput.EInputActionName.EIA_MENU_LEFT) && this.CurrentChoiceSelection != null)
			{
				this.CurrentChoiceSelection.ChangeIndex(this, false);
			}
			if (PLInput.Instance.GetButtonDown(PLInput.EInputActionName.EIA_MENU_RIGHT) && this.CurrentChoiceSelection != null)
			{
				this.CurrentChoiceSelection.ChangeIndex(this, true);
			}
			if (PLInput.Instance.GetButtonDown(PLInput.EInputActionName.EIA_MENU_SELECT) && this.CurrentChoiceSelection != null)
			{
				this.CurrentChoiceSelection.OnActivate();
			}
			foreach (PLMenuChoice plmenuChoice in this.AllChoices)
			{
				plmenuChoice.Update(this);
			}
		}
		if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.IsInPreGame)
		{
			flag = true;
			// After 10 s of lifetime, with no music playing, there is a 0.002 chance per frame
			// (about one start every 8 s at 60 fps). Either track is then picked with equal odds.
			if (this.Lifetime > 10f && PLMusic.Instance.CurrentPlayingMusicEventString == "" && UnityEngine.Random.value < 0.002f)
			{
				if (UnityEngine.Random.value < 0.5f)
				{
					PLMusic.Instance.PlayMusic("mx_ivm_genamb01", false, false, false, false);
				}
				else
				{
					PLMusic.Instance.PlayMusic("mx_ivm_genamb02", false, false, false, false);
				}
			}
		}
		// Ambience events fire only when the pre-game state changes, not every frame; the early
		// return just skips the stop event.
		if (flag != this.IsPlayingAmbience)
		{
			this.IsPlayingAmbience = flag;
			if (this.IsPlayingAmbience)
			{
				PLMusic.PostEvent("play_titlemenu_ui_ambience", base.gameObject);
				return;
			}
			PLMusic.PostEvent("stop_titlemenu_ui_ambience", base.gameObject);
		}
	}

	private void OnNewMenuDepth(int depth)
	{
		// Selects the first sub-choice, or none for a leaf. It writes the field, so no hover sound
		// plays.
		if (this.CurrentMenuChoice.SubChoices.Count > 0)
		{
			this.m_CurrentChoiceSelection = this.CurrentMenuChoice.SubChoices[0];
		}
		else
		{
			this.m_CurrentChoiceSelection = null;
		}
		this.CurrentDepth = depth;
	}

	public List<PLMenuChoice> ChoiceHistory
	{
		get
		{
			return this.m_ChoiceHistory;
		}
		set
		{
			this.m_ChoiceHistory = value;
		}
	}

	public PLMenuChoice CurrentMenuChoice
	{
		get
		{
			return this.m_CurrentMenuChoice;
		}
		set
		{
			// Ignores the same value. Otherwise it pushes onto the history, goes one level deeper,
			// resets the children and snaps the small capsule to the new choice's DrawRect.y.
			if (this.m_CurrentMenuChoice != value)
			{
				this.m_CurrentMenuChoice = value;
				this.ChoiceHistory.Insert(0, value);
				this.OnNewMenuDepth(this.CurrentDepth + 1);
				this.m_CurrentMenuChoice.ResetChildren();
				this.SC_CurrentY = this.m_CurrentMenuChoice.DrawRect.y;
				if (!this.playedFirstClick)
				{
					this.playedFirstClick = true;
					return;
				}
				PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
			}
		}
	}

	public List<PLMenuChoice> AllChoices
	{
		get
		{
			return this.m_AllChoices;
		}
		set
		{
			this.m_AllChoices = value;
		}
	}

	public int CurrentDepth
	{
		get
		{
			return this.m_CurrentDepth;
		}
		set
		{
			this.m_CurrentDepth = value;
		}
	}

	public PLMenuChoice CurrentChoiceSelection
	{
		get
		{
			return this.m_CurrentChoiceSelection;
		}
		set
		{
			// The hover sound plays only on an actual change.
			if (this.m_CurrentChoiceSelection != value)
			{
				this.m_CurrentChoiceSelection = value;
				PLMusic.PostEvent("play_titlemenu_ui_hover", base.gameObject);
			}
		}
	}

	public Texture2D BigMenuItemCapsule;

	public Texture2D SmallMenuItemCapsule;

	public Font MenuFont;

	public bool MainMenuEnabled;

	public DateTime NextUpdateDateTime;

	public string NextUpdateName;

	public List<UpdateData> m_Updates = new List<UpdateData>();

	private List<PLMenuChoice> m_ChoiceHistory = new List<PLMenuChoice>();

	private List<PLMenuChoice> m_AllChoices = new List<PLMenuChoice>();

	/// <summary>
	/// Starts at -1 so the first CurrentMenuChoice assignment yields depth 0.
	/// </summary>
	private int m_CurrentDepth = -1;

	private PLMenuChoice m_CurrentMenuChoice;

	private PLMenuChoice m_CurrentChoiceSelection;

	/// <summary>
	/// Overlay stack with index 0 on top: it is drawn, updated and closed first.
	/// </summary>
	public List<PLMenu> ActiveMenus = new List<PLMenu>();

	public PLMenuChoice RootMenuChoice;

	private PLMenuChoice PlayChoice;

	private PLMenuChoice ContinueChoice;

	private PLMenuChoice OptionsChoice;

	private PLMenuChoice CreditsChoice;

	private PLMenuChoice ManualChoice;

	private PLMenuChoice QuitChoice;

	private PLMenuChoice StartCrewChoice;

	private PLMenuChoice JoinCrewChoice;

	private PLMenuChoice ChallengesChoice;

	private PLMenuChoice TheAcademyChoice;

	private PLMenuChoice VideoOptionsChoice;

	private PLMenuChoice AudioOptionsChoice;

	private PLMenuChoice GameOptionsChoice;

	private PLMenuChoice OnlineOptionsChoice;

	private PLMenuChoice ControlsOptionsChoice;

	private PLMenuChoice ConfirmQuitChoice;

	private PLMenuChoice CancelQuitChoice;

	private const int MaxDepth = 3;

	private float MenuOpenTime;

	public float BigMenuTop;

	public float BigMenuLeft;

	public float BigMenuWidth;

	public float BigMenuHeight;

	public float[] MenuItemMargin;

	public float[] MenuItemWidth;

	public float[] MenuItemHeight;

	private float LC_CurrentY;

	private float SC_CurrentY;

	/// <summary>
	/// Last ambience state posted, compared each Update to detect changes.
	/// </summary>
	private bool IsPlayingAmbience;

	public float CurrentY;

	/// <summary>
	/// Set on the first CurrentMenuChoice change so that change is silent.
	/// </summary>
	private bool playedFirstClick;

	public float TimeWithoutMenuOpen;

	private float Lifetime;
}
