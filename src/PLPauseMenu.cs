/*
 * Pause menu that enters the shared escape-menu UI when started and activates it on every Draw.
 */
using UnityEngine;

public class PLPauseMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.2f;
		this.borderHeight = 0.2f;
		this.borderMinWidth = 300f;
		this.borderMinHeight = 200f;
		// The escape menu is entered once here, and Draw only re-activates it afterwards.
		PLUIEscapeMenu.Instance.Enter();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIEscapeMenu.Instance.Activate();
	}
}
