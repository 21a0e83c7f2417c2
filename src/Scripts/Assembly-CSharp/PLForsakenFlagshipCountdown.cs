/*
 * Runs a networked self-destruct countdown. StartCountdown sets 120 s, and Update ticks it down,
 * pausing during cutscenes, and plays countdown sounds. On the master client it also randomly
 * triggers camera shakes by RPC. At zero it ends the sequence and triggers the end cinematic on
 * all clients. While the boss is alive, the master client holds the timer at zero and inactive.
 * The in-progress flag and time left are exchanged through Photon serialization, and the text and
 * visual root are refreshed every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PLForsakenFlagshipCountdown : PLMonoBehaviour
{
    /// <summary>
    /// The starting 60 s is replaced by 120 s when StartCountdown runs.
    /// </summary>
    private float SelfDestructTimeLeft = 60f;

    /// <summary>
    /// Threshold for the next countdown sound. From a 120 s start, the regular sound plays at 61 s
    /// and the threshold drops to 1. The final sound then plays at 30 s and the threshold drops to
    /// -59, so no further sound plays before the timer ends.
    /// </summary>
    private float NextCountdowntime = 61.0f;

    private float LastShakeAttemptTime;

    private bool m_SelfDestructSequenceEnded;

    private PLGamePlanet MyGamePlanet;

    private PLTeleportationLocationInstance myPlanetTLI;

    private DateTime dt;

    public static PLForsakenFlagshipCountdown Instance;

    public PLCinematicVolume EndCinematic;

    public GameObject VisualRoot;

    public PLInfectedHeart_WDFlagship Boss;

    public Text CountdownText;

    public Image CountdownGlow;

    [HideInInspector]
    public bool SelfDestructSequenceInProgress;

    /// <summary>
    /// Always fires at least two shakes 0.1–0.3 s apart. A third follows with 50% chance and a
    /// fourth with 30% chance.
    /// </summary>
    public IEnumerator ServerActiveShake_Combination()
    {
        this.ActivateShake();
        yield return new WaitForSeconds(0.1f + UnityEngine.Random.value * 0.2f);
        this.ActivateShake();
        if (UnityEngine.Random.value < 0.5f)
        {
            yield return new WaitForSeconds(0.1f + UnityEngine.Random.value * 0.2f);
            this.ActivateShake();
        }
        if (UnityEngine.Random.value < 0.3f)
        {
            yield return new WaitForSeconds(0.1f + UnityEngine.Random.value * 0.2f);
            this.ActivateShake();
        }
        yield break;
    }

    public bool HasCountdownBeenStarted()
    {
        return this.SelfDestructSequenceInProgress || this.m_SelfDestructSequenceEnded;
    }

    protected override void Awake()
    {
        base.Awake();
        PLForsakenFlagshipCountdown.Instance = this;
    }

    public bool IsCountdownCompleted()
    {
        return this.m_SelfDestructSequenceEnded;
    }

    /// <summary>
    /// PhotonTargets.All means the sending client also runs ShakeActivated.
    /// </summary>
    public void ActivateShake()
    {
        base.photonView.RPC("ShakeActivated", PhotonTargets.All, new object[0]);
    }

    private void SelfDestructSequenceEnded()
    {
        this.m_SelfDestructSequenceEnded = true;
        // This guard keeps the cinematic from being triggered again if it already fired.
        if (!this.EndCinematic.GetIsTriggered())
        {
            this.EndCinematic.photonView.RPC("OnTriggered", PhotonTargets.All, new object[0]);
        }
    }

    public void StartCountdown()
    {
        // A call while the sequence is already running does not reset the timer.
        if (!this.SelfDestructSequenceInProgress)
        {
            this.SelfDestructTimeLeft = 120f;
            this.SelfDestructSequenceInProgress = true;
        }
    }

    protected override void Update()
    {
        base.Update();
        bool flag = false;
        // The master client cancels the sequence every frame while the boss lives. The serialized
        // state then carries that cancellation to the other clients.
        if (PhotonNetwork.isMasterClient && this.Boss != null && !this.Boss.IsDead)
        {
            this.SelfDestructTimeLeft = 0f;
            this.SelfDestructSequenceInProgress = false;
        }
        if (this.SelfDestructSequenceInProgress)
        {
            // Time stops draining while a cutscene owns the camera.
            if (!PLCameraSystem.Instance.IsCameraControlledByCutscene())
            {
                this.SelfDestructTimeLeft -= Time.deltaTime;
            }
            if (Time.time - this.LastShakeAttemptTime > 2.8f)
            {
                this.LastShakeAttemptTime = Time.time;
                // The chance is rolled at most once every 2.8 s with 25% odds. Only the master
                // client rolls, so shakes are not duplicated across clients.
                if (PhotonNetwork.isMasterClient && UnityEngine.Random.value < 0.25f)
                {
                    base.StartCoroutine(this.ServerActiveShake_Combination());
                }
            }
            if (this.SelfDestructTimeLeft <= this.NextCountdowntime)
            {
                AkSoundEngine.PostEvent("play_sx_ui_countdown_01", base.gameObject);
                this.NextCountdowntime -= 60f;
            }
            if (this.SelfDestructTimeLeft <= 30f && this.NextCountdowntime == 1f)
            {
                AkSoundEngine.PostEvent("play_sx_ui_countdown_final_01", base.gameObject);
                this.NextCountdowntime -= 60f;
            }
            // The timer is clamped to zero so the display never shows negative time.
            if (this.SelfDestructTimeLeft < 0f)
            {
                this.SelfDestructTimeLeft = 0f;
                this.SelfDestructSequenceInProgress = false;
                this.SelfDestructSequenceEnded();
            }
        }
        // The glow eases toward a colour that pulses between red and fully transparent black. The
        // pulse comes from a sine at 6 rad/s, and the easing rate is deltaTime × 2, clamped to 1.
        this.CountdownGlow.color = Color.Lerp(this.CountdownGlow.color, Color.Lerp(Color.red, Color.black * 0f, Mathf.Sin(Time.time * 6f) * 0.5f + 0.5f), Mathf.Clamp01(Time.deltaTime * 2f));
        this.dt = DateTime.MinValue;
        // Adding the seconds to DateTime.MinValue lets the time be formatted as minutes, seconds
        // and hundredths. For example, 75.5 s shows as "01:15:50".
        this.dt = this.dt.AddSeconds((double)this.SelfDestructTimeLeft);
        this.CountdownText.text = this.dt.ToString("mm:ss:ff");
        if (this.SelfDestructSequenceInProgress && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.WD_INFECTEDFLAGSHIP)
        {
            flag = (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && !PLCameraSystem.Instance.IsCameraControlledByCutscene());
        }
        // flag stays false unless the sequence is running in the infected-flagship sector, with
        // the ship out of warp and no cutscene active.
        PLGlobal.SafeGameObjectSetActive(this.VisualRoot, flag);
    }

    private Color GetFillColorForValue(float value)
    {
        Color result;
        // Red is used above 0.75 or during the sequence, otherwise white. The alpha given to
        // FromAlpha is 0.33 + value², so a value of 0.5 gives 0.58.
        if (value > 0.75f || this.SelfDestructSequenceInProgress)
        {
            result = PLInGameUI.FromAlpha(Color.red, 0.33f + value * value);
        }
        else
        {
            result = PLInGameUI.FromAlpha(Color.white, 0.33f + value * value);
        }
        return result;
    }

    [PunRPC]
    private void ShakeActivated()
    {
        PLMusic.PostEvent("play_sx_wastedwing_metal_creak", base.gameObject);
        foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
        {
            // Only human players on a planet with a pawn get the +4 camera shake.
            if (plplayer != null && plplayer.GetPawn() != null && !plplayer.IsBot && plplayer.OnPlanet)
            {
                plplayer.GetPawn().CameraShake += 4f;
            }
        }
    }

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The write order of flag then time must match the read order below.
        if (stream.isWriting)
        {
            stream.SendNext(this.SelfDestructSequenceInProgress);
            stream.SendNext(this.SelfDestructTimeLeft);
        }
        else
        {
            this.SelfDestructSequenceInProgress = (bool)stream.ReceiveNext();
            this.SelfDestructTimeLeft = (float)stream.ReceiveNext();
        }
    }
}
