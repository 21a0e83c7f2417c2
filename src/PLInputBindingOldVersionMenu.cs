/*
 * Warns that the input bindings file is an older version, and offers to replace it with the
 * default file or to keep it. The user cannot dismiss the menu; it closes only through the two
 * buttons. In VR it does not wait for a choice, and Draw recreates the default bindings itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLInputBindingOldVersionMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderWidth = 0.6f;
		borderHeight = 0.4f;
		borderMinWidth = 580f;
		borderMinHeight = 340f;
		userCanClose = false;
		MenuTitle = "Input Bindings File: Old Version";
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(900f, 780f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 200f), new Vector2(800f, 420f)), Color.white, PLLocalize.Localize("Your input bindings file seems to be a older version! We highly recommend you Recreate Default File to replace your binding file with the new default. \n\nINFO: Recreating the default file will erase any modifications you may have made to your bindings file!", false), 25, TextAnchor.MiddleCenter, false));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(-200f, -50f, 280f, 80f), Color.white, PLLocalize.Localize("Recreate Default File (Latest Version)", false), new ButtonClick(ClickRecreateBindings), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Button(new Rect(200f, -50f, 280f, 80f), Color.white, PLLocalize.Localize("Skip (Not Recommended)", false), new ButtonClick(ClickSkip), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock));
	}

	private void ClickRecreateBindings()
	{
		// Overwrites the bindings file with the defaults, which drops any edits the user made,
		// then closes this menu.
		PLInput.Instance.RecreateDefaultBindings(true);
		MainMenu.CloseActiveMenu();
	}

	private void ClickSkip()
	{
		// Closes the menu and leaves the old bindings file in place.
		MainMenu.CloseActiveMenu();
	}

	public override void Draw(bool inputEnabled = true)
	{
		// With XR active, the default file is recreated and the menu closed before it is ever
		// shown.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			ClickRecreateBindings();
		}
		PLUIDynamicBasicMenu.Instance.Activate();
	}
}
