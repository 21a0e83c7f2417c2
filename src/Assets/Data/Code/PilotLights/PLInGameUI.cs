/*
 * Drives the in-game HUD as a singleton MonoBehaviour whose static methods reach it through
 * Instance and do nothing while it is null. Start finds the missile-lock widgets with a recursive
 * name search, adds input-label helpers to the bottom labels and caches each crew status slot's
 * child widgets into parallel arrays. The tooltip setters rewrite label text only when it changes,
 * and each call stamps the current frame number. Status effects are handled in two passes.
 * ProcessPSE creates or refreshes one UI element per effect and stamps it with the frame, and
 * UpdatePawnStatusEffects then lays out the stamped elements, destroys the rest, prunes the list
 * and re-sorts it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public partial class PLInGameUI : MonoBehaviour
{
	/// <summary>
	/// Assigned in both Awake and Start. Every static method here checks it for null first.
	/// </summary>
	public static PLInGameUI Instance;
	public Canvas NonScaledUIRoot;
	public CanvasScaler NonScaledUIRootScaler;
	public Transform UIMarginScaler_VRCenter;
	public RectTransform UIMarginScaler_VRCenter_RectTransform;
	public Transform UIMarginScaler_VRLeft;
	public RectTransform UIMarginScaler_VRLeft_RectTransform;
	public Transform UIMarginScaler_VRRight;
	public RectTransform UIMarginScaler_VRRight_RectTransform;
	[HideInInspector]
	private bool uIIsHidden;
	public Transform UIAttach;
	public RectTransform ShipInfoGrid;
	public Text ControlsText;
	public Text DebugText;
	public Text CurrentVersionLabel;
	private bool CurrentVersionLabel_LastDisplayedOfflineMode;
	public Text CurrentLevelObjectiveLabel;
	public Image CurrentLevelObjectiveOutline;
	public Text CountdownLabel;
	public Image CountdownBG;
	public Image CountdownIcon;
	public Text CreditsValue;
	public Text CreditsScrolling;
	private float CreditsScrollTime;
	private bool Cached_PurchaseLimitsEnabled;
	private int Cached_AllowanceCredits;
	private float LastCachedCreditsUpdateTime;
	private float LastCreditSFXPlayedTime;
	private float CreditDiffBuffer;
	public Text BiscuitsValue;
	public Text BiscuitsScrolling;
	private float BiscuitsScrollTime;
	private float LastCachedBiscuitsUpdateTime;
	private float LastBiscuitSFXPlayedTime;
	private float BiscuitDiffBuffer;
	public RawImage ScannerImage;
	public Text BottomInfoLabelTop;
	public Text BottomInfoLabel;
	private PLVisualInputLabel BottomInfoLabelTop_VIL;
	private PLVisualInputLabel BottomInfoLabel_VIL;
	public Image ProcessedScrapSuccess_BG;
	public Image ProcessedScrapSuccess_Icon;
	public Text ProcessedScrapSuccess_Label;
	public UILabel CurrentShipLog;
	public Text CurrentOrdersLabel;
	public Image CurrentOrdersBG;
	private CrewWarningTimingInfo lastDisplayedCWTI;
	private DateTime PTCountdownDateTime;
	public Text CrewWarningsLabel;
	public Image CrewWarningsBG;
	public Image CrewWarningsAltBG;
	public Image CrewWarningsAltBG1;
	public Text SkipWarpLabel;
	public Text ActiveItemLabel;
	public Text ActiveItemAmmo;
	private bool activeItemAmmo_DisplayingAmmo;
	private int activeItemAmmo_DisplayedCurrentAmmo;
	private int activeItemAmmo_DisplayedMaxAmmo;
	public Text HealthLabel;
	public Text HealthValueLabel;
	private bool HealthValueLabel_CachedIsEmpty;
	public Image HealthFill;
	public Image HealthFill_Bonus;
	public Image HealthFill_BonusBG;
	public Image HealthFill_BonusSlow;
	public Image SlowHealthFill;
	public Image HealthBarBG;
	public Text O2Label;
	public Text O2ValueLabel;
	private bool O2ValueLabel_CachedIsEmpty;
	public Image O2Fill;
	public Image SlowO2Fill;
	public Text ABLabel;
	public Text ABValueLabel;
	public Image ABFill;
	public Text TempLabel;
	public Text TempValueLabel;
	private bool TempValueLabel_CachedIsEmpty;
	public Image TempFill;
	public float LastTempTextUpdateTime;
	public GameObject TipRoot;
	public Text TipText;
	public GameObject StarmapLegend;
	public GameObject PlayerStatusEffectRoot;
	public GameObject StatusEffectElementPrefab;
	public GameObject OverchargeRoot;
	public Image OverchargeGlow;
	public Image OverchargeFill;
	public Image OverchargeBG;
	public Image OverchargeFG;
	public Text OverchargeText;
	private Color OverchargeFill_OriginalColor;
	private Color OverchargeBG_OriginalColor;
	private Color OverchargeFG_OriginalColor;
	private Color OverchargeText_OriginalColor;
	public GameObject BossUIRoot;
	public Text BossUI_Name;
	public Text BossUI_Title;
	public Text BossUI_HP;
	public Image BossUI_Fill;
	public Image BossUI_SlowFill;
	public Image BossUI_Outline;
	public Text BossUI_TitleTop;
	public Text BossUI_TitleBottom;
	public GameObject Boss_TitleRoot;
	public GameObject Boss_HealthbarRoot;
	private float LastDisplayedBossUITime;
	public PLCombatTarget BossUI_Target;
	public PLShipInfoBase BossUI_SpaceTarget;
	public Text FuelLabel;
	public Image FuelFill;
	public Image FuelFillOut;
	public Image FuelBG;
	public Image FuelMarkers;
	public Text HeatLabel;
	public Image HeatFill;
	public Image HeatFillOut;
	public Image HeatBG;
	public Image HeatMarkers;
	public Text OverheatedText;
	public Text StaminaLabel;
	public Image StaminaFillLeft;
	public Image StaminaFillRight;
	public Image StaminaFillOutLeft;
	public Image StaminaFillOutRight;
	public Image StaminaBG;
	public Image StaminaMarkers;
	public Text RadLabel;
	public Image RadFillLeft;
	public Image RadFillRight;
	public Image RadFillOutLeft;
	public Image RadFillOutRight;
	public Image RadBG;
	public Image RadMarkers;
	public Canvas TooltipCanvas;
	public CanvasScaler TooltipCanvasScaler;
	public Image TooltipMini;
	public Text TooltipMiniLabel;
	public Image TooltipLarge;
	public Text TooltipLargeTopLabel;
	public Text TooltipLargeBottomLabel;
	/// <summary>
	/// The last text applied to the mini label. Comparing against it means the label is only
	/// rewritten when the text really changes.
	/// </summary>
	public string TooltipMiniText;
	/// <summary>
	/// Set to Time.frameCount on every SetTooltipMiniText call, even when the text is unchanged, so
	/// it records the last frame the tip was requested.
	/// </summary>
	public int LastSetFrame_TooltipMiniText;
	public bool ShowTooltipMini;
	public string TooltipLargeTextTop;
	public string TooltipLargeTextBottom;
	public GameObject BarBG;
	public RectTransform BarFill;
	public int LastSetFrame_TooltipLargeText;
	public bool ShowTooltipLarge;
	public bool IsHelpTip;
	/// <summary>
	/// Set by each SetTooltipMiniText call and cleared by HidePersistantMiniTooltip.
	/// </summary>
	private bool PersistantTipMini;
	private bool PersistantTipLarge;
	private Color CurrentShipUIColor_Shields;
	private Color CurrentShipUIColor_Hull;
	public RectTransform MissileLockUI;
	public Text MissileLockTimer;
	public Image MissileLockOnSprite;
	public Image MissileLockOnSystemIcon;
	public Text MissileInfoLabel;
	public Text MissileAmmoLabel;
	public GameObject MissileReloadUI;
	public Image MissileReloadBar;
	public Text MissileReloadTimer;
	public Sprite[] SystemIconSprites;
	public Text GameOverLabel;
	public Text GameOverTimerLabel;
	public GameObject PilotingUIRoot;
	public Text PilotingSpeed;
	public Image PilotingSpeedIndicator;
	public Text PilotingCameraMode;
	public Image PilotingSpeedBGCenter;
	public Text PilotingControlMode;
	public Image BoostFill;
	public Image BoostFillOutline;
	public Text BoostLabel;
	public GameObject PilotAbilityRoot;
	public Text PilotAbility_Key;
	public Text PilotAbility_Action;
	public Text Piloting_ReactorTemp;
	public Text Piloting_ReactorPower;
	public RectTransform ShipIndicators;
	public GameObject ArrowRootPrefab;
	public GameObject[] CrewStatusSlots;
	public GameObject CrewStatusRoot;
	private RectTransform CrewStatusRoot_RectTransform;
	/// <summary>
	/// These arrays run parallel to CrewStatusSlots: index n holds the widgets of slot n. They are
	/// filled in Start, and an entry stays null if its slot has no child with the matching name.
	/// </summary>
	private Text[] CrewStatusSlots_Names;
	private Text[] CrewStatusSlots_HPs;
	private Image[] CrewStatusSlots_Fills;
	private Image[] CrewStatusSlots_SlowFills;
	private Image[] CrewStatusSlots_BGs;
	private Image[] CrewStatusSlots_TalkingImages;
	public UIGrid AllShipsGrid;
	public UIWidget AllShipsGridWidget;
	private Text ShipsTitle;
	private Text BeaconTitle;
	public GameObject RightShipDisplayPrefab;
	private bool CurrentShipActiveScanInProgress;
	public Color DefaultTypeColor;
	private float m_GameOverSucceedTime;
	/// <summary>
	/// Taken from the scaler in Start, before anything here changes the reference resolution.
	/// </summary>
	private Vector2 originalRefResolution;
	private float SlowO2Level;
	public int ReturnMode;
	private long LastBytesIn;
	private long LastBytesOut;
	private long AvgBytesIn;
	private long AvgBytesOut;
	private float LastBytesCheckTime;
	public Transform VRRoot_Left;
	public Transform VRRoot_Center;
	public Transform VRRoot_Right;
	private int LastFrame_OutOfMissionArea;
	private bool evenChatString;
	public float LastChatLabelChangedTime;
	public Text ChatLabel;
	public Text ChatShadowLabel;
	public Text ChatShadow2Label;
	private float LastUpdateChatStringsTime;
	public bool ForceChatTextAsDirty;
	/// <summary>
	/// Searches depth-first and in pre-order below parent, so parent itself is never tested. A
	/// child whose name matches but which lacks a T keeps the search going into its own children
	/// and later siblings. The result is default(T), which is null for components, when nothing
	/// matches. For example, with children A and B, A's subtree is searched fully before B is
	/// tested.
	/// </summary>
	public T GetComponentFromChildOfName<T>(GameObject parent, string name) where T : Component
	{
		foreach (Transform child in parent.transform)
		{
			T comp;
			if (child.name == name)
			{
				T rt = child.GetComponent<T>();
				if (rt != null)
				{
					return rt;
				}
			}
			// The recursion runs for every child, including a name match without the component, so
			// a deeper child with the same name can still be found.
			comp = GetComponentFromChildOfName<T>(child.gameObject, name);
			if (comp != null)
			{
				return comp;
			}
		}
		return default(T);
	}
	private void Start()
	{
		// Widgets assigned in the inspector skip the search. Otherwise the search depends on
		// PLUIOutsideWorldUI.Instance and its Visuals already existing when Start runs.
		if (MissileLockUI == null)
		{
			MissileLockUI = GetComponentFromChildOfName<RectTransform>(PLUIOutsideWorldUI.Instance.Visuals, "MissileLockUI");
			MissileLockTimer = GetComponentFromChildOfName<Text>(PLUIOutsideWorldUI.Instance.Visuals, "MissileLockTimer");
			MissileLockOnSprite = GetComponentFromChildOfName<Image>(PLUIOutsideWorldUI.Instance.Visuals, "LockOnSprite");
			MissileLockOnSystemIcon = GetComponentFromChildOfName<Image>(PLUIOutsideWorldUI.Instance.Visuals, "SystemLockOnIcon");
			MissileInfoLabel = GetComponentFromChildOfName<Text>(PLUIOutsideWorldUI.Instance.Visuals, "MissileInfo");
			MissileAmmoLabel = GetComponentFromChildOfName<Text>(PLUIOutsideWorldUI.Instance.Visuals, "MissileAmmo");
		}
		if (MissileLockUI != null)
		{
			// The lock and reload UI start hidden. The deactivation only happens when the lock
			// root was found.
			MissileLockUI.gameObject.SetActive(value: false);
			MissileReloadUI.SetActive(value: false);
		}
		// Reassigned here as well as in Awake, so Instance points at this object once Start has
		// run.
		Instance = this;
		// Each bottom label gets its own PLVisualInputLabel added at runtime, and the helper
		// targets the label it sits on.
		BottomInfoLabel_VIL = BottomInfoLabel.gameObject.AddComponent<PLVisualInputLabel>();
		BottomInfoLabel_VIL.TargetLabel = BottomInfoLabel;
		BottomInfoLabelTop_VIL = BottomInfoLabelTop.gameObject.AddComponent<PLVisualInputLabel>();
		BottomInfoLabelTop_VIL.TargetLabel = BottomInfoLabelTop;
		// Taken before any scaling work so the scene's value is kept.
		originalRefResolution = NonScaledUIRootScaler.referenceResolution;
		// The prefab is deactivated here, so clones made from it start inactive until
		// CreatePawnStatusEffectUIElementFromPSE activates them.
		StatusEffectElementPrefab.SetActive(value: false);
		UIMarginScaler_VRCenter_RectTransform = UIMarginScaler_VRCenter.GetComponent<RectTransform>();
		UIMarginScaler_VRLeft_RectTransform = UIMarginScaler_VRLeft.GetComponent<RectTransform>();
		UIMarginScaler_VRRight_RectTransform = UIMarginScaler_VRRight.GetComponent<RectTransform>();
		// Snapshots the overcharge widgets' colors as they were set in the scene.
		OverchargeFill_OriginalColor = OverchargeFill.color;
		OverchargeFG_OriginalColor = OverchargeFG.color;
		OverchargeBG_OriginalColor = OverchargeBG.color;
		OverchargeText_OriginalColor = OverchargeText.color;
		CrewStatusSlots_Names = new Text[CrewStatusSlots.Length];
		CrewStatusSlots_HPs = new Text[CrewStatusSlots.Length];
		CrewStatusSlots_Fills = new Image[CrewStatusSlots.Length];
		CrewStatusSlots_SlowFills = new Image[CrewStatusSlots.Length];
		CrewStatusSlots_BGs = new Image[CrewStatusSlots.Length];
		CrewStatusSlots_TalkingImages = new Image[CrewStatusSlots.Length];
		// i is the slot index shared by all six arrays. It advances once per slot, whatever
		// children that slot has.
		int i = 0;
		GameObject[] crewStatusSlots = CrewStatusSlots;
		foreach (GameObject item in crewStatusSlots)
		{
			foreach (Transform child in item.transform)
			{
				string name = child.gameObject.name;
				if (name != null)
				{
					// Inside this switch, continue moves on to the next child. Only "Talking"
					// breaks out to the assignment below it, and unknown names are skipped. So a
					// child named "Fill" fills only CrewStatusSlots_Fills[i], and one named "Icon"
					// is ignored.
					switch (name)
					{
					case "Name":
						CrewStatusSlots_Names[i] = child.GetComponent<Text>();
						continue;
					case "HP":
						CrewStatusSlots_HPs[i] = child.GetComponent<Text>();
						continue;
					case "Fill":
						CrewStatusSlots_Fills[i] = child.GetComponent<Image>();
						continue;
					case "FillSlow":
						CrewStatusSlots_SlowFills[i] = child.GetComponent<Image>();
						continue;
					case "BG":
						CrewStatusSlots_BGs[i] = child.GetComponent<Image>();
						continue;
					case "Talking":
						break;
					default:
						continue;
					}
					CrewStatusSlots_TalkingImages[i] = child.GetComponent<Image>();
				}
			}
			// Advancing once per slot keeps each array's index n aligned with CrewStatusSlots[n].
			i++;
		}
	}
	/// <summary>
	/// True only when both the local pawn and the tab menu exist.
	/// </summary>
	private bool ShouldShowInGameUI()
	{
		return PLNetworkManager.Instance.MyLocalPawn != null && PLTabMenu.Instance != null;
	}
	private void Awake()
	{
		// Setting Instance in Awake lets the static setters work for objects that call them before
		// this component's Start.
		Instance = this;
	}
	/// <summary>
	/// IsHelpTip and the persistence flag are overwritten on every call, even when the text is
	/// unchanged. Only the label write is skipped for identical text.
	/// </summary>
	public static void SetTooltipMiniText(string inText, bool inIsHelpTip = false, bool inIsPersistantTip = false)
	{
		if (Instance != null)
		{
			if (Instance.TooltipMiniText != inText)
			{
				Instance.TooltipMiniText = inText;
				Instance.TooltipMiniLabel.text = inText;
				// The label is disabled for an empty string. A null text differs from "", so it
				// leaves the label enabled.
				Instance.TooltipMiniLabel.enabled = inText != "";
			}
			Instance.IsHelpTip = inIsHelpTip;
			Instance.PersistantTipMini = inIsPersistantTip;
			Instance.LastSetFrame_TooltipMiniText = Time.frameCount;
		}
	}
	public static void SetTooltipLargeText(string inTextTop, string inTextBottom)
	{
		// The short form shows no bar and sets the tip as neither persistent nor a help tip.
		SetTooltipLargeText(inTextTop, inTextBottom, showBar: false, 0f, inIsPersistantTip: false, inIsHelpTip: false);
	}
	public static void SetTooltipLargeText(string inTextTop, string inTextBottom, bool showBar, float barProgress, bool inIsPersistantTip = false, bool inIsHelpTip = false)
	{
		if (Instance != null)
		{
			if (Instance.TooltipLargeTextTop != inTextTop)
			{
				Instance.TooltipLargeTextTop = inTextTop;
				Instance.TooltipLargeTopLabel.text = inTextTop;
				Instance.TooltipLargeTopLabel.enabled = inTextTop != "";
			}
			if (Instance.TooltipLargeTextBottom != inTextBottom)
			{
				Instance.TooltipLargeTextBottom = inTextBottom;
				Instance.TooltipLargeBottomLabel.text = inTextBottom;
				Instance.TooltipLargeBottomLabel.enabled = inTextBottom != "";
			}
			// The bar is shown or hidden on every call. Its width is 100 times barProgress with no
			// clamping: 0.5 gives 50 units and 1.2 gives 120.
			PLGlobal.SafeGameObjectSetActive(Instance.BarBG, showBar);
			if (showBar)
			{
				Instance.BarFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * barProgress);
			}
			Instance.PersistantTipLarge = inIsPersistantTip;
			// IsHelpTip is shared between the mini and large tooltips, so whichever setter ran
			// last decides its value.
			Instance.IsHelpTip = inIsHelpTip;
			Instance.LastSetFrame_TooltipLargeText = Time.frameCount;
		}
	}
	public void CloseTip()
	{
	}
	public static void HidePersistantMiniTooltip()
	{
		if (Instance != null)
		{
			Instance.PersistantTipMini = false;
		}
	}
	public static void HidePersistantLargeTooltip()
	{
		if (Instance != null)
		{
			Instance.PersistantTipLarge = false;
		}
	}
	/// <summary>
	/// Tilts the orders label by a random 2 to 5 degrees around the view axis. Random.Range(0, 2)
	/// returns only 0 or 1 because the integer maximum is exclusive, so the direction is a coin
	/// flip. The method also sets the label's alpha to 0 and posts the crew-order sound on this
	/// object.
	/// </summary>
	public static void OnNewCaptainOrderID()
	{
		if (Instance != null && Instance.CurrentOrdersLabel != null)
		{
			float num = 1f;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				num = -1f;
			}
			Instance.CurrentOrdersLabel.transform.localRotation = Quaternion.AngleAxis(num * UnityEngine.Random.Range(2f, 5f), Vector3.forward);
			Instance.CurrentOrdersLabel.color = FromAlpha(Instance.CurrentOrdersLabel.color, 0f);
			PLMusic.PostEvent("play_sx_playermenu_creworder", Instance.gameObject);
		}
	}
	/// <summary>
	/// IDs 0 to 7 map to fixed localized orders. IDs 8 to 15 map to custom order slots 0 to 7 by
	/// subtracting 8, so ID 10 asks for custom slot 2. Any other ID gives an empty string.
	/// </summary>
	public string GetTextOfCaptainOrderID(int inID)
	{
		switch (inID)
		{
		default:
			return "";
		case 0:
			return PLLocalize.Localize("At Ease", false);
		case 1:
			return PLLocalize.Localize("At Attention", false);
		case 2:
			return PLLocalize.Localize("Hide From Sensors", false);
		case 3:
			return PLLocalize.Localize("Stay Close To Captain", false);
		case 4:
			return PLLocalize.Localize("Offensive Attack", false);
		case 5:
			return PLLocalize.Localize("Abandon Ship", false);
		case 6:
			return PLLocalize.Localize("Board The Enemy", false);
		case 7:
			return PLLocalize.Localize("Repel Invaders", false);
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
		case 15:
			return PLServer.CustomCaptainsOrderText(inID - 8);
		}
	}
	/// <summary>
	/// Linear scan comparing by reference. The overload below does the same for objectives.
	/// </summary>
	private bool IsDisplayingShipInfoIndicator(PLShipInfoBase inShip)
	{
		for (int i = 0; i < CurrentShipIndicatorArrows.Count; i++)
		{
			if (CurrentShipIndicatorArrows[i].Ship == inShip)
			{
				return true;
			}
		}
		return false;
	}
	private bool IsDisplayingShipInfoIndicator(PLSpaceLevelObjective inShip)
	{
		for (int i = 0; i < CurrentShipIndicatorArrows.Count; i++)
		{
			if (CurrentShipIndicatorArrows[i].Objective == inShip)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns the first element bound to this effect instance, compared by reference, skipping
	/// null entries. Returns null when there is none.
	/// </summary>
	private PawnStatusEffectUIElement GetPawnStatusEffectUIElementFromPSE(PawnStatusEffect pse)
	{
		foreach (PawnStatusEffectUIElement displayedPawnStatusEffectUIElement in DisplayedPawnStatusEffectUIElements)
		{
			if (displayedPawnStatusEffectUIElement != null && displayedPawnStatusEffectUIElement.PSE == pse)
			{
				return displayedPawnStatusEffectUIElement;
			}
		}
		return null;
	}
	/// <summary>
	/// The parent is set with the default world-position behaviour, so local position, rotation and
	/// scale are reset afterwards to sit the clone at the root's origin. Fill and Timer stay null
	/// when the clone has no "FillBG" child.
	/// </summary>
	private PawnStatusEffectUIElement CreatePawnStatusEffectUIElementFromPSE(PawnStatusEffect pse)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(StatusEffectElementPrefab);
		gameObject.transform.SetParent(PlayerStatusEffectRoot.transform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(value: true);
		PawnStatusEffectUIElement pawnStatusEffectUIElement = new PawnStatusEffectUIElement();
		pawnStatusEffectUIElement.Root = gameObject;
		pawnStatusEffectUIElement.BG = pawnStatusEffectUIElement.Root.GetComponent<Image>();
		pawnStatusEffectUIElement.StatusName = GetComponentFromChildOfName<Text>(gameObject, "StatusName");
		Transform componentFromChildOfName = GetComponentFromChildOfName<Transform>(gameObject, "FillBG");
		if (componentFromChildOfName != null)
		{
			pawnStatusEffectUIElement.Fill = GetComponentFromChildOfName<Image>(componentFromChildOfName.gameObject, "Fill");
			pawnStatusEffectUIElement.Timer = GetComponentFromChildOfName<Text>(componentFromChildOfName.gameObject, "StatusTime");
		}
		pawnStatusEffectUIElement.PSE = pse;
		pawnStatusEffectUIElement.StatusName.text = PLLocalize.Localize(pse.GetTypeAsString(), false);
		// Registering the element here is what lets the next lookup for the same effect reuse it
		// instead of creating a duplicate.
		DisplayedPawnStatusEffectUIElements.Add(pawnStatusEffectUIElement);
		return pawnStatusEffectUIElement;
	}
	private void ProcessPSE(PawnStatusEffect pse, bool teammatePSE)
	{
		PawnStatusEffectUIElement pawnStatusEffectUIElement = GetPawnStatusEffectUIElementFromPSE(pse);
		if (pawnStatusEffectUIElement == null)
		{
			pawnStatusEffectUIElement = CreatePawnStatusEffectUIElementFromPSE(pse);
		}
		// The frame stamp tells UpdatePawnStatusEffects to keep this element this frame. Elements
		// that are not stamped are destroyed there.
		pawnStatusEffectUIElement.LastActivationFrame = Time.frameCount;
		pawnStatusEffectUIElement.FromTeammate = teammatePSE;
		// num is the remaining time and num2 the total duration, both in ms. At or below zero
		// remaining, the fill and timer keep their last values. For example, with 95500 ms left of
		// 120000, the fill is about 0.796 and 95 s splits into 1 min 35 s, shown as "01:35".
		int num = pawnStatusEffectUIElement.PSE.EndTime - PLServer.Instance.GetEstimatedServerMs();
		int num2 = pawnStatusEffectUIElement.PSE.EndTime - pawnStatusEffectUIElement.PSE.StartTime;
		if (num > 0)
		{
			float fillAmount = Mathf.Clamp01((float)num / (float)num2);
			pawnStatusEffectUIElement.Fill.fillAmount = fillAmount;
			int num3 = num / 1000;
			int num4 = num3 / 60;
			num3 -= num4 * 60;
			pawnStatusEffectUIElement.Timer.text = num4.ToString("D2") + ":" + num3.ToString("D2");
		}
	}
	private void UpdatePawnStatusEffects()
	{
		// Effects are processed only while the local pawn is alive and the starmap is closed.
		// Otherwise nothing is stamped this frame, and every displayed element is destroyed below.
		if (PLNetworkManager.Instance.MyLocalPawn != null && !PLNetworkManager.Instance.MyLocalPawn.IsDead && !PLStarmap.Instance.IsActive)
		{
			foreach (PawnStatusEffect myStatusEffect in PLNetworkManager.Instance.MyLocalPawn.MyStatusEffects)
			{
				if (myStatusEffect != null)
				{
					ProcessPSE(myStatusEffect, teammatePSE: false);
				}
			}
			foreach (PawnStatusEffect myStatusEffects_FromTeammate in PLNetworkManager.Instance.MyLocalPawn.MyStatusEffects_FromTeammates)
			{
				if (myStatusEffects_FromTeammate != null)
				{
					ProcessPSE(myStatusEffects_FromTeammate, teammatePSE: true);
				}
			}
		}
		if (DisplayedPawnStatusEffectUIElements.Count <= 0)
		{
			return;
		}
		float num = 0f;
		// Stamped elements stack downward from y 0 at x 15, 45 units apart. Teammate effects are
		// drawn at 0.8 scale with a green background. Multiplying a Color by 0.75 scales all four
		// channels, so the black background becomes alpha 0.75 and the green becomes (0, 0.6, 0,
		// 0.75).
		float d = 45f;
		foreach (PawnStatusEffectUIElement displayedPawnStatusEffectUIElement in DisplayedPawnStatusEffectUIElements)
		{
			if (displayedPawnStatusEffectUIElement != null)
			{
				if (Time.frameCount == displayedPawnStatusEffectUIElement.LastActivationFrame)
				{
					displayedPawnStatusEffectUIElement.Root.transform.localPosition = new Vector3(15f, num);
					displayedPawnStatusEffectUIElement.Root.transform.localScale = ((!displayedPawnStatusEffectUIElement.FromTeammate) ? 1f : 0.8f) * Vector3.one;
					displayedPawnStatusEffectUIElement.BG.color = ((!displayedPawnStatusEffectUIElement.FromTeammate) ? Color.black : new Color(0f, 0.8f, 0f)) * 0.75f;
					num -= d;
				}
				else
				{
					// Root is nulled after destroying it so the RemoveAll below drops the element.
					// The list itself is not changed inside the foreach, because that would throw.
					UnityEngine.Object.Destroy(displayedPawnStatusEffectUIElement.Root);
					displayedPawnStatusEffectUIElement.Root = null;
				}
			}
		}
		// Also removes elements whose effect reference is null.
		DisplayedPawnStatusEffectUIElements.RemoveAll((PawnStatusEffectUIElement item) => item == null || item.Root == null || item.PSE == null);
		// Sorting puts own effects before teammate ones (false sorts before true), then orders by
		// type, then by start time. Layout used the order from before this sort, so the new order
		// takes effect on the next frame's layout.
		DisplayedPawnStatusEffectUIElements.Sort(delegate(PawnStatusEffectUIElement a, PawnStatusEffectUIElement b)
		{
			if (a.FromTeammate != b.FromTeammate)
			{
				return a.FromTeammate.CompareTo(b.FromTeammate);
			}
			return (a.PSE.Type != b.PSE.Type) ? a.PSE.Type.CompareTo(b.PSE.Type) : a.PSE.StartTime.CompareTo(b.PSE.StartTime);
		});
	}
}
