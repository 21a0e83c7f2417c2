/*
 * Runs a timed mission in which an asteroid approaches a planet. A networked clock drives growing
 * fire, light, scale and position effects, and the master client ends the encounter as a loss or a
 * success. Update looks up scene objects once the game has a hub ID, reads the smoothed time from
 * the timing view, and maps it onto two progress values over a 600-second window. Normal warps and
 * blind jumps both play the loss cutscene and fail the mission with ID 48136 before jumping, and
 * in-progress flags keep each sequence from overlapping itself. The special-jump timeline event
 * instead creates a new sector and warps the player ship there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PLStopAsteroidEncounter : PLPersistantEncounterInstance
{
    private GameObject AsteroidSetup_Planet;

    private Renderer[] PlanetRenderers;

    private GameObject AsteroidSetup_Asteroid;

    private GameObject AsteroidSetup_Moon;

    private Renderer[] MoonRenderers;

    private Text AsteroidSetup_UI_Timer;

    private Light AsteroidSetup_BurningLight;

    private GameObject PlayerShip_ParticleSystem_Burning;

    private Light PlayerShip_ParticleSystem_BurningLight;

    private PLCinematicVolume WinCinematicVolume;

    private PLCinematicVolume LossCinematicVolume;

    private GameObject Mission_Asteroid_01;

    private MeshRenderer Mission_Asteroid_01_Renderer;

    private List<MeshRenderer> Mission_Asteroid_01_Renderer_SpikeRenderers = new List<MeshRenderer>();

    private PLTimingView TimingPhotonView;

    private float NextCountdownTime = 900f;

    private PLEnergySphere DroppedWarpCore;

    /// <summary>
    /// Set by the master client once the outcome is decided. It stops further outcome checks and
    /// random fire damage, and it hides the timer.
    /// </summary>
    private bool EncounterFinished;

    /// <summary>
    /// True while LossCinematicToWarp runs. Repeated warp requests are ignored, and the
    /// special-jump event is not handled here, until it clears.
    /// </summary>
    public bool WarpDriveActivationInProgress;

    /// <summary>
    /// True while SafeAttemptBlindJump runs. It blocks a second blind jump and the special-jump
    /// handling in the same way.
    /// </summary>
    public bool WarpDriveBlindActivationInProgress;

    /// <summary>
    /// Particle systems paired with the start colors they had when found, so each frame scales from
    /// those originals instead of compounding the previous frame's tint.
    /// </summary>
    private List<StartingPSInfo> AsteroidPSInfos = new List<StartingPSInfo>();

    private List<StartingPSInfo> PlayerShipPSInfos = new List<StartingPSInfo>();

    public PLStopAsteroidEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID)
    {
        LevelID = 110;
    }

    /// <summary>
    /// Waits for the end of the frame, then triggers the win cutscene on all clients unless the
    /// volume has already fired.
    /// </summary>
    private IEnumerator LateSuccessCinematic()
    {
        yield return new WaitForEndOfFrame();
        if (!WinCinematicVolume.GetIsTriggered())
        {
            WinCinematicVolume.photonView.RPC("OnTriggered", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Plays the loss cutscene for everyone and fails the mission on the master client. It then
    /// waits one second, plus however long a cutscene holds the camera, before asking the server
    /// for the blind jump. If the loss volume had already fired, no jump is made and only the flag
    /// is toggled.
    /// </summary>
    public IEnumerator SafeAttemptBlindJump(int inShipID, int playerID, PhotonMessageInfo pmi)
    {
        if (!WarpDriveBlindActivationInProgress)
        {
            WarpDriveBlindActivationInProgress = true;
            if (!LossCinematicVolume.GetIsTriggered())
            {
                LossCinematicVolume.photonView.RPC("OnTriggered", PhotonTargets.All);
                if (PhotonNetwork.isMasterClient)
                {
                    PLMissionBase activeMissionWithID = PLServer.Instance.GetActiveMissionWithID(48136);
                    if (activeMissionWithID != null)
                    {
                        activeMissionWithID.FailMission();
                    }
                }

                yield return new WaitForSeconds(1f);
                // Polls at each frame end so the jump cannot start while the cutscene still
                // controls the camera.
                while (PLCameraSystem.Instance.IsCameraControlledByCutscene())
                {
                    yield return new WaitForEndOfFrame();
                }

                PLServer.Instance.Internal_AttemptBlindJump(inShipID, playerID);
            }

            WarpDriveBlindActivationInProgress = false;
        }
    }

    /// <summary>
    /// Run through the loader by the master client for the special-jump event. It takes the lowest
    /// free sector number and builds an undiscovered supply-station sector there, 1 to 3 distance
    /// units out, with faction 0 and its number as its name. It sends the sector to the other
    /// clients, starts pickup mission 50112 if its data exists, then warps the player ship there.
    /// If no free number exists (-1), nothing is created and no warp is sent.
    /// </summary>
    public void LoadExecute_StopAsteroidJump(int data0, int data1)
    {
        int num = -1;
        if (PLServer.Instance == null)
        {
            return;
        }

        int minimumFreeSectorNumber = PLGlobal.Instance.Galaxy.GetMinimumFreeSectorNumber();
        if (minimumFreeSectorNumber != -1)
        {
            PLSectorInfo pLSectorInfo = new PLSectorInfo();
            pLSectorInfo.Discovered = false;
            pLSectorInfo.Visited = false;
            pLSectorInfo.VisualIndication = ESectorVisualIndication.STOP_ASTEROID_AFTER_MISSION_SUPPLY_STATION;
            PLGlobal.Instance.Galaxy.AllSectorInfos.Add(minimumFreeSectorNumber, pLSectorInfo);
            // The ID is set after the sector enters the galaxy table but before the procedural
            // info is created from it by reference.
            pLSectorInfo.ID = minimumFreeSectorNumber;
            pLSectorInfo.MySPI = SectorProceduralInfo.Create(PLGlobal.Instance.Galaxy, ref pLSectorInfo, pLSectorInfo.ID);
            pLSectorInfo.FactionStrength = 0.5f;
            pLSectorInfo.Position = PLServer.GetSectorPositionAtDistance(UnityEngine.Random.Range(1f, 3f));
            pLSectorInfo.MySPI.Faction = 0;
            pLSectorInfo.Name = minimumFreeSectorNumber.ToString();
            // Sent only to the other clients, because the sector already exists locally.
            PLServer.Instance.photonView.RPC("ClientInitialGetSectorData", PhotonTargets.Others, PLServer.StarmapDataFromSector(pLSectorInfo), pLSectorInfo.Position);
            PLServer.Instance.photonView.RPC("ClientUpdateSectorName", PhotonTargets.Others, pLSectorInfo.ID, pLSectorInfo.Name);
            PickupMissionData[] allPickupMissionData = PLCampaignIO.Instance.GetAllPickupMissionData().ToArray();
            foreach (PickupMissionData pickupMissionData in allPickupMissionData)
            {
                if (pickupMissionData != null && pickupMissionData.MissionID == 50112)
                {
                    PLServer.Instance.StartCoroutine(PLServer.Instance.SafeStartPickupMission(pickupMissionData, false));
                    // Only the first matching pickup mission is started.
                    break;
                }
            }

            num = minimumFreeSectorNumber;
        }

        if (num != -1 && PLEncounterManager.Instance.PlayerShip != null)
        {
            // Passes -1 where LossCinematicToWarp passes the activating player's ID.
            PLServer.Instance.photonView.RPC("NetworkBeginWarp_NoPickupMissions", PhotonTargets.All, PLEncounterManager.Instance.PlayerShip.ShipID, num, PLServer.Instance.GetEstimatedServerMs(), -1);
        }
    }

    /// <summary>
    /// When no warp or blind jump is in progress, DoMissionSpecialJump is handled here and returns
    /// without reaching the base handler; only the master client schedules the load. While either
    /// flag is set, the event falls through to the base handler, as do DoBlindJump and every other
    /// event.
    /// </summary>
    public override void HandleBasicTimelineEvent(string eventName)
    {
        if (eventName != null)
        {
            switch (eventName)
            {
                default:
                    break;
                case "DoMissionSpecialJump":
                    if (WarpDriveBlindActivationInProgress || WarpDriveActivationInProgress)
                    {
                        break;
                    }

                    {
                        if (PhotonNetwork.isMasterClient)
                        {
                            PLLoader.Instance.LoadThis(new PLLoadRequest(LoadExecute_StopAsteroidJump, 0, 0));
                        }

                        return;
                    }

                case "DoBlindJump":
                    break;
            }
        }

        base.HandleBasicTimelineEvent(eventName);
    }

    /// <summary>
    /// Replaces the normal warp so that at most one loss-cinematic-then-warp sequence runs at a
    /// time; further requests are dropped while it runs.
    /// </summary>
    public override void HandleActivateWarpDrive(int shipID, int warpTargetID, int playerID)
    {
        if (!WarpDriveActivationInProgress)
        {
            WarpDriveActivationInProgress = true;
            PLNetworkManager.Instance.StartCoroutine(LossCinematicToWarp(shipID, warpTargetID, playerID));
        }
    }

    /// <summary>
    /// The same loss sequence as SafeAttemptBlindJump, but it ends with a network warp to the
    /// chosen target. If the loss cutscene had already fired, no warp is sent and the flag simply
    /// clears.
    /// </summary>
    private IEnumerator LossCinematicToWarp(int shipID, int warpTargetID, int playerID)
    {
        if (!LossCinematicVolume.GetIsTriggered())
        {
            LossCinematicVolume.photonView.RPC("OnTriggered", PhotonTargets.All);
            if (PhotonNetwork.isMasterClient)
            {
                PLMissionBase activeMissionWithID = PLServer.Instance.GetActiveMissionWithID(48136);
                if (activeMissionWithID != null)
                {
                    activeMissionWithID.FailMission();
                }
            }

            yield return new WaitForSeconds(1f);
            while (PLCameraSystem.Instance.IsCameraControlledByCutscene())
            {
                yield return new WaitForEndOfFrame();
            }

            PLServer.Instance.photonView.RPC("NetworkBeginWarp_NoPickupMissions", PhotonTargets.All, shipID, warpTargetID, PLServer.Instance.GetEstimatedServerMs(), playerID);
        }

        WarpDriveActivationInProgress = false;
    }

    public override void Update()
    {
        base.Update();
        if (!base.PlayerInEncounter)
        {
            return;
        }

        // Scene lookups run only after the game has its hub ID, and each one repeats until its
        // field is set. The planet, timing view, timer, burning light and moon lookups use their
        // results directly, so those objects must exist in the level.
        if (GameInitWithHubID)
        {
            if (AsteroidSetup_Planet == null)
            {
                AsteroidSetup_Planet = GameObject.Find("AsteroidSetup_Planet");
                PlanetRenderers = AsteroidSetup_Planet.GetComponentsInChildren<Renderer>();
            }

            if (WinCinematicVolume == null)
            {
                GameObject gameObject = GameObject.Find("WinCutscene");
                if (gameObject != null)
                {
                    WinCinematicVolume = gameObject.GetComponent<PLCinematicVolume>();
                }
            }

            if (LossCinematicVolume == null)
            {
                GameObject gameObject2 = GameObject.Find("LossCutscene");
                if (gameObject2 != null)
                {
                    LossCinematicVolume = gameObject2.GetComponent<PLCinematicVolume>();
                }
            }

            if (TimingPhotonView == null)
            {
                TimingPhotonView = GameObject.Find("PLTimingView").GetComponent<PLTimingView>();
            }

            if (AsteroidSetup_UI_Timer == null)
            {
                AsteroidSetup_UI_Timer = GameObject.Find("AsteroidSetup_UI_Timer").GetComponent<Text>();
                // The timer starts hidden and is shown later only once the clock is running.
                PLGlobal.SafeGameObjectSetActive(AsteroidSetup_UI_Timer.gameObject, false);
            }

            if (AsteroidSetup_BurningLight == null)
            {
                AsteroidSetup_BurningLight = GameObject.Find("AsteroidSetup_BurningLight").GetComponent<Light>();
            }

            if (AsteroidSetup_Asteroid == null)
            {
                AsteroidSetup_Asteroid = GameObject.Find("AsteroidSetup_Asteroid");
                Mission_Asteroid_01 = GameObject.Find("Mission_Asteroid_01");
                if (Mission_Asteroid_01 != null)
                {
                    Mission_Asteroid_01_Renderer = Mission_Asteroid_01.GetComponent<MeshRenderer>();
                    // GetComponentsInChildren includes the asteroid's own renderer, so that
                    // renderer is in the spike list as well.
                    Mission_Asteroid_01_Renderer_SpikeRenderers.AddRange(Mission_Asteroid_01_Renderer.GetComponentsInChildren<MeshRenderer>());
                }

                if (AsteroidSetup_Asteroid != null)
                {
                    // Cleared before refilling so that a repeated lookup cannot duplicate entries.
                    AsteroidPSInfos.Clear();
                    ParticleSystem[] componentsInChildren = AsteroidSetup_Asteroid.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem particleSystem in componentsInChildren)
                    {
                        StartingPSInfo item = default(StartingPSInfo);
                        item.PS = particleSystem;
                        item.StartingColor = particleSystem.main.startColor;
                        AsteroidPSInfos.Add(item);
                    }
                }
            }

            if (PlayerShip_ParticleSystem_Burning == null)
            {
                PlayerShip_ParticleSystem_Burning = GameObject.Find("PlayerShip_ParticleSystem_Burning");
                if (PlayerShip_ParticleSystem_Burning != null)
                {
                    PlayerShip_ParticleSystem_BurningLight = PlayerShip_ParticleSystem_Burning.GetComponentInChildren<Light>();
                    PlayerShipPSInfos.Clear();
                    ParticleSystem[] componentsInChildren = PlayerShip_ParticleSystem_Burning.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem particleSystem2 in componentsInChildren)
                    {
                        StartingPSInfo item = default(StartingPSInfo);
                        item.PS = particleSystem2;
                        item.StartingColor = particleSystem2.main.startColor;
                        PlayerShipPSInfos.Add(item);
                    }
                }
            }

            if (AsteroidSetup_Moon == null)
            {
                AsteroidSetup_Moon = GameObject.Find("AsteroidSetup_Moon");
                MoonRenderers = AsteroidSetup_Moon.GetComponentsInChildren<Renderer>();
            }
        }

        // Stays zero until the timing view is found, which holds every effect at its starting
        // state.
        float a = (TimingPhotonView != null) ? TimingPhotonView.SmoothedTime : 0f;
        if (AsteroidSetup_UI_Timer != null)
        {
            PLGlobal.SafeGameObjectSetActive(AsteroidSetup_UI_Timer.gameObject, !EncounterFinished && a > 0f);
        }
        // The per-frame effects below need the player ship, the current game and the planet.
        if (!(PLEncounterManager.Instance.PlayerShip != null) || !(PLNetworkManager.Instance.CurrentGame != null) || !(AsteroidSetup_Planet != null))
        {
            return;
        }

        Vector3 b = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
        float num = 600f;
        // num3 is linear progress over 600 seconds, and num2 runs 50% faster. For example, at 300
        // s num3 is 0.5 and num2 is 0.75; num2 reaches 1 at 400 s.
        float num2 = Mathf.Clamp01(a / num * 1.5f);
        float num3 = Mathf.Clamp01(a / num * 1f);
        // Only the master client decides the outcome, and it stops checking once EncounterFinished
        // is set.
        if (PhotonNetwork.isMasterClient && !EncounterFinished)
        {
            bool flag = PLServer.Instance.HasCompletedMissionWithID(48136);
            // A loss happens when the full 600 s elapse (num3 near 1) without mission 48136
            // completed. A success happens as soon as that mission is completed, at any time.
            if (!flag && num3 >= 0.9999f && LossCinematicVolume != null)
            {
                if (!LossCinematicVolume.GetIsTriggered())
                {
                    LossCinematicVolume.photonView.RPC("OnTriggered", PhotonTargets.All);
                }

                PLMissionBase activeMissionWithID = PLServer.Instance.GetActiveMissionWithID(48136);
                if (activeMissionWithID != null)
                {
                    activeMissionWithID.FailMission();
                }

                EncounterFinished = true;
            }
            else if (flag)
            {
                PLNetworkManager.Instance.CurrentGame.StartCoroutine(LateSuccessCinematic());
                EncounterFinished = true;
            }
        }

        // Remaining seconds are wrapped in a DateTime only so they can be formatted as mm:ss. For
        // example, num3 = 0.25 leaves round(0.75 × 600) = 450 s, shown as 07:30; at zero progress
        // the display shows 10:00.
        DateTime d = default(DateTime);
        d = d.AddSeconds(Mathf.RoundToInt((1f - num3) * num));
        AsteroidSetup_UI_Timer.text = d.ToString("mm:ss");
        // Plays the tick sound while the display's seconds read 59, and the final sound at 00:30.
        if (d.Second == 59)
        {
            AkSoundEngine.PostEvent("play_sx_ui_countdown_01", AsteroidSetup_Planet);
        }
        else if (d.Minute == 0 && d.Second == 30)
        {
            AkSoundEngine.PostEvent("play_sx_ui_countdown_final_01", AsteroidSetup_Planet);
        }

        // Asteroid particle colors scale from their originals: the minimum color by num2 with a
        // floor of 0.05, and the maximum by num2 squared with a floor of 0.1. For example, num2 =
        // 0.5 gives factors of 0.5 and 0.25.
        foreach (StartingPSInfo asteroidPSInfo in AsteroidPSInfos)
        {
            ParticleSystem.MainModule main = asteroidPSInfo.PS.main;
            ParticleSystem.MinMaxGradient startingColor = asteroidPSInfo.StartingColor;
            Color colorMin = startingColor.colorMin * Mathf.Clamp(num2, 0.05f, 1f);
            startingColor = asteroidPSInfo.StartingColor;
            main.startColor = new ParticleSystem.MinMaxGradient(colorMin, startingColor.colorMax * Mathf.Clamp(num2 * num2, 0.1f, 1f));
        }

        if (PlayerShip_ParticleSystem_Burning != null)
        {
            // The ship counts as exposed when nothing on layer mask 1 (the Default layer) lies
            // within 1500 units along -Z from it; the burn effects build up only then.
            bool flag2 = !Physics.Raycast(new Ray(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, -Vector3.forward), 1500f, 1);
            foreach (StartingPSInfo playerShipPSInfo in PlayerShipPSInfos)
            {
                ParticleSystem.MainModule main2 = playerShipPSInfo.PS.main;
                if (flag2)
                {
                    // Colors ease toward their target at deltaTime × 3 per frame instead of
                    // jumping, both when heating up and when fading to transparent black.
                    main2.startColor = new ParticleSystem.MinMaxGradient(Color.Lerp(main2.startColor.colorMin, playerShipPSInfo.StartingColor.colorMin * num2, Mathf.Clamp01(Time.deltaTime * 3f)), Color.Lerp(main2.startColor.colorMax, playerShipPSInfo.StartingColor.colorMax * num2 * num2, Mathf.Clamp01(Time.deltaTime * 3f)));
                }
                else
                {
                    main2.startColor = new ParticleSystem.MinMaxGradient(Color.Lerp(main2.startColor.colorMin, Color.black * 0f, Mathf.Clamp01(Time.deltaTime * 3f)), Color.Lerp(main2.startColor.colorMax, Color.black * 0f, Mathf.Clamp01(Time.deltaTime * 3f)));
                }
            }
            // Random fire damage applies only on the master client, outside cutscenes, before the
            // outcome is decided, and while exposed with num2 squared above 0.3 (num2 above about
            // 0.55). The chance is 2 in 250 per frame, and the damage is 100 × num2.
            if (PhotonNetwork.isMasterClient && !PLCameraSystem.Instance.IsCameraControlledByCutscene() && !EncounterFinished && flag2 && num2 * num2 > 0.3f && UnityEngine.Random.Range(0, 250) < 2)
            {
                PLEncounterManager.Instance.PlayerShip.TakeDamage(100f * num2, false, EDamageType.E_FIRE, UnityEngine.Random.value, -1, null, -1);
            }
            if (flag2)
            {
                // The light eases toward num2 squared × 10, which is 10 at full progress.
                PlayerShip_ParticleSystem_BurningLight.intensity = Mathf.Lerp(PlayerShip_ParticleSystem_BurningLight.intensity, num2 * num2 * 10f, Mathf.Clamp01(Time.deltaTime * 3f));
            }
            else
            {
                PlayerShip_ParticleSystem_BurningLight.intensity = Mathf.Lerp(PlayerShip_ParticleSystem_BurningLight.intensity, 0f, Mathf.Clamp01(Time.deltaTime * 3f));
            }

            PlayerShip_ParticleSystem_Burning.transform.position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
        }

        if (AsteroidSetup_BurningLight != null)
        {
            // Cubic curve with a random flicker between 0.85 and 1.05 times the base; at num2 =
            // 0.5 the base is 1.25.
            AsteroidSetup_BurningLight.intensity = num2 * num2 * num2 * 10f * UnityEngine.Random.Range(0.85f, 1.05f);
        }

        // The planet is positioned relative to the camera, moving from -55000 to -43000 on Z and
        // scaling from 0.7 to 2.35 as num3 goes from 0 to 1. It is left in place while a cutscene
        // controls the camera.
        if (!PLCameraSystem.Instance.IsCameraControlledByCutscene())
        {
            AsteroidSetup_Planet.transform.position = b + new Vector3(0f, 0f, (0f - 55000f) + num3 * 12000f);
            AsteroidSetup_Planet.transform.localScale = Vector3.one * (0.7f + num3 * 1.65f);
        }

        if (Mission_Asteroid_01_Renderer != null)
        {
            // Reading .material gives each renderer its own material instance, which receives the
            // num2 alpha.
            Mission_Asteroid_01_Renderer.material.SetFloat("_SequenceAlpha", num2);
        }

        foreach (MeshRenderer item in Mission_Asteroid_01_Renderer_SpikeRenderers)
        {
            if (item != null)
            {
                item.material.SetFloat("_SequenceAlpha", num2);
            }
        }

        if (AsteroidSetup_Moon != null)
        {
            // The moon moves from -26000 to +34000 on Z relative to the camera, offset -11500 on
            // X. Unlike the planet, it keeps moving during cutscenes.
            AsteroidSetup_Moon.transform.position = b + new Vector3(-11500f, 0f, (0f - 26000f) + num3 * 60000f);
        }
    }

    /// <summary>
    /// Keeps a reference to the dropped core and turns off its self-detonation.
    /// </summary>
    public override void OnWarpCoreDropped(PLEnergySphere core)
    {
        base.OnWarpCoreDropped(core);
        DroppedWarpCore = core;
        DroppedWarpCore.DisableSelfDetonation = true;
    }

    public override void GetMainCameraLayerClipRanges(out float outNearPlane, out float outFarPlane)
    {
        outNearPlane = 1.5f;
        // The far plane reaches the planet and moon placed tens of thousands of units from the
        // camera.
        outFarPlane = 60000f;
    }

    protected override void CreateAsteroids(int inHubID)
    {
    }

    public override void InitGame(int inHubID)
    {
        base.InitGame(inHubID);
        // Applied after base initialization, so the fog amount replaces the base value and the fog
        // color is half of whatever the base left.
        m_FogMaxAmt = 0.1f;
        m_FogColor *= 0.5f;
    }

    /// <summary>
    /// Pairs a particle system with its start color as found, so tinting always scales from that
    /// baseline.
    /// </summary>
    private struct StartingPSInfo
    {
        public ParticleSystem PS;

        public ParticleSystem.MinMaxGradient StartingColor;
    }
}
