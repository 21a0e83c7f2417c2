using UnityEngine;

/// <summary>
/// Game settings screen. The visible UI lives in PLUIGameSettingsMenu.
/// </summary>
public class PLGameSettingsMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		PLUIGameSettingsMenu.Instance.Enter();
	}

	private void OtherUpdated()
	{
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Activated every frame while this menu is drawn.
	/// </summary>
	public override void Draw(bool inputEnabled = true)
	{
		PLUIGameSettingsMenu.Instance.Activate();
		PLUISettingsTopBar.Instance.Activate();
	}

	private PLLeftRightSelector AnonymousTracking_Selector;

	private PLLeftRightSelector InvertMouse_Foot_Selector;

	private PLLeftRightSelector InvertMouse_Piloting_Selector;

	private PLLeftRightSelector InvertMouse_Turret_Selector;

	private PLLeftRightSelector ChatFontSize_Selector;

	private PLLeftRightSelector ChatScreenWidth_Selector;

	private PLLeftRightSelector ChatNumLines_Selector;

	private PLLeftRightSelector ShowControls_Selector;

	private PLLeftRightSelector ShowDamage_Selector;

	private PLLeftRightSelector TurretCameraSmoothing_Selector;

	private PLLeftRightSelector ShowInGameHUD;

	private PLLeftRightSelector RawMouseInput;

	private PLLeftRightSelector TempUnit_Selector;

	private PLSlider HUDScale_Slider;

	private PLSlider MouseSensitivity_Foot_Slider;

	private PLSlider MouseSensitivity_Piloting_Slider;

	private PLSlider MouseSensitivity_Turret_Slider;

	private PLSlider ScreenTilt_Slider;
}
