/*
 * Represents an interior space with its own atmosphere, lighting, fog and ambience settings. Each
 * frame it decides whether the interior is relevant to the local view: a playing cutscene volume
 * tied to it, the viewed pawn inside it, or the local player's current interior. Only when that
 * result changes does it toggle its lights and play or stop the ambience event, posted as "play_"
 * or "stop_" plus AmbienceSFX. OnDestroy stops a playing ambience unless the network manager is
 * shutting down.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PLInterior : MonoBehaviour
{
    public AtmoSettings AtmoSettings = new AtmoSettings();
    public PLTeleportationTargetInstance[] OptionalTTIs;
    public Color AmbientLightColor;
    public Light[] Lights;

    public GameObject RootObj;
    public Color FogColor;
    public float FogAmt;
    public float FogMaxAmt;
    public float FogMultiplier = 250f;

    public string AmbienceSFX;
    private bool IsPlayingAmbienceSFX = false;

    /// <summary>
    /// This starts true, so the first Update acts only when the interior is not relevant.
    /// </summary>
    private bool IsActive = true;
    private int m_InteriorID = -1;

    public int InteriorID
    {
        get
        {
            return m_InteriorID;
        }
        set
        {
            m_InteriorID = value;
        }
    }

    void Start()
    {
        if (RootObj != null)
        {
            // Lights found under RootObj, including inactive ones, replace the inspector array.
            Lights = RootObj.GetComponentsInChildren<Light>(true);
        }
    }

    void OnDestroy()
    {
        if (!PLNetworkManager.Instance.IsShuttingDown && IsPlayingAmbienceSFX && !string.IsNullOrEmpty(AmbienceSFX))
            PLMusic.PostEvent("stop_" + AmbienceSFX, gameObject);
    }

    void Update()
    {
        bool shouldBeActive = false;
        // A cutscene tied to this interior takes priority over the pawn and player checks.
        if (PLCameraSystem.Instance.IsCameraControlledByCutscene() && PLCameraSystem.Instance.CurrentPlayingDirector_Volume != null && PLCameraSystem.Instance.CurrentPlayingDirector_Volume.MyInterior == this)
        {
            shouldBeActive = true;
        }
        else
        {
            if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.MyInterior == this)
            {
                shouldBeActive = true;
            }
            else if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.CurrentInterior == this)
            {
                shouldBeActive = true;
            }
        }

        if (shouldBeActive != IsActive)
        {
            IsActive = shouldBeActive;
            foreach (Light light in Lights)
            {
                light.enabled = IsActive;
            }

            // IsPlayingAmbienceSFX follows IsActive even when AmbienceSFX is empty, and in that
            // case no event is posted.
            if (IsPlayingAmbienceSFX != IsActive)
            {
                IsPlayingAmbienceSFX = IsActive;
                if (!string.IsNullOrEmpty(AmbienceSFX))
                {
                    if (IsActive)
                        PLMusic.PostEvent("play_" + AmbienceSFX, gameObject);
                    else
                        PLMusic.PostEvent("stop_" + AmbienceSFX, gameObject);
                }
            }
        }
    }
}
