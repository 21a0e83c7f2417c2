/*
 * Runs a multiplayer end-game station: a chair, a ring of workstations that receive errors, fires
 * that spread on the navigation graph, and the ending cutscenes. Start turns renderers into
 * PLLCWorkstation components with world-space gauges, then asks the master client to replay
 * current workstation and fire state to the newcomer. On the master, Update seeds pre-phase errors
 * until the access door opens, then keeps adding main-phase errors while level two runs. Error,
 * fire and phase changes travel as RPCs. Progress, countdown and chair occupant travel through
 * OnPhotonSerializeView, where incoming values are smoothed before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using UnityEngine.UI;
using UnityEngine.Video;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Lives as a singleton through Instance, which Start assigns, and implements IPlanetFireManager so
/// spawned fires report spreading and destruction back through CreateFireAtOffset and OnDestroyed.
/// </summary>
public class PLLCChair : PLMonoBehaviour, IPlanetFireManager
{
    public static PLLCChair Instance;
    private Animator m_Anim;
    /// <summary>
    /// Set once the local pawn comes within 2 m of the chair. It moves the station out of the
    /// pre-phase, lets the captain sit, and plays the fall animation.
    /// </summary>
    private bool m_Triggered;
    /// <summary>
    /// While true and m_Triggered_LevelThree is false, the master spawns main-phase errors,
    /// progress moves every frame, and the rumble, camera shake and non-captain UI are active.
    /// </summary>
    private bool m_Triggered_LevelTwo;
    private bool m_Triggered_LevelThree;
    /// <summary>
    /// Guards the one-time pre-phase error seeding in Update, so it runs once per chair instance on
    /// the master.
    /// </summary>
    private bool m_PrePhaseSetupHasBeenCompleted;
    private bool m_AnimPlayed;
    private bool m_SFXPlaying;

    public Canvas NonCaptainUICanvas;
    public Text NonCaptainInstructionsText;
    public Text NonCaptainErrorCountText;
    public Animator HeadConnectorAnims;

    /// <summary>
    /// Update sets this ahead of Time.time by the player count, so it can hold a future time and
    /// delay the next error wave.
    /// </summary>
    public float LastAttemptCreateErrorTime;

    public VideoClip[] FactionEndings;
    public VideoClip KeepItEnding;
    public VideoClip SpecialCaseEnding_Heal;
    public VideoClip SpecialCaseEnding_Destroy;

    public VideoClip[] FactionEndings_VP8;
    public VideoClip KeepItEnding_VP8;
    public VideoClip SpecialCaseEnding_Heal_VP8;
    public VideoClip SpecialCaseEnding_Destroy_VP8;

    public GameObject InjectionPayloadVisual;
    public PLPawnInventoryBase InjectionPayloadContainer;

    public Transform AI_AreaPickerTransform;
    public Vector3 Offset_RootAnimPos = new Vector3(0f, 0.76f, 0f);
    /// <summary>
    /// Area of the nearest graph node to AI_AreaPickerTransform, filled in by the master in Update.
    /// It stays -1 until then, and GetNewFirePos uses it to keep new fires in that area.
    /// </summary>
    public int AI_AppropriateAreaID = -1;

    public MeshRenderer[] AllEndWSRenderers;
    public MeshRenderer[] AllEndWSRenderers_PrePhase;
    public PLLockedSeamlessDoor AccessDoor;

    /// <summary>
    /// Overall main-phase progress kept in 0..1 by the clamp in Update. The master's value is sent
    /// to clients, and each client blends it with a small correction offset.
    /// </summary>
    private ObscuredFloat TotalProgress = (ObscuredFloat)0f;
    /// <summary>
    /// Holds the main workstations first and the pre-phase ones after them. Each WorkstationID
    /// equals its list index, and every RPC that takes a workstation ID relies on that.
    /// </summary>
    private List<PLLCWorkstation> AllWorkstations = new List<PLLCWorkstation>();
    /// <summary>
    /// Photon player ID of whoever sits in the chair, or -1 when it is empty.
    /// </summary>
    public int PlayerIDInChair = -1;

    /// <summary>
    /// Fires known on this client, added by the CreatePlanetFire RPCs and removed by
    /// RemoveFireOfID. It is used for spacing checks and for replaying fires to late joiners.
    /// </summary>
    private List<PLPlanetFire> MyFires = new List<PLPlanetFire>();

    private float LevelTwoShakeLastTime;

    /// <summary>
    /// Static, so IDs keep counting across chair instances. Only the client that issues the RPC
    /// increments it.
    /// </summary>
    private static int FireIDCounter;

    public bool Triggered {
        get { return m_Triggered; }
        set { m_Triggered = value; }
    }

    public bool Triggered_LevelTwo {
        get { return m_Triggered_LevelTwo; }
        set { m_Triggered_LevelTwo = value; }
    }

    public bool Triggered_LevelThree {
        get { return m_Triggered_LevelThree; }
        set { m_Triggered_LevelThree = value; }
    }

    public delegate void EndingFlagFunction();

    private bool m_HeadAnimsPlayed;

    [SerializeField] private GameObject cagedMindSlaver = null;

    public Transform CagedMindslaver_CameraTransform;
    public Transform CagedMindslaver_CameraTransform_Static;

    /// <summary>
    /// Time.time when the local captain claimed the chair. For 1.5 s after it, incoming serialized
    /// chair IDs are ignored.
    /// </summary>
    public float LocallyChangedTime_PlayerIDInChair;
    public bool AnyPrePhaseErrorHasBeenCleared;
    private bool PlayedMusic;
    /// <summary>
    /// Running correction for the gap between the local TotalProgress and the stream's value,
    /// clamped to ±0.1 and decayed on every receive.
    /// </summary>
    private float Local_TotalProgress_AvgError_OffsetToApply;
    /// <summary>
    /// Running correction for the countdown time, clamped to ±1 and decayed on every receive.
    /// </summary>
    private float Local_CountdownTime_AvgError_OffsetToApply;
    private bool AttemptedAchievement;

    public float GetTotalProgress()
    {
        return (float)TotalProgress;
    }

    public List<PLLCWorkstation> GetAllWorkstations()
    {
        // Returns the live list, so callers see later additions and their changes affect this
        // chair.
        return AllWorkstations;
    }

    /// <summary>
    /// Builds six UI elements for one workstation on the shared ending canvas. Each is placed 0.01
    /// units behind the renderer's forward direction, takes its rotation, and is scaled by the
    /// renderer's bounds diagonal. Sibling order follows creation order, so later elements draw on
    /// top. Outside border 108×28, black outline 105×25 and fill 100×20 nest into a framed bar,
    /// with the hold ring, percent text and name label above them.
    /// </summary>
    private void CreateWorldUIForWS(PLLCWorkstation newWS, GameObject canvasGO, MeshRenderer mr)
    {
        {
            GameObject tGO = new GameObject("WorldUI_OutlineOutside", typeof(Image));
            tGO.transform.SetParent(canvasGO.transform, false);
            tGO.transform.position = mr.transform.position - mr.transform.forward * 0.01f;
            tGO.transform.rotation = mr.transform.rotation;
            tGO.transform.localScale *= mr.bounds.size.magnitude;
            tGO.layer = gameObject.layer;

            newWS.WorldUI_OutlineOutside = tGO.GetComponent<Image>();
            newWS.WorldUI_OutlineOutside.type = Image.Type.Simple;
            newWS.WorldUI_OutlineOutside.color = PLGlobal.Instance.LCWSNoErrorMat.GetColor("_Color");

            newWS.WorldUI_OutlineOutside.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 108f);
            newWS.WorldUI_OutlineOutside.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 28f);
        }

        {
            GameObject tGO = new GameObject("WorldUI_Outline", typeof(Image));
            tGO.transform.SetParent(canvasGO.transform, false);
            tGO.transform.position = mr.transform.position - mr.transform.forward * 0.01f;
            tGO.transform.rotation = mr.transform.rotation;
            tGO.transform.localScale *= mr.bounds.size.magnitude;
            tGO.layer = gameObject.layer;

            newWS.WorldUI_Outline = tGO.GetComponent<Image>();
            newWS.WorldUI_Outline.type = Image.Type.Simple;
            newWS.WorldUI_Outline.color = new Color(0f, 0f, 0f, 1f);

            newWS.WorldUI_Outline.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 105f);
            newWS.WorldUI_Outline.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 25f);
        }

        {
            // Uses horizontal Filled mode, so Update can show TotalProgress by setting fillAmount
            // between 0 and 1.
            GameObject tGO = new GameObject("WorldUI_Fill", typeof(Image));
            tGO.transform.SetParent(canvasGO.transform, false);
            tGO.transform.position = mr.transform.position - mr.transform.forward * 0.01f;
            tGO.transform.rotation = mr.transform.rotation;
            tGO.transform.localScale *= mr.bounds.size.magnitude;
            tGO.layer = gameObject.layer;

            newWS.WorldUI_Fill = tGO.GetComponent<Image>();
            newWS.WorldUI_Fill.sprite = PLGlobal.Instance.WhitePixelSprite;
            newWS.WorldUI_Fill.type = Image.Type.Filled;
            newWS.WorldUI_Fill.fillMethod = Image.FillMethod.Horizontal;
            newWS.WorldUI_Fill.color = PLGlobal.Instance.LCWSNoErrorMat.GetColor("_Color");

            newWS.WorldUI_Fill.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
            newWS.WorldUI_Fill.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
        }

        {
            // Radial fill that Update drives from HoldAlpha while an error is being held clear.
            GameObject tGO = new GameObject("WorldUI_Hold", typeof(Image));
            tGO.transform.SetParent(canvasGO.transform, false);
            tGO.transform.position = mr.transform.position - mr.transform.forward * 0.01f;
            tGO.transform.rotation = mr.transform.rotation;
            tGO.transform.localScale *= mr.bounds.size.magnitude;
            tGO.layer = gameObject.layer;

            newWS.WorldUI_Hold = tGO.GetComponent<Image>();
            newWS.WorldUI_Hold.sprite = PLGlobal.Instance.LargeCircleSprite;
            newWS.WorldUI_Hold.type = Image.Type.Filled;
            newWS.WorldUI_Hold.fillMethod = Image.FillMethod.Radial360;
            newWS.WorldUI_Hold.color = new Color(1f, 0f, 0f, 1f);

            newWS.WorldUI_Hold.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 90f);
            newWS.WorldUI_Hold.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 90f);
        }

        {
            GameObject tGO = new GameObject("WorldUI_Percent", typeof(Text));
            tGO.transform.SetParent(canvasGO.transform, false);
            tGO.transform.position = mr.transform.position - mr.transform.forward * 0.01f;
            tGO.transform.rotation = mr.transform.rotation;
            tGO.transform.localScale *= mr.bounds.size.magnitude;
            tGO.layer = gameObject.layer;

            newWS.WorldUI_Percent = tGO.GetComponent<Text>();
            newWS.WorldUI_Percent.alignment = TextAnchor.MiddleCenter;
            newWS.WorldUI_Percent.font = PLGlobal.Instance.ComputerFont;
            newWS.WorldUI_Percent.fontSize = 23;
            newWS.WorldUI_Percent.alignByGeometry = true;
            newWS.WorldUI_Percent.material = PLGlobal.Instance.InvertFontMaterial;
            newWS.WorldUI_Percent.color = PLGlobal.Instance.LCWSNoErrorMat.GetColor("_Color");

            newWS.WorldUI_Percent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 120f);
            newWS.WorldUI_Percent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 90f);
        }

        {
            // Gets an extra 0.33 scale on top of the bounds scale and starts hidden. Update shows
            // it only when an error is assigned to a present player's class.
            GameObject tGO = new GameObject("WorldUI_NameLabel", typeof(Text), typeof(Shadow));
            tGO.transform.SetParent(canvasGO.transform, false);
            tGO.transform.position = mr.transform.position - mr.transform.forward * 0.01f;
            tGO.transform.rotation = mr.transform.rotation;
            tGO.transform.localScale *= mr.bounds.size.magnitude;
            tGO.transform.localScale *= 0.33f;
            tGO.layer = gameObject.layer;

            newWS.WorldUI_NameLabel = tGO.GetComponent<Text>();
            newWS.WorldUI_NameLabel.enabled = false;
            newWS.WorldUI_NameLabel.alignment = TextAnchor.MiddleCenter;
            newWS.WorldUI_NameLabel.font = PLGlobal.Instance.ComputerFont;
            newWS.WorldUI_NameLabel.fontSize = 38;
            newWS.WorldUI_NameLabel.alignByGeometry = true;
            newWS.WorldUI_NameLabel.color = new Color(1f, 1f, 1f, 1f);

            newWS.WorldUI_NameLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 390f);
            newWS.WorldUI_NameLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 190f);
        }
    }

    /// <summary>
    /// Rebuilds the payload inventory from scratch. Each item gets a fresh ID from the server's
    /// shared counter, so reapplying the same list yields new IDs.
    /// </summary>
    public void UpdateFromDataSet(List<PawnItemDataBlock> itemData)
    {
        InjectionPayloadContainer.Clear();

        foreach (PawnItemDataBlock newItem in itemData)
        {
            InjectionPayloadContainer.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)newItem.ItemType, (int)newItem.SubType, (int)newItem.Level, -1);
        }
    }

    /// <summary>
    /// Order matters here. The canvas and workstations must exist before the late-setup RPC goes
    /// out, because the master's reply indexes AllWorkstations.
    /// </summary>
    void Start()
    {
        Instance = this;
        m_Anim = GetComponent<Animator>();

        // Copies the pose of the caged mindslaver camera transform into a new, unparented object,
        // which keeps that starting pose.
        CagedMindslaver_CameraTransform_Static = new GameObject("CagedMindslaver_CameraTransform_Static").transform;
        CagedMindslaver_CameraTransform_Static.position = CagedMindslaver_CameraTransform.position;
        CagedMindslaver_CameraTransform_Static.rotation = CagedMindslaver_CameraTransform.rotation;

        AccessDoor.ControlledFromScriptOnly = true;

        GameObject endingUICanvasGO = new GameObject("EndingWorldUICanvas", typeof(Canvas), typeof(CanvasScaler), typeof(PLGraphicRaycaster), typeof(OVRRaycaster), typeof(PLInputManagerSwitcher));
        endingUICanvasGO.transform.localPosition = Vector3.zero;
        endingUICanvasGO.transform.localRotation = Quaternion.identity;
        // At 0.005 scale, a 100-unit-wide fill becomes half a unit before the per-workstation
        // bounds scale is applied.
        endingUICanvasGO.transform.localScale = Vector3.one * 0.005f;
        endingUICanvasGO.layer = gameObject.layer;

        // Replaces any inspector-assigned container with a new component on this object.
        InjectionPayloadContainer = gameObject.AddComponent<PLPawnInventoryBase>();

        Canvas endingCanvas = endingUICanvasGO.GetComponent<Canvas>();
        endingCanvas.renderMode = RenderMode.WorldSpace;
        endingCanvas.sortingOrder = 1;

        PLGraphicRaycaster ringCanvasPLRaycaster = endingUICanvasGO.GetComponent<PLGraphicRaycaster>();
        OVRRaycaster ringCanvasOVRRaycaster = endingUICanvasGO.GetComponent<OVRRaycaster>();
        ringCanvasOVRRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.ThreeD;
        ringCanvasPLRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.ThreeD;

        // Uses the first local pawn camera as the event camera, so pointer raycasts on this world
        // canvas come from that view.
        endingCanvas.worldCamera = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0];

        foreach (MeshRenderer mr in AllEndWSRenderers)
        {
            PLLCWorkstation newWS = mr.gameObject.AddComponent<PLLCWorkstation>();
            newWS.WorkstationID = AllWorkstations.Count;
            newWS.MyChair = this;

            // Workstations with IDs 0, 4, 8 and so on in the main set show the countdown instead
            // of progress when they have no error. For example, ID 5 is a progress workstation and
            // ID 8 is a countdown one.
            newWS.CountdownWorkstation = ((newWS.WorkstationID % 4) == 0);

            AllWorkstations.Add(newWS);

            CreateWorldUIForWS(newWS, endingUICanvasGO, mr);
        }

        foreach (MeshRenderer mr in AllEndWSRenderers_PrePhase)
        {
            PLLCWorkstation newWS = mr.gameObject.AddComponent<PLLCWorkstation>();
            // Pre-phase IDs continue after the main set. With 12 main renderers, the first
            // pre-phase workstation gets ID 12.
            newWS.WorkstationID = AllWorkstations.Count;
            newWS.MyChair = this;

            newWS.PrePhase = true;

            AllWorkstations.Add(newWS);

            CreateWorldUIForWS(newWS, endingUICanvasGO, mr);
        }

        photonView.RPC("LateSetupFromServer", PhotonTargets.MasterClient);
    }

    /// <summary>
    /// Applies a hold-progress increment locally. IDs outside 0..Count-1 are ignored.
    /// </summary>
    public void ClearErrorProgress_UnreliableUpdate(int workstationID, float delta)
    {
        if (workstationID >= 0 && AllWorkstations.Count > workstationID)
        {
            AllWorkstations[workstationID].HoldAlpha += delta;
        }
    }

    [PunRPC]
    public void LateSetupFromServer(PhotonMessageInfo pmi)
    {
        StartCoroutine(SafeLateSetupFromServer(pmi.sender));
    }

    /// <summary>
    /// Runs on the master for the joining sender. It polls every 0.15 s, up to 100 times (about 15
    /// s), until that sender appears in AllPlayers. Then it sends each workstation's error or clear
    /// state, followed by each active fire, with a 0.15 s gap between RPCs, and stops.
    /// </summary>
    private IEnumerator SafeLateSetupFromServer(PhotonPlayer player)
    {
        if (player == null || !player.IsMasterClient)
        {
            WaitForSeconds waitTime = new WaitForSeconds(0.15f);
            int loops = 0;
            while (Application.isPlaying && loops++ < 100)
            {
                if (PLServer.Instance != null)
                {
                    foreach (PLPlayer ply in PLServer.Instance.AllPlayers)
                    {
                        if (ply != null && ply.GetPhotonPlayer() == player)
                        {
                            for (int i = 0; i < AllWorkstations.Count; i++)
                            {
                                if (AllWorkstations[i].HasError)
                                {
                                    photonView.RPC("SetError", player, i, AllWorkstations[i].ErrorClassID, AllWorkstations[i].Health.GetDecrypted());
                                }
                                else
                                {
                                    photonView.RPC("ClearError", player, i);
                                }

                                yield return waitTime;
                            }

                            for (int i = 0; i < MyFires.Count; i++)
                            {
                                if (MyFires[i] != null && MyFires[i].GetFlamesActive())
                                {
                                    photonView.RPC("CreatePlanetFire", player, MyFires[i].transform.position, MyFires[i].FireID);

                                    yield return waitTime;
                                }
                            }

                            // Ends the whole coroutine after one full replay, so the outer polling
                            // loop is skipped.
                            yield break;
                        }
                    }
                }

                yield return waitTime;
            }
        }
    }

    [PunRPC]
    public void ClearErrorProgress_Set(int workstationID, float value)
    {
        if (workstationID >= 0 && AllWorkstations.Count > workstationID)
        {
            // The value is applied only if the workstation's LastSentDeltaUpdateTime is more than
            // 0.5 s old. A recent delta keeps the local hold progress from being overwritten by
            // this set.
            if (Time.time - AllWorkstations[workstationID].LastSentDeltaUpdateTime > 0.5f)
            {
                AllWorkstations[workstationID].HoldAlpha = value;
            }
        }
    }

    /// <summary>
    /// Marks a workstation as erroring, tags it with the class ID allowed to clear it (-1 for any),
    /// and resets its hold progress. The error beep loop starts on the workstation object.
    /// </summary>
    [PunRPC]
    public void SetError(int workstationID, int classID, float health)
    {
        if (workstationID >= 0 && AllWorkstations.Count > workstationID)
        {
            AllWorkstations[workstationID].HasError = true;
            AllWorkstations[workstationID].ErrorClassID = classID;
            AllWorkstations[workstationID].HoldAlpha = 0f;
            AllWorkstations[workstationID].Health = health;

            // Health below 1 means the error was rolled as damaged (health set to 0), so sparks
            // play at two depths in front of the screen.
            if (health < 1f)
            {
                PLGameStatic.Instance.PlayPlanetSparksAtLoc(AllWorkstations[workstationID].transform.TransformPoint(0f, 0f, -0.1f));
                PLGameStatic.Instance.PlayPlanetSparksAtLoc(AllWorkstations[workstationID].transform.TransformPoint(0f, 0f, -0.2f));
            }

            PLMusic.PostEvent("play_sx_env_planet_oldWarsEra_errorBeep_loop", AllWorkstations[workstationID].gameObject);
        }
    }

    public void CutsceneLoadRequest(VideoClip clip, VideoClip clip_vp8, string subtitleFile, EndingFlagFunction flagEndingFunction)
    {
        StartCoroutine(Routine_CutsceneLoadRequest(clip, clip_vp8, subtitleFile, flagEndingFunction));
    }

    void BlankLoadRoutine(int a, int b)
    {
    }

    /// <summary>
    /// Unlocks an achievement only when the server reports ironman mode. It is called after every
    /// completed ending.
    /// </summary>
    private void CheckForIronManEnding()
    {
        if (PLServer.Instance.IronmanModeIsActive == true)
        {
            PLServer.Instance.ClientUnlockAchievement(38);
        }
    }

    void OnClipCompleted()
    {
        PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameVictoryScreen());
        PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreditsMenu());
    }

    /// <summary>
    /// Queues ten empty load requests 0.1 s apart before starting the video. It then queues the
    /// post-game level and a final request that reports game over, unlocks the ending achievements
    /// and runs the ending flag.
    /// </summary>
    IEnumerator Routine_CutsceneLoadRequest(VideoClip clip, VideoClip clip_vp8, string subtitleFile, EndingFlagFunction flagEndingFunction)
    {
        for (int loops = 0; loops < 10; loops++)
        {
            yield return new WaitForSeconds(0.1f);

            PLLoader.Instance.LoadThis(new PLLoadRequest(BlankLoadRoutine, 0, 0));
        }

        PLCameraSystem.Instance.SetCurrentlyPlayingVideoClip(clip, clip_vp8, false, subtitleFile, true, OnClipCompleted);

        PLLoader.Instance.LoadThis(new PLLoadRequest(PLGlobal.PostGameLevelID));
        PLLoader.Instance.LoadThis(new PLLoadRequest((a, b) =>
        {
            if (PLServer.Instance != null)
            {
                PLServer.Instance.SendGameOver(false);
                // The subtitle key picks which ending achievement is unlocked. An unrecognized key
                // unlocks none of them.
                switch (subtitleFile)
                {
                    case "CU_Ending":
                        PLServer.Instance.ClientUnlockAchievement(29);
                        break;
                    case "AOG_Ending":
                        PLServer.Instance.ClientUnlockAchievement(30);
                        break;
                    case "WD_Ending":
                        PLServer.Instance.ClientUnlockAchievement(31);
                        break;
                    case "FB_Ending":
                        PLServer.Instance.ClientUnlockAchievement(32);
                        break;
                    case "KeepIt_Ending":
                        PLServer.Instance.ClientUnlockAchievement(35);
                        break;
                    case "FreeIt_Ending":
                        PLServer.Instance.ClientUnlockAchievement(33);
                        break;
                    case "DestroyIt_Ending":
                        PLServer.Instance.ClientUnlockAchievement(34);
                        break;
                }
                CheckForIronManEnding();

                // The & operator evaluates all seven checks without short-circuiting. Achievement
                // 28 unlocks only when every ending achievement reads as unlocked, including the
                // one just granted if it has already registered.
                if (PLNetworkManager.Instance.IsAchievementUnlocked(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_CU) &
                    PLNetworkManager.Instance.IsAchievementUnlocked(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_AOG) &
                    PLNetworkManager.Instance.IsAchievementUnlocked(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_WD) &
                    PLNetworkManager.Instance.IsAchievementUnlocked(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_FB) &
                    PLNetworkManager.Instance.IsAchievementUnlocked(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_KEEP_IT) &
                    PLNetworkManager.Instance.IsAchievementUnlocked(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_FREE_IT) &
                    PLNetworkManager.Instance.IsAchievementUnlocked(PLNetworkManager.ESteamAchievements.LCENDING_COMPLETED_DESTROY_IT))
                {
                    PLServer.Instance.ClientUnlockAchievement(28);
                }
            }

            PLGameProgressManager.Instance.Flag_AnyEndingCompleted();

            // Runs even when PLServer.Instance is null, so the ending flag is recorded either way.
            flagEndingFunction();
        }, 0, 0));
    }

    /// <summary>
    /// Wraps the cutscene start in a slow-fade load request, so the loader runs it and the
    /// coroutine starts from there.
    /// </summary>
    private void SetupEndingSequence(VideoClip clip, VideoClip clip_vp8, string subtitleFile, EndingFlagFunction flagEndingFunction)
    {
        PLLoader.Instance.LoadThis(new PLLoadRequest((a, b) =>
        {
            CutsceneLoadRequest(clip, clip_vp8, subtitleFile, flagEndingFunction);
        }, 0, 0)
        {
            SlowFade = true
        });
    }

    [PunRPC]
    public void StartFactionEnding(int factionID)
    {
        switch (factionID)
        {
            case 0:
                SetupEndingSequence(FactionEndings[factionID], FactionEndings_VP8[factionID], "CU_Ending", PLGameProgressManager.Instance.Flag_CUEndingCompleted);
                break;
            case 1:
                SetupEndingSequence(FactionEndings[factionID], FactionEndings_VP8[factionID], "AOG_Ending", PLGameProgressManager.Instance.Flag_AOGEndingCompleted);
                break;
            case 2:
                SetupEndingSequence(FactionEndings[factionID], FactionEndings_VP8[factionID], "WD_Ending", PLGameProgressManager.Instance.Flag_WDEndingCompleted);
                break;
            case 3:
                SetupEndingSequence(FactionEndings[factionID], FactionEndings_VP8[factionID], "FB_Ending", PLGameProgressManager.Instance.Flag_FBEndingCompleted);
                break;
        }
    }

    [PunRPC]
    public void StartKeepItEnding()
    {
        SetupEndingSequence(KeepItEnding, KeepItEnding_VP8, "KeepIt_Ending", PLGameProgressManager.Instance.Flag_KeepItEndingCompleted);
    }

    [PunRPC]
    public void StartSpecialCaseEnding(int type)
    {
        if (type == 0)
        {
            SetupEndingSequence(SpecialCaseEnding_Destroy, SpecialCaseEnding_Destroy_VP8, "DestroyIt_Ending", PLGameProgressManager.Instance.Flag_DestroyItEndingCompleted);
        }
        else
        {
            SetupEndingSequence(SpecialCaseEnding_Heal, SpecialCaseEnding_Heal_VP8, "FreeIt_Ending", PLGameProgressManager.Instance.Flag_FreeItEndingCompleted);
        }
    }

    [PunRPC]
    public void ClearError(int workstationID)
    {
        if (workstationID >= 0 && AllWorkstations.Count > workstationID)
        {
            AllWorkstations[workstationID].HasError = false;
            AllWorkstations[workstationID].ErrorClassID = -1;
            AllWorkstations[workstationID].HoldAlpha = 0f;
            AllWorkstations[workstationID].Health = AllWorkstations[workstationID].MaxHealth;

            if (AllWorkstations[workstationID].PrePhase == true)
            {
                AnyPrePhaseErrorHasBeenCleared = true;
            }
            else
            {
                ClearError_CaptainGame();
            }

            PLMusic.PostEvent("play_sx_planet_oldwarsera_normalbeep", AllWorkstations[workstationID].gameObject);
        }
    }

    [PunRPC]
    private void CreatePlanetFire(Vector3 pos, int fireID)
    {
        PLPlanetFire newFire = Instantiate(PLGlobal.Instance.PlanetFireObject, pos, transform.rotation).GetComponent<PLPlanetFire>();
        newFire.InitFire(fireID, this);

        MyFires.Add(newFire);
    }

    /// <summary>
    /// Like CreatePlanetFire, but also links the fire to the workstation.
    /// ServerCreateNewError_MainPhase then won't spawn a second fire there while this one is set.
    /// </summary>
    [PunRPC]
    private void CreatePlanetFireForWorkstation(int workstationID, Vector3 pos, int fireID)
    {
        PLPlanetFire newFire = Instantiate(PLGlobal.Instance.PlanetFireObject, pos, transform.rotation).GetComponent<PLPlanetFire>();
        newFire.InitFire(fireID, this);

        MyFires.Add(newFire);

        AllWorkstations[workstationID].Fire = newFire;
    }

    /// <summary>
    /// Acts only on the client whose local player has class 0 and is the one recorded in the chair.
    /// Every client receives ClearError, so this keeps the captain's UI from advancing elsewhere.
    /// </summary>
    private void ClearError_CaptainGame()
    {
        if (PLNetworkManager.Instance.LocalPlayer != null)
        {
            if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
            {
                if (PlayerIDInChair == PLNetworkManager.Instance.LocalPlayerID)
                {
                    PLLCChairUI.Instance.ClearOnePossibility();
                }
            }
        }
    }

    /// <summary>
    /// The read order must match the write order exactly: chair ID, three trigger flags, progress,
    /// countdown. A mismatch would cast values to the wrong types.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(PlayerIDInChair);
            stream.SendNext(m_Triggered);
            stream.SendNext(m_Triggered_LevelTwo);
            stream.SendNext(m_Triggered_LevelThree);
            stream.SendNext(TotalProgress.GetDecrypted());
            stream.SendNext(PLLCChairUI.GetCountdownTime());
        }
        else
        {
            int streamPlayerIDInChair = (int)stream.ReceiveNext();
            m_Triggered = (bool)stream.ReceiveNext();
            m_Triggered_LevelTwo = (bool)stream.ReceiveNext();
            m_Triggered_LevelThree = (bool)stream.ReceiveNext();
            float streamTotalProgress = (float)stream.ReceiveNext();
            float streamPLLCChairUICountdownTime = (float)stream.ReceiveNext();

            if (Time.time - LocallyChangedTime_PlayerIDInChair > 1.5f)
            {
                //this is how we prevent our locally modified m_PlayerIDInChair value from getting overwritten by the last server update.
                PlayerIDInChair = streamPlayerIDInChair;
            }

            // Smooths the received progress. For example, with stream 0.50, local 0.40 and offset
            // 0: the offset becomes 0.01, stays inside ±0.1, decays to 0.00875, and TotalProgress
            // becomes 0.50875.
            Local_TotalProgress_AvgError_OffsetToApply += (streamTotalProgress - (float)TotalProgress) * 0.1f;
            Local_TotalProgress_AvgError_OffsetToApply = Mathf.Clamp(Local_TotalProgress_AvgError_OffsetToApply, -0.1f, 0.1f);
            Local_TotalProgress_AvgError_OffsetToApply = Mathf.Lerp(Local_TotalProgress_AvgError_OffsetToApply, 0f, 0.125f);
            TotalProgress = streamTotalProgress + Local_TotalProgress_AvgError_OffsetToApply;

            if (PLLCChairUI.Instance != null)
            {
                // Uses the same scheme with a gentler gain. For example, with stream 100, local 98
                // and offset 0: the offset becomes 0.05, decays to 0.0475, and the countdown is
                // set to 100.0475.
                Local_CountdownTime_AvgError_OffsetToApply += (streamPLLCChairUICountdownTime - PLLCChairUI.GetCountdownTime()) * 0.025f;
                Local_CountdownTime_AvgError_OffsetToApply = Mathf.Clamp(Local_CountdownTime_AvgError_OffsetToApply, -1f, 1f);
                Local_CountdownTime_AvgError_OffsetToApply = Mathf.Lerp(Local_CountdownTime_AvgError_OffsetToApply, 0f, 0.05f);
                PLLCChairUI.Instance.SetCountdownTime(streamPLLCChairUICountdownTime + Local_CountdownTime_AvgError_OffsetToApply);
            }
        }
    }

    [PunRPC]
    public void SetUICurrentLayer(int layer)
    {
        if (PLLCChairUI.Instance != null)
        {
            PLLCChairUI.Instance.CurrentLayer = layer;
        }
    }

    /// <summary>
    /// Returns -1 (no class restriction) 75% of the time when rolling the base chance. Otherwise it
    /// picks uniformly from the class IDs of present players. After level two, class 0 and -1
    /// entries are skipped. Duplicate classes appear more than once, which weights the pick. With
    /// fewer than two candidates it returns -1.
    /// </summary>
    private int GetRandomClassIDForNewError(bool rollForBaseChance = true)
    {
        if (rollForBaseChance == true && UnityEngine.Random.value < 0.75f)
        {
            return -1;
        }

        if (PLServer.Instance != null)
        {
            List<int> allClassIDs = new List<int>();

            foreach (PLPlayer ply in PLServer.Instance.AllPlayers)
            {
                if (ply != null)
                {
                    if (m_Triggered_LevelTwo == false ||
                        ply.GetClassID() > 0)
                    {
                        allClassIDs.Add(ply.GetClassID());
                    }
                }
            }

            if (allClassIDs.Count > 1)
            {
                return allClassIDs[UnityEngine.Random.Range(0, allClassIDs.Count)];
            }
            else
            {
                return -1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Called when a fire spreads. It broadcasts a new fire only if GetSpreadFirePos found a clear
    /// node. Vector3.zero is the not-found result.
    /// </summary>
    public void CreateFireAtOffset(PLPlanetFire fire)
    {
        Vector3 newPos = GetSpreadFirePos(fire);
        if (newPos != Vector3.zero)
        {
            photonView.RPC("CreatePlanetFire", PhotonTargets.All, newPos, FireIDCounter++);
        }
    }

    public void OnDestroyed(PLPlanetFire fire)
    {
        photonView.RPC("RemoveFireOfID", PhotonTargets.All, fire.FireID);
    }

    /// <summary>
    /// Removes the first fire with a matching ID, turns its flames off and destroys it after 3 s.
    /// An unknown ID does nothing.
    /// </summary>
    [PunRPC]
    public void RemoveFireOfID(int fireID)
    {
        PLPlanetFire fireToRemove = null;
        foreach (PLPlanetFire fire in MyFires)
        {
            if (fire != null && fire.FireID == fireID)
            {
                fireToRemove = fire;
                break;
            }
        }

        if (fireToRemove != null)
        {
            MyFires.Remove(fireToRemove);
            fireToRemove.SetFlamesActive(false);
            fireToRemove.StartCoroutine(fireToRemove.DestroyInTime(3f));
        }

    }

    /// <summary>
    /// The damage chance starts at 0.2 and drops by 0.02 for each bot with a class. With three bots
    /// it is 0.14. Up to twice the workstation count of random picks look for a main-phase
    /// workstation without an error. The first one found gets the error, possibly with 0 health and
    /// a 25% chance of a linked fire. If every pick misses, no error is created.
    /// </summary>
    private void ServerCreateNewError_MainPhase()
    {
        float damageChance = 0.2f;
        foreach (PLPlayer ply in PLServer.Instance.AllPlayers)
        {
            if (ply != null && ply.GetClassID() != -1 && ply.IsBot == true)
            {
                damageChance -= 0.02f;
            }
        }

        for (int i = 0; i < AllWorkstations.Count * 2; i++)
        {
            int workstationID = UnityEngine.Random.Range(0, AllWorkstations.Count);
            if (AllWorkstations[workstationID].PrePhase == false &&
                AllWorkstations[workstationID].HasError == false)
            {
                if (UnityEngine.Random.value < damageChance)
                {
                    AllWorkstations[workstationID].Health = 0f;

                    if (AllWorkstations[workstationID].Fire == null)
                    {
                        if (UnityEngine.Random.value < 0.25f)
                        {
                            Vector3 newPos = GetNewFirePos(workstationID);
                            if (newPos != Vector3.zero)
                            {
                                photonView.RPC("CreatePlanetFireForWorkstation", PhotonTargets.All, workstationID, newPos, FireIDCounter++);
                            }
                        }
                    }
                }

                // The error is sent even when the damage roll failed, in which case the
                // workstation keeps its current health.
                photonView.RPC("SetError", PhotonTargets.All, workstationID, GetRandomClassIDForNewError(), AllWorkstations[workstationID].Health.GetDecrypted());
                break;
            }
        }
    }

    /// <summary>
    /// Same random search limited to pre-phase workstations. The classID is passed through
    /// unchanged, and damaged sets health to 0 before broadcasting.
    /// </summary>
    private void ServerCreateNewError_PrePhase(bool damaged, int classID)
    {
        for (int i = 0; i < AllWorkstations.Count * 2; i++)
        {
            int workstationID = UnityEngine.Random.Range(0, AllWorkstations.Count);
            if (AllWorkstations[workstationID].PrePhase == true &&
                AllWorkstations[workstationID].HasError == false)
            {
                if (damaged == true)
                {
                    AllWorkstations[workstationID].Health = 0f;
                }

                photonView.RPC("SetError", PhotonTargets.All, workstationID, classID, AllWorkstations[workstationID].Health.GetDecrypted());
                break;
            }
        }
    }

    /// <summary>
    /// Makes up to 10 tries. Each takes a random offset of 1 to 2 m with the vertical part cut to a
    /// third, snaps it to the nearest walkable node of the graph under the burning fire, and
    /// rejects it if within 1 m of any known fire. On failure it returns Vector3.zero.
    /// </summary>
    Vector3 GetSpreadFirePos(PLPlanetFire fire)
    {
        PLTeleportationLocationInstance currentTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
        if (currentTLI != null)
        {
            PLPathfinderGraphEntity tlipgeEntity = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(currentTLI, fire.transform.position);
            if (tlipgeEntity != null)
            {
                GraphNode validNode = null;
                for (int loops = 0; Application.isPlaying == true && loops < 10; loops++)
                {
                    NNConstraint nnc = new NNConstraint();
                    nnc.constrainArea = false;
                    nnc.walkable = true;
                    nnc.constrainWalkability = true;
                    // Limits the search to the graph the fire stands on. For example, graph index
                    // 2 gives mask 0b100.
                    nnc.graphMask = 1 << (int)tlipgeEntity.GetGraphIndex();

                    Vector3 offset = UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(1f, 2f);
                    offset.y *= 0.33f;

                    NNInfoInternal po_one = tlipgeEntity.Graph.GetNearest(fire.transform.position + offset, nnc);
                    if (po_one.node != null)
                    {
                        bool spaceIsClear = true;
                        foreach (PLPlanetFire checkFire in MyFires)
                        {
                            if (checkFire != null && Vector3.SqrMagnitude(po_one.clampedPosition - checkFire.transform.position) < 1f)
                            {
                                spaceIsClear = false;
                            }
                        }

                        if (spaceIsClear == true)
                        {
                            validNode = po_one.node;
                            break;
                        }
                    }
                }

                if (validNode != null)
                {
                    return (Vector3)validNode.position;
                }
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Same search as GetSpreadFirePos, centred on the workstation and also restricted to
    /// AI_AppropriateAreaID. While that area is still -1 the constraint uses -1.
    /// </summary>
    Vector3 GetNewFirePos(int workstationID)
    {
        PLLCWorkstation ws = AllWorkstations[workstationID];
        PLTeleportationLocationInstance currentTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
        if (currentTLI != null)
        {
            PLPathfinderGraphEntity tlipgeEntity = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(currentTLI, ws.transform.position);
            if (tlipgeEntity != null)
            {
                GraphNode validNode = null;
                for (int loops = 0; Application.isPlaying == true && loops < 10; loops++)
                {
                    NNConstraint nnc = new NNConstraint();
                    nnc.area = AI_AppropriateAreaID;
                    nnc.constrainArea = true;
                    nnc.walkable = true;
                    nnc.constrainWalkability = true;
                    nnc.graphMask = 1 << (int)tlipgeEntity.GetGraphIndex();

                    Vector3 offset = UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(1f, 2f);
                    offset.y *= 0.33f;

                    NNInfoInternal po_one = tlipgeEntity.Graph.GetNearest(ws.transform.position + offset, nnc);
                    if (po_one.node != null)
                    {
                        bool spaceIsClear = true;
                        foreach (PLPlanetFire checkFire in MyFires)
                        {
                            if (checkFire != null && Vector3.SqrMagnitude(po_one.clampedPosition - checkFire.transform.position) < 1f)
                            {
                                spaceIsClear = false;
                            }
                        }

                        if (spaceIsClear == true)
                        {
                            validNode = po_one.node;
                            break;
                        }
                    }
                }

                if (validNode != null)
                {
                    return (Vector3)validNode.position;
                }
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Counts errors only on workstations whose phase matches. The default counts main-phase
    /// errors.
    /// </summary>
    public int GetNumErrors(bool prePhase = false)
    {
        int numErrors = 0;
        for (int i = 0; i < AllWorkstations.Count; i++)
        {
            if (AllWorkstations[i].PrePhase == prePhase)
            {
                if (AllWorkstations[i].HasError == true)
                {
                    numErrors++;
                }
            }
        }
        return numErrors;
    }

    /// <summary>
    /// Counts non-null players whose class ID is not -1.
    /// </summary>
    public static int GetNumPlayersForDifficulty()
    {
        int num = 0;
        foreach (PLPlayer ply in PLServer.Instance.AllPlayers)
        {
            if (ply != null && ply.GetClassID() != -1)
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Never returns less than 1. For example, a solo captain gives 1, not 0.
    /// </summary>
    public static int GetNumPlayersForDifficulty_ExcludeCaptain()
    {
        return Mathf.Max(1, GetNumPlayersForDifficulty() - 1);
    }

    [PunRPC]
    public void SetPlayerIDInChair(int id)
    {
        PlayerIDInChair = id;
    }

    [PunRPC]
    public void Trigger()
    {
        m_Triggered = true;
    }

    [PunRPC]
    public void Trigger_LevelTwo()
    {
        m_Triggered_LevelTwo = true;
    }

    /// <summary>
    /// Every client clears every workstation locally, which also fires the normal beep and the
    /// captain-UI step for each.
    /// </summary>
    [PunRPC]
    public void Trigger_LevelThree()
    {
        m_Triggered_LevelThree = true;
        foreach (PLLCWorkstation ws in AllWorkstations)
        {
            ClearError(ws.WorkstationID);
        }
    }

    /// <summary>
    /// Empties the chair and marks the ship destroyed. The master destroys the player ship. Each
    /// client destroys only the non-preview pawns it owns, then shows the game-over screen.
    /// </summary>
    [PunRPC]
    public void TriggerLocalGameOver()
    {
        PlayerIDInChair = -1;
        
        if(PLServer.Instance != null)
        {
            PLServer.Instance.PlayerShipIsDestroyed = true;
        }

        PLNetworkManager.Instance.Stats_GameEndTime = Time.realtimeSinceStartup - PLNetworkManager.Instance.Stats_GameStartTime;

        if (PhotonNetwork.isMasterClient == true && PLEncounterManager.Instance.PlayerShip != null)
        {
            PLEncounterManager.Instance.PlayerShip.AboutToBeDestroyed();
            PhotonNetwork.Destroy(PLEncounterManager.Instance.PlayerShip.ShipRoot);
        }

        foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
        {
            if (pawn != null && pawn.PreviewPawn == false &&
                pawn.photonView != null && pawn.photonView.isMine == true)
            {
                PhotonNetwork.Destroy(pawn.gameObject);
            }
        }

        PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameOverScreen());
    }

    /// <summary>
    /// Uses the absolute x scale, so running it every frame can't keep toggling the sign. The
    /// result is negative while the reflection flip is active locally and positive otherwise.
    /// </summary>
    void HandleXScaleFlipForReflect(Transform inTransform)
    {
        float offset = (Mathf.Abs(inTransform.localScale.x) * (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal == true ? (-1f) : (1f)));

        inTransform.localScale = new Vector3(offset, inTransform.localScale.y, inTransform.localScale.z);
    }

    void Update()
    {
        if (PLNetworkManager.Instance.IsInternalBuild == true && Input.GetKeyDown(KeyCode.End))
        {
            m_Triggered_LevelThree = true;
        }

        if (AttemptedAchievement == false && PLServer.Instance != null)
        {
            AttemptedAchievement = true;
            PLServer.Instance.ClientUnlockAchievement(37);
        }

        // The non-captain canvas shows during level two but not level three, for a local
        // non-captain player with a pawn. SetActive is only called when the wanted state differs
        // from the current one.
        if (NonCaptainUICanvas.gameObject.activeSelf != (m_Triggered_LevelTwo == true && m_Triggered_LevelThree == false && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() != 0 && PLNetworkManager.Instance.MyLocalPawn != null))
        {
            PLGlobal.SafeGameObjectSetActive(NonCaptainUICanvas.gameObject, (m_Triggered_LevelTwo == true && m_Triggered_LevelThree == false && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() != 0 && PLNetworkManager.Instance.MyLocalPawn != null));
        }

        if (NonCaptainUICanvas.gameObject.activeSelf == true)
        {
            // Time.time % 1 cycles from 0 to 1 each second, so the text fades from white to red
            // and snaps back once a second.
            NonCaptainInstructionsText.color = Color.Lerp(Color.white, Color.red, Time.time % 1f);
            NonCaptainErrorCountText.text = GetNumErrors().ToString() +" ERRORS FOUND";
        }

        if (PhotonNetwork.isMasterClient == true)
        {
            // Waits 4 s after the level loads for the graph to be available, then samples once.
            // The area stays fixed after that.
            if (Time.timeSinceLevelLoad > 4f)
            {
                if (AI_AppropriateAreaID == -1)
                {
                    PLPathfinderGraphEntity tlipgeEntity = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>(), AI_AreaPickerTransform.position);
                    if (tlipgeEntity != null)
                    {
                        if (tlipgeEntity.Graph != null)
                        {
                            NNInfoInternal po_one = tlipgeEntity.Graph.GetNearest(AI_AreaPickerTransform.position);
                            AI_AppropriateAreaID = (int)po_one.node.Area;
                        }
                    }
                }
            }

            if (m_Triggered_LevelTwo == true &&
                m_Triggered_LevelThree == false)
            {
                if (Time.time - LastAttemptCreateErrorTime > 4f)
                {
                    int numPlayers = GetNumPlayersForDifficulty_ExcludeCaptain();
                    // Pushes the next wave back by the player count. With 2 non-captain players,
                    // waves come every 6 s. Each wave makes 3 tries at 75%, stopping new errors
                    // once 8 main-phase errors exist.
                    LastAttemptCreateErrorTime = Time.time + (float)numPlayers;
                    for (int i = 0; i < Mathf.RoundToInt((float)numPlayers * 1.5f); i++)
                    {
                        if (GetNumErrors() < numPlayers * 4)
                        {
                            if (UnityEngine.Random.value < 0.75f)
                            {
                                ServerCreateNewError_MainPhase();
                            }
                        }
                    }
                }
            }
            else if (m_Triggered == false)
            {
                // Seeds the pre-phase once: one damaged error open to anyone, one error with no
                // base roll, so a class is picked whenever at least two candidates exist, and one
                // more per player with a 20% damage chance and the usual class roll.
                if (m_PrePhaseSetupHasBeenCompleted == false)
                {
                    m_PrePhaseSetupHasBeenCompleted = true;

                    int numPlayers = GetNumPlayersForDifficulty();

                    ServerCreateNewError_PrePhase(true, -1);
                    ServerCreateNewError_PrePhase(false, GetRandomClassIDForNewError(false));

                    for (int i = 0; i < numPlayers; i++)
                    {
                        ServerCreateNewError_PrePhase(UnityEngine.Random.value < 0.2f, GetRandomClassIDForNewError());
                    }
                }

                // The door opens on the master once no pre-phase errors remain.
                if (AccessDoor.IsOpen() == false)
                {
                    if (GetNumErrors(true) == 0)
                    {
                        AccessDoor.OpenDoor();
                    }
                }
            }
        }

        // The theme starts once when level two begins and stops when level three begins.
        // PlayedMusic records which has already happened.
        if (Triggered_LevelThree == true)
        {
            if (PlayedMusic == true)
            {
                PlayedMusic = false;

                PLMusic.Instance.StopCurrentMusic();
            }
        }
        else if (Triggered_LevelTwo == true)
        {
            if (PlayedMusic == false)
            {
                PlayedMusic = true;

                PLMusic.Instance.PlayMusic("mx_lostcolony_theme_three", true, true, true, true);
            }
        }

        // Uses the chair UI's smoothed value when that UI exists, so the screens match the
        // captain's display.
        float smoothedTotalProgress = (float)TotalProgress;
        if (PLLCChairUI.Instance != null)
        {
            smoothedTotalProgress = PLLCChairUI.Instance.SmoothProgress;
        }

        foreach (PLLCWorkstation ws in AllWorkstations)
        {
            if (ws != null)
            {
                // A countdown workstation shows the timer only while it has no error. Once it has
                // one, it behaves like any other workstation.
                bool isCountdownWS = (ws.CountdownWorkstation == true && ws.HasError == false);
                // The fill and frame show only in level two, with no error and health above 99% of
                // max. A damaged workstation hides the bar until it is fully repaired.
                bool just_showMainFill = (ws.HasError == false && m_Triggered_LevelTwo == true && (float)ws.Health > (float)ws.MaxHealth * 0.99f);
                ws.WorldUI_Fill.enabled = (isCountdownWS == false && just_showMainFill == true);
                ws.WorldUI_Outline.enabled = ws.WorldUI_Fill.enabled;
                ws.WorldUI_OutlineOutside.enabled = ws.WorldUI_Fill.enabled;
                ws.WorldUI_Percent.enabled = (ws.WorldUI_Fill.enabled || (isCountdownWS == true && just_showMainFill == true) || ws.PrePhase == true);
                ws.WorldUI_Hold.enabled = (ws.HasError == true && ws.HoldAlpha > 0f);

                if (ws.WorldUI_Hold.enabled == true)
                {
                    ws.WorldUI_Hold.fillAmount = Mathf.Clamp01(ws.HoldAlpha);
                }

                HandleXScaleFlipForReflect(ws.WorldUI_Fill.transform);
                HandleXScaleFlipForReflect(ws.WorldUI_Outline.transform);
                HandleXScaleFlipForReflect(ws.WorldUI_OutlineOutside.transform);
                HandleXScaleFlipForReflect(ws.WorldUI_Percent.transform);
                HandleXScaleFlipForReflect(ws.WorldUI_Hold.transform);
                HandleXScaleFlipForReflect(ws.WorldUI_NameLabel.transform);

                if (ws.WorldUI_Percent.enabled == true)
                {
                    if (ws.PrePhase == true)
                    {
                        if (AccessDoor.IsOpen() == true)
                        {
                            ws.WorldUI_Percent.text = "OPEN";
                            ws.WorldUI_Percent.color = Color.green;
                        }
                        else
                        {
                            ws.WorldUI_Percent.text = GetNumErrors(true).ToString() +" error(s)";
                            ws.WorldUI_Percent.color = (ws.HasError == true ? Color.red : Color.green);
                        }
                    }
                    else
                    {
                        // Progress text and fill are refreshed on a random 10% of frames, so they
                        // update in steps rather than every frame.
                        if (isCountdownWS == false)
                        {
                            if (UnityEngine.Random.value < 0.1f)
                            {
                                ws.WorldUI_Percent.text = (Mathf.Clamp01(smoothedTotalProgress) * 100f).ToString("0.0") + "%";
                            }
                        }
                        else
                        {
                            ws.WorldUI_Percent.text = PLLCChairUI.Instance != null ? PLLCChairUI.Instance.GetCountdownTimerString() : string.Empty;
                        }
                    }
                }

                if (ws.WorldUI_Fill.enabled == true)
                {
                    if (UnityEngine.Random.value < 0.1f)
                    {
                        ws.WorldUI_Fill.fillAmount = Mathf.Clamp01(smoothedTotalProgress);
                    }
                }

                PLPlayer errorPlayer = null;
                if (PLServer.Instance != null)
                {
                    errorPlayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(ws.ErrorClassID);
                }

                // Drops the class tag when no friendly player of that class is present, so the
                // error can be cleared by anyone and the name label hides.
                if (errorPlayer == null)
                {
                    ws.ErrorClassID = -1;
                }

                if (ws.ErrorClassID == -1)
                {
                    ws.WorldUI_NameLabel.enabled = false;
                }
                else
                {
                    // Visibility and name are rechecked on random frames, and only while health is
                    // above 99% of max.
                    if (UnityEngine.Random.value < 0.1f)
                    {
                        ws.WorldUI_NameLabel.enabled = ((float)ws.Health > (float)ws.MaxHealth * 0.99f);
                        if (ws.WorldUI_NameLabel.enabled == true)
                        {
                            ws.WorldUI_NameLabel.text = "------------\n" + errorPlayer.GetPlayerName(false) + "\n------------";
                        }
                    }
                }
            }
        }

        if (m_Triggered_LevelTwo == true)
        {
            if (m_Triggered_LevelThree == false)
            {
                int numErrors = GetNumErrors();
                // Sets the error thresholds from non-captain players plus 4. With 2 such players
                // the threshold is 6: 0 errors add 0.0075/s, 1–5 add 0.005/s, 6–11 subtract
                // 0.005/s and 12 or more subtract 0.01/s. The final else-if is always true when
                // reached.
                int numPlayers = GetNumPlayersForDifficulty_ExcludeCaptain() + 4;

                if (numErrors == 0)
                {
                    TotalProgress += Time.deltaTime * 0.0075f;
                }
                else if (numErrors >= numPlayers * 2)
                {
                    TotalProgress -= Time.deltaTime * 0.01f;
                }
                else if (numErrors >= numPlayers)
                {
                    TotalProgress -= Time.deltaTime * 0.005f;
                }
                else if (numErrors < numPlayers)
                {
                    TotalProgress += Time.deltaTime * 0.005f;
                }
            }

            HeadConnectorAnims.SetBool("Extend", (PlayerIDInChair != -1));
        }

        // Clamps every frame, so progress stays in 0..1 no matter how it was changed.
        TotalProgress = Mathf.Clamp01(TotalProgress);

        if (PLNetworkManager.Instance.MyLocalPawn != null)
        {
            // A squared distance under 4 means within 2 m. Every client with a pawn that close
            // broadcasts Trigger until the flag is set.
            if (m_Triggered == false &&
                Vector3.SqrMagnitude(PLNetworkManager.Instance.MyLocalPawn.transform.position - transform.position) < 4f)
            {
                photonView.RPC("Trigger", PhotonTargets.All);
            }

            // The captain (class 0) claims an empty chair locally first and stamps the time so the
            // next serialized update doesn't undo it. Others are told through SetPlayerIDInChair.
            if (m_Triggered == true && PlayerIDInChair == -1 && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 &&
                Vector3.SqrMagnitude(PLNetworkManager.Instance.MyLocalPawn.transform.position - transform.position) < 4f &&
                PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.activate))
            {
                PlayerIDInChair = PLNetworkManager.Instance.LocalPlayerID;
                LocallyChangedTime_PlayerIDInChair = Time.time;
                photonView.RPC("SetPlayerIDInChair", PhotonTargets.Others, PlayerIDInChair);
                PLLCChairUI.Instance.OnLocalPlayerEntered();
            }

            // The fall animation plays once per client, and only on clients that have a local
            // pawn.
            if (m_Triggered == true && m_AnimPlayed == false)
            {
                m_AnimPlayed = true;
                m_Anim.SetTrigger("Fall");
            }

            bool shouldPlaySubwooferSFX = (m_Triggered_LevelTwo == true && m_Triggered_LevelThree == false);
            // Posts the rumble start or stop event only when the wanted state changes.
            if (shouldPlaySubwooferSFX != m_SFXPlaying)
            {
                m_SFXPlaying = shouldPlaySubwooferSFX;
                if (m_SFXPlaying == true)
                {
                    PLMusic.PostEvent("play_sx_amb_lcLab_rumble_loop", gameObject);
                }
                else
                {
                    PLMusic.PostEvent("stop_sx_amb_lcLab_rumble_loop", gameObject);
                }
            }

            // A squared distance under 10000 means within 100 m. Shake grows steadily with frame
            // time.
            if (shouldPlaySubwooferSFX == true &&
                PLNetworkManager.Instance.LocalPlayer.OnPlanet == true &&
                Vector3.SqrMagnitude(PLNetworkManager.Instance.MyLocalPawn.transform.position - transform.position) < 10000f)
            {
                PLNetworkManager.Instance.MyLocalPawn.CameraShake += Time.deltaTime * 2.4f;

                // At most every 0.1 s, extra shake is added as products of several random values.
                // This makes small kicks common and large ones rare. The product of five values
                // averages 1/32 before the 0.7 factor.
                if (Time.time - LevelTwoShakeLastTime > 0.1f)
                {
                    LevelTwoShakeLastTime = Time.time;
                    PLNetworkManager.Instance.MyLocalPawn.CameraShake += 0.7f * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value;
                    PLNetworkManager.Instance.MyLocalPawn.CameraShake += 1.3f * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value;
                }
            }
        }

	}
}
