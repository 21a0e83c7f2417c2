/*
 * Holds the tab menu's singleton reference, its inspector-wired UI references and cached state,
 * and the setup and small click handlers that go with them. Awake registers the instance before
 * anything else runs. Start then snapshots grid positions, button color blocks and child labels,
 * randomizes the starmap core rotations, and sorts the custom-event override texts into numeric
 * order. The TabMenuActive setter acts only on a real change: it resets the crew page and then
 * calls OnToggleTabMenu. The talent arrows step through the server's player list, wrapping around,
 * and stop only on players with TeamID 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SpatialTracking;
using UnityEngine.Events;
using UnityEngine.XR;

public partial class PLTabMenu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened PLTabMenu is the one every static caller
    /// reaches.
    /// </summary>
    public static PLTabMenu Instance;

    /// <summary>
    /// Hidden from the inspector, so it starts false and changes only through code.
    /// </summary>
    [HideInInspector]
    public bool showEnemyBots = false;

    public PLStandaloneInputModule StandaloneInputModule;

    public OVRInputModule vrInputModule;

    public RectTransform TabMenuRoot;

    public RectTransform TabMenuBG;

    public PLStarmap Starmap;

    public Camera FinalCamera;

    public GameObject HailTargetDisplayPrefab;

    public GameObject HailChoiceDisplayPrefab;

    /// <summary>
    /// Built in Start with exactly four entries, indexed 0 to 3, running from white through two
    /// yellow-red blends to pure red; any index above 3 is out of range.
    /// </summary>
    private Color[] DifficultyColors;

    private Canvas MyCanvas;

    private CanvasScaler MyCanvasScaler;

    /// <summary>
    /// Backing field for TabMenuActive. Awake writes it directly so the toggle side effects do not
    /// run during startup.
    /// </summary>
    private bool m_TabMenuActive;

    public RectTransform[] TabObjects;

    public Button[] NavButtons;

    public Text[] NavButtonsText;

    public Image[] NavButtonsBG;

    public Image[] GlitchStatic;

    private int m_CurrentTabIndex;

    public Sprite LockedIconSprite;

    public bool ExpandedComponentView;

    private float TimeSinceExpandedComponentView;

    private float TimeSinceNONExpandedComponentView;

    /// <summary>
    /// Seeded in Start from ExpandedComponentView, so both start out equal.
    /// </summary>
    private bool cachedExpandedComponentView;

    private int m_FrameCounter;

    private int m_CurrentFPS;



    public Image BGTexture;

    public RectTransform BGRight;

    public Image BGOutline;

    private Transform GridToMoveDueToDragging;

    private int GridToMoveDueToDraggingID;

    public ShipComponentDisplay HoverSCD;

    public int LastHoverSCDSetTime;

    private float LastBottomTabMenuCrewUpdate;

    public Text Crew_CreditsCount;

    public Text Crew_CrewLevel;

    public Text Crew_CrewXP;

    public Text Crew_Chaos;

    public Text Crew_FPS;

    public Text Crew_ConnectionInfo;

    public Text Crew_GameInfo;

    public Image Crew_Info;

    public Text ShipRegistrationText;

    public Text CrewFactionText;

    public Text CrewRepLeft;

    public Text CrewRepValue;

    public Text CrewRepDesc;

    public Text LongRangeCommsDisabled;

    public Text ShipLog;

    public Text ShipLogRight;

    public Image ShipLogKnob;

    public Image ShipLogBG;

    public Button AIPrioritiesBtn;

    public Button CaptainCrewBtn;

    public Toggle AutoShipTargetingToggle;

    public Text Crew_AllowanceText;

    public Toggle Crew_EnableAllowance;

    public GameObject Crew_AllowanceControlsRoot;

    public Text Crew_Permissions;

    private bool AllowanceToggle_IsSetup;

    public Image TimedMsgBG;

    public Text TimedMsgText;

    public Image ExpandedComponentsViewBG;

    public Button Crew_StarmapButton;

    /// <summary>
    /// Looked up in Start only when Crew_StarmapButton is assigned; otherwise it stays null.
    /// </summary>
    private Text Crew_StarmapButton_Label;

    public Transform ShipComponentsGrid_Basics;

    public Transform ShipComponentsGrid_Computer;

    public Transform ShipComponentsGrid_Weapons;

    public Transform ShipComponentsGrid_Cargo;

    public Transform ShipComponentsGrid_Thrusters;

    /// <summary>
    /// Each of these five targets is seeded in Start with its grid's starting local position.
    /// </summary>
    public Vector3 ShipComponentsGrid_Basics_TargetLocalPosition;

    public Vector3 ShipComponentsGrid_Computer_TargetLocalPosition;

    public Vector3 ShipComponentsGrid_Weapons_TargetLocalPosition;

    public Vector3 ShipComponentsGrid_Cargo_TargetLocalPosition;

    public Vector3 ShipComponentsGrid_Thrusters_TargetLocalPosition;

    public Transform InventoryGrid;

    public Transform EquipmentGrid;

    public RectTransform InvContent;

    public Text MyInvWeight;

    public Text MyInvName;

    public PLPawnInventoryBase TargetContainer;

    public GameObject ContainerMenu;

    public Text MyInvLabel;

    public Text ContainerLabel;

    public GameObject ContainerGrid;

    public GameObject MyInventoryGrid;

    private PawnItemDisplay prevSelectedPID_Container;

    private PawnItemDisplay prevSelectedPID_MyInventory;

    public Button[] ComponentCategoryButtons;

    public Text[] ComponentCategoryLabels;

    /// <summary>
    /// Captured in Start from the cargo grid's starting local position, the same value the cargo
    /// target position starts with.
    /// </summary>
    private Vector3 DefaultCargoRootLocalPosition;

    public RectTransform OrderDisplayRoot;

    public RectTransform VRSubMenuOrderDisplayRoot;

    public GameObject PersonalCloakButtonRoot;

    public Button[] CaptainOrderGridButtons;

    /// <summary>
    /// Start fills this with one ColorBlock per CaptainOrderGridButtons entry, at the same index.
    /// ColorBlock is a struct, so each entry is a snapshot of the button's starting colors.
    /// </summary>
    private ColorBlock[] CaptainOrderGridButtons_CBs;

    public Text[] CaptainOrderGridLabels;

    public Button[] CaptainAlertGridButtons;

    /// <summary>
    /// Filled the same way as CaptainOrderGridButtons_CBs, but from CaptainAlertGridButtons,
    /// matched by index.
    /// </summary>
    private ColorBlock[] CaptainAlertGridButtons_CBs;

    public Text[] CaptainAlertGridLabels;

    public Button[] OrderDisplay_EquipmentButtons;

    private Text[] OrderDisplay_EquipmentLabels;

    private PLPawnItem[] LastDisplayedItem_EquipmentLabels;

    public Button[] OrderDisplay_FoodButtons;

    private PLPawnItem_Food[] LastDisplayedFood_OrderDisplay_FoodButtons;

    public Text[] OrderDisplay_FoodButtons_HealAmtLabel;

    private Text[] OrderDisplay_FoodLabels;

    private bool cachedIsDisplayingOrderMenu;

    public Image CompInfo;

    public Text SHIP_CompName;

    public Text SHIP_CompType;

    public Text SHIP_CompDesc;

    public Text SHIP_CompStatLeft;

    public Text SHIP_CompStatRight;

    public Text SHIP_CompInfoLeft;

    public Text SHIP_CompInfoRight;

    public Sprite SHIP_SlotSprite;

    public Button SHIP_EquipButton;

    public Button SHIP_DiscardButton;

    public Text SHIP_EquipButtonLabel;

    public Text SHIP_DiscardButtonLabel;

    public Text SHIP_Stats1;

    public Text SHIP_Stats2;

    public Text SHIP_Stats3;

    private ShipComponentDisplay selectedSCD;

    private ShipComponentDisplay prevSelectedSCD;

    /// <summary>
    /// Written by SetComponentCategory exactly as passed, with no range check.
    /// </summary>
    private int SHIP_ComponentCategoryIndex;

    public Image ItemInfo;

    public Text ItemName;

    public Text ItemDesc;

    public Text ItemDescLeft;

    public Text ItemDescRight;

    public Button UseItemButton;

    public Text UseItemText;

    public Button DiscardItemButton;

    public Text DiscardItemText;

    private PawnItemDisplay selectedPID;

    private PawnItemDisplay prevSelectedPID;

    public RectTransform TalentGrid;

    public Text TalentPlayerName;

    public Text TalentPointsAvailable;

    public Sprite TalentBGSprite;

    public Sprite TalentRankSprite;

    public ScrollRect TalentScrollRect;

    public RectTransform TalentScrollContent;

    public GameObject[] CrewPages;

    /// <summary>
    /// Reset to 0 whenever TabMenuActive actually changes value.
    /// </summary>
    private int CrewPageIndex;

    public RectTransform MissionGrid;

    public Button[] MissionButtonTypes;

    /// <summary>
    /// Parallel to MissionButtonTypes. Start fills it with the first Text found under each button,
    /// inactive ones included.
    /// </summary>
    private Text[] MissionButtonLabels;

    public Image MissionInfo;

    public Text MissionName;

    public Text MissionSectorID;

    public Image MissionSectorIDButton;

    public Text MissionDesc;

    public Text MissionRewards;

    public Text MissionEffects;

    public Button AbandonButton;

    public ScrollRect MissionScrollRect;

    public RectTransform MissionScrollContent;

    private PrioritiesDisplay selectedPD;

    private MissionDisplay selectedMD;

    private MissionDisplay prevSelectedMD;

    private float m_LastAIPriorityInfoRequestTime;

    public Sprite OrderFilledSprite;

    public Sprite OrderOutlineSprite;

    public Sprite OrderSideBtnSprite;

    public GameObject ProgramPriDisplayPrefab;

    public GameObject ProgramPriorityGridBG;

    public GameObject NewProgramPriorityMenu;

    public int NewProgram_TargetPriorityType;

    public int NewProgram_TargetPriority;

    public int NewProgram_TargetMetadataIndex;

    public int NewProgram_TargetPlayerID;

    public GameObject NewOverrideMenu;

    public int NewOverride_TargetPriorityType;

    public int NewOverride_TargetPriority;

    public int NewOverride_TargetPlayerID;

    public Button[] NewOverride_CustomEventCategoryButtons;

    public Button NewOverrideBtn;

    private int NewOverride_CustomEventCategory;

    public Text[] AlertLevelOverrideBtnText;

    public Text[] CaptainsOrdersOverrideBtnText;

    public Text[] CustomEventOverrideBtnText;

    private bool Overview_AutoTargetToggleInitialUpdateCompleted;

    private bool Starmap_ToggleInitialUpdateCompleted;

    PriorityOverrideDisplay activeYPod;

    public RectTransform OrderGrid;

    public RectTransform PriorityOverrideGrid;

    public RectTransform PriorityOverrideRoot;

    public RectTransform MetadataRoot;

    public Image ThirdColumn;

    public RectTransform AIDataSaveLoadRoot;

    public GameObject CrewSettingsMenu;

    public Text[] AICrewSettings_EquipLabels;

    public Text OrderAIPlayerName;

    public Button[] AIPageButtons;

    /// <summary>
    /// Parallel to AIPageButtons. Start fills it with the first Text found under each button.
    /// </summary>
    private Text[] AIPageButtonsText;

    public UIInput Overview_ShipNameInput;

    public UISprite Overview_OrderListPopup;

    public UIGrid Overview_OrdersListGrid;

    public Text Overview_OrdersListPlayernameLabel;

    public RectTransform OverviewBG;

    public GameObject Overview_OrderPrefab;

    public Text Overview_CrewCreditsAvailable;

    public Text Overview_CrewCreditsTotal;

    public Texture Overview_OrderCheckedTexture;

    public Texture Overview_OrderUncheckedTexture;

    public UIPopupList Overview_CaptainsOrders_TargetShips;

    public UIPopupList Overview_CaptainsOrders_CrewOrders;

    public UIToggle Overview_CaptainsOrders_AutoTargetMode;

    public UIButton Overview_EditGameSettings;

    public GameObject Crew_ShipRegistrationBG;

    public GameObject Crew_CrewRepBG;

    public GameObject Crew_CrewFactionBG;

    public UIGrid Talents_TalentsListGrid;

    public UIScrollView Talents_ScrollView;

    public Text Talents_TalentsListClassNameLabel;

    public Text Talents_TalentsListAvailablePointsLabel;

    public Image Talents_LeftArrow;

    public Image Talents_RightArrow;

    public GameObject Talents_TalentPrefab;

    public GameObject ResetBotTalentsBtn;

    public Texture Talents_TalentCheckedTexture;

    public Texture Talents_TalentUncheckedTexture;

    public GameObject InvLinePrefab;

    public GameObject ActionBtnPrefab;

    public UIGrid Inv_LocalPlayerScrollGrid;

    public UIScrollView Inv_LocalPlayerScrollView;

    public Text Inv_LocalPlayerWeight;

    public PLPawnInventoryBase Inv_TargetInv;

    public UISprite Inv_TargetInvRoot;

    public UISprite Inv_EquipmentRoot;

    public UISprite Inv_LocalInvRoot;

    public UISprite Inv_TargetInvLabelBG;

    public UISprite Inv_EquipmentLabelBG;

    public UISprite Inv_LocalInvLabelBG;

    public UIGrid Inv_TargetInvScrollGrid;

    public UIScrollView Inv_TargetInvScrollView;

    public UIGrid Inv_ActionGrid;

    public Text Inv_TargetInvNameLabel;

    public PLInvEquipmentSlot[] EquipmentSlots;

    /// <summary>
    /// Start sets this to -1, which lies outside every array index.
    /// </summary>
    public int Inv_HoverOverEquipmentIndex;

    public RectTransform ItemInfoRoot;

    public Text ItemInfoNameLabel;

    public Text ItemInfoDesc;

    public Text ItemInfoDescLabelLeft;

    public Text ItemInfoDescLabelRight;

    private PLPawnItem ItemBeingRenderered;

    private PLPawnItem ItemBeingEquipped;

    public GameObject EquipItemMenu;

    public Text Equipment;

    public Text[] Slots;

    public Image EquipmentSelector;

    private PLPawnItem ItemBeingSent;

    public GameObject SendItemMenu;

    public Text ItemBeingSentName;

    public Text[] SendItem_Targets;

    public Image SendItem_Selector;

    public EInvHoverAreas Inv_HoverOverSection;

    public GameObject InvItemRenderer_ItemRoot;

    public Camera InvRenderer_Camera;

    private GameObject CurrentInvRenderingItem;

    public bool Inv_MouseOverItemImage;

    private Vector3 Inv_ItemImageLastMousePos;

    public PLPawnItem Inv_CurrentDraggedItem;

    public PLPawnItem Inv_HoveringOverItem;

    private bool Inv_HasSetMiniText;

    public Button EditPlayerInvBtn_Reset;

    public Button[] BotInvBtns;

    public Text[] BotInvLabels;

    private PLPlayer TargetPlayerInventory;

    public UIPanel StarmapView;

    public GameObject StarmapTextureRoot;

    public GameObject StarmapTextureInvRoot;

    public Image StarmapTexture;

    private Vector2 Starmap_LastMousePos;

    public Image ShipHeadingTexture;

    public UIToggle Starmap_ToggleShowShops;

    public UIToggle Starmap_ToggleShowCommanders;

    public UIToggle Starmap_ToggleShowWarpNetwork;

    public UIToggle Starmap_ToggleMissions;

    public Text Starmap_SyncLabel;

    public Text Starmap_CUPercent;

    public Text Starmap_WDPercent;

    public Text Starmap_AOGPercent;

    public Text Starmap_InfectedPercent;

    private UISprite WarpLineObject;

    private UISprite WarpLineObjectUnder;

    public Image Starmap_WarpRangeCircle;

    public Text Starmap_SelectedSectorInfoLabel;

    public GameObject DSP_Prefab;

    public GameObject RightArrow;

    public GameObject LeftArrow;

    public PLOverviewPlayerInfoDisplay[] PlayerInfoDisplays;

    public Text Comms_DialogueLabel;

    public UIGrid Comms_TargetGrid;

    public UIGrid Comms_ChoiceGrid;

    public UIScrollView Comms_ChoiceScrollView;

    public UIPanel Comms_ChoiceScrollViewPanel;

    public RectTransform Comms_TargetRoot;

    public RectTransform Comms_TabObject;

    public float PercentGalaxyDiscovered;

    public float LastGalaxyDiscoveredCheckTime;

    /// <summary>
    /// Cleared by ClearAllLineSpritesForLongRangeWarpNetwork.
    /// </summary>
    private bool HasSetupLongRangeWarpNetwork;

    public Image[] Starmap_CoreTextures;

    public Image[] Starmap_CoreFarTextures;

    public Image Starmap_CurrentLocCursor;

    public float Starmap_LineScalar;

    public Image Starmap_GridTextureSmall;

    public RectTransform StarmapTabObject;

    public Texture2D Starmap_DefaultPoint;

    public Texture2D Starmap_GeneralShopPoint;

    public Texture2D Starmap_ExoticShopPoint;

    public Texture2D Starmap_SectorCommanderPoint;

    public Texture2D Starmap_LongRangeWarpPoint;

    public GameObject Starmap_LinePrefab;

    public GameObject Starmap_WaypointPrefab;

    private int m_StarmapUpdateInViewSectorCounter;

    public UISprite CursorVertical;

    public UISprite CursorHorizontal;

    private Vector2 prevRightMousePos;

    public bool IsViewingOrdersList = false;

    public bool IsHoveringOverOrdersList = false;

    public bool IsHoveringOverOrdersChecks = false;

    /// <summary>
    /// Starts at 0. The talent arrow handler moves it between players, and ClickResetBotTalents
    /// reads it to pick its target.
    /// </summary>
    public int TalentsListSelectedPlayerID = 0;

    private float TimeHoverOutApplied;

    public bool turnOnAutoTargetToggle;

    private bool WasInOverviewTabLastFrame;

    private int TEMP_SelectedPriority;

    private int TEMP_SelectedPlayer;

    private bool TEMP_SelectedPlayerIsNULL;

    private float LastTime_AI_Priorities_Sorted;

    private int inputFieldBotAIName_cachedAIPageIndex;

    private int inputFieldBotAIName_cachedPlayerID;

    private float ShipLogLineOffset;

    private const float NonExpandedSSTDScale = 0.78f;

    private const float ExpandedSSTDScale = 1f;

    public GameObject FileDisplayPrefab;

    public PLItemShopMenu ItemShopMenu;

    public PLDialogueMenu DialogueMenu;

    public Text[] FactionRepLabels;

    public UIButton[] MissionTabBtns;

    public Text[] MissionTabLabels;

    public Button AbandonMissionBtn;

    /// <summary>
    /// The mission view setters below store 0 for active, 1 for abandoned and 2 for completed
    /// missions.
    /// </summary>
    private int MissionTabIndex;

    /// <summary>
    /// Unscaled time at which the last bot talent reset request was sent.
    /// </summary>
    private float LastResetBotTalentsClickTime;

    public InputField AIBotInputField;

    public GameObject AIAppearanceMenu;

    public GameObject AISaveLoadMenu;

    public InputField[] CustomCaptainOrderInputFields;

    private bool lastMinutePositing_attachedLastFrame;

    public GameObject[] FragmentPrefabs;

    public GameObject FragmentBGPS;

    public RectTransform FragmentBG;

    public GameObject FragmentCircleBGPrefab;

    public Sprite FragmentCircleBG_Filled;

    public Sprite FragmentCircleBG_Unfilled;

    public Light FragmentLight;

    public const int fragLayer = 4;

    private GameObject hoverGO;

    private GameObject BaseOverrideRoot;

    private Image[] BaseOverrideImages;

    private Text BaseOverrideText;

    private Image OverrideLine;

    private Image OverrideLineTop;

    private Image OverrideLineBottom;

    private RectTransform OverrideLineTopTransform;

    private RectTransform OverrideLineBottomTransform;

    private float LastSetupTime_sortedFoodFromLocalPlayer;

    /// <summary>
    /// Setting the value it already holds does nothing. On a change, the field is stored before
    /// OnToggleTabMenu runs, so that method already sees the new state, and the crew page goes back
    /// to 0.
    /// </summary>
    public bool TabMenuActive
    {
        get
        {
            return this.m_TabMenuActive;
        }
        set
        {
            if (this.m_TabMenuActive != value)
            {
                this.m_TabMenuActive = value;
                this.CrewPageIndex = 0;
                this.OnToggleTabMenu();
            }
        }
    }

    /// <summary>
    /// Scans ProgramMetaDataDisplays in order, skips null entries, and returns the first display
    /// whose Program equals the given byte. It returns null when nothing matches, including when
    /// the collection is empty.
    /// </summary>
    public ProgramMetadataDisplay GetMetaDataDisplayFromProgram(byte program)
    {
        foreach (ProgramMetadataDisplay display in ProgramMetaDataDisplays)
        {
            if ((display != null) && (display.Program == program))
            {
                return display;
            }
        }
        return null;
    }

    /// <summary>
    /// Registers the singleton and sets the backing field directly so the toggle handler is not
    /// called. The input module is then read from this GameObject, replacing any inspector value;
    /// it is null when no OVRInputModule is attached.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        this.m_TabMenuActive = false;
        vrInputModule = GetComponent<OVRInputModule>();
    }

    /// <summary>
    /// Stores the index unchecked. Bounds are left to whatever reads SHIP_ComponentCategoryIndex.
    /// </summary>
    public void SetComponentCategory(int index)
    {
        this.SHIP_ComponentCategoryIndex = index;
    }

    /// <summary>
    /// Destroys the GameObject of each non-null sprite in m_AllLineSpritesForLongRangeWarpNetwork.
    /// It then empties m_AllBGLineSpritesForLongRangeWarpNetwork and clears the setup flag. Unity
    /// defers Destroy to the end of the frame, so the sprites are still present during the rest of
    /// this frame.
    /// </summary>
    public void ClearAllLineSpritesForLongRangeWarpNetwork()
    {
        foreach (UISprite sprite in m_AllLineSpritesForLongRangeWarpNetwork)
        {
            if (sprite != null)
            {
                Destroy(sprite.gameObject);
            }
        }
        m_AllBGLineSpritesForLongRangeWarpNetwork.Clear();
        HasSetupLongRangeWarpNetwork = false;
    }

    /// <summary>
    /// Relies on every inspector array and grid reference being assigned: the grid transforms and
    /// button arrays are used without null checks, and a missing one throws here. The five grid
    /// targets are read before anything can move the grids, so they hold the layout's starting
    /// positions.
    /// </summary>
    private void Start()
    {
        this.cachedExpandedComponentView = this.ExpandedComponentView;
        // Keeps the menu alive across scene loads, which lets Instance stay valid between scenes.
        DontDestroyOnLoad(gameObject);
        this.DefaultCargoRootLocalPosition = this.ShipComponentsGrid_Cargo.transform.localPosition;
        this.ShipComponentsGrid_Basics_TargetLocalPosition = this.ShipComponentsGrid_Basics.localPosition;
        this.ShipComponentsGrid_Weapons_TargetLocalPosition = this.ShipComponentsGrid_Weapons.localPosition;
        this.ShipComponentsGrid_Computer_TargetLocalPosition = this.ShipComponentsGrid_Computer.localPosition;
        this.ShipComponentsGrid_Thrusters_TargetLocalPosition = this.ShipComponentsGrid_Thrusters.localPosition;
        this.ShipComponentsGrid_Cargo_TargetLocalPosition = this.ShipComponentsGrid_Cargo.localPosition;
        // Both popup windows are closed at startup, so the menu opens with neither showing.
        this.CloseNewOverrideWindow();
        this.CloseNewProgramPriorityWindow();
        this.MyCanvas = base.GetComponent<Canvas>();
        this.MyCanvasScaler = base.GetComponent<CanvasScaler>();
        if (this.Crew_StarmapButton != null)
        {
            this.Crew_StarmapButton_Label = this.Crew_StarmapButton.GetComponentInChildren<Text>();
        }

        this.Inv_HoverOverEquipmentIndex = -1;
        this.DifficultyColors = new Color[4];
        this.DifficultyColors[0] = Color.white;
        // Color.yellow is (1, 0.92, 0.016). At t 0.45 the green channel falls to about 0.51, an
        // orange; at t 0.7 it falls to about 0.28, a red-orange.
        this.DifficultyColors[1] = Color.Lerp(Color.yellow, Color.red, 0.45f);
        this.DifficultyColors[2] = Color.Lerp(Color.yellow, Color.red, 0.7f);
        this.DifficultyColors[3] = Color.red;
        this.CaptainOrderGridButtons_CBs = new ColorBlock[this.CaptainOrderGridButtons.Length];
        for (int i = 0; i < this.CaptainOrderGridButtons.Length; i++)
        {
            this.CaptainOrderGridButtons_CBs[i] = this.CaptainOrderGridButtons[i].colors;
        }

        this.CaptainAlertGridButtons_CBs = new ColorBlock[this.CaptainAlertGridButtons.Length];
        for (int j = 0; j < this.CaptainAlertGridButtons.Length; j++)
        {
            this.CaptainAlertGridButtons_CBs[j] = this.CaptainAlertGridButtons[j].colors;
        }

        // Each non-null core texture gets a random spin between -90 and 90 degrees about the
        // forward axis, so the look differs from one session to the next. Null slots are skipped.
        foreach (Image image in this.Starmap_CoreTextures)
        {
            if (image != null)
            {
                image.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(-90f, 90f));
            }
        }

        this.AIPageButtonsText = new Text[AIPageButtons.Length];
        for (int j = 0; j < this.AIPageButtons.Length; j++)
        {
            this.AIPageButtonsText[j] = this.AIPageButtons[j].GetComponentInChildren<Text>();
        }

        foreach (Image image in this.Starmap_CoreFarTextures)
        {
            if (image != null)
            {
                image.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(-90f, 90f));
            }
        }

        this.MissionButtonLabels = new Text[this.MissionButtonTypes.Length];
        for (int j = 0; j < this.MissionButtonTypes.Length; j++)
        {
            // GetComponentsInChildren also searches the button's own GameObject and, with true,
            // inactive children. Index 0 throws when no Text is found.
            this.MissionButtonLabels[j] = this.MissionButtonTypes[j].GetComponentsInChildren<Text>(true)[0];
        }

        // Orders the texts by the integer parsed from each parent's name after its first eleven
        // characters. If those tails read "12" and "3", the sort gives 3 then 12, whereas a text
        // compare would put "12" first. A parent name of eleven characters or fewer, or a
        // non-numeric tail, makes the parse or the Substring throw.
        Array.Sort<Text>(this.CustomEventOverrideBtnText, delegate (Text a, Text b)
        {
            int num = int.Parse(a.transform.parent.name.Substring(11));
            int value = int.Parse(b.transform.parent.name.Substring(11));
            return num.CompareTo(value);
        });
    }

    /// <summary>
    /// Reads the StarmapSectorBufferSize option as an int and skips the value -1. Otherwise the
    /// stored index is mapped to a size through PLGlobal, and ResetDSPBufferSize is called only
    /// when that size differs from the current AllDSPs count. Calls go through Instance rather than
    /// this.
    /// </summary>
    public void ResetAllDSPs()
    {
        if (PLXMLOptionsIO.Instance != null)
        {
            int stringValueAsInt = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("StarmapSectorBufferSize");
            if (stringValueAsInt != -1 && Instance != null && PLGlobal.GetDSPBufferSizeFromIndex(stringValueAsInt) != Instance.AllDSPs.Count)
            {
                Instance.ResetDSPBufferSize(PLGlobal.GetDSPBufferSizeFromIndex(stringValueAsInt));
            }
        }
    }

    public int GetCrewPageIndex()
    {
        return this.CrewPageIndex;
    }


    public void ResetDSPBufferSize(int inSize)
    {

    }

    /// <summary>
    /// Each entry with a live root is removed from the grid, deactivated so it disappears at once
    /// even though Destroy is deferred, and then destroyed. Entries with a null root are simply
    /// dropped when the list is cleared. Reposition then lays out the grid again without them.
    /// </summary>
    private void ClearAllDisplayOrders()
    {
        foreach (DisplayOrder displayOrder in this.Overview_AllDisplayedOrders)
        {
            if (displayOrder != null && displayOrder.Root != null && displayOrder.Root.transform != null)
            {
                this.Overview_OrdersListGrid.RemoveChild(displayOrder.Root.transform);
                displayOrder.Root.SetActive(false);
                UnityEngine.Object.Destroy(displayOrder.Root);
            }
        }
        this.Overview_AllDisplayedOrders.Clear();
        this.Overview_OrdersListGrid.Reposition();
    }

    /// <summary>
    /// Shows active missions and plays the minor click sound; the two setters below follow the same
    /// pattern for indices 1 and 2.
    /// </summary>
    public void SetActiveMissionsAsView()
    {
        this.MissionTabIndex = 0;
        PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
    }

    public void SetAbandonedMissionsAsView()
    {
        this.MissionTabIndex = 1;
        PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
    }

    public void SetCompletedMissionsAsView()
    {
        this.MissionTabIndex = 2;
        PLMusic.PostEvent("play_sx_playermenu_click_minor", base.gameObject);
    }

    /// <summary>
    /// Acts only when the selected ID resolves to a bot whose talents the local player may edit. In
    /// that case it asks the master client to reset the talents over RPC and records the click
    /// time. An ID that resolves to no player leaves everything unchanged.
    /// </summary>
    public void ClickResetBotTalents()
    {
        PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.TalentsListSelectedPlayerID);
        if (playerFromPlayerID != null && playerFromPlayerID.IsBot == true && this.LocalPlayerCanEditTalentsOfPlayer(playerFromPlayerID))
        {
            playerFromPlayerID.photonView.RPC("ServerResetTalents", PhotonTargets.MasterClient, new object[0]);
            this.LastResetBotTalentsClickTime = Time.unscaledTime;
        }
    }

    /// <summary>
    /// The click sound plays even when no server exists. The first loop finds the selected player's
    /// index in AllPlayers and leaves num at -1 when that player is absent.
    /// </summary>
    public void Talents_ClassSelectArrowRelease(bool right)
    {
        PLMusic.PostEvent("play_sx_playermenu_click_arrow", base.gameObject);
        if (PLServer.Instance != null)
        {
            int count = PLServer.Instance.AllPlayers.Count;
            int num = -1;
            int num2 = 0;
            for (num2 = 0; num2 < count; num2++)
            {
                if (PLServer.Instance.AllPlayers[num2] != null && PLServer.Instance.AllPlayers[num2].GetPlayerID() == this.TalentsListSelectedPlayerID)
                {
                    num = num2;
                    break;
                }
            }
            // Visits up to count - 1 other slots, so the current player is never re-chosen. If
            // none of them has TeamID 0, the selection stays as it was.
            for (int i = 1; i < count; i++)
            {
                if (right)
                {
                    // With count 4 and num 2, moving right checks 3, 0 and 1 in that order.
                    num2 = (num + i) % count;
                }
                else
                {
                    // C# % keeps the sign of the left operand, so a negative result is corrected
                    // below. With count 4 and num 0, moving left gives -1 % 4 = -1, which becomes
                    // 3, then 2, then 1.
                    num2 = (num - i) % count;
                }
                if (num2 < 0)
                {
                    num2 += count;
                }
                // Null slots are skipped, and only players with TeamID 0 can be selected.
                if (PLServer.Instance.AllPlayers[num2] != null && PLServer.Instance.AllPlayers[num2].TeamID == 0)
                {
                    this.TalentsListSelectedPlayerID = PLServer.Instance.AllPlayers[num2].GetPlayerID();
                    return;
                }
            }
        }
    }
}
