/*
 * A dialog that the player cannot close, offering to reset the loaded AI priority data to defaults
 * or to skip the reset. OnEnter rebuilds the shared PLUIDynamicBasicMenu with a background, a
 * message and two buttons, and Draw activates that menu. Both buttons close the active menu and
 * then set PLGlobal.Instance.AIVersionCheckCompleted, so either choice marks the version check as
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLAIDataVersionMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.6f;
		borderHeight = 0.4f;
		borderMinWidth = 580f;
		borderMinHeight = 340f;
		// With closing disabled, the two buttons are the intended way out of this dialog.
		userCanClose = false;
		MenuTitle = "AI Priority Data: Outdated Version!";
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		// PLUIDynamicBasicMenu is a shared instance, so it is cleared first to keep commands from
		// an earlier menu out of this layout.
		PLUIDynamicBasicMenu.Instance.ClearCommands();

		// Add a background
		DBM_Command d = new DBM_Image(new Rect(new Vector2(0, 0), new Vector2(900, 780)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced);
		PLUIDynamicBasicMenu.Instance.AddCommand(d);

		// Main text body
		d = new DBM_Text(new Rect(new Vector2(0, 200f), new Vector2(800, 420f)), Color.white, PLLocalize.Localize("We have updated the default AI priorities. We have detected that your AI data is from an old version and recommend resetting your AI priorities to get the changes. \n\nINFO: Resetting your AI data will erase any modifications you may have made to your bot priorities!"), 25, TextAnchor.MiddleCenter, false);
		PLUIDynamicBasicMenu.Instance.AddCommand(d);

		// Reset button
		d = new DBM_Button(new Rect(-200f, -50f, 280f, 80f), Color.white, PLLocalize.Localize("Reset AI Priorities (Latest Version)"), ClickRecreateBindings, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(d);

		// Skip button
		d = new DBM_Button(new Rect(200f, -50f, 280f, 80f), Color.white, PLLocalize.Localize("Skip (Not Recommended)"), ClickSkip, PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(d);
	}

	private void ClickRecreateBindings()
	{
		// The reset runs before the menu closes and before the flag is set.
		PLGlobal.Instance.ResetLoadedAIDataToDefaults();

		MainMenu.CloseActiveMenu();

		// Both paths set this flag after closing, so anything waiting on it sees the check as done
		// whichever button was chosen.
		PLGlobal.Instance.AIVersionCheckCompleted = true;
	}

	private void ClickSkip()
	{
		MainMenu.CloseActiveMenu();

		PLGlobal.Instance.AIVersionCheckCompleted = true;
	}

	public override void Draw(bool inputEnabled = true)
	{
		// Return as accepted if in VR
		if (PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			// Under VR the reset path is taken straight from Draw, so no choice is offered.
			ClickRecreateBindings();
		}

		PLUIDynamicBasicMenu.Instance.Activate();
	}
}
