/*
 * Runs one interactive in-world computer screen whose UI is drawn offscreen and shown on its mesh.
 * Start calls InitScreen once per shared screen hub, which builds a UI root, camera and square
 * render texture; Update then calls SetupUI until the hub's mouse panel exists, and each screen
 * places its root panel in a 512-unit cell of a 4-column grid that UpdateScreenMaterial samples
 * with matching UV offsets. Update also tracks the crew control amount, turns hull loss into
 * networked sparks and flicker, decides renderer visibility, drives glitch shader values and
 * forwards mouse input. FixedUpdate raycasts the mouse onto the screen, and DoInput hit-tests
 * registered buttons in the same root-relative coordinates that GetUIRectOfWidget builds. Factory
 * helpers create labels, boxes, sprites, panels and bars while advancing static depth counters and
 * filling the widget lists, and the containment-system methods build, refresh and read lever,
 * toggle, slider, PIN and multiple-choice controls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class PLUIScreen : PLMonoBehaviour
{
    /// <summary>
    /// When true, Update leaves the local rotation alone instead of setting its X angle from the
    /// "ScreenTilt" option.
    /// </summary>
    public bool LockScreenTilt;

    /// <summary>
    /// Time of the last FixedUpdate raycast that hit this screen. IsCapturingMouse counts the mouse
    /// as on the screen for 0.1 s after it, and the MinValue start means no capture before the
    /// first hit.
    /// </summary>
    [HideInInspector]
    public float LastMouseLockFixedUpdateTime = float.MinValue;

    /// <summary>
    /// Hit point from FixedUpdate, stored as (0.5, 0.5) minus the local-space hit point, so a hit
    /// at the local origin gives (0.5, 0.5); DoInput multiplies it by 512 to get UI pixels.
    /// </summary>
    [HideInInspector]
    public Vector2 MouseLoc;

    /// <summary>
    /// Set to 512×512 in Start; screenPointToUI uses half of it to move the origin from the
    /// top-left corner to the centre.
    /// </summary>
    [HideInInspector]
    public Vector2 ScreenSize;

    /// <summary>
    /// Background and foreground planes of the small control bar built in Awake;
    /// UpdateScreenMaterial stretches the foreground by PlayerControlAlpha and hides both once it
    /// passes 0.9.
    /// </summary>
    protected GameObject ControlBarBG;

    protected GameObject ControlBarFG;

    protected Renderer ControlBGRenderer;

    protected Renderer ControlFGRenderer;

    /// <summary>
    /// Hub shared by the screens on one UI root: root, camera, render texture, mouse lines, theme
    /// atlas and AllScreens list. Most members read it without a null check, so it must be assigned
    /// before Start.
    /// </summary>
    public PLScreenHubBase MyScreenHubBase;

    /// <summary>
    /// True on the frame the primary button is released, as read by DoInput. It is set back to
    /// false after one button click so a single release activates at most one button.
    /// </summary>
    public bool mouseUpFrame;

    /// <summary>
    /// Widget the mouse last hovered in the lever and toggle input methods; comparing against it
    /// plays the hover sound only when the mouse enters a label, not on every frame it stays there.
    /// </summary>
    protected UIWidget LastHoverButton;

    /// <summary>
    /// Registries filled by the factory helpers and emptied by SetupUI. AllButtons is the hit-test
    /// list walked by DoInput.
    /// </summary>
    protected List<UILabel> AllLabels = new List<UILabel>();

    protected List<UITexture> AllBoxes = new List<UITexture>();

    protected List<UISprite> AllSprites = new List<UISprite>();

    /// <summary>
    /// Panel, button and bar outer sprites; Update occasionally resets their atlas to the hub's
    /// current theme atlas.
    /// </summary>
    protected List<UISprite> AllStylizedElements = new List<UISprite>();

    protected List<UIWidget> AllButtons = new List<UIWidget>();

    /// <summary>
    /// Each bar in this list gets OnInput from DoInput with the UI-space mouse position.
    /// </summary>
    protected List<PLUIEditableHorizontalBar> AllEditableHorizontalBars = new List<PLUIEditableHorizontalBar>();

    protected Vector2 HoriBarSize = new Vector2(226f, 70f);

    /// <summary>
    /// Base palette; UI_White is the default root panel colour and the grey tones colour the
    /// containment controls.
    /// </summary>
    protected Color UI_White = new Color(0.65f, 0.65f, 0.65f);

    protected Color UI_DarkGrey = new Color(0.1f, 0.1f, 0.1f, 0.95f);

    protected Color UI_Grey = new Color(0.22f, 0.22f, 0.22f, 0.95f);

    protected Color UI_Red = new Color(0.8f, 0f, 0f, 1f);

    protected Color UI_DarkRed = new Color(0.5f, 0f, 0f, 1f);

    protected Color UI_Yellow = new Color(0.7f, 0.7f, 0.1f, 1f);

    /// <summary>
    /// Blank 512×512 widget created in Start under the hub's root panel. Widgets made without a
    /// parent hang from it, and Update moves it to this screen's grid cell.
    /// </summary>
    public UIWidget MyRootPanel;

    /// <summary>
    /// Selects the grid cell in the shared render texture: column ScreenID % 4, row ScreenID / 4.
    /// It is also the key for visibility times, the corruption check and the spark RPC.
    /// </summary>
    public int ScreenID;

    /// <summary>
    /// Static depth counters shared by every screen. Each created widget takes the next value so
    /// later widgets draw above earlier ones; panels use a separate counter.
    /// </summary>
    protected static int internalDepthCounterPanels = 1;

    protected static int internalDepthCounter = 201;

    protected const int PanelLabelFontSize = 16;

    /// <summary>
    /// World X scale captured in Awake; Update rescales the transform so its world scale equals
    /// this value on all three axes.
    /// </summary>
    protected float OriginalScale;

    /// <summary>
    /// Set once Update has applied the rescale; Update reapplies it whenever the world scale drifts
    /// by more than 0.01 on any axis.
    /// </summary>
    protected bool scaleSetForTransform;

    protected float Scale = 1f;

    protected float TargetScale = 1f;

    /// <summary>
    /// Update copies TargetAlpha into Alpha and then into the root panel's alpha every frame it
    /// gets that far.
    /// </summary>
    protected float Alpha = 1f;

    protected float TargetAlpha = 1f;

    /// <summary>
    /// Lets UpdateScreenMaterial show the no-signal texture when the ship's crew control is
    /// disabled.
    /// </summary>
    public bool CanHaveNoSignal = true;

    /// <summary>
    /// When true, an unpowered startup switch board hides the renderer, stops the late part of
    /// Update and blocks DoInput.
    /// </summary>
    public bool RenderingCanBeDisabled = true;

    public static Color UI_PoweredBlue = new Color(0.13f, 0.2f, 1f, 1f);

    /// <summary>
    /// UpdateGlitch only recomputes after GlitchDelay seconds have passed since LastGlitchTime;
    /// each recompute draws a new delay between 0.02 and 0.08 s.
    /// </summary>
    private float LastGlitchTime;

    private float GlitchDelay = 0.1f;

    /// <summary>
    /// Set by Spark when it first creates the sparks object: the explode flag becomes true and the
    /// glitch flag false.
    /// </summary>
    public bool hasPlayedExplodeSfx;

    public bool hasPlayedGlitchSfx = true;

    /// <summary>
    /// Added to the UI-space mouse position in DoInput after the pixel conversion.
    /// </summary>
    public Vector2 FinalMouseOffset = Vector2.zero;

    private float MinScaleChangeDelayTime;

    private float LastScaleChangeTime;

    /// <summary>
    /// Lets DoInput run once before the mouse has ever been captured.
    /// </summary>
    private bool FirstCapture = true;

    /// <summary>
    /// Set after Update has given PlayerControlAlpha its one-time starting value.
    /// </summary>
    private bool SetupPlayerControl;

    /// <summary>
    /// Point light added in Start; Update tints it toward TargetRootPanelColor and enables it only
    /// for nearby viewers on higher quality.
    /// </summary>
    private Light MyLight;

    [HideInInspector]
    public Renderer MyRenderer;

    protected bool m_IsClonedScreen;

    public string UISelectSound = "play_ship_generic_internal_computer_ui_keypad";

    public string UIHoverSound = "play_ship_generic_internal_computer_ui_hover";

    /// <summary>
    /// Throttles the local capture increase in Update to one step per 0.25 s.
    /// </summary>
    protected float LastLocalCaptureTime = float.MinValue;

    /// <summary>
    /// Static cache of the "QualityLevel" option, -1 until first read. Sparks need a value above 0,
    /// and the light and repeated spark bursts need a value above 1.
    /// </summary>
    private static int SavedQualityLevel = -1;

    /// <summary>
    /// Time of the last Spark call. Within 6 s the screen shows no signal and glitches, and the
    /// master sends no new spark RPC until 5 s have passed.
    /// </summary>
    [HideInInspector]
    public float LastSparkTime = -9999f;

    /// <summary>
    /// Set when hull loss in a frame exceeds 120 without a spark; the screen shows no signal while
    /// the time since it is below a random 0–0.3 s drawn per frame.
    /// </summary>
    [HideInInspector]
    public float LastFlickerTime = -999f;

    /// <summary>
    /// The sparks prefab is created once by Spark; its particle systems are cached here and emitted
    /// again on later sparks.
    /// </summary>
    [HideInInspector]
    public bool CreatedShipSparksObject;

    [HideInInspector]
    public ParticleSystem[] ShipSparks;

    /// <summary>
    /// Hull value from the previous master Update, so the difference is hull lost this frame. It
    /// starts at 0, so the first difference is negative and triggers nothing.
    /// </summary>
    private float Spark_LastHullAmt;

    /// <summary>
    /// Limits the polytech module spark roll to once per second.
    /// </summary>
    private float LastPTModuleCheckTime;

    /// <summary>
    /// Room area containing the screen, searched in Update while null; when found, the renderer
    /// follows its IsVisible result.
    /// </summary>
    [HideInInspector]
    public PLRoomArea MyRoomArea;

    /// <summary>
    /// Crew control amount in 0..1, clamped every Update. Below 0.9 the no-control texture is
    /// shown, and DoInput requires exactly 1 unless rendering cannot be disabled.
    /// </summary>
    protected float m_PlayerControlAlpha;

    /// <summary>
    /// Static map from screen ID to the last time that screen was rendered within about 15.8 units
    /// of the viewing camera.
    /// </summary>
    public static Dictionary<int, float> LastCanSeeScreenAtIDTime = new Dictionary<int, float>();

    /// <summary>
    /// Control value from the previous frame, used to compute the smoothed rate of change of
    /// PlayerControlAlpha per second.
    /// </summary>
    private float m_LastFrameCaptureValue;

    private float m_CaptureDeltaOverTime;

    /// <summary>
    /// Time of the last local control change; RecentlyChangedLocally reports true for 0.5 s after
    /// it.
    /// </summary>
    protected float m_LastCaptureLocalTime = float.MinValue;

    /// <summary>
    /// Sum of the local capture steps added by Update, on top of PlayerControlAlpha itself.
    /// </summary>
    private float m_LocalPlayerControlAlphaDelta;

    protected bool m_AutoPlayerCaptureScreen;

    /// <summary>
    /// Bot passed to OptimizeForBot and when; Update calls OptimizeForBot_OnLeave for it once 2 s
    /// have passed and its owner's pawn is alive.
    /// </summary>
    private PLBot LastBotOptimized;

    private float LastBotOptimizedTime;

    public delegate float GetFloatValue();

    protected delegate void OnClick();

    public bool IsClonedScreen => m_IsClonedScreen;

    public float PlayerControlAlpha
    {
        get
        {
            return m_PlayerControlAlpha;
        }
        set
        {
            m_PlayerControlAlpha = value;
        }
    }

    public float LastCaptureLocalTime => m_LastCaptureLocalTime;

    public float CaptureDeltaOverTime
    {
        get
        {
            return m_CaptureDeltaOverTime;
        }
        set
        {
            m_CaptureDeltaOverTime = value;
        }
    }

    public bool AutoPlayerCaptureScreen => m_AutoPlayerCaptureScreen;

    public bool IsCapturingMouse
    {
        get
        {
            // The 0.1 s window follows the last FixedUpdate hit, and the >= 0 test rejects a stamp
            // later than Time.time. The tab menu must exist and be closed and no main menu may be
            // open before the camera mode decides.
            if(Time.time - LastMouseLockFixedUpdateTime < 0.1f && Time.time - LastMouseLockFixedUpdateTime >= 0f && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && PLNetworkManager.Instance != null && PLNetworkManager.Instance.MainMenu != null && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLCameraSystem.Instance != null)
            {
                return PLCameraSystem.Instance.CurrentCameraMode.ShouldShowInterior();
            }
            return false;
        }
    }

    public float LocalPlayerControlAlphaDelta
    {
        get
        {
            return m_LocalPlayerControlAlphaDelta;
        }
        set
        {
            m_LocalPlayerControlAlphaDelta = value;
        }
    }

    /// <summary>
    /// True for 0.5 s after MarkAsRecentlyChangedLocally.
    /// </summary>
    public bool RecentlyChangedLocally()
    {
        return Time.time - m_LastCaptureLocalTime < 0.5f;
    }

    public void MarkAsRecentlyChangedLocally()
    {
        m_LastCaptureLocalTime = Time.time;
    }

    private void InitScreen()
    {
        // Builds the UI root that every screen on this hub draws into; Start calls it only when
        // the hub has no render texture yet.
        GameObject gameObject = UnityEngine.Object.Instantiate(PLGlobal.Instance.UIRootPrefab, Vector3.zero, Quaternion.identity);
        // Roots are spaced 50 units apart on X by interior location so different hubs' UI cameras
        // do not overlap; InteriorLocID 3 gives x = 150, and a hub without ship info uses x = 50.
        if(MyScreenHubBase.OptionalShipInfo == null)
        {
            gameObject.transform.position = new Vector3(50f, 0f, 0f);
        }
        else
        {
            gameObject.transform.position = new Vector3(50f * (float)MyScreenHubBase.OptionalShipInfo.InteriorLocID, 0f, 0f);
        }
        // Keeps the root alive across scene loads, together with its camera and panels.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        MyScreenHubBase.ScreenRoot = gameObject.GetComponent<UIRoot>();
        MyScreenHubBase.ScreenCamera = gameObject.GetComponentInChildren<UICamera>();
        MyScreenHubBase.MyCamera = MyScreenHubBase.ScreenCamera.GetComponent<Camera>();
        UIPanel panelReference;
        // Takes the first panel whose parent is the root itself; if none matches, ScreenRootPanel
        // keeps its previous value.
        foreach(UIPanel componentsInChild in MyScreenHubBase.ScreenRoot.gameObject.GetComponentsInChildren<UIPanel>())
        {
            panelReference = componentsInChild;
            if(panelReference.cachedTransform.parent == MyScreenHubBase.ScreenRoot.transform)
            {
                MyScreenHubBase.ScreenRootPanel = panelReference;
                break;
            }
        }
        // The texture is square at the hub's target size with no depth buffer and no mipmaps.
        int targetRTSize = MyScreenHubBase.GetTargetRTSize();
        MyScreenHubBase.SetLoadedRTSize(targetRTSize);
        MyScreenHubBase.LoadedScreenRenderTexture = new RenderTexture(targetRTSize, targetRTSize, 0);
        MyScreenHubBase.LoadedScreenRenderTexture.useMipMap = false;
        MyScreenHubBase.ScreenCamera.GetComponent<Camera>().targetTexture = MyScreenHubBase.LoadedScreenRenderTexture;
        // ResetAspect makes the camera take its aspect from the newly assigned target texture.
        MyScreenHubBase.ScreenCamera.GetComponent<Camera>().ResetAspect();
    }

    /// <summary>
    /// Records the starting world scale and builds the two control-bar planes as children. Their
    /// colliders are disabled so they take no part in physics or raycasts.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        OriginalScale = base.transform.lossyScale.x;
        MyRenderer = GetComponent<Renderer>();
        ControlBarBG = GameObject.CreatePrimitive(PrimitiveType.Plane);
        ControlBarFG = GameObject.CreatePrimitive(PrimitiveType.Plane);
        ControlBarBG.GetComponent<Collider>().enabled = false;
        ControlBarFG.GetComponent<Collider>().enabled = false;
        ControlBGRenderer = ControlBarBG.GetComponent<Renderer>();
        ControlFGRenderer = ControlBarFG.GetComponent<Renderer>();
        if(ControlBGRenderer != null)
        {
            ControlBGRenderer.material = PLGlobal.Instance.ScreenControlBGMat;
        }
        if(ControlFGRenderer != null)
        {
            ControlFGRenderer.material = PLGlobal.Instance.ScreenControlFGMat;
        }
        ControlBarBG.transform.parent = base.transform;
        ControlBarFG.transform.parent = base.transform;
        ControlBarBG.layer = 8;
        ControlBarFG.layer = 8;
        // Both planes start 0.04 wide; UpdateScreenMaterial later narrows the foreground in
        // proportion to PlayerControlAlpha.
        ControlBarBG.transform.localScale = new Vector3(0.04f, 0.005f, 0.002f);
        ControlBarFG.transform.localScale = new Vector3(0.04f, 0.005f, 0.002f);
        ControlBarBG.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        ControlBarFG.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        ControlBarBG.transform.localPosition = new Vector3(0f, 0.1f, 0.04f);
        // The foreground sits 0.01 further along local Z than the background so the two planes are
        // not drawn at the same depth.
        ControlBarFG.transform.localPosition = new Vector3(0f, 0.1f, 0.05f);
    }

    /// <summary>
    /// Base screens fit no class; subclasses override this.
    /// </summary>
    public virtual bool SuitableForClass(int inClassID)
    {
        return false;
    }

    /// <summary>
    /// Stores the bot and time so Update can call OptimizeForBot_OnLeave later.
    /// </summary>
    public virtual void OptimizeForBot(PLBot inBot)
    {
        LastBotOptimized = inBot;
        LastBotOptimizedTime = Time.time;
    }

    public virtual void OptimizeForBot_OnLeave(PLBot inBot)
    {
    }

    /// <summary>
    /// Initialises the shared hub UI if needed before base.Start, then adds the point light and
    /// creates this screen's 512×512 root panel under the hub's root panel. Clearing the main
    /// texture leaves the mesh blank until UpdateScreenMaterial assigns one.
    /// </summary>
    protected override void Start()
    {
        LastSparkTime = float.MinValue;
        if(MyScreenHubBase != null && MyScreenHubBase.LoadedScreenRenderTexture == null)
        {
            InitScreen();
        }
        if(GetComponent<Collider>() != null)
        {
            GetComponent<Collider>().isTrigger = false;
            // The cast assumes the screen's collider is a MeshCollider; cooking options are turned
            // off for it.
            GetComponent<MeshCollider>().cookingOptions = MeshColliderCookingOptions.None;
        }
        base.Start();
        ScreenSize = new Vector2(512f, 512f);
        MyLight = base.gameObject.AddComponent<Light>();
        MyLight.type = LightType.Point;
        MyLight.range = 3f;
        MyLight.intensity = 0.5f;
        MyLight.cullingMask = -4718594;
        // Reads ScreenRootPanel without a null check, so InitScreen or another screen on the hub
        // must have set it first.
        MyRootPanel = CreateBlankPanel(gameObject.name + "_Panel", Vector3.zero, new Vector2(512f, 512f), MyScreenHubBase.ScreenRootPanel.transform);
        GetComponent<Renderer>().material.mainTexture = null;
    }

    /// <summary>
    /// Creates the hub's shared mouse panel and crosshair lines if any of them is missing and a
    /// root panel exists, then empties the widget lists. UIIsSetup turns true once MousePanel
    /// exists, and Update keeps calling this method until then.
    /// </summary>
    protected virtual void SetupUI()
    {
        if(MyScreenHubBase.VerticalMouseLine == null || MyScreenHubBase.HorizontalMouseLine == null || MyScreenHubBase.MousePanel == null)
        {
            if(MyScreenHubBase.ScreenRootPanel != null)
            {
                GameObject gameObject = CreateUIObject(typeof(UIPanel), MyScreenHubBase.ScreenRootPanel.transform, Vector3.zero, UIWidget.Pivot.TopLeft);
                MyScreenHubBase.MousePanel = gameObject.GetComponent<UIPanel>();
                // Depths 50000–50002 put the crosshair above the widgets built through the depth
                // counters.
                MyScreenHubBase.MousePanel.depth = 50002;
                // Lines are 2 pixels thick and 512 long at 20% white; DoInput moves them to follow
                // the mouse.
                MyScreenHubBase.VerticalMouseLine = CreateBox(new Vector3(0f, 0f, 0f), new Vector2(2f, 512f), new Color(1f, 1f, 1f, 0.2f), MyScreenHubBase.MousePanel.cachedTransform);
                MyScreenHubBase.HorizontalMouseLine = CreateBox(new Vector3(0f, 0f, 0f), new Vector2(512f, 2f), new Color(1f, 1f, 1f, 0.2f), MyScreenHubBase.MousePanel.cachedTransform);
                MyScreenHubBase.VerticalMouseLine.depth = 50000;
                MyScreenHubBase.HorizontalMouseLine.depth = 50001;
            }
        }
        AllLabels.Clear();
        AllBoxes.Clear();
        AllButtons.Clear();
        AllEditableHorizontalBars.Clear();
        AllLabels.Clear();
        AllSprites.Clear();
        AllStylizedElements.Clear();
    }

    protected UISprite CreateSquareButtonEditable(string inButtonName, string inButtonText, Vector3 inPosition, Vector2 inSize, int fontSize, Color inColor, out UILabel outLabel, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        // Uses the square theme atlas instead of the hub's atlas and adds the sprite only to
        // AllButtons, so Update's atlas resync leaves it alone.
        UISprite uISprite = CreateSprite(PLGlobal.Instance.SquareThemeAtlas, "button", inPosition, inSize, inColor, inParent, inPivot);
        uISprite.name = inButtonName;
        // The label is centred on the sprite: for a 200×60 button it sits at (100, -30) with a
        // Center pivot.
        UILabel uILabel = CreateLabel(inButtonText, new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f), fontSize, inColor, uISprite.cachedTransform, UIWidget.Pivot.Center);
        AllButtons.Add(uISprite);
        outLabel = uILabel;
        return uISprite;
    }

    /// <summary>
    /// Creates an empty object of the given component type on layer 18. With a parent, inPosition
    /// is used as the local position; without one, it is treated as a top-left pixel point and
    /// converted onto MyRootPanel via screenPointToUI. With neither, the object stays unparented at
    /// its default transform.
    /// </summary>
    public GameObject CreateUIObject(Type inType, Transform inParent, Vector3 inPosition, UIWidget.Pivot inPivot)
    {
        GameObject gameObject = new GameObject("UIObject", inType);
        gameObject.layer = 18;
        if(inParent != null)
        {
            gameObject.transform.parent = inParent;
            // The pivot is set only when the new component is a widget; a UIPanel has none.
            if(gameObject.GetComponent<UIWidget>() != null)
            {
                gameObject.GetComponent<UIWidget>().pivot = inPivot;
            }
            gameObject.transform.localPosition = inPosition;
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
        }
        else if(MyRootPanel != null)
        {
            gameObject.transform.parent = MyRootPanel.cachedTransform;
            if(gameObject.GetComponent<UIWidget>() != null)
            {
                gameObject.GetComponent<UIWidget>().pivot = inPivot;
            }
            gameObject.transform.localPosition = screenPointToUI(inPosition);
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
        }
        return gameObject;
    }

    /// <summary>
    /// Font size is multiplied by 7 and the label scaled to 0.25, so the visible size is 1.75 times
    /// inSize: 16 gives 112 at quarter scale, about 28 units. The 2048×2048 box leaves room for
    /// long text at that scale.
    /// </summary>
    protected UILabel CreateLabel(string inText, Vector3 inPosition, int inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        GameObject gameObject = CreateUIObject(typeof(UILabel), inParent, inPosition, inPivot);
        gameObject.name = "Label";
        UILabel component = gameObject.GetComponent<UILabel>();
        component.color = inColor;
        component.fontSize = inSize * 7;
        component.trueTypeFont = PLGlobal.Instance.NormalFont;
        // Text is passed through PLLocalize before display.
        component.text = PLLocalize.Localize(inText, false);
        component.depth = internalDepthCounter++;
        component.cachedTransform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        component.width = 2048;
        component.height = 2048;
        AllLabels.Add(component);
        return component;
    }

    /// <summary>
    /// Like CreateLabel but with the small font, multi-line wrapping and shrink-to-fit. Width and
    /// height are in the label's own units, so at 0.25 scale a width of 800 covers 200 units on
    /// screen.
    /// </summary>
    protected UILabel CreateParagraph(string inText, Vector3 inPosition, int inSize, int width, int height, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        GameObject gameObject = CreateUIObject(typeof(UILabel), inParent, inPosition, inPivot);
        gameObject.name = "Label";
        UILabel component = gameObject.GetComponent<UILabel>();
        component.color = inColor;
        component.fontSize = inSize * 7;
        component.trueTypeFont = PLGlobal.Instance.SmallFont;
        component.text = PLLocalize.Localize(inText, false);
        component.depth = internalDepthCounter++;
        component.multiLine = true;
        component.overflowMethod = UILabel.Overflow.ShrinkContent;
        component.spacingY = 10;
        component.cachedTransform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        component.width = width;
        component.height = height;
        AllLabels.Add(component);
        return component;
    }

    /// <summary>
    /// A tinted white pixel stretched to the rounded size, registered in AllBoxes.
    /// </summary>
    protected UITexture CreateBox(Vector3 inPosition, Vector2 inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        GameObject gameObject = CreateUIObject(typeof(UITexture), inParent, inPosition, inPivot);
        gameObject.name = "Box";
        UITexture component = gameObject.GetComponent<UITexture>();
        component.mainTexture = PLGlobal.Instance.WhitePixel;
        component.color = inColor;
        component.width = Mathf.RoundToInt(inSize.x);
        component.height = Mathf.RoundToInt(inSize.y);
        component.depth = internalDepthCounter++;
        AllBoxes.Add(component);
        return component;
    }

    /// <summary>
    /// Same as CreateBox with a caller texture, but registered in no list.
    /// </summary>
    protected UITexture CreateTexture(Texture2D inTexture, Vector3 inPosition, Vector2 inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        GameObject gameObject = CreateUIObject(typeof(UITexture), inParent, inPosition, inPivot);
        gameObject.name = "Texture";
        UITexture component = gameObject.GetComponent<UITexture>();
        component.mainTexture = inTexture;
        component.color = inColor;
        component.width = Mathf.RoundToInt(inSize.x);
        component.height = Mathf.RoundToInt(inSize.y);
        component.depth = internalDepthCounter++;
        return component;
    }

    /// <summary>
    /// Sets localPosition to inPosition after CreateUIObject, so the position is always used as a
    /// raw local position, even when no parent was given.
    /// </summary>
    protected UIWidget CreateBlankPanel(string inPanelName, Vector3 inPosition, Vector2 inSize, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        GameObject gameObject = CreateUIObject(typeof(UIWidget), inParent, inPosition, inPivot);
        UIWidget component = gameObject.GetComponent<UIWidget>();
        component.gameObject.name = inPanelName;
        component.SetDimensions((int)inSize.x, (int)inSize.y);
        component.transform.localPosition = inPosition;
        component.depth = internalDepthCounter++;
        return component;
    }

    /// <summary>
    /// Creates a soft-clipping panel whose clip region keeps its centre and takes the given size.
    /// Its position is reset to the parent's origin, so callers move it afterwards, as the bar
    /// builders do.
    /// </summary>
    protected UIPanel CreateClippingPanel(string inPanelName, Vector3 inPosition, Vector2 inSize, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        GameObject gameObject = CreateUIObject(typeof(UIPanel), inParent, inPosition, inPivot);
        UIPanel component = gameObject.GetComponent<UIPanel>();
        component.gameObject.name = inPanelName;
        component.clipping = UIDrawCall.Clipping.SoftClip;
        component.cachedTransform.localPosition = Vector3.zero;
        component.baseClipRegion = new Vector4(component.baseClipRegion.x, component.baseClipRegion.y, inSize.x, inSize.y);
        component.Refresh();
        component.depth = internalDepthCounterPanels;
        internalDepthCounterPanels++;
        return component;
    }

    /// <summary>
    /// Colour for panels and the light. With a ship: old-wars human is green; team 0 or academy is
    /// white, or the faction colour when FactionID is 3; team -1 is yellow; any other team is red.
    /// Without a ship, a TOPSEC sector gives green, otherwise white.
    /// </summary>
    protected virtual Color TargetRootPanelColor()
    {
        if(MyScreenHubBase.OptionalShipInfo != null)
        {
            if(MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.OLDWARS_HUMAN)
            {
                return Color.green;
            }
            if(MyScreenHubBase.OptionalShipInfo.TeamID == 0 || MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.E_ACADEMY)
            {
                if(MyScreenHubBase.OptionalShipInfo.FactionID == 3)
                {
                    return PLGlobal.Instance.Galaxy.FactionColors[3];
                }
                return UI_White;
            }
            if(MyScreenHubBase.OptionalShipInfo.TeamID == -1)
            {
                return UI_Yellow;
            }
            return UI_Red;
        }
        if(PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOPSEC)
        {
            return Color.green;
        }
        return UI_White;
    }

    /// <summary>
    /// For an old-wars human ship, or a TOPSEC sector with no ship, the colour is multiplied by 0
    /// so its RGB goes to black; in all cases FromAlpha is given the panel's current alpha.
    /// </summary>
    protected void UpdatePanelToTargetRootPanelColor(UISprite inPanel)
    {
        if(inPanel != null)
        {
            if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null && MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.OLDWARS_HUMAN)
            {
                inPanel.color = PLInGameUI.FromAlpha(TargetRootPanelColor() * 0f, inPanel.alpha);
            }
            else if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo == null && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOPSEC)
            {
                inPanel.color = PLInGameUI.FromAlpha(TargetRootPanelColor() * 0f, inPanel.alpha);
            }
            else
            {
                inPanel.color = PLInGameUI.FromAlpha(TargetRootPanelColor(), inPanel.alpha);
            }
        }
    }

    /// <summary>
    /// Builds a titled panel sprite with a bold black title at (15, -8), green in the same cases
    /// that blacken panels. Depth is 200 minus the static panel counter, so a counter of 5 gives
    /// 195 and later panels sort below earlier ones.
    /// </summary>
    protected UISprite CreatePanel(string inPanelName, Vector3 inPosition, Vector2 inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        UISprite uISprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "panel", inPosition, inSize, inColor, inParent, inPivot);
        uISprite.name = "Panel_" + inPanelName;
        UILabel uILabel = CreateLabel(inPanelName, new Vector3(15f, -8f, 0f), 16, Color.black, uISprite.cachedTransform);
        uILabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
        if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null && MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.OLDWARS_HUMAN)
        {
            uILabel.color = Color.green;
        }
        else if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo == null && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOPSEC)
        {
            uILabel.color = Color.green;
        }
        uISprite.depth = 200 - internalDepthCounterPanels;
        internalDepthCounterPanels++;
        AllStylizedElements.Add(uISprite);
        return uISprite;
    }

    /// <summary>
    /// Same construction as CreatePanel, also returning the title label so callers can change it.
    /// </summary>
    protected UISprite CreatePanelEditable(string inPanelName, Vector3 inPosition, Vector2 inSize, Color inColor, out UILabel TitleLabel, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        UISprite uISprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "panel", inPosition, inSize, inColor, inParent, inPivot);
        uISprite.name = "Panel_" + inPanelName;
        UILabel uILabel = CreateLabel(inPanelName, new Vector3(15f, -8f, 0f), 16, Color.black, uISprite.cachedTransform);
        uILabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
        if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null && MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.OLDWARS_HUMAN)
        {
            uILabel.color = Color.green;
        }
        else if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo == null && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOPSEC)
        {
            uILabel.color = Color.green;
        }
        uISprite.depth = 200 - internalDepthCounterPanels;
        internalDepthCounterPanels++;
        TitleLabel = uILabel;
        AllStylizedElements.Add(uISprite);
        return uISprite;
    }

    /// <summary>
    /// Every sprite is sliced so its border keeps size when stretched; size is rounded to whole
    /// pixels and the sprite is added to AllSprites.
    /// </summary>
    protected UISprite CreateSprite(UIAtlas inAtlas, string inSpriteName, Vector3 inPosition, Vector2 inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        GameObject gameObject = CreateUIObject(typeof(UISprite), inParent, inPosition, inPivot);
        gameObject.name = "Sprite_" + inSpriteName;
        UISprite component = gameObject.GetComponent<UISprite>();
        component.atlas = inAtlas;
        component.spriteName = inSpriteName;
        component.type = UIBasicSprite.Type.Sliced;
        component.color = inColor;
        component.width = Mathf.RoundToInt(inSize.x);
        component.height = Mathf.RoundToInt(inSize.y);
        component.depth = internalDepthCounter++;
        AllSprites.Add(component);
        return component;
    }

    /// <summary>
    /// Reassigning depth takes a second counter value, so the counter advances by two for each
    /// sub-panel.
    /// </summary>
    protected UISprite CreateSubPanel(Vector3 inPosition, Vector2 inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        UISprite uISprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "button", inPosition, inSize, inColor, inParent, inPivot);
        uISprite.name = "SubPanel";
        uISprite.depth = internalDepthCounter++;
        return uISprite;
    }

    /// <summary>
    /// The label's y uses the larger of 50 and the height, so a button 30 high gets its label at
    /// -25 instead of -15. The sprite joins AllStylizedElements and AllButtons.
    /// </summary>
    protected UISprite CreateButton(string inButtonName, string inButtonText, Vector3 inPosition, Vector2 inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        UISprite uISprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "button", inPosition, inSize, inColor, inParent, inPivot);
        uISprite.name = inButtonName;
        CreateLabel(inButtonText, new Vector3(inSize.x * 0.5f, Mathf.Max(50f, inSize.y) * -0.5f, 0f), 18, inColor, uISprite.cachedTransform, UIWidget.Pivot.Center);
        AllStylizedElements.Add(uISprite);
        AllButtons.Add(uISprite);
        return uISprite;
    }

    /// <summary>
    /// Same as CreateButton but also returns the label.
    /// </summary>
    protected UISprite CreateButtonEditable(string inButtonName, string inButtonText, Vector3 inPosition, Vector2 inSize, Color inColor, out UILabel outLabel, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        UISprite uISprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "button", inPosition, inSize, inColor, inParent, inPivot);
        uISprite.name = inButtonName;
        UILabel uILabel = CreateLabel(inButtonText, new Vector3(inSize.x * 0.5f, Mathf.Max(50f, inSize.y) * -0.5f, 0f), 18, inColor, uISprite.cachedTransform, UIWidget.Pivot.Center);
        outLabel = uILabel;
        AllStylizedElements.Add(uISprite);
        AllButtons.Add(uISprite);
        return uISprite;
    }

    /// <summary>
    /// A texture-based button: added to AllButtons for hit tests but not restyled, since it is not
    /// a sprite.
    /// </summary>
    protected UITexture CreateButtonEditable(string inButtonName, Texture2D inButtonText, Vector3 inPosition, Vector2 inSize, Color inColor, Transform inParent = null, UIWidget.Pivot inPivot = UIWidget.Pivot.TopLeft)
    {
        UITexture uITexture = CreateTexture(inButtonText, inPosition, inSize, inColor, inParent, inPivot);
        uITexture.name = inButtonName;
        AllButtons.Add(uITexture);
        return uITexture;
    }

    /// <summary>
    /// Outer sprite, a clipping mask centred in it and a fill sprite centred in the mask one depth
    /// above the outer sprite; the fill is returned and the mask is given through maskPanel. The
    /// mask takes the panel counter again after CreateClippingPanel, so the counter advances by
    /// two.
    /// </summary>
    protected UISprite CreateHorizontalBar(Vector3 inPosition, Vector2 inSize, float inValue, Color inInteriorColor, Transform inParent, out UIPanel maskPanel, Color outerBarColor)
    {
        UISprite uISprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button", inPosition, inSize, outerBarColor, inParent);
        UIPanel uIPanel = CreateClippingPanel("BarMask", Vector3.zero, inSize, uISprite.cachedTransform);
        UISprite uISprite2 = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", Vector3.zero, inSize, inInteriorColor, uIPanel.cachedTransform, UIWidget.Pivot.Center);
        uISprite2.type = UIBasicSprite.Type.Sliced;
        uISprite2.depth = uISprite.depth + 1;
        uISprite.depth = uISprite.depth;
        uISprite.name = "Bar_Horizontal";
        maskPanel = uIPanel;
        maskPanel.depth = internalDepthCounterPanels;
        internalDepthCounterPanels++;
        // Moves the mask to the centre of a top-left-pivot outer sprite: for 226×70 that is (113,
        // -35).
        uIPanel.cachedTransform.localPosition = new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f);
        AllStylizedElements.Add(uISprite);
        return uISprite2;
    }

    /// <summary>
    /// Vertical variant with a white outer sprite. It returns the outer sprite and gives the fill
    /// and mask through out parameters; the mask keeps the depth CreateClippingPanel gave it.
    /// </summary>
    protected UISprite CreateVerticalBar(Vector3 inPosition, Vector2 inSize, out UISprite BarInterior, Color inInteriorColor, Transform inParent, out UIPanel maskPanel)
    {
        UISprite uISprite = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button", inPosition, inSize, Color.white, inParent);
        UIPanel uIPanel = CreateClippingPanel("BarMask", Vector3.zero, inSize, uISprite.cachedTransform);
        UISprite uISprite2 = CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", Vector3.zero, inSize, inInteriorColor, uIPanel.cachedTransform, UIWidget.Pivot.Center);
        uISprite.name = "Bar_Vertical";
        uISprite2.depth = uISprite.depth + 1;
        uISprite.depth = uISprite.depth;
        uISprite2.type = UIBasicSprite.Type.Sliced;
        uIPanel.cachedTransform.localPosition = new Vector3(inSize.x * 0.5f, inSize.y * -0.5f, 0f);
        AllStylizedElements.Add(uISprite);
        maskPanel = uIPanel;
        BarInterior = uISprite2;
        return uISprite;
    }

    /// <summary>
    /// Turns a top-left, y-down pixel point into centred, y-up coordinates and adds the root
    /// panel's offset. With ScreenSize 512, (0, 0) becomes (-256, 256); for ScreenID 5 the root is
    /// at (512, -512), giving (256, -256). Returns zero without a root panel.
    /// </summary>
    public Vector3 screenPointToUI(Vector3 inPos)
    {
        if(MyRootPanel != null)
        {
            return new Vector3(ScreenSize.x * -0.5f + inPos.x, ScreenSize.y * 0.5f - inPos.y, inPos.z) + MyRootPanel.cachedTransform.localPosition;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Ready once the hub has its shared mouse panel from SetupUI.
    /// </summary>
    public virtual bool UIIsSetup()
    {
        if(MyScreenHubBase != null)
        {
            return MyScreenHubBase.MousePanel != null;
        }
        return false;
    }

    public virtual int GetTargetScreenID()
    {
        return ScreenID;
    }

    /// <summary>
    /// Decides deterministically which screen IDs a corruption virus disables: IDs 0..14 are
    /// shuffled with 40 swaps from a generator seeded by the virus NetID plus the galaxy seed, so
    /// each client computes the same order. The first ceil(Corruption_Amt × 15) IDs are disabled:
    /// an amount of 0.2 disables 3, 0 disables none, and IDs of 15 or more are never picked.
    /// </summary>
    private bool IsDisabledDueToCorruptionVirus(PLVirus corruptionVirus)
    {
        if(MyScreenHubBase.OptionalShipInfo != null && corruptionVirus != null && PLServer.Instance != null)
        {
            int num = 15;
            List<int> list = new List<int>();
            for(int i = 0; i < num; i++)
            {
                list.Add(i);
            }
            PLRand pLRand = new PLRand(corruptionVirus.NetID + (int)PLServer.Instance.GalaxySeed);
            for(int j = 0; j < 40; j++)
            {
                int num2 = pLRand.Next() % num;
                int num3 = pLRand.Next() % num;
                // Drawing the same index twice skips the swap, so fewer than 40 swaps may take
                // effect.
                if(num2 != num3)
                {
                    int value = list[num2];
                    list[num2] = list[num3];
                    list[num3] = value;
                }
            }
            int num4 = Mathf.CeilToInt(corruptionVirus.Corruption_Amt * (float)num);
            for(int i = 0; i < Mathf.Min(num4, list.Count); i++)
            {
                if(GetTargetScreenID() == list[i])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the viewed pawn's camera, else any camera from the camera system, else the world
    /// origin. The screen counts as seen when its renderer is enabled and within squared distance
    /// 250, about 15.8 units.
    /// </summary>
    protected void UpdateScreenVisibility(int inOverrideScreenID)
    {
        Vector3 position = Vector3.zero;
        if(PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.PawnCamera != null)
        {
            position = PLNetworkManager.Instance.ViewedPawn.PawnCamera.position;
        }
        else if(PLCameraSystem.GetACamera() != null)
        {
            position = PLCameraSystem.GetACamera().transform.position;
        }
        if(MyRenderer != null && MyRenderer.enabled && Vector3.SqrMagnitude(position - base.transform.position) < 250f)
        {
            LastCanSeeScreenAtIDTime[inOverrideScreenID] = Time.time;
        }
    }

    /// <summary>
    /// Sets this screen's mesh texture from targetScreen's state, which may be another screen. The
    /// first matching case wins: recent spark, flicker, crew control disabled, control below 0.9,
    /// then the live render texture cell.
    /// </summary>
    protected void UpdateScreenMaterial(PLUIScreen targetScreen, int optionalScreenIDMaterialOverride = -1)
    {
        if(ControlFGRenderer != null)
        {
            // Bar width scales with control: at 0.5 the width is 0.02 and x moves to 0.1; at 1 it
            // is 0.04 at x = 0.
            ControlBarFG.transform.localScale = new Vector3(targetScreen.PlayerControlAlpha * 0.04f, 0.002f, 0.002f);
            ControlBarFG.transform.localPosition = new Vector3((1f - targetScreen.PlayerControlAlpha) * 0.2f, 0.1f, 0.05f);
            if(targetScreen.PlayerControlAlpha > 0.9f)
            {
                ControlFGRenderer.enabled = false;
                ControlBGRenderer.enabled = false;
            }
            else
            {
                ControlFGRenderer.enabled = true;
                ControlBGRenderer.enabled = true;
            }
        }
        if(MyScreenHubBase.OptionalShipInfo != null && Time.time - targetScreen.LastSparkTime < 6f)
        {
            // While sparks are under 4 s old, each frame has a 1-in-50 chance of 5 more particles
            // per system, on quality above 1 only.
            if(targetScreen.CreatedShipSparksObject && UnityEngine.Random.Range(0, 50) == 0 && Time.time - targetScreen.LastSparkTime < 4f && SavedQualityLevel > 1)
            {
                ParticleSystem[] shipSparks = targetScreen.ShipSparks;
                for(int i = 0; i < shipSparks.Length; i++)
                {
                    shipSparks[i].Emit(5);
                }
            }
            // Each branch writes only when the texture differs, avoiding repeated writes to the
            // renderer's own material instance; offset and scale are reset so the whole no-signal
            // image is shown.
            if(MyRenderer.material.mainTexture != PLGlobal.Instance.NoSignalScreenTexture)
            {
                MyRenderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
                MyRenderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
                MyRenderer.material.mainTexture = PLGlobal.Instance.NoSignalScreenTexture;
                MyRenderer.material.SetTextureOffset("_EmissionMap", new Vector2(0f, 0f));
                MyRenderer.material.SetTextureScale("_EmissionMap", new Vector2(1f, 1f));
                MyRenderer.material.SetTexture("_EmissionMap", PLGlobal.Instance.NoSignalScreenTexture);
            }
        }
        else if(MyScreenHubBase.OptionalShipInfo != null && Time.time - targetScreen.LastFlickerTime < UnityEngine.Random.Range(0f, 0.3f))
        {
            if(MyRenderer.material.mainTexture != PLGlobal.Instance.NoSignalScreenTexture)
            {
                MyRenderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
                MyRenderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
                MyRenderer.material.mainTexture = PLGlobal.Instance.NoSignalScreenTexture;
                MyRenderer.material.SetTextureOffset("_EmissionMap", new Vector2(0f, 0f));
                MyRenderer.material.SetTextureScale("_EmissionMap", new Vector2(1f, 1f));
                MyRenderer.material.SetTexture("_EmissionMap", PLGlobal.Instance.NoSignalScreenTexture);
            }
        }
        else if(MyScreenHubBase.OptionalShipInfo != null && !MyScreenHubBase.OptionalShipInfo.CrewControlEnabled && targetScreen.CanHaveNoSignal)
        {
            if(MyRenderer.material.mainTexture != PLGlobal.Instance.NoSignalScreenTexture)
            {
                MyRenderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
                MyRenderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
                MyRenderer.material.mainTexture = PLGlobal.Instance.NoSignalScreenTexture;
                MyRenderer.material.SetTextureOffset("_EmissionMap", new Vector2(0f, 0f));
                MyRenderer.material.SetTextureScale("_EmissionMap", new Vector2(1f, 1f));
                MyRenderer.material.SetTexture("_EmissionMap", PLGlobal.Instance.NoSignalScreenTexture);
            }
        }
        else if(targetScreen.PlayerControlAlpha < 0.9f)
        {
            if(MyRenderer.material.mainTexture != PLGlobal.Instance.NoControlScreenTexture)
            {
                MyRenderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
                MyRenderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
                MyRenderer.material.mainTexture = PLGlobal.Instance.NoControlScreenTexture;
                MyRenderer.material.SetTextureOffset("_EmissionMap", new Vector2(0f, 0f));
                MyRenderer.material.SetTextureScale("_EmissionMap", new Vector2(1f, 1f));
                MyRenderer.material.SetTexture("_EmissionMap", PLGlobal.Instance.NoControlScreenTexture);
            }
        }
        else
        {
            int num = targetScreen.ScreenID;
            if(optionalScreenIDMaterialOverride != -1)
            {
                num = optionalScreenIDMaterialOverride;
            }
            // UV cell for a 4-column grid with V from the bottom: ID 5 gives offset (0.25, 0.5),
            // column 1, row 1. It matches the root panel placement in Update.
            Vector2 value = new Vector2((float)(num % 4) * 0.25f, 0.75f - (float)(num / 4) * 0.25f);
            Vector2 value2 = new Vector2(0.25f, 0.25f);
            // With the reflection flip active, the U scale is negated and the offset moved right
            // by 0.25, so the same cell is sampled mirrored.
            if(PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
            {
                value2.x = 0f - value2.x;
                value.x += 0.25f;
            }
            // Rewrites the material only when texture, offset or scale differ from the wanted
            // values.
            if(MyRenderer.material.mainTexture != MyScreenHubBase.LoadedScreenRenderTexture || MyRenderer.material.GetTextureOffset("_MainTex") != value || MyRenderer.material.GetTextureScale("_MainTex") != value2)
            {
                MyRenderer.material.SetTextureOffset("_MainTex", value);
                MyRenderer.material.SetTextureScale("_MainTex", value2);
                MyRenderer.material.mainTexture = MyScreenHubBase.LoadedScreenRenderTexture;
                MyRenderer.material.SetTextureOffset("_EmissionMap", value);
                MyRenderer.material.SetTextureScale("_EmissionMap", value2);
                MyRenderer.material.SetTexture("_EmissionMap", MyScreenHubBase.LoadedScreenRenderTexture);
            }
        }
    }

    /// <summary>
    /// Plays a spark burst, damages nearby local pawns and may start a fire. On quality above 0 the
    /// sparks prefab is created once as a child, with its explode sound, and each particle system
    /// emits 30. LastSparkTime is set whatever the quality.
    /// </summary>
    public void Spark(float recentDamage)
    {
        if(SavedQualityLevel > 0)
        {
            if(!CreatedShipSparksObject)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(PLGlobal.Instance.ScreenSparksPrefab);
                gameObject.layer = base.gameObject.layer;
                gameObject.transform.parent = base.transform;
                gameObject.transform.localPosition = Vector3.zero;
                gameObject.transform.localRotation = Quaternion.identity;
                gameObject.transform.localScale = Vector3.one;
                ShipSparks = gameObject.GetComponentsInChildren<ParticleSystem>();
                CreatedShipSparksObject = true;
                PLMusic.PostEvent("play_sx_ship_generic_screen_explode_start", base.gameObject);
                hasPlayedExplodeSfx = true;
                hasPlayedGlitchSfx = false;
            }
            if(ShipSparks != null)
            {
                ParticleSystem[] shipSparks = ShipSparks;
                foreach(ParticleSystem particleSystem in shipSparks)
                {
                    if(particleSystem != null)
                    {
                        particleSystem.Emit(30);
                    }
                }
            }
        }
        LastSparkTime = Time.time;
        if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null)
        {
            // The damage zone is centred 1.2 units in front of the screen; the radius 2 is squared
            // to 4 to compare against squared distance.
            Vector3 vector = base.transform.position + base.transform.forward * 1.2f;
            float num = 2f;
            num *= num;
            foreach(PLPawn allPawn in PLGameStatic.Instance.AllPawns)
            {
                // Only pawns controlled on this client, alive and aboard this ship take the 70
                // damage, so each client applies damage to its own pawns.
                if(allPawn != null && !allPawn.IsDead && allPawn.photonView != null && allPawn.photonView.isMine && allPawn.CurrentShip == MyScreenHubBase.OptionalShipInfo && Vector3.SqrMagnitude(allPawn.transform.position - vector) < num)
                {
                    allPawn.TakeScreenDamage(70f);
                }
            }
            // Only the master client rolls for a fire: 1 chance in 7 when the ship still has
            // oxygen.
            if(PhotonNetwork.isMasterClient && PLPathfinder.GetInstance() != null && PLServer.Instance != null && MyScreenHubBase.OptionalShipInfo.MyStats.OxygenLevel > 0f && UnityEngine.Random.Range(0, 7) == 0)
            {
                PLPathfinderGraphEntity pGEforTLIAndPosition = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(MyScreenHubBase.OptionalShipInfo.MyTLI, base.transform.position);
                if(pGEforTLIAndPosition != null)
                {
                    // Looks for the nearest walkable node in the largest area of the graph for
                    // this location, limited to that graph's mask bit.
                    Pathfinding.NNConstraint nNConstraint = new Pathfinding.NNConstraint();
                    nNConstraint.constrainArea = true;
                    nNConstraint.area = (int)pGEforTLIAndPosition.LargestAreaIndex;
                    nNConstraint.constrainWalkability = true;
                    nNConstraint.constrainDistance = true;
                    nNConstraint.graphMask = 1 << pGEforTLIAndPosition.GetGraphIndex();
                    Pathfinding.NNInfoInternal nearest = pGEforTLIAndPosition.Graph.GetNearest(base.transform.position, nNConstraint);
                    // A null node, a node in another area or a zero clamped position cancels the
                    // fire.
                    if(nearest.node != null && nearest.node.Area == pGEforTLIAndPosition.LargestAreaIndex && nearest.clampedPosition != Vector3.zero)
                    {
                        float num2 = float.MaxValue;
                        Vector3 clampedPosition = nearest.clampedPosition;
                        foreach(PLFire value in MyScreenHubBase.OptionalShipInfo.AllFires.Values)
                        {
                            if(value != null && value.transform != null)
                            {
                                float num3 = Vector3.SqrMagnitude(value.transform.position - clampedPosition);
                                if(num3 < num2)
                                {
                                    num2 = num3;
                                }
                            }
                        }
                        // A fire is created only if no existing fire is within squared distance 5,
                        // about 2.24 units; with no fires the minimum stays MaxValue and passes.
                        // The RPC goes to all clients with the next server fire ID.
                        if(num2 > 5f)
                        {
                            PLServer.Instance.photonView.RPC("ClientCreateFireAtLoc", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, clampedPosition, PLServer.Instance.ServerFireIDCounter++);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-frame driver. State updates come first, including spark rolls, control capture,
    /// visibility and material, and they run whether or not the UI is built. Setup of control, UI
    /// and hub registration follows, then drawing and input once the root panel exists and the
    /// switch board allows it.
    /// </summary>
    public virtual void Update()
    {
        // Smoothed control rate per second: a change of 0.025 in a 0.02 s frame is 1.25/s, blended
        // in with factor 0.04.
        m_CaptureDeltaOverTime = Mathf.Lerp(m_CaptureDeltaOverTime, Mathf.Abs(m_LastFrameCaptureValue - m_PlayerControlAlpha) / Time.deltaTime, Mathf.Clamp01(Time.deltaTime * 2f));
        m_LastFrameCaptureValue = m_PlayerControlAlpha;
        if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null && MyRoomArea == null)
        {
            PLRoomArea pLRoomArea = null;
            float num = float.MaxValue;
            // Picks the containing room area whose nearest box is closest to the screen; if none
            // contains it, the search repeats next frame.
            foreach(PLRoomArea allRoomArea in MyScreenHubBase.OptionalShipInfo.AllRoomAreas)
            {
                if(allRoomArea.Contains(_transform.position, 1f))
                {
                    float num2 = Vector3.SqrMagnitude(allRoomArea.GetClosestAABB(_transform.position).transform.position - base.transform.position);
                    if(num2 < num)
                    {
                        pLRoomArea = allRoomArea;
                        num = num2;
                    }
                }
            }
            MyRoomArea = pLRoomArea;
        }
        // OnLeave is called only when the bot's owner has a living pawn; otherwise the bot stays
        // recorded and the check repeats.
        if(LastBotOptimized != null && Time.time - LastBotOptimizedTime > 2f && LastBotOptimized.PlayerOwner != null && LastBotOptimized.PlayerOwner.GetPawn() != null && !LastBotOptimized.PlayerOwner.GetPawn().IsDead)
        {
            OptimizeForBot_OnLeave(LastBotOptimized);
            LastBotOptimized = null;
        }
        if(MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null && PhotonNetwork.isMasterClient)
        {
            // Hull lost since the last master frame. Each rank of the class-0 friendly player's
            // talent at index 50 removes 10%, so rank 3 scales it by 0.7, and the screens sensor
            // weakness multiplies it by 6.
            float num3 = Spark_LastHullAmt - MyScreenHubBase.OptionalShipInfo.MyStats.HullCurrent;
            PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0, MyScreenHubBase.OptionalShipInfo);
            if(cachedFriendlyPlayerOfClass != null)
            {
                num3 *= 1f - (float)(int)cachedFriendlyPlayerOfClass.Talents[50] * 0.1f;
            }
            if(MyScreenHubBase.OptionalShipInfo.IsSensorWeaknessActive(ESensorWeakness.SCREENS_WEAKNESS))
            {
                num3 *= 6f;
            }
            // Random.Range excludes its upper bound, so a loss of 100 gives a 1-in-50 chance per
            // frame and a loss of 200 or more gives 1 in 4 at the floor. A successful roll less
            // than 5 s after a spark sends nothing.
            if(num3 > 60f && UnityEngine.Random.Range(0, Mathf.Max(4, Mathf.RoundToInt(150f - num3))) == 0)
            {
                if(Time.time - LastSparkTime > 5f)
                {
                    PLServer.Instance.photonView.RPC("ShipScreenSpark", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, ScreenID, num3);
                }
            }
            else if(num3 > 120f)
            {
                LastFlickerTime = Time.time;
            }
            else if(Time.time - LastPTModuleCheckTime > 1f)
            {
                LastPTModuleCheckTime = Time.time;
                // With a charging program module the master rolls about 3.3% per second for a
                // spark of strength 120.
                if(MyScreenHubBase.OptionalShipInfo.MyStats.HasPTModuleOfType(EPolytechModuleType.E_PROGRAM_CHARGING) && UnityEngine.Random.value <= 0.033f && Time.time - LastSparkTime > 5f)
                {
                    PLServer.Instance.photonView.RPC("ShipScreenSpark", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, ScreenID, 120f);
                }
            }
            Spark_LastHullAmt = MyScreenHubBase.OptionalShipInfo.MyStats.HullCurrent;
        }
        // The quality option is read when still unset and then re-read on about 1 frame in 250.
        if(SavedQualityLevel == -1 || UnityEngine.Random.Range(0, 250) == 0)
        {
            if(PLXMLOptionsIO.Instance.CurrentOptions != null)
            {
                SavedQualityLevel = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel");
            }
        }
        // Every 0.25 s while the local pawn is alive, within 4 units and control is below 1,
        // control rises by 0.025 × (1 + 0.05 × talent rank at index 48). Rank 0 gives 0.1 per
        // second, so 0 to 1 takes about 10 s.
        if(Time.time - LastLocalCaptureTime > 0.25f && PLNetworkManager.Instance.MyLocalPawn != null && !PLNetworkManager.Instance.MyLocalPawn.IsDead && PlayerControlAlpha < 1f && Vector3.SqrMagnitude(base.transform.position - PLNetworkManager.Instance.MyLocalPawn.transform.position) < 16f)
        {
            PlayerControlAlpha += 0.025f * (1f + (float)(int)PLNetworkManager.Instance.LocalPlayer.Talents[48] * 0.05f);
            LocalPlayerControlAlphaDelta += 0.025f * (1f + (float)(int)PLNetworkManager.Instance.LocalPlayer.Talents[48] * 0.05f);
            MarkAsRecentlyChangedLocally();
            LastLocalCaptureTime = Time.time;
        }
        // Clamping after the increments keeps control in 0..1 for the material and input checks.
        m_PlayerControlAlpha = Mathf.Clamp01(m_PlayerControlAlpha);
        UpdateScreenVisibility(ScreenID);
        UpdateScreenMaterial(this);
        // One-time starting control once the UI exists: 1 for the player's ship or a hub without
        // ship, 0 for other ships; the master marks it as a local change.
        if(!SetupPlayerControl && UIIsSetup() && MyScreenHubBase != null)
        {
            if(MyScreenHubBase.OptionalShipInfo != null)
            {
                if(MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip())
                {
                    m_PlayerControlAlpha = 1f;
                    if(PhotonNetwork.isMasterClient)
                    {
                        MarkAsRecentlyChangedLocally();
                    }
                    SetupPlayerControl = true;
                }
                else
                {
                    m_PlayerControlAlpha = 0f;
                    if(PhotonNetwork.isMasterClient)
                    {
                        MarkAsRecentlyChangedLocally();
                    }
                    SetupPlayerControl = true;
                }
            }
            else
            {
                m_PlayerControlAlpha = 1f;
                if(PhotonNetwork.isMasterClient)
                {
                    MarkAsRecentlyChangedLocally();
                }
                SetupPlayerControl = true;
            }
        }
        // SetupUI runs every frame until the mouse panel exists, as long as a root exists.
        if(MyScreenHubBase != null && MyScreenHubBase.ScreenRoot != null && !UIIsSetup())
        {
            SetupUI();
        }
        if(MyScreenHubBase != null && !MyScreenHubBase.AllScreens.Contains(this))
        {
            MyScreenHubBase.AllScreens.Add(this);
        }
        // Drawing, visibility and input wait until the root panel and shared UI exist.
        if(MyRootPanel == null || !UIIsSetup())
        {
            return;
        }
        if(MyLight != null)
        {
            MyLight.color = Color.Lerp(MyLight.color, TargetRootPanelColor(), Time.deltaTime * 4f);
            // The light is on only when the viewed pawn shares the hub's location or ship, and
            // quality is above 1.
            if(PLNetworkManager.Instance.ViewedPawn != null && (PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI == MyScreenHubBase.OptionalTLI || PLNetworkManager.Instance.ViewedPawn.CurrentShip == MyScreenHubBase.OptionalShipInfo))
            {
                MyLight.enabled = SavedQualityLevel > 1;
            }
            else
            {
                MyLight.enabled = false;
            }
        }
        // Root panel moves to its grid cell: ID 6 gives (1024, -512), matching UV offset (0.5,
        // 0.5) in UpdateScreenMaterial.
        Vector3 vector = new Vector3((float)(ScreenID % 4) * 512f, (float)(ScreenID / 4) * -512f, 0f);
        if(Vector3.SqrMagnitude(vector - MyRootPanel.transform.localPosition) > 0.001f)
        {
            MyRootPanel.transform.localPosition = vector;
        }
        if(MyScreenHubBase != null)
        {
            if(MyScreenHubBase.OptionalShipInfo != null)
            {
                // Ship screens draw when spectating the player's ship without a viewed pawn, on
                // academy ships, or when the viewer is not on a planet. They are then hidden until
                // both switch board statuses 0 and 1 are on, if rendering can be disabled.
                bool flag = PLNetworkManager.Instance.ViewedPawn == null && MyScreenHubBase.OptionalShipInfo.GetIsPlayerShip();
                bool flag2 = MyScreenHubBase.OptionalShipInfo.ShipTypeID == EShipType.E_ACADEMY;
                if(flag || flag2 || (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && !PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet))
                {
                    if(MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard != null && (!MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(0) || !MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(1)) && RenderingCanBeDisabled)
                    {
                        MyRenderer.enabled = false;
                    }
                    else
                    {
                        MyRenderer.enabled = MyRoomArea == null || MyRoomArea.IsVisible();
                    }
                }
                else
                {
                    MyRenderer.enabled = false;
                }
            }
            else if(MyScreenHubBase.OptionalBSO != null)
            {
                if(PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && MyScreenHubBase.OptionalBSO.MyTLI == PLNetworkManager.Instance.ViewedPawn.GetPlayer().MyCurrentTLI)
                {
                    MyRenderer.enabled = true;
                }
                else
                {
                    MyRenderer.enabled = false;
                }
            }
            else if(PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
            {
                MyRenderer.enabled = true;
            }
            else
            {
                MyRenderer.enabled = false;
            }
        }
        // With switch board status 0 off, the glitch, scale, tilt and input work below is skipped.
        if(MyScreenHubBase == null || (MyScreenHubBase.OptionalShipInfo != null && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard != null && !MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(0) && RenderingCanBeDisabled))
        {
            return;
        }
        UpdateGlitch();
        // Restores the hub camera's target if it was changed, and resets the aspect to match.
        if(MyScreenHubBase.MyCamera != null && MyScreenHubBase.MyCamera.targetTexture != MyScreenHubBase.LoadedScreenRenderTexture)
        {
            MyScreenHubBase.MyCamera.targetTexture = MyScreenHubBase.LoadedScreenRenderTexture;
            MyScreenHubBase.MyCamera.ResetAspect();
        }
        Alpha = TargetAlpha;
        Scale = OriginalScale;
        // Resetting localScale to one and then dividing makes the world scale equal OriginalScale:
        // under a parent of world scale 2 with OriginalScale 1, the local scale becomes 0.5.
        if(!scaleSetForTransform || !PLGlobal.FloatEquality(Scale, _transform.lossyScale.x, 0.01f) || !PLGlobal.FloatEquality(Scale, _transform.lossyScale.y, 0.01f) || !PLGlobal.FloatEquality(Scale, _transform.lossyScale.z, 0.01f))
        {
            _transform.localScale = Vector3.one;
            _transform.localScale = new Vector3(Scale / _transform.lossyScale.x, Scale / _transform.lossyScale.y, Scale / _transform.lossyScale.z);
            scaleSetForTransform = true;
        }
        if(!LockScreenTilt)
        {
            Vector3 eulerAngles = _transform.localRotation.eulerAngles;
            // The X angle comes from the tilt option; Y and Z keep their current values.
            eulerAngles = new Vector3(PLGlobal.ScreenTiltAlphaToValue(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("ScreenTilt")), eulerAngles.y, eulerAngles.z);
            if(base.transform != null)
            {
                base.transform.localRotation = Quaternion.Euler(eulerAngles);
            }
        }
        MyRootPanel.alpha = Alpha;
        PLGlobal.SafeGameObjectSetActive(MyScreenHubBase.HorizontalMouseLine.gameObject, true);
        PLGlobal.SafeGameObjectSetActive(MyScreenHubBase.VerticalMouseLine.gameObject, true);
        // On about 1 frame in 100 the stylised sprites are pointed at the hub's current theme
        // atlas, picking up a theme change.
        if(UnityEngine.Random.Range(0, 100) == 0)
        {
            foreach(UISprite allStylizedElement in AllStylizedElements)
            {
                if(allStylizedElement.atlas != MyScreenHubBase.ScreenThemeAtlas)
                {
                    allStylizedElement.atlas = MyScreenHubBase.ScreenThemeAtlas;
                }
            }
        }
        // Input runs while capturing and once on the first frame; FirstCapture is cleared before
        // the call.
        if(IsCapturingMouse || FirstCapture)
        {
            FirstCapture = false;
            DoInput(MouseLoc, IsCapturingMouse, this);
        }
    }

    /// <summary>
    /// Casts the camera ray through the mouse only against this screen's collider, up to 4 units. A
    /// hit refreshes the capture time and MouseLoc; a miss leaves both as they were.
    /// </summary>
    private void FixedUpdate()
    {
        RaycastHit raycastHit;
        if(PLNetworkManager.Instance.MyLocalPawn != null && GetComponent<Collider>() != null && PLCameraSystem.GetACamera() != null && GetComponent<Collider>().Raycast(PLCameraSystem.GetACamera().ScreenPointToRay(PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true)), out raycastHit, 4f))
        {
            LastMouseLockFixedUpdateTime = Time.time;
            MouseLoc = new Vector2(0.5f, 0.5f) - (Vector2)_transform.InverseTransformPoint(raycastHit.point);
        }
    }

    /// <summary>
    /// Sets the glitch shader vector and strength, at most once per random 0.02–0.08 s, while the
    /// renderer is on and the ship has stats. In order of priority: corruption-disabled screen,
    /// infected spider within 8 units, spark within 6 s, any virus installed, ship claim removed
    /// within 2 s, otherwise no glitch.
    /// </summary>
    protected void UpdateGlitch()
    {
        if(MyRenderer != null && MyRenderer.material != null && Time.time - LastGlitchTime > GlitchDelay && MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null && MyScreenHubBase.OptionalShipInfo.MyStats != null && MyRenderer.enabled)
        {
            GlitchDelay = UnityEngine.Random.Range(0.02f, 0.08f);
            LastGlitchTime = Time.time;
            Vector3 onUnitSphere = UnityEngine.Random.onUnitSphere;
            List<PLShipComponent> componentsOfType = MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false);
            bool flag = false;
            foreach(PLVirus item in componentsOfType)
            {
                // Only viruses with SubType 13 run the corruption check, and the loop stops at the
                // first one that disables this screen.
                if(item.SubType == 13)
                {
                    flag |= IsDisabledDueToCorruptionVirus(item);
                    if(flag)
                    {
                        break;
                    }
                }
            }
            bool flag2 = false;
            if(PLNetworkManager.Instance.CurrentGame != null)
            {
                foreach(PLPawnBase allPawnBase in PLGameStatic.Instance.AllPawnBases)
                {
                    if(allPawnBase != null && !allPawnBase.IsDead && allPawnBase.PawnType == EPawnType.E_INFECTED_SPIDER && Vector3.SqrMagnitude(allPawnBase.transform.position - base.transform.position) < 64f)
                    {
                        flag2 = true;
                        break;
                    }
                }
            }
            if(flag)
            {
                MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x * 50f, onUnitSphere.y * 50f, onUnitSphere.z * 50f, 0f));
                MyRenderer.material.SetFloat("_GlitchPercent", 4f);
            }
            else if(flag2)
            {
                MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x * 20f, onUnitSphere.y * 20f, onUnitSphere.z * 20f, 0f));
                MyRenderer.material.SetFloat("_GlitchPercent", Mathf.Pow(UnityEngine.Random.Range(0.7f, 1f), 3f));
            }
            else if(Time.time - LastSparkTime < 6f)
            {
                MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
                MyRenderer.material.SetFloat("_GlitchPercent", UnityEngine.Random.Range(0f, 1f));
            }
            else if(componentsOfType.Count > 0)
            {
                MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
                // A product of two random values raised to the 10th power is almost always near
                // zero, giving only rare glitches.
                MyRenderer.material.SetFloat("_GlitchPercent", Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 10f));
            }
            else if(MyScreenHubBase.OptionalShipInfo != null && Time.time - MyScreenHubBase.OptionalShipInfo.LastClaimRemovedTime < 2f)
            {
                MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
                MyRenderer.material.SetFloat("_GlitchPercent", Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 10f));
            }
            else
            {
                MyRenderer.material.SetFloat("_GlitchPercent", 0f);
            }
        }
    }

    /// <summary>
    /// Treats rect.y as the top edge in y-up coordinates: x from rect.x inclusive to xMax
    /// exclusive, y below the top and at or above top minus height. For x 0, y 0, 100×50, point
    /// (10, -20) is inside and (10, 0) is not.
    /// </summary>
    public static bool PointWithinUIRect(Vector2 point, Rect rect)
    {
        if(point.x >= rect.x && point.x < rect.xMax && point.y < rect.y)
        {
            return point.y >= rect.y - rect.height;
        }
        return false;
    }

    /// <summary>
    /// A button counts only if it is active locally and in the hierarchy and its final alpha
    /// exceeds 0.1.
    /// </summary>
    protected virtual bool ShouldProcessButton(UIWidget inButton)
    {
        if(inButton != null && inButton.gameObject.activeSelf && inButton.gameObject.activeInHierarchy)
        {
            return inButton.finalAlpha > 0.1f;
        }
        return false;
    }

    public void PlaySoundUI(string wwiseEvent)
    {
        if(wwiseEvent != null)
        {
            PLMusic.PostEvent(wwiseEvent, base.gameObject);
        }
    }

    /// <summary>
    /// True if the viewed pawn shares the hub's location or ship; with no viewed pawn, the local
    /// player's location decides; otherwise false.
    /// </summary>
    public bool LocalPlayerInSameLocation()
    {
        if(PLNetworkManager.Instance.ViewedPawn != null)
        {
            if(!(PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI == MyScreenHubBase.OptionalTLI))
            {
                return PLNetworkManager.Instance.ViewedPawn.CurrentShip == MyScreenHubBase.OptionalShipInfo;
            }
            return true;
        }
        if(PLNetworkManager.Instance.LocalPlayer != null)
        {
            return PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI == MyScreenHubBase.OptionalTLI;
        }
        return false;
    }

    /// <summary>
    /// Posts the sound on this screen and on every cloned screen whose target is this screen.
    /// </summary>
    public void PlaySoundEventOnAllClonedScreens(string inSFX)
    {
        PLMusic.PostEvent(inSFX, base.gameObject);
        foreach(PLClonedScreen allClonedScreen in PLClonedScreen.AllClonedScreens)
        {
            if(allClonedScreen != null && allClonedScreen.MyTargetScreen == this)
            {
                PLMusic.PostEvent(inSFX, allClonedScreen.gameObject);
            }
        }
    }

    /// <summary>
    /// Converts the normalized mouse point to UI space with the root offset included, the same
    /// space GetUIRectOfWidget produces. It returns early when the tab menu is missing or open, or
    /// when control is not exactly 1 or switch board 0 is off on a screen whose rendering can be
    /// disabled.
    /// </summary>
    public virtual void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
    {
        Vector2 vector = screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f));
        vector += FinalMouseOffset;
        mouseUpFrame = PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.PRIMARY);
        if(MyScreenHubBase == null || targetScreen == null || ((targetScreen.PlayerControlAlpha != 1f || (MyScreenHubBase.OptionalShipInfo != null && MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard != null && !MyScreenHubBase.OptionalShipInfo.StartupSwitchBoard.GetLateStatus(0))) && targetScreen.RenderingCanBeDisabled) || PLTabMenu.Instance == null || PLTabMenu.Instance.TabMenuActive)
        {
            return;
        }
        if(!inCapturingMouse)
        {
            vector = new Vector2(-90000f, -90000f);
        }
        if(inCapturingMouse)
        {
            if(mouseUpFrame && PLNetworkManager.Instance.MyLocalPawn != null)
            {
                // A release while capturing tells other clients to play the local pawn's
                // button-push animation.
                PLNetworkManager.Instance.MyLocalPawn.photonView.RPC("Anim_PushButton", PhotonTargets.Others);
            }
            if(MyScreenHubBase.HorizontalMouseLine != null && MyScreenHubBase.VerticalMouseLine != null)
            {
                // The crosshair lines are inset 5 pixels and scaled by 502/512, about 0.98, so
                // they stay inside the screen edges.
                float num = 5f;
                float num2 = (512f - num * 2f) / 512f;
                MyScreenHubBase.HorizontalMouseLine.transform.localPosition = screenPointToUI(new Vector3(num, inMouseLoc.y * 512f, 0f));
                MyScreenHubBase.HorizontalMouseLine.transform.localScale = new Vector3(num2, num2, num2);
                MyScreenHubBase.VerticalMouseLine.transform.localPosition = screenPointToUI(new Vector3(inMouseLoc.x * 512f, num, 0f));
                MyScreenHubBase.VerticalMouseLine.transform.localScale = new Vector3(num2, num2, num2);
            }
            // Every visible button gets hover or mouse-away each frame; a click needs a release
            // over a processable button, and clearing mouseUpFrame stops later buttons in the list
            // from also clicking.
            foreach(UIWidget allButton in AllButtons)
            {
                if(!allButton.isVisible)
                {
                    continue;
                }
                Rect uIRectOfWidget = GetUIRectOfWidget(allButton);
                if(PointWithinUIRect(vector, uIRectOfWidget))
                {
                    OnButtonHover(allButton);
                    if(mouseUpFrame && ShouldProcessButton(allButton))
                    {
                        OnButtonClick(allButton);
                        mouseUpFrame = false;
                    }
                }
                else
                {
                    OnButtonMouseAway(allButton);
                }
            }
            foreach(PLUIEditableHorizontalBar allEditableHorizontalBar in AllEditableHorizontalBars)
            {
                allEditableHorizontalBar.OnInput(vector, inCapturingMouse);
            }
        }
    }

    /// <summary>
    /// Sums local positions from the widget up to the root panel, then adds the root's own offset.
    /// The result is the widget's pivot point with its width and height; scale and rotation of
    /// parents are not applied.
    /// </summary>
    public Rect GetUIRectOfWidget(UIWidget inWidget)
    {
        if(inWidget == null)
        {
            return default(Rect);
        }
        Rect result = default(Rect);
        Transform cachedTransform = inWidget.cachedTransform;
        if(cachedTransform != null)
        {
            while(cachedTransform != MyRootPanel.cachedTransform && cachedTransform != null)
            {
                result.x += cachedTransform.localPosition.x;
                result.y += cachedTransform.localPosition.y;
                cachedTransform = cachedTransform.parent;
            }
            result.x += MyRootPanel.cachedTransform.localPosition.x;
            result.y += MyRootPanel.cachedTransform.localPosition.y;
            result.width = inWidget.width;
            result.height = inWidget.height;
        }
        return result;
    }

    /// <summary>
    /// Base click plays the click sound on this screen and its clones; subclasses handle the
    /// action.
    /// </summary>
    public virtual void OnButtonClick(UIWidget inButton)
    {
        PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
    }

    public virtual void OnButtonHover(UIWidget inButton)
    {
    }

    public virtual void OnButtonMouseAway(UIWidget inButton)
    {
    }

    public virtual void OnEditValue(PLUIEditableHorizontalBar inBar)
    {
    }

    public virtual void OnEditValue(PLUIEditableReactorEditBar inBar, bool player)
    {
    }

    public virtual void OnEditValue(PLEditableDualHorizontalBar inBar)
    {
    }

    public RenderTexture GetLoadedRenderTexture()
    {
        return MyScreenHubBase.LoadedScreenRenderTexture;
    }

    public void ContainmentSysParameter_UIUpdate_Base(ContainmentSystemParameter parameter)
    {
    }

    /// <summary>
    /// Flashes the panel green after a category error and fades back to white over 1 s: 0.25 s
    /// after the error t is 0.75. Within two frames of the error the panel stays white.
    /// </summary>
    public void ContainmentSys_ScreenUpdate_Base(UIWidget MyPanel, ContainmentSystemParameterCategory category, PLContainmentSystem containmentSys)
    {
        if(MyPanel != null)
        {
            float num = containmentSys.GetLastCategory_HasErrorTime(category);
            float num2 = Mathf.Abs(Time.time - num);
            float t = 0f;
            if(num2 > Time.deltaTime * 2f && num2 < 1f)
            {
                t = 1f - Mathf.Clamp01(num2);
            }
            MyPanel.color = Color.Lerp(UI_White, Color.green, t);
        }
    }

    /// <summary>
    /// Lever layout across the rect: title at 10% of the width, OFF label at 70%, ON label and the
    /// 18%-wide, 35-high cursor at 90%.
    /// </summary>
    public void ContainmentSysParameter_CreateUI(ContainmentSystemParameter_Lever parameter, Rect rect, UISprite MyPanel)
    {
        parameter.TitleLabel = CreateLabel(parameter.GetStringDisplayName(true), new Vector3(rect.xMin + rect.width * 0.1f, rect.y), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Left);
        parameter.ToggleCursor = CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(rect.xMin + rect.width * 0.9f, rect.y), new Vector2(rect.width * 0.18f, 35f), UI_White, MyPanel.transform, UIWidget.Pivot.Center);
        parameter.OnLabel = CreateLabel("ON", new Vector3(rect.xMin + rect.width * 0.9f, rect.y), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Center);
        parameter.OffLabel = CreateLabel("OFF", new Vector3(rect.xMin + rect.width * 0.7f, rect.y), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Center);
        parameter.TitleLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
        parameter.OnLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
        parameter.OffLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
    }

    /// <summary>
    /// The cursor slides toward the ON or OFF label by a factor of 7 × deltaTime per frame, fading
    /// to grey when on and dark grey when off.
    /// </summary>
    public void ContainmentSysParameter_UIUpdate(ContainmentSystemParameter_Lever parameter)
    {
        ContainmentSysParameter_UIUpdate_Base(parameter);
        if(parameter.IsToggled)
        {
            parameter.ToggleCursor.transform.localPosition = Vector3.Lerp(parameter.ToggleCursor.transform.localPosition, parameter.OnLabel.transform.localPosition, Time.deltaTime * 7f);
            parameter.ToggleCursor.color = Color.Lerp(parameter.ToggleCursor.color, UI_Grey, Time.deltaTime * 7f);
        }
        else
        {
            parameter.ToggleCursor.transform.localPosition = Vector3.Lerp(parameter.ToggleCursor.transform.localPosition, parameter.OffLabel.transform.localPosition, Time.deltaTime * 7f);
            parameter.ToggleCursor.color = Color.Lerp(parameter.ToggleCursor.color, UI_DarkGrey, Time.deltaTime * 7f);
        }
    }

    /// <summary>
    /// Splits the rect into equal-width buttons, one per choice, with the title 25 units above.
    /// Label size is the smaller of 20% of the width and 40% of the height, each clamped to 8..30:
    /// a 100×40 cell gives min(20, 16) = 16.
    /// </summary>
    public void ContainmentSysParameter_CreateUI(ContainmentSystemParameter_MultipleChoice parameter, Rect rect, UISprite MyPanel)
    {
        float width = rect.width / (float)parameter.Choices.Length;
        float height = rect.height;
        parameter.TitleLabel = CreateLabel(parameter.GetStringDisplayName(true), rect.position + new Vector2(0f, 25f), 14, UI_White, MyPanel.transform);
        parameter.ChoiceButtons = new UITexture[parameter.Choices.Length];
        for(int i = 0; i < parameter.Choices.Length; i++)
        {
            Rect rect2 = new Rect((float)i * width, 0f, width, height);
            rect2.position += rect.position;
            parameter.ChoiceButtons[i] = CreateTexture(PLGlobal.Instance.WhitePixel, rect2.position, rect2.size, UI_DarkGrey, MyPanel.transform);
            CreateLabel(parameter.Choices[i], new Vector3(rect2.width * 0.5f, rect2.height * -0.5f), Mathf.Min(Mathf.Clamp(Mathf.RoundToInt(rect2.width * 0.2f), 8, 30), Mathf.Clamp(Mathf.RoundToInt(rect2.height * 0.4f), 8, 30)), UI_White, parameter.ChoiceButtons[i].transform, UIWidget.Pivot.Center);
        }
    }

    /// <summary>
    /// The entry label always shows the stored PIN as a number.
    /// </summary>
    public void ContainmentSysParameter_UIUpdate(ContainmentSystemParameter_PIN parameter)
    {
        ContainmentSysParameter_UIUpdate_Base(parameter);
        parameter.EntryLabel.text = parameter.CurrentPIN.ToString();
    }

    /// <summary>
    /// The selected choice is dark grey and the others grey; UIInput runs its own colouring for
    /// hover.
    /// </summary>
    public void ContainmentSysParameter_UIUpdate(ContainmentSystemParameter_MultipleChoice parameter)
    {
        ContainmentSysParameter_UIUpdate_Base(parameter);
        for(int i = 0; i < parameter.ChoiceButtons.Length; i++)
        {
            if(parameter.SelectedIndex == i)
            {
                parameter.ChoiceButtons[i].color = UI_DarkGrey;
            }
            else
            {
                parameter.ChoiceButtons[i].color = UI_Grey;
            }
        }
    }

    /// <summary>
    /// A release over a choice selects it, stamps the local change time and pushes it to other
    /// players; clearing the flag limits one release to one choice. The hover test reads
    /// IsCapturingMouse, not the inCapturingMouse argument.
    /// </summary>
    public void ContainmentSysParameter_UIInput(ContainmentSystemParameter_MultipleChoice parameter, bool inCapturingMouse, Vector2 mousePos, PLUIScreen targetScreen)
    {
        bool flag = PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.PRIMARY);
        for(int i = 0; i < parameter.ChoiceButtons.Length; i++)
        {
            Rect uIRectOfWidget = GetUIRectOfWidget(parameter.ChoiceButtons[i]);
            if(IsCapturingMouse && PointWithinUIRect(mousePos, uIRectOfWidget))
            {
                parameter.ChoiceButtons[i].color = UI_DarkGrey;
                if(flag)
                {
                    flag = false;
                    parameter.SelectedIndex = i;
                    parameter.LastLocallyChangedTime = Time.time;
                    parameter.PushUpdateToOtherPlayers();
                }
            }
            else
            {
                parameter.ChoiceButtons[i].color = UI_Grey;
            }
        }
    }

    /// <summary>
    /// Builds a 3×3 keypad labelled 1–9, each cell 30% of the rect and shrunk by 2% of the width on
    /// every side, with rows going down in y. The title sits 85 units and the entry label 40 units
    /// above the rect's position.
    /// </summary>
    public void ContainmentSysParameter_CreateUI(ContainmentSystemParameter_PIN parameter, Rect rect, UISprite MyPanel)
    {
        parameter.NumberButtons = new UITexture[9];
        float width = rect.width * 0.3f;
        float height = rect.height * 0.3f;
        float num = rect.width * 0.02f;
        for(int i = 0; i < parameter.NumberButtons.Length; i++)
        {
            int num2 = i % 3;
            int num3 = i / 3;
            Rect rect2 = new Rect((float)num2 * width, (float)(-num3) * height, width, height);
            rect2.position += rect.position;
            rect2.xMin += num;
            rect2.yMin += num;
            rect2.xMax -= num;
            rect2.yMax -= num;
            parameter.NumberButtons[i] = CreateTexture(PLGlobal.Instance.WhitePixel, rect2.position, rect2.size, UI_DarkGrey, MyPanel.transform);
            CreateLabel((i + 1).ToString(), new Vector3(rect2.width * 0.5f, rect2.height * -0.5f), 24, UI_White, parameter.NumberButtons[i].transform, UIWidget.Pivot.Center);
        }
        parameter.TitleLabel = CreateLabel(parameter.GetStringDisplayName(true), rect.position + new Vector2(rect.width * 0.5f, 85f), 14, UI_Grey, MyPanel.transform, UIWidget.Pivot.Center);
        parameter.EntryLabel = CreateLabel(parameter.CurrentPIN.ToString(), rect.position + new Vector2(rect.width * 0.5f, 40f), 46, UI_White, MyPanel.transform, UIWidget.Pivot.Center);
        parameter.EntryLabel.spacingX = 50;
    }

    /// <summary>
    /// A release over a digit appends it to the entry text; text already 4 or more long starts
    /// over. "12" then 3 gives 123, "1234" then 5 gives 5, and "0" then 7 parses to 7. A failed
    /// parse leaves the PIN unchanged.
    /// </summary>
    public void ContainmentSysParameter_UIInput(ContainmentSystemParameter_PIN parameter, bool inCapturingMouse, Vector2 mousePos, PLUIScreen targetScreen)
    {
        bool flag = PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.PRIMARY);
        for(int i = 0; i < parameter.NumberButtons.Length; i++)
        {
            Rect uIRectOfWidget = GetUIRectOfWidget(parameter.NumberButtons[i]);
            if(IsCapturingMouse && PointWithinUIRect(mousePos, uIRectOfWidget))
            {
                parameter.NumberButtons[i].color = UI_Grey;
                if(flag)
                {
                    flag = false;
                    string text = parameter.EntryLabel.text;
                    if(parameter.EntryLabel.text.Length >= 4)
                    {
                        text = "";
                    }
                    text += (i + 1);
                    if(int.TryParse(text, out var result))
                    {
                        parameter.CurrentPIN = result;
                        parameter.LastLocallyChangedTime = Time.time;
                        parameter.PushUpdateToOtherPlayers();
                        parameter.EntryLabel.text = parameter.CurrentPIN.ToString();
                    }
                }
            }
            else
            {
                parameter.NumberButtons[i].color = UI_DarkGrey;
            }
        }
    }

    /// <summary>
    /// Background and fill start with the same rect. A vertical slider pivots its fill at the
    /// bottom-left so changing its height grows it upward.
    /// </summary>
    public void ContainmentSysParameter_CreateUI(ContainmentSystemParameter_Slider parameter, Rect rect, UISprite MyPanel)
    {
        parameter.SliderBG = CreateTexture(PLGlobal.Instance.WhitePixel, rect.position, rect.size, UI_DarkGrey, MyPanel.transform);
        parameter.FillBG = CreateTexture(PLGlobal.Instance.WhitePixel, rect.position, rect.size, UI_Grey, MyPanel.transform);
        parameter.LevelLabel = CreateLabel("", rect.position, 14, UI_White, MyPanel.transform);
        parameter.TitleLabel = CreateLabel(parameter.GetStringDisplayName(true), rect.position + new Vector2(0f, 25f), 14, UI_White, MyPanel.transform);
        if(!parameter.HorizontalSlider)
        {
            parameter.FillBG.pivot = UIWidget.Pivot.BottomLeft;
        }
    }

    /// <summary>
    /// Fill fraction is (Current - Min) / (Max - Min): Min 0, Max 10, Current 2.5 with a 200-wide
    /// background gives a 50-wide fill. A horizontal label uses two lines only when the fill is
    /// taller than 40.
    /// </summary>
    public void ContainmentSysParameter_UIUpdate(ContainmentSystemParameter_Slider parameter)
    {
        ContainmentSysParameter_UIUpdate_Base(parameter);
        float num = (parameter.Current - parameter.Min) / (parameter.Max - parameter.Min);
        if(parameter.HorizontalSlider)
        {
            parameter.FillBG.width = Mathf.RoundToInt((float)parameter.SliderBG.width * num);
            if(parameter.FillBG.height > 40f)
            {
                parameter.LevelLabel.text = parameter.Current.ToString("0.0") + "\n/" + parameter.Max.ToString("0.0");
            }
            else
            {
                parameter.LevelLabel.text = parameter.Current.ToString("0.0") + " /" + parameter.Max.ToString("0.0");
            }
        }
        else
        {
            parameter.FillBG.height = Mathf.RoundToInt((float)parameter.SliderBG.height * num);
            parameter.LevelLabel.text = parameter.Current.ToString("0.0") + "\n/" + parameter.Max.ToString("0.0");
        }
    }

    /// <summary>
    /// Works only while the primary button is held over the background while capturing, at most
    /// once per 0.1 s after the last local change. Horizontal maps x across the width from Min to
    /// Max. Vertical measures down from the top, so a point a quarter of the height below it gives
    /// Max - 0.25 × (Max - Min): 7.5 for a 0..10 range.
    /// </summary>
    public void ContainmentSysParameter_UIInput(ContainmentSystemParameter_Slider parameter, bool inCapturingMouse, Vector2 mousePos, PLUIScreen targetScreen)
    {
        Rect uIRectOfWidget = GetUIRectOfWidget(parameter.SliderBG);
        if(!PointWithinUIRect(mousePos, uIRectOfWidget) || !inCapturingMouse || !PLInput.Instance.GetButton(PLInputBase.EInputActionName.PRIMARY) || !(Time.time - parameter.LastLocallyChangedTime > 0.1f))
        {
            return;
        }
        float num;
        if(parameter.HorizontalSlider)
        {
            float num2 = (mousePos.x - uIRectOfWidget.xMin) / uIRectOfWidget.width;
            num = Mathf.Lerp(parameter.Min, parameter.Max, num2);
        }
        else
        {
            float num3 = 0f - (mousePos.y - uIRectOfWidget.yMin) / uIRectOfWidget.height;
            num = Mathf.Lerp(parameter.Max, parameter.Min, num3);
        }
        parameter.Current = num;
        parameter.PushUpdateToOtherPlayers();
    }

    /// <summary>
    /// Same layout as the lever: title at 10%, OFF at 70%, ON and the cursor at 90% of the width.
    /// </summary>
    public void ContainmentSysParameter_CreateUI(ContainmentSystemParameter_Toggle parameter, Rect rect, UISprite MyPanel)
    {
        parameter.TitleLabel = CreateLabel(parameter.GetStringDisplayName(true), new Vector3(rect.xMin + rect.width * 0.1f, rect.y), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Left);
        parameter.ToggleCursor = CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(rect.xMin + rect.width * 0.9f, rect.y), new Vector2(rect.width * 0.18f, 35f), UI_White, MyPanel.transform, UIWidget.Pivot.Center);
        parameter.OnLabel = CreateLabel("ON", new Vector3(rect.xMin + rect.width * 0.9f, rect.y), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Center);
        parameter.OffLabel = CreateLabel("OFF", new Vector3(rect.xMin + rect.width * 0.7f, rect.y), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Center);
        parameter.TitleLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
        parameter.OnLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
        parameter.OffLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
    }

    /// <summary>
    /// Same sliding cursor as the lever: toward ON with grey, toward OFF with dark grey, at 7 ×
    /// deltaTime.
    /// </summary>
    public void ContainmentSysParameter_UIUpdate(ContainmentSystemParameter_Toggle parameter)
    {
        ContainmentSysParameter_UIUpdate_Base(parameter);
        if(parameter.IsToggled)
        {
            parameter.ToggleCursor.transform.localPosition = Vector3.Lerp(parameter.ToggleCursor.transform.localPosition, parameter.OnLabel.transform.localPosition, Time.deltaTime * 7f);
            parameter.ToggleCursor.color = Color.Lerp(parameter.ToggleCursor.color, UI_Grey, Time.deltaTime * 7f);
        }
        else
        {
            parameter.ToggleCursor.transform.localPosition = Vector3.Lerp(parameter.ToggleCursor.transform.localPosition, parameter.OffLabel.transform.localPosition, Time.deltaTime * 7f);
            parameter.ToggleCursor.color = Color.Lerp(parameter.ToggleCursor.color, UI_DarkGrey, Time.deltaTime * 7f);
        }
    }

    /// <summary>
    /// The hit boxes become 60×35 centred on each centre-pivot label: xMin moves 30 left and the
    /// width is fixed at 60, while y moves 17.5 up as the top edge for PointWithinUIRect. Holding
    /// the button (not a release) over ON while off switches it on and pushes the change; OFF works
    /// the other way round.
    /// </summary>
    public void ContainmentSysParameter_UIInput(ContainmentSystemParameter_Lever parameter, bool inCapturingMouse, Vector2 mousePos, PLUIScreen targetScreen)
    {
        Rect uIRectOfWidget = GetUIRectOfWidget(parameter.OnLabel);
        Rect uIRectOfWidget2 = GetUIRectOfWidget(parameter.OffLabel);
        uIRectOfWidget.xMin -= 30f;
        uIRectOfWidget2.xMin -= 30f;
        uIRectOfWidget.yMin += 17.5f;
        uIRectOfWidget2.yMin += 17.5f;
        uIRectOfWidget.width = 60f;
        uIRectOfWidget.height = 35f;
        uIRectOfWidget2.width = 60f;
        uIRectOfWidget2.height = 35f;
        if(inCapturingMouse && PointWithinUIRect(mousePos, uIRectOfWidget))
        {
            parameter.OnLabel.alpha = 1f;
            parameter.OnLabel.color = Color.white;
            if(LastHoverButton != parameter.OnLabel)
            {
                LastHoverButton = parameter.OnLabel;
                PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
            }
            if(PLInput.Instance.GetButton(PLInputBase.EInputActionName.PRIMARY) && !parameter.IsToggled)
            {
                mouseUpFrame = false;
                parameter.IsToggled = true;
                parameter.PushUpdateToOtherPlayers();
            }
        }
        else
        {
            if(parameter.OnLabel == LastHoverButton)
            {
                LastHoverButton = null;
            }
            // Labels not under the mouse return to 0.85 alpha; a hovered label is set to full
            // alpha and white.
            parameter.OnLabel.alpha = 0.85f;
        }
        if(inCapturingMouse && PointWithinUIRect(mousePos, uIRectOfWidget2))
        {
            parameter.OffLabel.alpha = 1f;
            parameter.OffLabel.color = Color.white;
            if(LastHoverButton != parameter.OffLabel)
            {
                LastHoverButton = parameter.OffLabel;
                PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
            }
            if(PLInput.Instance.GetButton(PLInputBase.EInputActionName.PRIMARY) && parameter.IsToggled)
            {
                mouseUpFrame = false;
                parameter.IsToggled = false;
                parameter.PushUpdateToOtherPlayers();
            }
        }
        else
        {
            if(parameter.OffLabel == LastHoverButton)
            {
                LastHoverButton = null;
            }
            parameter.OffLabel.alpha = 0.85f;
        }
    }

    /// <summary>
    /// Identical hit boxes and behaviour to the lever input, applied to a toggle parameter.
    /// </summary>
    public void ContainmentSysParameter_UIInput(ContainmentSystemParameter_Toggle parameter, bool inCapturingMouse, Vector2 mousePos, PLUIScreen targetScreen)
    {
        Rect uIRectOfWidget = GetUIRectOfWidget(parameter.OnLabel);
        Rect uIRectOfWidget2 = GetUIRectOfWidget(parameter.OffLabel);
        uIRectOfWidget.xMin -= 30f;
        uIRectOfWidget2.xMin -= 30f;
        uIRectOfWidget.yMin += 17.5f;
        uIRectOfWidget2.yMin += 17.5f;
        uIRectOfWidget.width = 60f;
        uIRectOfWidget.height = 35f;
        uIRectOfWidget2.width = 60f;
        uIRectOfWidget2.height = 35f;
        if(inCapturingMouse && PointWithinUIRect(mousePos, uIRectOfWidget))
        {
            parameter.OnLabel.alpha = 1f;
            parameter.OnLabel.color = Color.white;
            if(LastHoverButton != parameter.OnLabel)
            {
                LastHoverButton = parameter.OnLabel;
                PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
            }
            if(PLInput.Instance.GetButton(PLInputBase.EInputActionName.PRIMARY) && !parameter.IsToggled)
            {
                mouseUpFrame = false;
                parameter.IsToggled = true;
                parameter.PushUpdateToOtherPlayers();
            }
        }
        else
        {
            if(parameter.OnLabel == LastHoverButton)
            {
                LastHoverButton = null;
            }
            parameter.OnLabel.alpha = 0.85f;
        }
        if(inCapturingMouse && PointWithinUIRect(mousePos, uIRectOfWidget2))
        {
            parameter.OffLabel.alpha = 1f;
            parameter.OffLabel.color = Color.white;
            if(LastHoverButton != parameter.OffLabel)
            {
                LastHoverButton = parameter.OffLabel;
                PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
            }
            if(PLInput.Instance.GetButton(PLInputBase.EInputActionName.PRIMARY) && parameter.IsToggled)
            {
                mouseUpFrame = false;
                parameter.IsToggled = false;
                parameter.PushUpdateToOtherPlayers();
            }
        }
        else
        {
            if(parameter.OffLabel == LastHoverButton)
            {
                LastHoverButton = null;
            }
            parameter.OffLabel.alpha = 0.85f;
        }
    }
}
