/// <summary>
/// Wraps the shared PLUIViewShipPropertiesMenu: the constructor hands it the ship info, Start
/// enters it, OnClose exits it, and Draw keeps it active.
/// </summary>
public class PLViewShipPropertiesMenu : PLMenu
{
	public PLViewShipPropertiesMenu(PLShipInfo shipInfo)
	{
		PLUIViewShipPropertiesMenu.Instance.TargetShipInfo = shipInfo;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.MenuTitle = "View Ship Properties";
		PLUIViewShipPropertiesMenu.Instance.Enter();
	}

	public override void OnClose()
	{
		PLUIViewShipPropertiesMenu.Instance.Exit();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIViewShipPropertiesMenu.Instance.Activate();
	}
}
