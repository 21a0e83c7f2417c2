// Stand-in for Photon Voice (PUN classic add-on) and PUN's PhotonLagSimulationGui: components that only hold their settings.
using UnityEngine;

namespace ExitGames.Client.Photon.Voice
{
    public class VoiceDetector
    {
        public bool On { get; set; } = true;
        public float Threshold { get; set; } = 0.01f;
    }
}

public class PhotonVoiceRecorder : MonoBehaviour
{
    public bool Transmit { get; set; }
    public string MicrophoneDevice { get; set; }
    public ExitGames.Client.Photon.Voice.VoiceDetector VoiceDetector { get; } = new ExitGames.Client.Photon.Voice.VoiceDetector();
    public bool IsTransmitting => false;   // voice needs a voice room on a server; none is ever joined
}

public class PhotonVoiceSpeaker : MonoBehaviour
{
    public bool IsPlaying => false;   // nothing is ever received to play
}

public class PhotonVoiceSettings : MonoBehaviour
{
    static PhotonVoiceSettings instance;

    public bool AutoConnect = true;

    public static PhotonVoiceSettings Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<PhotonVoiceSettings>();
            if (instance == null)
            {
                var go = new GameObject("PhotonVoiceSettings");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PhotonVoiceSettings>();
            }
            return instance;
        }
    }
}

public class PhotonLagSimulationGui : MonoBehaviour { }
