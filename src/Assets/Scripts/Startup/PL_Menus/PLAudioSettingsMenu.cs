/*
 * Drives the audio settings screen through UI singletons: Start enters the audio settings UI once,
 * and each Draw call activates it along with the shared settings top bar, ignoring inputEnabled;
 * Update is overridden to do nothing.
 */
using UnityEngine;

public class PLAudioSettingsMenu : PLMenu
{
	private void OnCaptureDeviceSelectorUpdated()
	{
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		PLUIAudioSettingsMenu.Instance.Enter();
	}

	public override void Update()
	{
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIAudioSettingsMenu.Instance.Activate();
		PLUISettingsTopBar.Instance.Activate();
	}

	private PLSlider MusicVolumeSlider;

	private PLSlider SoundEffectsVolumeSlider;

	private PLSlider VoiceVolumeSlider;

	private PLSlider VADSlider;

	private PLLeftRightSelector CaptureDeviceSelector;

	private float LastCaptureDeviceSelectorUpdateTime;

	private static Texture2D TS_Logo;

	private bool PushToTalkEnabled;

	private bool MicrophoneEnabled;

	private bool VoiceChatEnabled;
}
