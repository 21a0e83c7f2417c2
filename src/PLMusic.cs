/*
 * Keeps one persistent music controller and wraps Wwise sound calls so that each becomes a no-op
 * when the Wwise library could not be reached or the network manager is shutting down. Start
 * probes the library once and stores the result in a static flag. Update pushes volume, movement,
 * exosuit and reactor values to Wwise every frame. PlayMusic and StopCurrentMusic post "play_" and
 * "stop_" events built from one stored track name, and the end-of-event callback either restarts a
 * looping track or clears the state.
 */
using System;
using UnityEngine;

public class PLMusic : MonoBehaviour
{
    public static PLMusic Instance;

    public bool CombatMusicPlaying
    {
        get
        {
            return this.m_CombatMusicPlaying;
        }
        set
        {
            this.m_CombatMusicPlaying = value;
        }
    }

    public bool PlanetMusicPlaying
    {
        get
        {
            return this.m_PlanetMusicPlaying;
        }
        set
        {
            this.m_PlanetMusicPlaying = value;
        }
    }

    public bool SpecialMusicPlaying
    {
        get
        {
            return this.m_SpecialMusicPlaying;
        }
        set
        {
            this.m_SpecialMusicPlaying = value;
        }
    }

    public string CurrentPlayingMusicEventString
    {
        get
        {
            return this.m_CurrentPlayingMusicEventString;
        }
        set
        {
            this.m_CurrentPlayingMusicEventString = value;
        }
    }

    private void Awake()
    {
        // Surviving scene loads keeps the current track and its flags across level changes.
        UnityEngine.Object.DontDestroyOnLoad(this);
        PLMusic.Instance = this;
    }

    private void Start()
    {
        try
        {
            // Any exception from this call marks Wwise as unavailable, and every wrapper below
            // then does nothing.
            AkSoundEngine.GetMajorMinorVersion();
            PLMusic.WwiseLibCallSuccessful = true;
        }
        catch
        {
            PLMusic.WwiseLibCallSuccessful = false;
        }
    }

    private void OnMusicCallback(object in_cookie, AkCallbackType in_type, object in_info)
    {
        // Callbacks within 10 s of the last PlayMusic are ignored, so an end event from the track
        // just stopped cannot clear the new one.
        if (Time.time - this.LastPlayMusicTime > 10f)
        {
            if (in_type == AkCallbackType.AK_EndOfEvent)
            {
                if (this.m_LoopingMusicPlaying && this.m_CurrentPlayingMusicEventString != "")
                {
                    if (PLMusic.WwiseLibCallSuccessful)
                    {
                        AkSoundEngine.PostEvent("play_" + this.m_CurrentPlayingMusicEventString, base.gameObject, 1U, new AkCallbackManager.EventCallback(OnMusicCallback), null);
                        return;
                    }
                }
                else
                {
                    // A non-looping track that ended clears the name and flags, letting PlayMusic
                    // start anything again.
                    this.m_CurrentPlayingMusicEventString = "";
                    this.m_SpecialMusicPlaying = false;
                    this.m_LoopingMusicPlaying = false;
                }
            }
        }
    }

    public static void PostEvent(string inEvent, GameObject gameObj)
    {
        if (PLMusic.WwiseLibCallSuccessful && PLNetworkManager.Instance.IsShuttingDown == false)
        {
            if (!string.IsNullOrEmpty(inEvent))
            {
                AkSoundEngine.PostEvent(inEvent, gameObj);
            }
        }
    }

    /// <summary>
    /// Null entries in the array are passed on to Wwise as they are.
    /// </summary>
    public static void PostEventArray(string inEvent, GameObject[] gameObj)
    {
        if (PLMusic.WwiseLibCallSuccessful && !string.IsNullOrEmpty(inEvent) && PLNetworkManager.Instance.IsShuttingDown == false)
        {
            if (gameObj != null)
            {
                for (int i = 0; i < gameObj.Length; i++)
                {
                    AkSoundEngine.PostEvent(inEvent, gameObj[i]);
                }
            }
        }
    }

    /// <summary>
    /// Only indices that are multiples of the step receive the event: a step of 3 over 7 objects
    /// hits 0, 3 and 6. The step must be positive, because 0 throws a DivideByZeroException.
    /// </summary>
    public static void PostEventArray(string inEvent, GameObject[] gameObj, int indexMultiplesToAffect)
    {
        if (PLMusic.WwiseLibCallSuccessful && !string.IsNullOrEmpty(inEvent) && PLNetworkManager.Instance.IsShuttingDown == false)
        {
            if (gameObj != null)
            {
                for (int i = 0; i < gameObj.Length; i++)
                {
                    if (i % indexMultiplesToAffect == 0)
                    {
                        AkSoundEngine.PostEvent(inEvent, gameObj[i]);
                    }
                }
            }
        }
    }

    public static void SetRTPCValue(string inName, float value)
    {
        if (PLMusic.WwiseLibCallSuccessful && PLNetworkManager.Instance.IsShuttingDown == false)
        {
            AkSoundEngine.SetRTPCValue(inName, value);
        }
    }

    public static void SetObjectRTPCValue(string inName, float value, GameObject gameObj)
    {
        if (PLMusic.WwiseLibCallSuccessful && PLNetworkManager.Instance.IsShuttingDown == false)
        {
            AkSoundEngine.SetRTPCValue(inName, value, gameObj);
        }
    }

    public static void SetSwitch(string inName, string inValue, GameObject gameObj)
    {
        if (PLMusic.WwiseLibCallSuccessful && PLNetworkManager.Instance.IsShuttingDown == false)
        {
            AkSoundEngine.SetSwitch(inName, inValue, gameObj);
        }
    }

    public static void SetState(string inName, string inValue)
    {
        if (PLMusic.WwiseLibCallSuccessful && PLNetworkManager.Instance.IsShuttingDown == false)
        {
            AkSoundEngine.SetState(inName, inValue);
        }
    }

    public static bool IsWWiseLibCallSuccessful()
    {
        return PLMusic.WwiseLibCallSuccessful;
    }

    /// <summary>
    /// Makes the object audible only through the first main camera's listener of the current camera
    /// subsystem, adding an AkGameObj first if none exists.
    /// </summary>
    public static void RegisterAkGameObjForExternalSpaceListener(GameObject go)
    {
        AkGameObj akGameObj = go.GetComponent<AkGameObj>();
        if (akGameObj == null)
        {
            akGameObj = go.AddComponent<AkGameObj>();
        }

        if (akGameObj != null)
        {
            akGameObj.GetListeners().Init(akGameObj);
            akGameObj.GetListeners().SetUseDefaultListeners(false);
            akGameObj.AddListener(PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].GetComponent<AkAudioListener>());
        }
    }

    private void Update()
    {
        // Instance is reassigned every frame, so the surviving instance is the one that last ran
        // Update.
        PLMusic.Instance = this;
        if (PLMusic.WwiseLibCallSuccessful && PLNetworkManager.Instance.IsShuttingDown == false)
        {
            // Option volumes from 0 to 1 are clamped and sent as 0 to 100; music is muted while a
            // video plays.
            PLMusic.SetRTPCValue("sx_volume", Mathf.Clamp01(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeSoundEffects")) * 100f);
            if (PLCameraSystem.Instance.IsVideoPlayer_Playing())
            {
                PLMusic.SetRTPCValue("mx_volume", 0f);
            }
            else
            {
                PLMusic.SetRTPCValue("mx_volume", Mathf.Clamp01(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeMusic")) * 100f);
            }

            if (PLNetworkManager.Instance.ViewedPawn != null)
            {
                if (PLNetworkManager.Instance.ViewedPawn.IsSprinting)
                {
                    PLMusic.SetRTPCValue("movement_speed", 1f);
                }
                else
                {
                    PLMusic.SetRTPCValue("movement_speed", 0f);
                }

                if (PLNetworkManager.Instance.ViewedPawn.GetExosuitIsActive())
                {
                    PLMusic.SetRTPCValue("exosuit", 1f);
                }
                else
                {
                    PLMusic.SetRTPCValue("exosuit", 0f);
                }

            }
            else
            {
                PLMusic.SetRTPCValue("movement_speed", 0f);
                PLMusic.SetRTPCValue("exosuit", 0f);
            }

            if (PLNetworkManager.Instance.MyLocalPawn != null)
            {
                if (PLNetworkManager.Instance.MyLocalPawn.CurrentShip != null)
                {
                    // Reactor temperature is sent as it is, without scaling.
                    PLMusic.SetRTPCValue("reactor_state", PLNetworkManager.Instance.MyLocalPawn.CurrentShip.MyStats.ReactorTempCurrent);
                }
            }
        }
    }

    /// <summary>
    /// A non-special request is ignored while special music plays. Requesting the track already
    /// playing does not restart it but still overwrites all four flags.
    /// </summary>
    public void PlayMusic(string inMusicString, bool isCombatTrack = false, bool isPlanetTrack = false, bool isSpecialTrack = false, bool isLoopingTrack = false)
    {
        if (!SpecialMusicPlaying || isSpecialTrack)
        {
            if (m_CurrentPlayingMusicEventString != inMusicString)
            {
                // The start time is recorded before stopping, so the stop's end-of-event callback
                // lands inside the 10 s window and is ignored.
                LastPlayMusicTime = Time.time;
                this.StopCurrentMusic();
                this.m_CurrentPlayingMusicEventString = inMusicString;
                if (PLMusic.WwiseLibCallSuccessful)
                {
                    AkSoundEngine.PostEvent("play_" + this.m_CurrentPlayingMusicEventString, base.gameObject, 1U, new AkCallbackManager.EventCallback(OnMusicCallback), null);
                }
            }
            this.m_CombatMusicPlaying = isCombatTrack;
            this.m_PlanetMusicPlaying = isPlanetTrack;
            this.m_LoopingMusicPlaying = isLoopingTrack;
            this.m_SpecialMusicPlaying = isSpecialTrack;
        }
    }

    public void StopCurrentMusic()
    {
        // Nothing happens when no track is stored, so repeated calls are harmless.
        if (this.m_CurrentPlayingMusicEventString != "")
        {
            if (PLMusic.WwiseLibCallSuccessful)
            {
                PLMusic.PostEvent("stop_" + this.m_CurrentPlayingMusicEventString, base.gameObject);
            }
            this.m_CurrentPlayingMusicEventString = "";
            this.m_CombatMusicPlaying = false;
            this.m_SpecialMusicPlaying = false;
            this.m_LoopingMusicPlaying = false;
        }
    }

    private bool m_CombatMusicPlaying;
    private bool m_PlanetMusicPlaying;
    private bool m_SpecialMusicPlaying;
    private bool m_LoopingMusicPlaying;
    /// <summary>
    /// Holds the track name without its prefix; the empty string means no music is playing.
    /// </summary>
    private string m_CurrentPlayingMusicEventString = "";
    private float LastPlayMusicTime;
    private static bool WwiseLibCallSuccessful;
}
