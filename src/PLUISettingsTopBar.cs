/*
 * Highlights the tab of the settings submenu now showing and opens submenus from tab clicks.
 * Update dims all five tab graphics, then brightens the first showing submenu checked in the order
 * video, audio, game, controls, VR. ClickNav closes the active menu and adds the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLUISettingsTopBar : PLUIMenu
{
	public static PLUISettingsTopBar Instance;

	public UnityEngine.UI.Button VideoSettings;

	public UnityEngine.UI.Button AudioSettings;

	public UnityEngine.UI.Button GameSettings;

	public UnityEngine.UI.Button ControlsSettings;

	public UnityEngine.UI.Button VRSettings;

	private void Awake()
	{
		PLUISettingsTopBar.Instance = this;
	}

	protected override void Update()
	{
		base.Update();
		if (!this.Visuals.activeSelf)
		{
			return;
		}
		// Every tab is reset to 75% white each frame, so only the tab found below stays bright.
		this.VideoSettings.targetGraphic.color = Color.white * 0.75f;
		this.AudioSettings.targetGraphic.color = Color.white * 0.75f;
		this.GameSettings.targetGraphic.color = Color.white * 0.75f;
		this.ControlsSettings.targetGraphic.color = Color.white * 0.75f;
		this.VRSettings.targetGraphic.color = Color.white * 0.75f;
		if (PLUIVideoSettingsMenu.Instance.IsShowing())
		{
			this.VideoSettings.targetGraphic.color = Color.white;
			// Returning here means only one tab is bright even if several submenus report showing.
			return;
		}
		if (PLUIAudioSettingsMenu.Instance.IsShowing())
		{
			this.AudioSettings.targetGraphic.color = Color.white;
			return;
		}
		if (PLUIGameSettingsMenu.Instance.IsShowing())
		{
			this.GameSettings.targetGraphic.color = Color.white;
			return;
		}
		if (PLUIControlsMenu.Instance.IsShowing())
		{
			this.ControlsSettings.targetGraphic.color = Color.white;
			return;
		}
		if (PLUIVRSettings.Instance.IsShowing())
		{
			this.VRSettings.targetGraphic.color = Color.white;
		}
	}

	/// <summary>
	/// Index 0 to 4 maps to video, audio, game, controls and VR; any other index only plays the
	/// click sound.
	/// </summary>
	public void ClickNav(int index)
	{
		PLMusic.PostEvent("play_titlemenu_ui_click", this.gameObject);
		switch (index)
		{
		case 0:
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLVideoSettingsMenu());
			return;
		case 1:
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLAudioSettingsMenu());
			return;
		case 2:
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameSettingsMenu());
			return;
		case 3:
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLControlsMenu());
			return;
		case 4:
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLVRSettings());
			return;
		default:
			return;
		}
	}
}
