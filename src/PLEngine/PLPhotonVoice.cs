/*
 * Keeps the Photon Voice components on this object in step with the player's options each frame.
 * It enables playback for known, unmuted owners, sets each player's talking flag, and for the
 * local player's recorder decides transmission, voice detection and the microphone device. When
 * voice chat is off, it stops transmitting and disables the audio source. The object is kept
 * across scene loads.
 */
using UnityEngine;
public class PLPhotonVoice : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
		this.speaker = base.GetComponent<PhotonVoiceSpeaker>();
		this.recorder = base.GetComponent<PhotonVoiceRecorder>();
		this.audioSource = base.GetComponent<AudioSource>();
		GameObject.DontDestroyOnLoad(base.gameObject);
	}
	protected override void Update()
	{
		base.Update();
		bool flag = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VoiceChatEnabled") == 1;
		// Looks the components up again each frame while they are null.
		if (this.recorder == null)
		{
			this.recorder = base.GetComponent<PhotonVoiceRecorder>();
		}
		if (this.speaker == null)
		{
			this.speaker = base.GetComponent<PhotonVoiceSpeaker>();
		}
		if (flag && this.photonView != null)
		{
			PLPlayer playerFromOwningComponents = PLServer.GetPlayerForPhotonPlayer(this.photonView.owner);
			if (this.audioSource != null)
			{
				this.audioSource.enabled = (playerFromOwningComponents != null && !playerFromOwningComponents.TS_IsMuted);
			}
			if (playerFromOwningComponents != null)
			{
				// The local player's talking flag follows the recorder's transmitting state;
				// remote players follow speaker playback unless muted.
				if (playerFromOwningComponents == PLNetworkManager.Instance.LocalPlayer && this.recorder != null)
				{
					playerFromOwningComponents.TS_IsTalking = this.recorder.IsTransmitting;
				}
				else if (this.speaker != null)
				{
					playerFromOwningComponents.TS_IsTalking = (!playerFromOwningComponents.TS_IsMuted && this.speaker.IsPlaying);
				}
				else
				{
					playerFromOwningComponents.TS_IsTalking = false;
				}
			}
			if (playerFromOwningComponents == PLNetworkManager.Instance.LocalPlayer && this.recorder != null)
			{
				// flag2 is true when push-to-talk is off, and then transmission is always
				// requested and the voice detector is switched on; flag3 is true when the
				// microphone option is off.
				bool flag2 = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PushToTalkEnabled") != 1;
				bool flag3 = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("MicrophoneEnabled") != 1;
				bool b = PLInput.Instance.GetButton(PLInputBase.EInputActionName.Talk);
				// While the player is typing, the talk button counts only after being held for
				// over 0.05 seconds.
				if (PLNetworkManager.Instance.IsTyping)
				{
					b &= (PLInput.Instance.GetHeldDownTime(PLInputBase.EInputActionName.Talk) > 0.05f);
				}
				bool transmit = b | flag2;
				// If the microphone is off, there is no room, the client is disconnected or it is
				// in offline mode, both transmission and detection are forced off.
				if (flag3 || PhotonNetwork.room == null || !PhotonNetwork.connected || PhotonNetwork.offlineMode)
				{
					transmit = false;
					flag2 = false;
				}
				this.recorder.Transmit = transmit;
				if (this.recorder.VoiceDetector != null)
				{
					this.recorder.VoiceDetector.On = flag2;
					this.recorder.VoiceDetector.Threshold = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VoiceDetectionThreshold");
					string stringValue = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("CaptureDeviceID");
					// "Default" maps to a null device, and the property is assigned only when it
					// differs.
					if (stringValue != "Default")
					{
						if (this.recorder.MicrophoneDevice != stringValue)
						{
							this.recorder.MicrophoneDevice = stringValue;
						}
					}
					else if (this.recorder.MicrophoneDevice != null)
					{
						this.recorder.MicrophoneDevice = null;
					}
				}
			}
			else if (this.recorder != null)
			{
				this.recorder.Transmit = false;
			}
			if (this.audioSource != null && this.audioSource.enabled)
			{
				this.audioSource.volume = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeVoice");
			}
		}
		else
		{
			if (this.recorder != null)
			{
				this.recorder.Transmit = false;
			}
			if (this.audioSource != null)
			{
				this.audioSource.enabled = false;
			}
		}
	}
	private PhotonVoiceSpeaker speaker;
	private PhotonVoiceRecorder recorder;
	private AudioSource audioSource;
}
