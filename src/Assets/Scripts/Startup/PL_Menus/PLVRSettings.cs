/// <summary>
/// Enters the VR settings UI on Start; each Draw activates it and the settings top bar.
/// </summary>
public class PLVRSettings : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		PLUIVRSettings.Instance.Enter();
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIVRSettings.Instance.Activate();
		PLUISettingsTopBar.Instance.Activate();
	}
}
