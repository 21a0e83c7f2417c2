/*
 * Runs the character appearance menu. It keeps a hidden preview player and a preview pawn on layer
 * 23 in front of the canvas. Colour pickers, thumbnail buttons and race or gender choices write
 * into that player's custom pawn data. Each LateUpdate, HandlePreviewPawn creates or recreates the
 * preview objects and seeds them from the saved options or from MenuTarget. It then saves to XML
 * offline, or copies the data into MenuTarget when editing is allowed, and stamps
 * LastCanEditFrame. The hair, eye and body pickers, randomize, race changes and thumbnail buttons
 * act only while that stamp is at most one frame old. HandleButtonListAndThumbnails builds the
 * paged thumbnail grid for the open tab and records which cosmetics have been opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using AdvancedColorPicker;

public partial class PLUIPawnAppearanceMenu : PLUIMenu
{
	/// <summary>
	/// Assigned in Awake, so the last instance to wake is the one held here.
	/// </summary>
	public static PLUIPawnAppearanceMenu Instance;

	public Camera PreviewAppearanceCamera;

	public PLCustomPawn_ThumbnailRenderer ThumbnailRenderer;

	public PLUnlockCosmeticManager UnlockCosmeticManager;

	/// <summary>
	/// Number of thumbnail buttons per page. List positions from ThumbnailPageIndex * this up to
	/// (ThumbnailPageIndex + 1) * this - 1 are shown; with 12, page 1 shows positions 12 to 23.
	/// </summary>
	public int ThumbnailPerPageCount = 12; //12

	/// <summary>
	/// Not clamped when changed. LateUpdate hides the next and previous buttons at the edges, and
	/// OpenTab resets it to 0.
	/// </summary>
	public int ThumbnailPageIndex;

	private Canvas MyCanvas;

	public ColorPicker HairColorPicker;

	public ColorPicker LipColorPicker;

	public ColorPicker EyeColorPicker;

	public ColorPicker BodyColorPicker;

	public ColorPicker BodyAltColorPicker;

	public Button NextPageBtn;

	public Button PrevPageBtn;

    /// <summary>
    /// Player whose appearance is being edited, or null to edit the local saved appearance. Exit
    /// clears it, and Update reinitialises the preview whenever it changes.
    /// </summary>
    public PLPlayer MenuTarget;
	public GameObject CantEditWarning;
	public GameObject OpeningPS;

	public Button[] SkinColorButtons;

	private Texture2D SkinColors_CachedTexture;

	public GameObject[] RaceDescriptions;

	public Quaternion PreviewPawnRotationOffset;

	public GameObject FactionPreviewRoot;
	/// <summary>
	/// Frame at which HandlePreviewPawn last allowed editing. Edit paths check Time.frameCount
	/// minus this is below 2, so a stamp at frame 100 allows edits in frames 100 and 101 only.
	/// </summary>
	int LastCanEditFrame;
	bool cached_targetGenderIsMaleDefault;
	/// <summary>
	/// Race and gender defaults from the last HandlePreviewPawn call; a change sets
	/// shouldRunInitOnPlayerData. Race starts at -1, so the first comparison differs from any
	/// non-negative default read.
	/// </summary>
	int cached_targetRaceIDDefault = -1;
	/// <summary>
	/// Renderers of the preview pawn whose materials are forced to the LIGHTING_OFF keyword each
	/// frame. Filled on spawn and refilled at random in about one call in 500.
	/// </summary>
	List<Renderer> PreviewPawn_Renderers = new List<Renderer>();
	/// <summary>
	/// Starts at float.MinValue so Update's "more than 2 seconds since" check passes on the first
	/// frame.
	/// </summary>
	float LastNewItemVisualsUpdateTime = float.MinValue;
	/// <summary>
	/// While true, HandlePreviewPawn reseeds race, gender and custom pawn data before it spawns a
	/// preview pawn, saves to XML or copies data to MenuTarget. It is cleared once the reseed
	/// starts.
	/// </summary>
	bool shouldRunInitOnPlayerData = true;
	public HoverButton FaceButton;
	/// <summary>
	/// Cleared whenever the picker colours must be reloaded from pawn data;
	/// UpdateUIFromCurrentSettingsIfNecessary sets it again after reloading.
	/// </summary>
	bool UIHasBeenSetupForCurrentPlayer;

	/// <summary>
	/// Layer shared by the canvas, its children and the preview pawn. It is the only layer the
	/// preview camera culls in.
	/// </summary>
	public const int PreviewAppearanceMenuLayer = 23;

	PLPawn PreviewPawn;
	PLCustomPawn_Male PreviewPawn_MaleCustom;
	PLCustomPawn_Female PreviewPawn_FemaleCustom;

	/// <summary>
	/// 0 is the general tab; LateUpdate maps 1 to face, 2 to hair, 3 to facial hair and 4 to
	/// accessories, and the uniform list is built only when this is 5.
	/// </summary>
	int TabIndex;
	public GameObject[] Tabs;
	public Button[] TabButtons;

	public GameObject[] NewItemVisuals;
	public GameObject HumanMale_NewItemVisual;
	public GameObject HumanFemale_NewItemVisual;
	public GameObject Sylvassi_NewItemVisual;
	public GameObject Robot_NewItemVisual;

	/// <summary>
	/// Built in Start. Update gives the current tab's button the active block and every other tab
	/// button the inactive one.
	/// </summary>
	ColorBlock ActiveTabButtonColors;
	ColorBlock InactiveTabButtonColors;

	void Awake ()
	{
		Instance = this;
	}

	public override void Start ()
	{
		base.Start();
		// Two unlit material instances. Update tints the hair-preview one with the pawn's hair
		// colour and texture, and it is used for hair, facial hair and eyebrow thumbnails.
		customLightingMat = new Material(Shader.Find("Custom/CustomLightingShader"));
		customLightingMat_HairPreview = new Material(Shader.Find("Custom/CustomLightingShader"));
		customLightingMat.DisableKeyword("LIGHTING_ON");
		customLightingMat.EnableKeyword("LIGHTING_OFF");
		customLightingMat_HairPreview.DisableKeyword("LIGHTING_ON");
		customLightingMat_HairPreview.EnableKeyword("LIGHTING_OFF");
		// The true argument includes inactive children, so the canvas is found even while the menu
		// is hidden.
		MyCanvas = this.GetComponentInChildren<Canvas>(true);
		// 1 << 23 sets only bit 23, so this camera draws only objects on the preview layer.
		PreviewAppearanceCamera.cullingMask = 1 << PreviewAppearanceMenuLayer;
		// Keeps the menu across scene loads. HandlePreviewPawn marks the preview pawn and player
		// the same way.
		DontDestroyOnLoad(this.gameObject);
		HairColorPicker.OnColorChanged.AddListener(new UnityAction<Color>(this.HairColorChanged));
		LipColorPicker.OnColorChanged.AddListener(new UnityAction<Color>(this.LipColorChanged));
		EyeColorPicker.OnColorChanged.AddListener(new UnityAction<Color>(this.EyeColorChanged));
		BodyColorPicker.OnColorChanged.AddListener(new UnityAction<Color>(this.BodyColorChanged));
		BodyAltColorPicker.OnColorChanged.AddListener(new UnityAction<Color>(this.AltBodyColorChanged));
		// The canvas and every descendant go on the preview layer so the preview camera renders
		// the UI as well as the pawn.
		MyCanvas.gameObject.layer = PreviewAppearanceMenuLayer;
		ChangeLayerOfChildren(MyCanvas.transform);
		// Starts the pawn turned 180 degrees about Y from the canvas rotation. RotateLeft and
		// RotateRight change this in 30 degree steps.
		PreviewPawnRotationOffset = Quaternion.Euler(0, 180, 0);

		OVRRaycaster ovr_r = MyCanvas.GetComponent<OVRRaycaster>();
		if (ovr_r != null)
		{
			// Makes the VR raycaster use the preview layer as its blocking layer mask, so the
			// menu's own objects on that layer are collidable.
			ovr_r.SetBlockingLayerMask(1 << PreviewAppearanceMenuLayer); //Menu layer collidable
		}

		// Multiplying a Color by a float scales alpha too: Color.gray * 0.8f is (0.4, 0.4, 0.4,
		// 0.8).
		InactiveTabButtonColors.normalColor = Color.gray * 0.8f;
		InactiveTabButtonColors.highlightedColor = Color.white * 0.8f;
		InactiveTabButtonColors.colorMultiplier= 1;

		ActiveTabButtonColors.normalColor = Color.white * 0.8f;
		ActiveTabButtonColors.selectedColor= Color.white;
		ActiveTabButtonColors.highlightedColor = Color.white;
		ActiveTabButtonColors.colorMultiplier = 1;

		// Badges stay hidden until Update's first periodic check decides them.
		PLGlobal.SafeGameObjectSetActive(NewItemVisuals[0], false);
		PLGlobal.SafeGameObjectSetActive(NewItemVisuals[1], false);
		PLGlobal.SafeGameObjectSetActive(NewItemVisuals[2], false);
		PLGlobal.SafeGameObjectSetActive(NewItemVisuals[3], false);

		PLGlobal.SafeGameObjectSetActive(HumanMale_NewItemVisual, false);
		PLGlobal.SafeGameObjectSetActive(HumanFemale_NewItemVisual, false);
		PLGlobal.SafeGameObjectSetActive(Sylvassi_NewItemVisual, false);
		PLGlobal.SafeGameObjectSetActive(Robot_NewItemVisual, false);
	}

	/// <summary>
	/// Depth-first recursion that sets the preview layer on every descendant of parent, though not
	/// on parent itself.
	/// </summary>
	void ChangeLayerOfChildren(Transform parent)
	{
		foreach(Transform child in parent)
		{
			child.gameObject.layer = PreviewAppearanceMenuLayer;
			ChangeLayerOfChildren(child);
		}
	}

	/// <summary>
	/// Stores the colour as 0–255 integers in data slots 9, 10 and 11, the same slots
	/// UpdateUIFromCurrentSettingsIfNecessary reads back. For example, r = 0.2 becomes
	/// RoundToInt(51) = 51. The change is ignored outside the edit window or without pawn data.
	/// </summary>
	public void HairColorChanged(Color color)
	{
		if (Time.frameCount - LastCanEditFrame < 2 && PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.r * 255), 9);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.g * 255), 10);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.b * 255), 11);
		}
	}
	/// <summary>
	/// Same conversion as HairColorChanged, into slots 23 to 25.
	/// </summary>
	public void EyeColorChanged(Color color)
	{
		if (Time.frameCount - LastCanEditFrame < 2 && PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.r * 255), 23);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.g * 255), 24);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.b * 255), 25);
		}
	}

	/// <summary>
	/// Same conversion, into slots 29 to 31, which back BodyColorPicker.
	/// </summary>
	public void BodyColorChanged(Color color)
	{
		if (Time.frameCount - LastCanEditFrame < 2 && PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.r * 255), 29);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.g * 255), 30);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.b * 255), 31);
		}
	}
	/// <summary>
	/// Same conversion, into slots 32 to 34, which back BodyAltColorPicker.
	/// </summary>
	public void AltBodyColorChanged(Color color)
	{
		if (Time.frameCount - LastCanEditFrame < 2 && PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.r * 255), 32);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.g * 255), 33);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.b * 255), 34);
		}
	}
	/// <summary>
	/// Unlike the other pickers, this one does not check the edit window. It writes slots 17 to 19
	/// only when the preview player is not male, matching HandlePreviewPawn, which shows this
	/// picker only in that case.
	/// </summary>
	public void LipColorChanged(Color color)
	{
		if (PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null && !PreviewPlayer.Gender_IsMale)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.r * 255), 17);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.g * 255), 18);
			PreviewPlayer.GetCurrentCustomPawnData().SetData(Mathf.RoundToInt(color.b * 255), 19);
		}
	}

	/// <summary>
	/// Randomizes the current pawn data, then clears and reruns the UI setup so the pickers show
	/// the new colours at once. It resets all thumbnails and picks a random faction; Random.Range
	/// with int bounds excludes the maximum, so the faction is 0 to 3.
	/// </summary>
	public void ClickRandomize()
	{
		if (Time.frameCount - LastCanEditFrame < 2 && PreviewPlayer != null && PreviewPawn.CustomPawn != null)
		{
			PreviewPlayer.RandomizeCustomPawnData(PreviewPawn.CustomPawn, PreviewPlayer.GetCurrentCustomPawnData());
			UIHasBeenSetupForCurrentPlayer = false;
			UpdateUIFromCurrentSettingsIfNecessary();
			ThumbnailRenderer.ResetAllThumbnails();
			PreviewPlayer.FactionID = (ObscuredInt)UnityEngine.Random.Range(0, 4);
			PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);
		}
	}

	/// <summary>
	/// No upper bound here. LateUpdate hides this button once no buttons remain past the current
	/// page.
	/// </summary>
	public void ClickNextPage()
	{
		ThumbnailPageIndex++;

		PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);
	}

	/// <summary>
	/// LateUpdate hides the previous button once the index reaches 0.
	/// </summary>
	public void ClickPrevPage()
	{
		ThumbnailPageIndex--;

		PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);
	}

	/// <summary>
	/// A full reset, so the pickers reload and the preview data is reseeded the next time
	/// HandlePreviewPawn runs.
	/// </summary>
	public override void Enter()
	{
		base.Enter();
		ResetMenuOrientation(false);
	}

	/// <summary>
	/// Clearing MenuTarget makes Update see a target change on the next frame. It then destroys the
	/// preview pawn and requests a reseed.
	/// </summary>
	public override void Exit()
	{
		base.Exit();
		shouldRunInitOnPlayerData = true;
        MenuTarget = null;
	}

	public void ClickClose()
	{
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
		PLMusic.PostEvent("play_titlemenu_ui_exit", gameObject);
	}

	/// <summary>
	/// Places the canvas in front of the centre eye anchor. With false, it also marks the UI and
	/// player data for reinitialisation. LateUpdate calls this with true each frame outside XR, so
	/// the canvas follows the camera.
	/// </summary>
	public void ResetMenuOrientation(bool justUpdateOrientation = false)
	{
		if (!justUpdateOrientation)
		{
			UIHasBeenSetupForCurrentPlayer = false;
			shouldRunInitOnPlayerData = true;
		}
		// CanvasCameraOffset is in eye-anchor local space, so the canvas keeps the same position
		// relative to the view.
		MyCanvas.transform.position = PLCameraSystem.GetCenterEyeAnchor().TransformPoint(CanvasCameraOffset);
		// In XR, or while the class selection menu is showing, only the eye's yaw is kept, so the
		// canvas stays upright. Otherwise it copies the full eye rotation.
		if (PLSteamVR_AllPlatforms.XRSettingsenabled || PLUIClassSelectionMenu.Instance.Visuals.activeSelf)
		{
			MyCanvas.transform.rotation = Quaternion.Euler(0, PLCameraSystem.GetCenterEyeAnchor().rotation.eulerAngles.y, 0);
		}
		else
		{
            MyCanvas.transform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation;
		}
		// A world-space canvas is mirrored on X while the local reflection flip is active, and
		// unmirrored otherwise. The sign checks make repeated calls leave the scale unchanged.
		if (MyCanvas.renderMode == RenderMode.WorldSpace && PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			if (MyCanvas.transform.localScale.x > 0)
			{
				Vector3 temp = MyCanvas.transform.localScale;
				temp.x = -temp.x;
				MyCanvas.transform.localScale = temp;
			}
		}
		else
		{
			if (MyCanvas.transform.localScale.x < 0)
			{
				Vector3 temp = MyCanvas.transform.localScale;
				temp.x = -temp.x;
				MyCanvas.transform.localScale = temp;
			}
		}
	}

	/// <summary>
	/// Widens the field of view for narrow screens. Aspect 1.0 gives 60 + 0.4 * 50 = 80. A 4:3
	/// screen (1.333) gives about 63.3. At 1.4 or wider it stays at 60, and the extra is capped at
	/// 50 once the aspect is 0.4 or less.
	/// </summary>
	public float GetTargetFOVForMenu()
	{
		float aspect = (float)Screen.width / (float)Screen.height;
		if (aspect < 1.4f)
		{
			return 60f + Mathf.Clamp01(1.4f - aspect) * 50f;
		}
		return 60f;
	}

	/// <summary>
	/// Returns true at the first unlock entry that is available, belongs to this pawn cosmetic type
	/// and has not been opened yet. Null entries are skipped, and an empty list gives false.
	/// </summary>
	public bool AreNewItemsAvailableForType(int pawnCosmeticType)
	{
		foreach (UnlockInfo_Internal info in UnlockCosmeticManager.GetUnlockInfo())
		{
			if (info != null && info.Data.IsAvailable && info.PawnType == pawnCosmeticType && !PLGameProgressManager.Instance.IsCosmeticItemOpened(pawnCosmeticType, info.CosmeticType, info.CosmeticID))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same search, narrowed to one cosmetic category. Update uses it for the per-tab badges.
	/// </summary>
	public bool AreNewItemsAvailableForType(int pawnCosmeticType, UnlockCosmeticType cosmeticType)
	{
		foreach (UnlockInfo_Internal info in UnlockCosmeticManager.GetUnlockInfo())
		{
			if (info != null && info.Data.IsAvailable && info.PawnType == pawnCosmeticType && info.CosmeticType == (int)cosmeticType && !PLGameProgressManager.Instance.IsCosmeticItemOpened(pawnCosmeticType, (int)cosmeticType, info.CosmeticID))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Offsets in canvas local space. HandlePreviewPawn uses the face offset while tabs 1 to 4 are
	/// open and the body offset otherwise.
	/// </summary>
	public Vector3 PreviewPawn_Offset_Body;
	public Vector3 PreviewPawn_Offset_Face;
	public Vector3 CanvasCameraOffset;

	Material customLightingMat;
	Material customLightingMat_HairPreview;

	/// <summary>
	/// Reused each frame and refilled from the preview pawn before each
	/// HandleButtonListAndThumbnails call.
	/// </summary>
	meshSrc faceMeshSrc;
	meshSrc hairMeshSrc;
	meshSrc accessoryMeshSrc;
	meshSrc facialHairMeshSrc;
	meshSrc uniformMeshSrc;

	/// <summary>
	/// MenuTarget as of the last Update, used to detect a change of target.
	/// </summary>
	PLPlayer cachedMenuTarget;

	/// <summary>
	/// Per-race thumbnail offsets. HandlePreviewPawn copies one pair into Thumbnail_HairOffset and
	/// Thumbnail_BodyOffset by RaceID: 0 human, 1 Sylvassi, 2 robot, and human for any other value.
	/// The robot neck offset is always used for a neck renderer.
	/// </summary>
	public Vector3 Thumbnail_HairOffset_Human;
	public Vector3 Thumbnail_BodyOffset_Human;
	public Vector3 Thumbnail_HairOffset_Sylvassi;
	public Vector3 Thumbnail_BodyOffset_Sylvassi;
	public Vector3 Thumbnail_HairOffset_Robot;
	public Vector3 Thumbnail_BodyOffset_Robot;
	public Vector3 Thumbnail_NeckOffset_Robot;
	Vector3 Thumbnail_HairOffset;
	Vector3 Thumbnail_BodyOffset;

	/// <summary>
	/// HandlePreviewPawn runs before the page buttons are decided, because it stamps
	/// LastFrameProcessed_IgnorePagination on this frame's buttons, and the count below depends on
	/// those stamps.
	/// </summary>
	protected void LateUpdate()
	{
		if (!PLSteamVR_AllPlatforms.XRSettingsenabled)
		{
			ResetMenuOrientation(true);
		}
		HandlePreviewPawn();
		if (Visuals.activeSelf)
		{
			if (TabIndex == 0) //General Tab
			{
				PLGlobal.SafeGameObjectSetActive(NextPageBtn.gameObject, false);
				PLGlobal.SafeGameObjectSetActive(PrevPageBtn.gameObject, false);
				if (PreviewPlayer != null)
				{
					// Shows exactly one description for race IDs 0, 1 and 2.
					PLGlobal.SafeGameObjectSetActive(RaceDescriptions[0], PreviewPlayer.RaceID == 0);
					PLGlobal.SafeGameObjectSetActive(RaceDescriptions[1], PreviewPlayer.RaceID == 1);
					PLGlobal.SafeGameObjectSetActive(RaceDescriptions[2], PreviewPlayer.RaceID == 2);
				}
			}
			else
			{
				List<PreviewButton_WithThumb> targetList = null;
				switch (TabIndex)
				{
					case 1: //Face
						targetList = faceButtons;
						break;
					case 2: //Hair
						targetList = hairButtons;
						break;
					case 4: //Accs
						targetList = accessoryButtons;
						break;
					case 3: //Facial hair
						targetList = facialHairButtons;
						break;
				}

				if (targetList != null)
				{
					// Counts buttons whose ID fits the current mesh source this frame, across all
					// pages. Buttons left over from a race with more items are not counted.
					int numBtnsProcessedThisFrame = 0;
					foreach (PreviewButton_WithThumb preview in targetList)
					{
						if (preview!=null && preview.LastFrameProcessed_IgnorePagination == Time.frameCount)
						{
							numBtnsProcessedThisFrame++;
						}
					}

					// The next button shows when more buttons exist than fit up to the end of this
					// page. With 12 per page on page 0, 30 buttons give 30 > 12, so it is shown;
					// on page 2 the limit is 36, so it is hidden.
					int maxIndex = (ThumbnailPageIndex + 1) * ThumbnailPerPageCount;
					PLGlobal.SafeGameObjectSetActive(NextPageBtn.gameObject, numBtnsProcessedThisFrame > maxIndex);
					PLGlobal.SafeGameObjectSetActive(PrevPageBtn.gameObject, ThumbnailPageIndex > 0);
				}
			}
		}
	}

	/// <summary>
	/// Runs per-frame bookkeeping: the hair preview material, the edit warning, detecting a new
	/// MenuTarget, new-item badges every 2 seconds, tab visibility, and a picker reload if one is
	/// pending.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (Visuals.activeSelf)
		{
			// The faction preview choice is offered only when there is no server instance.
			PLGlobal.SafeGameObjectSetActive(FactionPreviewRoot, PLServer.Instance == null);
			if (PreviewPlayer != null && PreviewPawn != null && PreviewPawn.CustomPawn != null)
			{
				customLightingMat_HairPreview.color = PreviewPawn.CustomPawn.HairColor;
				// The texture is copied only while the material has none, so a texture set once is
				// kept.
				if (PreviewPawn.MySkinnedMeshRenderer != null && customLightingMat_HairPreview.mainTexture == null)
				{
					customLightingMat_HairPreview.mainTexture = PreviewPawn.MySkinnedMeshRenderer.material.mainTexture;
				}
			}
		}

		// The warning appears once more than two frames have passed since the last edit stamp: for
		// a stamp at frame 100, from frame 103.
		PLGlobal.SafeGameObjectSetActive(CantEditWarning, (Time.frameCount - LastCanEditFrame > 2));
		// On a new target, the old preview pawn is destroyed and the data reseeded, so the pawn is
		// rebuilt from the new target.
		if (cachedMenuTarget != MenuTarget)
		{
			cachedMenuTarget = MenuTarget;
			shouldRunInitOnPlayerData = true;
			if (PreviewPawn != null) Destroy(PreviewPawn.gameObject);
		}

		if (PreviewPawn != null && PreviewPlayer != null && Time.time - LastNewItemVisualsUpdateTime > 2.0f)
		{
			LastNewItemVisualsUpdateTime = Time.time;

			// Uses indices 0 to 4, one badge per cosmetic category tab.
			PLGlobal.SafeGameObjectSetActive(NewItemVisuals[0], AreNewItemsAvailableForType(PreviewPlayer.GetPawnCosmeticType(), UnlockCosmeticType.E_FACE));
			PLGlobal.SafeGameObjectSetActive(NewItemVisuals[1], AreNewItemsAvailableForType(PreviewPlayer.GetPawnCosmeticType(), UnlockCosmeticType.E_HAIR));
			PLGlobal.SafeGameObjectSetActive(NewItemVisuals[2], AreNewItemsAvailableForType(PreviewPlayer.GetPawnCosmeticType(), UnlockCosmeticType.E_ACCESSORY));
			PLGlobal.SafeGameObjectSetActive(NewItemVisuals[3], AreNewItemsAvailableForType(PreviewPlayer.GetPawnCosmeticType(), UnlockCosmeticType.E_FACIAL_HAIR));
			PLGlobal.SafeGameObjectSetActive(NewItemVisuals[4], AreNewItemsAvailableForType(PreviewPlayer.GetPawnCosmeticType(), UnlockCosmeticType.E_UNIFORM));

			// Race buttons show a badge only for pawn cosmetic types other than the current one,
			// and only if that type has unopened available items.
			PLGlobal.SafeGameObjectSetActive(HumanMale_NewItemVisual, PreviewPlayer.GetPawnCosmeticType() != 0 && AreNewItemsAvailableForType(0));
			PLGlobal.SafeGameObjectSetActive(HumanFemale_NewItemVisual, PreviewPlayer.GetPawnCosmeticType() != 1 && AreNewItemsAvailableForType(1));
			PLGlobal.SafeGameObjectSetActive(Sylvassi_NewItemVisual, PreviewPlayer.GetPawnCosmeticType() != 2 && AreNewItemsAvailableForType(2));
			PLGlobal.SafeGameObjectSetActive(Robot_NewItemVisual, PreviewPlayer.GetPawnCosmeticType() != 3 && AreNewItemsAvailableForType(3));
		}

		// Tabs and TabButtons are indexed together and must be the same length or longer. Only the
		// tab matching TabIndex stays active.
		for (int i = 0; i < Tabs.Length; i++)
		{
			if (TabIndex == i)
			{
				if (!Tabs[i].activeSelf)
				{
					Tabs[i].SetActive(true);
				}
				TabButtons[i].colors = ActiveTabButtonColors;
			}
			else
			{
				if (Tabs[i].activeSelf)
				{
					Tabs[i].SetActive(false);
				}
				TabButtons[i].colors = InactiveTabButtonColors;
			}


			// Hair and accessory tabs show only for race IDs 0 and 1. The facial hair tab shows
			// only for a male with race ID 0.
			if (PreviewPlayer != null)
			{
				switch (i)
				{
				case 2:
					PLGlobal.SafeGameObjectSetActive(TabButtons[i].gameObject, PreviewPlayer.RaceID <= 1);
					break;
				case 3:
					PLGlobal.SafeGameObjectSetActive(TabButtons[i].gameObject, PreviewPlayer.Gender_IsMale && PreviewPlayer.RaceID == 0);
					break;
				case 4:
					PLGlobal.SafeGameObjectSetActive(TabButtons[i].gameObject, PreviewPlayer.RaceID <= 1);
					break;
				}
			}
		}

		UpdateUIFromCurrentSettingsIfNecessary();
	}

	/// <summary>
	/// Switching to a different tab drops all rendered thumbnails so the new tab's list renders
	/// fresh. Any call returns to page 0.
	/// </summary>
	public void OpenTab(int index)
	{
		if (TabIndex != index)
		{
			ThumbnailRenderer.ResetAllThumbnails();
		}
		PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);
		TabIndex = index;
		ThumbnailPageIndex = 0;
	}

    /// <summary>
    /// Maps the string to a gender and race: HumanMale and HumanFemale give race 0, Sylvassi gives
    /// 1 and Android gives 2, and every case except HumanFemale sets male. An unknown string
    /// changes nothing. Later changes are detected by comparing with the values saved first.
    /// </summary>
    public void SetRaceAndGender(string raceGenderString)
	{
		if (Time.frameCount - LastCanEditFrame < 2 && PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			var originalRaceID = PreviewPlayer.RaceID;
			var originalGenderIsMale = PreviewPlayer.Gender_IsMale;
			PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);

			// When the player ship's faction ID is 5, the choice is forced to Android.
			if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.FactionID == 5)
			{
				raceGenderString = "Android";
			}

			switch (raceGenderString)
			{
				case "HumanMale":
					PreviewPlayer.Gender_IsMale = true;
					PreviewPlayer.RaceID = 0;
					UIHasBeenSetupForCurrentPlayer = false;
					break;
				case "HumanFemale":
					PreviewPlayer.Gender_IsMale = false;
					PreviewPlayer.RaceID = 0;
					UIHasBeenSetupForCurrentPlayer = false;
					break;
				case "Sylvassi":
					PreviewPlayer.Gender_IsMale = true;
					PreviewPlayer.RaceID = 1;
					UIHasBeenSetupForCurrentPlayer = false;
					break;
				case "Android":
					PreviewPlayer.Gender_IsMale = true;
					PreviewPlayer.RaceID = 2;
					UIHasBeenSetupForCurrentPlayer = false;
					break;
			}

			// For a bot target, the race and gender are applied locally and also sent to the
			// master client. For any other target, they are only sent to the master client.
			if (MenuTarget != null && MenuTarget.IsBot)
			{
				if (PreviewPlayer.RaceID != originalRaceID)
				{
                    //Releases the old PreviewPawn to replace it with the correct model
					Destroy(PreviewPawn.gameObject); 

                    if (MenuTarget != null)
                    {
                        MenuTarget.SetAIRace(PreviewPlayer.RaceID.GetDecrypted());
                        MenuTarget.photonView.RPC("SetAIRace", PhotonTargets.MasterClient, PreviewPlayer.RaceID.GetDecrypted());
                    }
                }
				if (PreviewPlayer.Gender_IsMale != originalGenderIsMale && MenuTarget != null)
				{
                    MenuTarget.SetAIGender(PreviewPlayer.Gender_IsMale.GetDecrypted());
                    MenuTarget.photonView.RPC("SetAIGender", PhotonTargets.MasterClient, PreviewPlayer.Gender_IsMale.GetDecrypted());
                }
            }
            else
            {
				// Destroying the pawn on a race change makes HandlePreviewPawn instantiate a fresh
				// prefab on a later frame.
				if (PreviewPlayer.RaceID != originalRaceID)
				{
					Destroy(PreviewPawn.gameObject);
					if (MenuTarget != null)
					{
						MenuTarget.photonView.RPC("SetRace", PhotonTargets.MasterClient, PreviewPlayer.RaceID.GetDecrypted());
					}
				}
				if (PreviewPlayer.Gender_IsMale != originalGenderIsMale && MenuTarget != null)
				{
					MenuTarget.photonView.RPC("SetGender", PhotonTargets.MasterClient, PreviewPlayer.Gender_IsMale.GetDecrypted());
				}
			}
		}
	}

	/// <summary>
	/// Runs once per reset of UIHasBeenSetupForCurrentPlayer. Each picker reads its three 0–255
	/// slots divided by 255 and clamped, so 128 becomes about 0.502, and values above 255 clamp to
	/// 1.
	/// </summary>
	public void UpdateUIFromCurrentSettingsIfNecessary()
	{
		if (!UIHasBeenSetupForCurrentPlayer && PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			HairColorPicker.CurrentColor = new Color(Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(9) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(10) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(11) / 255));
			LipColorPicker.CurrentColor = new Color(Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(17) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(18) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(19) / 255));
			EyeColorPicker.CurrentColor = new Color(Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(23) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(24) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(25) / 255));
			BodyColorPicker.CurrentColor = new Color(Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(29) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(30) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(31) / 255));
			BodyAltColorPicker.CurrentColor = new Color(Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(32) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(33) / 255), Mathf.Clamp01((float)PreviewPlayer.GetCurrentCustomPawnData().GetData(34) / 255));
	
			// Releases the face thumbnails so they are requested again with the reloaded data.
			foreach (PreviewButton_WithThumb btn in faceButtons)
			{
				if (btn != null && btn.Thumbnail != null)
				{
					ThumbnailRenderer.ReleaseThumbnail(btn.Thumbnail);
					btn.Thumbnail = null;
				}
			}
			UIHasBeenSetupForCurrentPlayer = true;
		}
	}

	/// <summary>
	/// No edit-window check; only requires a preview player.
	/// </summary>
	public void SetFactionPreview(int factionID)
	{
		if (PreviewPlayer != null)
		{
			PreviewPlayer.FactionID = factionID;
			PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);
		}
	}

	/// <summary>
	/// The ID setters below write one data slot each: face 26, facial hair 15, hair 13, skin 27,
	/// uniform 28 and tech 16. Unlike the colour pickers, they do not check the edit window
	/// themselves; the thumbnail buttons that call them are interactable only inside it.
	/// </summary>
	public void SetFaceID(int faceID)
	{
		if (PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(faceID, 26);
		}
	}
	public void SetFacialHairID(int inFacialHairID)
	{
		if (PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(inFacialHairID, 15);
		}
	}
	public void SetHairID(int hairID)
	{
		if (PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(hairID, 13);
		}
	}
	public void SetSkinID(int skinID)
	{
		if (PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(skinID, 27);
			PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);
		}
	}
	public void SetSelectedUniformID(int uniformID)
	{
		if (PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(uniformID, 28);
		}
	}
	public void SetTechID(int techID)
	{
		if (PreviewPlayer != null && PreviewPlayer.GetCurrentCustomPawnData() != null)
		{
			PreviewPlayer.GetCurrentCustomPawnData().SetData(techID, 16);
		}
	}

	/// <summary>
	/// Each press turns the preview 30 degrees about Y, so 12 presses make a full turn.
	/// </summary>
	public void RotateRight()
	{
		PreviewPawnRotationOffset *= Quaternion.Euler(0, -30, 0);
		PLMusic.PostEvent("play_sx_playermenu_click_arrow", gameObject);
	}

	public void RotateLeft()
	{
		PreviewPawnRotationOffset *= Quaternion.Euler(0, 30, 0);
		PLMusic.PostEvent("play_sx_playermenu_click_arrow", gameObject);
	}

    /// <summary>
    /// Offline or without a target, each preview data slot is reloaded from the saved XML.
    /// Otherwise the target's data is copied into the preview player, slot by slot, by the target's
    /// array length.
    /// </summary>
    private void ReloadCustomPawnData()
    {
        if (PLServer.Instance == null || MenuTarget == null)
        {
            for (int i = 0; i < PreviewPlayer.MyCustomPawnData.Length; i++)
            {
                PreviewPlayer.LoadCustomPawnValuesFromXML(PreviewPlayer.MyCustomPawnData[i], i);
            }
        }
        else
        {
            for (int i = 0; i < MenuTarget.MyCustomPawnData.Length; i++)
            {
                MenuTarget.MyCustomPawnData[i].CopyTo(PreviewPlayer.MyCustomPawnData[i]);
            }
        }
    }

    /// <summary>
    /// Reloads now and again one second later (scaled time). Stopping the object or disabling it
    /// ends the coroutine before the second reload.
    /// </summary>
    IEnumerator DelayedResetCustomPawnData()
    {
        ReloadCustomPawnData();

        yield return new WaitForSeconds(1f);

        ReloadCustomPawnData();
    }

    /// <summary>
    /// Maintains the preview player and pawn while this menu or the class selection menu is
    /// visible. It seeds data, syncs it outward, sets the edit stamp, positions the pawn, builds
    /// the thumbnail lists and fills the skin colour buttons.
    /// </summary>
    private void HandlePreviewPawn()
	{
		if (!this.Visuals.activeSelf && !PLUIClassSelectionMenu.Instance.Visuals.activeSelf)
		{
			return;
		}
		// The preview pawn is taken out of the global pawn list on every call.
		if (this.PreviewPawn != null && PLGameStatic.Instance.AllPawns.Contains(this.PreviewPawn))
		{
			PLGameStatic.Instance.AllPawns.Remove(this.PreviewPawn);
		}

		if (this.PreviewPawn == null)
		{
			if (this.PreviewPlayer == null) //If we don't have a preview player yet, make one with empty custom pawn data.
			{
                // The preview player is a disabled component with player ID -1, parented under
                // this menu.
                PreviewPlayer = new GameObject("PreviewPlayer").AddComponent<PLPlayer>();
                PreviewPlayer.enabled = false;
                PreviewPlayer.transform.parent = this.transform;
				
                PreviewPlayer.SetPlayerID(-1);
                PreviewPlayer.PreviewPlayer = true;
                for (int i = 0; i < PreviewPlayer.MyCustomPawnData.Length; i++)
				{
					PreviewPlayer.MyCustomPawnData[i] = new CustomPawnData();
				}
			}
			// The pawn is spawned only after seeding has run, so it is built with the seeded race
			// and gender.
			if (!shouldRunInitOnPlayerData)
			{
                PreviewPawn = Instantiate(Resources.Load<GameObject>("NetworkPrefabs/" + PreviewPlayer.GetPawnPrefabName())).GetComponent<PLPawn>();
                // The preview pawn's network view is removed and its character controller
                // disabled, so it stays a local, non-colliding display object.
                Destroy(PreviewPawn.photonView);
                PreviewPawn_FemaleCustom = PreviewPawn.GetComponentInChildren<PLCustomPawn_Female>();
				PreviewPawn_MaleCustom = PreviewPawn.GetComponentInChildren<PLCustomPawn_Male>();
				PreviewPawn.PreviewPawn = true;
				PreviewPawn.MyPlayer = PreviewPlayer;
				PreviewPlayer.SetPawn(PreviewPawn);
				PreviewPawn.MyCharacterController.detectCollisions = false;
				PreviewPawn.MyCharacterController.enabled = false;

				PreviewPawn_Renderers.AddRange(PreviewPawn.GetComponentsInChildren<SkinnedMeshRenderer>());
				PreviewPawn_Renderers.AddRange(PreviewPawn.GetComponentsInChildren<MeshRenderer>());

				UnityEngine.Object.DontDestroyOnLoad(PreviewPawn.gameObject);
                UnityEngine.Object.DontDestroyOnLoad(PreviewPlayer.gameObject);
            }
		}

		if (PreviewPlayer != null)
		{
			Int32 raceIDDefault = 0;
			bool targetGenderIsMaleDefault = false;
			// Defaults come from the saved options when there is no server or no target, and from
			// MenuTarget otherwise.
			if (PLServer.Instance == null || MenuTarget == null)
			{
				targetGenderIsMaleDefault = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("Gender") == "Male";
				raceIDDefault = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("Race");
			}
			else
			{
				targetGenderIsMaleDefault = MenuTarget.Gender_IsMale;
				raceIDDefault = MenuTarget.RaceID;
			}
			if (cached_targetGenderIsMaleDefault != targetGenderIsMaleDefault || cached_targetRaceIDDefault != raceIDDefault)
			{
				cached_targetGenderIsMaleDefault = targetGenderIsMaleDefault;
				cached_targetRaceIDDefault = raceIDDefault;
				shouldRunInitOnPlayerData = true;
			}


			// Seeding waits until the options file has loaded. A mismatch in race or gender
			// replaces the preview values and destroys the pawn so the right prefab is spawned
			// again.
			if (shouldRunInitOnPlayerData && PLXMLOptionsIO.Instance.HasLoadedFromFile)
			{
				if (PreviewPlayer.Gender_IsMale != targetGenderIsMaleDefault || PreviewPlayer.RaceID != raceIDDefault)
				{
					PreviewPlayer.Gender_IsMale = targetGenderIsMaleDefault;
					PreviewPlayer.RaceID = raceIDDefault;
					if (PreviewPawn != null) Destroy(PreviewPawn.gameObject);
				}

                StartCoroutine(DelayedResetCustomPawnData());

				shouldRunInitOnPlayerData = false;
			}
		}
		// The lip picker is shown only for a non-male preview player.
		PLGlobal.SafeGameObjectSetActive(LipColorPicker.gameObject, PreviewPlayer != null && !PreviewPlayer.Gender_IsMale);
		if (PreviewPlayer != null && PreviewPawn != null)
		{
			// Offline, the preview data is saved to XML on every call after seeding, and editing
			// stays open.
			if (PLServer.Instance == null)
			{
				if (!shouldRunInitOnPlayerData)
				{
					PreviewPlayer.SaveCustomPawnDataToXML();
					LastCanEditFrame = Time.frameCount;
				}
			}
			else
			{
				if (MenuTarget != null) 
				{
                    // The preview takes the target's faction when it is not -1 or the target has a
                    // pawn. Otherwise it takes the player ship's faction, or falls back to the
                    // target's -1.
                    if (MenuTarget.FactionID != -1 || MenuTarget.GetPawn() != null)
					{
						PreviewPlayer.FactionID = MenuTarget.FactionID;
					}
					else if (PLEncounterManager.Instance.PlayerShip != null)
					{
						PreviewPlayer.FactionID = PLEncounterManager.Instance.PlayerShip.FactionID;
					}
					else
					{
						PreviewPlayer.FactionID = MenuTarget.FactionID;
					}
					PreviewPlayer.SetClassID(MenuTarget.GetClassID());
					PreviewPlayer.MyCurrentTLI = MenuTarget.MyCurrentTLI;
					PreviewPlayer.CurrentInterior = MenuTarget.CurrentInterior;
					if (Visuals.activeSelf && !shouldRunInitOnPlayerData)
					{
						// Data is pushed to the target, and editing opened, only near an
						// appearance station, for class ID -1, or before the target has started.
						// Otherwise the edit stamp goes stale and edits are blocked.
						if (IsLocalPawnNearAppearanceStation() || MenuTarget.GetClassID() == -1 || !MenuTarget.GetHasStarted())
						{
							if (MenuTarget.RaceID != PreviewPlayer.RaceID)
							{
								MenuTarget.RaceID = PreviewPlayer.RaceID;
							}
							if (MenuTarget.Gender_IsMale != PreviewPlayer.Gender_IsMale)
							{
								MenuTarget.Gender_IsMale = PreviewPlayer.Gender_IsMale;
							}
							for (int i = 0; i < PreviewPlayer.MyCustomPawnData.Length; i++)
							{
								PreviewPlayer.MyCustomPawnData[i].CopyTo(MenuTarget.MyCustomPawnData[i]);
							}
							LastCanEditFrame = Time.frameCount;
						}
					}
				}
			}

			// Random.Range(0, 500) returns 0 to 499, so the renderer list is rebuilt on about one
			// call in 500. This picks up renderers added since the pawn spawned.
			if (UnityEngine.Random.Range(0, 500) == 0)
			{
				PreviewPawn_Renderers.Clear();
				PreviewPawn_Renderers.AddRange(PreviewPawn.GetComponentsInChildren<SkinnedMeshRenderer>());
				PreviewPawn_Renderers.AddRange(PreviewPawn.GetComponentsInChildren<MeshRenderer>());
			}

			// Forces every material on the preview pawn to the unlit keyword. Reading
			// Renderer.materials gives per-renderer material instances.
			foreach (Renderer r in PreviewPawn_Renderers)
			{
				if (r != null)
				{
					foreach (Material m in r.materials)
					{
						if (!m.IsKeywordEnabled("LIGHTING_OFF"))
						{
							m.DisableKeyword("LIGHTING_ON");
							m.EnableKeyword("LIGHTING_OFF");
						}
					}
				}
			}
		}
		if (PreviewPawn != null && PreviewPawn.CustomPawn != null && PreviewPlayer != null)
		{
			// Only the root object and the skinned mesh object are put on the preview layer here.
			PreviewPawn.gameObject.layer = PreviewAppearanceMenuLayer;
			PreviewPawn.MySkinnedMeshRenderer.gameObject.layer = PreviewAppearanceMenuLayer;
			PreviewPawn.transform.position = MyCanvas.transform.TransformPoint(PreviewPawn_Offset_Body);
			PreviewPawn.transform.localRotation = Quaternion.Euler(0, 0, 0);
			switch (PreviewPlayer.RaceID)
			{
				case 0:
					Thumbnail_HairOffset = Thumbnail_HairOffset_Human;
					Thumbnail_BodyOffset = Thumbnail_BodyOffset_Human;
					break;
				case 1:
					Thumbnail_HairOffset = Thumbnail_HairOffset_Sylvassi;
					Thumbnail_BodyOffset = Thumbnail_BodyOffset_Sylvassi;
					break;
				case 2:
					Thumbnail_HairOffset = Thumbnail_HairOffset_Robot;
					Thumbnail_BodyOffset = Thumbnail_BodyOffset_Robot;
					break;
				default:
					Thumbnail_HairOffset = Thumbnail_HairOffset_Human;
					Thumbnail_BodyOffset = Thumbnail_BodyOffset_Human;
					break;
			}

			// Slot 0 holds the base mesh without unlocks, and slot i + 1 holds UniformMeshes[i].
			// The array is reallocated only when the length changes.
			uniformMeshSrc.useMeshes = true;
			if (uniformMeshSrc.meshes == null || uniformMeshSrc.meshes.Length != PreviewPawn.CustomPawn.UniformMeshes.Length + 1)
			{
				uniformMeshSrc.meshes = new Mesh[PreviewPawn.CustomPawn.UniformMeshes.Length + 1];
			}
			uniformMeshSrc.meshes[0] = PreviewPawn.GetSkinnedMesh_NoUnlocks(PreviewPlayer.Gender_IsMale);
			for (int i = 0; i < PreviewPawn.CustomPawn.UniformMeshes.Length; i++)
			{
				uniformMeshSrc.meshes[i + 1] = PreviewPawn.CustomPawn.UniformMeshes[i];
			}
			HandleButtonListAndThumbnails(ref uniformButtons, 5, uniformMeshSrc, PreviewPawn.MySkinnedMeshRenderer.sharedMaterial, Thumbnail_BodyOffset, new ButtonClickDelegate(SetSelectedUniformID), UnlockCosmeticType.E_UNIFORM, PreviewPawn.CustomPawn.SelectedUniformID, 0, false);
			faceMeshSrc.useMeshes = true;
			faceMeshSrc.meshes = PreviewPawn.CustomPawn.FaceMeshes;
			HandleButtonListAndThumbnails(ref faceButtons, 1, faceMeshSrc, PreviewPawn.CustomPawn.HeadRenderer.sharedMaterial, Vector3.zero, new ButtonClickDelegate(SetFaceID), UnlockCosmeticType.E_FACE, PreviewPawn.CustomPawn.BakedFaceID, 0, true);
			// Hair, accessory and facial hair lists start at button ID -1. That button's thumbnail
			// leaves out any item from the list, and clicking it passes -1.
			hairMeshSrc.useMeshes = false;
			hairMeshSrc.prefabs = PreviewPawn.CustomPawn.HairPrefabs;
			HandleButtonListAndThumbnails(ref hairButtons, 2, hairMeshSrc, customLightingMat_HairPreview, Thumbnail_HairOffset, new ButtonClickDelegate(SetHairID), UnlockCosmeticType.E_HAIR, PreviewPawn.CustomPawn.HairID, -1, true);
			// Accessories and facial hair are taken only from the first per-face entry. A pawn
			// without entries gets an empty list, so no item buttons show.
			if (PreviewPawn.CustomPawn.TechAccessoryPrefabsPerFace.Length > 0)
			{
				accessoryMeshSrc.useMeshes = false;
				accessoryMeshSrc.prefabs = PreviewPawn.CustomPawn.TechAccessoryPrefabsPerFace[0].Items;
			}
			else
			{
				accessoryMeshSrc.prefabs = new GameObject[0];
			}
			HandleButtonListAndThumbnails(ref accessoryButtons, 4, accessoryMeshSrc, PreviewPawn.CustomPawn.HeadRenderer.sharedMaterial, Thumbnail_HairOffset, new ButtonClickDelegate(SetTechID), UnlockCosmeticType.E_ACCESSORY, PreviewPawn.CustomPawn.TechAccessoryID, -1, true);

			PLCustomPawn_Male preview_male = PreviewPawn.CustomPawn as PLCustomPawn_Male;
			if (preview_male != null && preview_male.FacialHairPrefabsPerFace.Length > 0)
			{
				facialHairMeshSrc.useMeshes = false;
				facialHairMeshSrc.prefabs = preview_male.FacialHairPrefabsPerFace[0].Items;
			}
			else
			{
				facialHairMeshSrc.useMeshes = false;
				facialHairMeshSrc.prefabs = new GameObject[0];
			}
			HandleButtonListAndThumbnails(ref facialHairButtons, 3, facialHairMeshSrc, customLightingMat_HairPreview, Thumbnail_HairOffset, new ButtonClickDelegate(SetFacialHairID), UnlockCosmeticType.E_FACIAL_HAIR, preview_male != null ? preview_male.FacialHairID : -1, -1, true);

			PreviewPawn.VerticalMouseLook.RotationX = 0;
			PreviewPawn.VerticalMouseLook.RotationY = 0;
		}
		// Tabs 1 to 4 frame the face; the general and uniform tabs frame the body.
		Vector3 finalOffset = PreviewPawn_Offset_Body;
		if (TabIndex == 1 || TabIndex == 2 || TabIndex == 4 || TabIndex == 3)
		{
			finalOffset = PreviewPawn_Offset_Face;
		}
		if (PreviewPawn != null)
		{
			PreviewPawn.transform.position = MyCanvas.transform.TransformPoint(finalOffset);
			PreviewPawn.transform.rotation = (MyCanvas.transform.rotation * PreviewPawnRotationOffset);
			// Resampled only when the body texture changes. Each button samples x at 0.7 of the
			// width and y starting at 0.74 of the height, stepping down by 0.025 each time. On a
			// 256 by 256 texture the first two samples are (179, 189) and (179, 183).
			if (PreviewPawn.CustomPawn != null && PreviewPawn.MySkinnedMeshRenderer != null && PreviewPawn.MySkinnedMeshRenderer.sharedMaterial.mainTexture != SkinColors_CachedTexture)
			{
				SkinColors_CachedTexture = PreviewPawn.MySkinnedMeshRenderer.sharedMaterial.mainTexture as Texture2D;
				//Fill skincolors
				if (SkinColors_CachedTexture != null)
				{
					float offset = 0.7f;
					float currentRandPos = 0.74f;
				
					for (int i = 0; i < SkinColorButtons.Length; i++)
					{
						Color sampledColor = SkinColors_CachedTexture.GetPixel(Mathf.RoundToInt(offset * SkinColors_CachedTexture.width), Mathf.RoundToInt(currentRandPos * SkinColors_CachedTexture.height));
						ColorBlock block = SkinColorButtons[i].colors;
						block.normalColor = sampledColor * 0.95f;
						block.highlightedColor = sampledColor;
						block.disabledColor = sampledColor;
						block.pressedColor = sampledColor;
						SkinColorButtons[i].colors = block;
						currentRandPos -= 0.025f;
					}
				}
			}
			for (int i = 0; i < SkinColorButtons.Length; i++)
			{
				// Skin buttons are clickable only inside the edit window.
				SkinColorButtons[i].interactable = Time.frameCount - LastCanEditFrame < 2;
			}
		}
	}


	PLPlayer PreviewPlayer;

	public PLPlayer GetPreviewPlayer()
	{
		return PreviewPlayer;
	}

	/// <summary>
	/// One thumbnail button. ButtonID is the index into the mesh source, or -1 for the button that
	/// shows no item from the list.
	/// </summary>
	public class PreviewButton_WithThumb
	{
		public HoverButton Button;
		public Image ButtonImage;
		public RawImage TextureRawImage;
		public RawImage LockedImage;
		public PLCustomPawn_ThumbnailInfo Thumbnail;
		public int ButtonID;
		/// <summary>
		/// Stamped whenever ButtonID fits the current mesh source, on any page. LateUpdate counts
		/// these stamps to decide the next-page button.
		/// </summary>
		public int LastFrameProcessed_IgnorePagination;
	}
	List<PreviewButton_WithThumb> faceButtons = new List<PreviewButton_WithThumb>();
	List<PreviewButton_WithThumb> hairButtons = new List<PreviewButton_WithThumb>();
	List<PreviewButton_WithThumb> accessoryButtons = new List<PreviewButton_WithThumb>();
	List<PreviewButton_WithThumb> facialHairButtons = new List<PreviewButton_WithThumb>();
	List<PreviewButton_WithThumb> uniformButtons = new List<PreviewButton_WithThumb>();
	delegate void GenerateDrawCall();
	delegate void ButtonClickDelegate(int inButtonID);

	/// <summary>
	/// Wraps either meshes or prefabs for a list. Count returns the length of the array in use, or
	/// 0 when it is null.
	/// </summary>
	struct meshSrc
	{
		public bool useMeshes;
		public Mesh[] meshes;
		public GameObject[] prefabs;

		public int Count()
		{
			if (useMeshes) return (meshes != null ? meshes.Length : 0);
			else return (prefabs != null ? prefabs.Length : 0);
		}
	}

	/// <summary>
	/// Linear search; returns null when no button has that ID.
	/// </summary>
	public PreviewButton_WithThumb GetPreviewButtonInListWithButtonID(ref List<PreviewButton_WithThumb> list, int buttonID)
	{
		foreach (PreviewButton_WithThumb btn in list)
		{
			if (btn != null && btn.ButtonID == buttonID) return btn;
		}

		return null;
	}

	/// <summary>
	/// True only when the local pawn is off any ship and within 5 units of a station. It compares
	/// squared distance with 25.
	/// </summary>
	bool IsLocalPawnNearAppearanceStation()
	{
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip == null)
		{
			foreach (PLAppearanceStation station in PLGameStatic.Instance.m_AppearanceStations)
			{
				if (station != null && Vector3.SqrMagnitude(station.transform.position - PLNetworkManager.Instance.MyLocalPawn.transform.position) < 5 * 5)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Updates only the list for the open tab. It creates missing buttons for IDs from
	/// startingButtonID to Count - 1, then pages, lays out and colours them. It also requests
	/// thumbnails that combine the item with the pawn's other current parts. Lists persist across
	/// races, so buttons whose IDs exceed the current Count are hidden.
	/// </summary>
	void HandleButtonListAndThumbnails(ref List<PreviewButton_WithThumb> btns, int inTabIndex, meshSrc meshSrc, Material meshMaterial, Vector3 meshOffset, ButtonClickDelegate btnClickDelegate, UnlockCosmeticType cfg, int selectedButtonID, int startingButtonID = -1, bool useBoundsForCFG = true)
	{
		if (TabIndex != inTabIndex) return; //Disable lister for off-page categories

		// Grid layout, four per row, 130 units apart: (-60, 180), (70, 180), (200, 180), (330,
		// 180), then (-60, 50). Twelve per page fill three rows.
		float posY = 180f;
		float posX = -60;
		int numInColumn = 0;

		// The newly selected item gets scale 1 and the others 0.9. New buttons take their scale at
		// once; existing ones ease toward it.
		if (PreviewPlayer != null && PreviewPawn.CustomPawn != null)
		{
			for (int i = startingButtonID; i < meshSrc.Count(); i++)
			{
				float targetScale = 0.9f;
				if (i == selectedButtonID)
				{
					targetScale = 1;
				}

				PreviewButton_WithThumb btn = GetPreviewButtonInListWithButtonID(ref btns, i);
				if (btn == null)
				{
					btn = new PreviewButton_WithThumb();
					btn.ButtonID = i;
					btn.Button = UnityEngine.Object.Instantiate<HoverButton>(FaceButton, Tabs[inTabIndex].transform);
					btn.Button.gameObject.SetActive(true);
					btn.ButtonImage = btn.Button.GetComponent<Image>();
					foreach (Transform child in btn.Button.GetComponentInChildren<Mask>().transform)
					{
						if (child.gameObject.name == "RawImage")
						{
							btn.TextureRawImage = child.GetComponent<RawImage>();
						}
						else if (child.gameObject.name == "LockedIcon")
						{
							btn.LockedImage = child.GetComponent<RawImage>();
						}
					}
					btn.Button.transform.localScale = targetScale * Vector3.one;
					// The first click on an unopened item only marks it opened and plays the
					// effect and warning. A later click applies it through btnClickDelegate. The
					// lambda keeps this iteration's btn, cfg and delegate.
					btn.Button.onClick.AddListener(() =>
					{
						if (!PLGameProgressManager.Instance.IsCosmeticItemOpened(PreviewPlayer.GetPawnCosmeticType(), (int)cfg, btn.ButtonID))
						{
							PLGameProgressManager.Instance.SetCosmeticItemAsOpened(PreviewPlayer.GetPawnCosmeticType(), (int)cfg, btn.ButtonID);
							GameObject obj = GameObject.Instantiate(OpeningPS, btn.Button.transform.position, Quaternion.identity);
							obj.SetActive(true);
							PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);
							PLInGameUI.Instance.CrewWarning_TimingInfos.Add(new CrewWarningTimingInfo("Cosmetic Item Opened!", Color.white, EWarningType.E_NORMAL));
						}
						else
						{
							PLMusic.PostEvent("play_titlemenu_ui_click", gameObject);
							btnClickDelegate(btn.ButtonID);
						}
					});
					btns.Add(btn);
				}
				else
				{
					// Lerp factor is deltaTime, clamped to 1; at 60 fps about 1.7% of the gap
					// closes per frame.
					btn.Button.transform.localScale = Mathf.Lerp(btn.Button.transform.localScale.x, targetScale, Mathf.Clamp01(Time.deltaTime)) * Vector3.one;
				}
			}

			// Paging is by list position, not ButtonID, so the -1 button is included in position
			// 0.
			int startingIndex = ThumbnailPageIndex * ThumbnailPerPageCount;
			int maxIndex = (ThumbnailPageIndex + 1) * ThumbnailPerPageCount;
			for (int i = 0; i < btns.Count; i++)
			{
				PreviewButton_WithThumb btn = btns[i];
				if (btn != null)
				{
					if (btn.ButtonID < meshSrc.Count())
					{
						btn.LastFrameProcessed_IgnorePagination = Time.frameCount;
					}
					// Buttons whose IDs are out of range, or that fall outside this page, are
					// hidden and skip the thumbnail and colour updates.
					if (btn.ButtonID >= meshSrc.Count() || i >= maxIndex || i < startingIndex)
					{
						PLGlobal.SafeGameObjectSetActive(btn.Button.gameObject, false);
						continue;
					}
					PLGlobal.SafeGameObjectSetActive(btn.Button.gameObject, true);

					btn.Button.transform.localPosition = new Vector3(posX, posY, 0);
					posX += 130;
					numInColumn += 1;

					if (numInColumn >= 4)
					{
						numInColumn = 0;
						posY -= 130;
						posX = -60;
					}

					//Update Thumb
					if (btn.Thumbnail == null || !btn.Thumbnail.ReadyToShow || btn.Thumbnail.ForceRedraw || Time.frameCount - btn.Thumbnail.LastRequestedFrame > 5000)
					{
						// A thumbnail is requested again when there is none, it is not ready, a
						// redraw is forced, or it was last requested more than 5000 frames ago.
						// The lists below stay parallel: one mesh, material set, offset and bounds
						// flag per part.
						List<Mesh> meshes = new List<Mesh>();
						List<Material[]> materials = new List<Material[]>();
						List<Vector3> offsets = new List<Vector3>();
						List<bool> useBounds = new List<bool>();
						if (btn.ButtonID != -1 && btn.ButtonID < meshSrc.Count())
						{
							if (meshSrc.useMeshes)
							{
								meshes.Add(meshSrc.meshes[btn.ButtonID]);
								materials.Add(new Material[] { meshMaterial });
							}
							else
							{
								// For prefabs, the copied material array has its first entry
								// replaced by meshMaterial.
								meshes.Add(meshSrc.prefabs[btn.ButtonID].GetComponent<MeshFilter>().sharedMesh);

								Material[] renderMats = meshSrc.prefabs[btn.ButtonID].GetComponent<MeshRenderer>().sharedMaterials;
								renderMats[0] = meshMaterial;
								materials.Add(renderMats);
							}
							offsets.Add(meshOffset);
							useBounds.Add(useBoundsForCFG);
						}

						//Tech inclusive with not using a tech piece
						if (cfg != UnlockCosmeticType.E_ACCESSORY && PreviewPawn.CustomPawn.GetCurrentTechObjRenderer() != null)
						{
							// Every list except accessories includes the pawn's current tech
							// piece, so the thumbnail shows the whole head.
							meshes.Add(PreviewPawn.CustomPawn.GetCurrentTechObjRenderer().GetComponent<MeshFilter>().sharedMesh);
							materials.Add(PreviewPawn.CustomPawn.GetCurrentTechObjRenderer().sharedMaterials);
							offsets.Add(Thumbnail_HairOffset);
							useBounds.Add(true);
						}

						//Head inclusive
						if (cfg != UnlockCosmeticType.E_FACE && PreviewPawn.CustomPawn.HeadRenderer != null)
						{
							// The current head is added for every list except faces, where the
							// item itself is the head.
							meshes.Add(PreviewPawn.CustomPawn.HeadRenderer.sharedMesh);
							materials.Add(PreviewPawn.CustomPawn.HeadRenderer.sharedMaterials);
							offsets.Add(Vector3.zero);
							useBounds.Add(true);
						}

						//Neck inclusive
						if (PreviewPawn.CustomPawn.GetNeckRenderer() != null)
						{
							meshes.Add(PreviewPawn.CustomPawn.GetNeckRenderer().GetComponent<MeshFilter>().sharedMesh);
							materials.Add(PreviewPawn.CustomPawn.GetNeckRenderer().sharedMaterials);
							// Any neck renderer is placed with the robot neck offset.
							offsets.Add(Thumbnail_NeckOffset_Robot);
							useBounds.Add(true);
						}

						//Uniform inclusive
						if (cfg != UnlockCosmeticType.E_UNIFORM && PreviewPawn.MySkinnedMeshRenderer != null)
						{
							// The body is added except on the uniform list, and it does not use
							// bounds, unlike the other parts.
							meshes.Add(PreviewPawn.MySkinnedMeshRenderer.sharedMesh);
							materials.Add(PreviewPawn.MySkinnedMeshRenderer.sharedMaterials);
							offsets.Add(Thumbnail_BodyOffset);
							useBounds.Add(false);
						}

						//Eyebrows
						if (PreviewPlayer.RaceID == 0)
						{
							// Eyebrows are added only for race 0. On the face list, each face
							// button uses its own eyebrow mesh when the array is long enough for
							// its ID; the other lists use the current eyebrow mesh.
							if (cfg == UnlockCosmeticType.E_FACE)
							{
								if (PreviewPawn.CustomPawn.FaceEyebrowMeshes != null && PreviewPawn.CustomPawn.FaceEyebrowMeshes.Length > btn.ButtonID)
								{
									meshes.Add(PreviewPawn.CustomPawn.FaceEyebrowMeshes[btn.ButtonID]);
									materials.Add(new Material[] { customLightingMat_HairPreview });
									offsets.Add(Thumbnail_HairOffset);
									useBounds.Add(true);
								}
							}
							else if (PreviewPawn.CustomPawn.EyebrowRendererMeshFilter != null)
							{
								meshes.Add(PreviewPawn.CustomPawn.EyebrowRendererMeshFilter.mesh);
								materials.Add(new Material[] { customLightingMat_HairPreview });
								offsets.Add(Thumbnail_HairOffset);
								useBounds.Add(true);
							}
						}

						//Facial Hair inclusive
						if (cfg != UnlockCosmeticType.E_FACIAL_HAIR)
						{
							// Current facial hair is included on every list except the facial hair
							// one, and only for a male custom pawn that has a mesh filter.
							PLCustomPawn_Male male_custom = PreviewPawn.CustomPawn as PLCustomPawn_Male;
							if (male_custom != null && male_custom.CurrentFacialHairObjRenderer != null && male_custom.CurrentFacialHairObjRenderer.GetComponent<MeshFilter>() != null)
							{
								meshes.Add(male_custom.CurrentFacialHairObjRenderer.GetComponent<MeshFilter>().sharedMesh);
								materials.Add(male_custom.CurrentFacialHairObjRenderer.sharedMaterials);
								offsets.Add(Thumbnail_HairOffset);
								useBounds.Add(true);
							}
						}

						//Hair inclusive
						if (cfg != UnlockCosmeticType.E_HAIR && PreviewPawn.CustomPawn.GetHairRenderer() != null && PreviewPawn.CustomPawn.GetHairRenderer().GetComponent<MeshFilter>() != null)
						{
							meshes.Add(PreviewPawn.CustomPawn.GetHairRenderer().GetComponent<MeshFilter>().sharedMesh);
							materials.Add(PreviewPawn.CustomPawn.GetHairRenderer().sharedMaterials);
							offsets.Add(Thumbnail_HairOffset);
							useBounds.Add(true);
						}

						Material[][] materialsArray = materials.ToArray();
						// Thumbnails are requested at 256 pixels.
						btn.Thumbnail = ThumbnailRenderer.RequestThumbnail(256, meshes.ToArray(), materialsArray, offsets.ToArray(), useBounds.ToArray());
					}
					if (btn.Thumbnail != null)
					{
						// Marks the thumbnail as seen this frame and swaps the button texture only
						// when it differs.
						btn.Thumbnail.LastIsVisibleFrame = Time.frameCount;
						if (btn.TextureRawImage.texture != btn.Thumbnail.Texture)
						{
							btn.TextureRawImage.texture = btn.Thumbnail.Texture;
						}
					}


					UnlockDataForCosmetic unlockData = UnlockCosmeticManager.GetUnlockDataForCosmetic(PreviewPlayer.GetPawnCosmeticType(), (int)cfg, btn.ButtonID);
					ColorBlock block = btn.Button.colors;
					if (!unlockData.IsAvailable)
					{
						// Locked items are drawn at 0.1 white. Ready thumbnails are drawn white
						// when selected and 0.9 white otherwise. Thumbnails still rendering are
						// drawn at 0.3.
						block.normalColor = Color.white * 0.1f;
					}
					else if (btn.Thumbnail != null && btn.Thumbnail.ReadyToShow)
					{
						block.normalColor = btn.ButtonID == selectedButtonID ? Color.white : Color.white * 0.9f;
					}
					else
					{
						block.normalColor = Color.white * 0.3f;
					}
					btn.Button.colors = block;
					// Clicks work only inside the edit window and for available items. The frame
					// image marks the selected ID.
					btn.Button.interactable = Time.frameCount - LastCanEditFrame < 2 && unlockData.IsAvailable;
					btn.ButtonImage.enabled = btn.ButtonID == selectedButtonID;

					bool alreadyOpened = PLGameProgressManager.Instance.IsCosmeticItemOpened(PreviewPlayer.GetPawnCosmeticType(), (int)cfg, btn.ButtonID);
					// The lock icon shows red for unavailable items and green for available ones
					// that have not been opened yet. It is hidden once an available item is
					// opened.
					btn.LockedImage.enabled = !unlockData.IsAvailable || !alreadyOpened;
					if (unlockData.IsAvailable)
					{
						btn.LockedImage.color = Color.green;
					}
					else
					{
						btn.LockedImage.color = Color.red;
					}
					if (btn.Button.MouseIsOver)
					{
						// While hovered, the tooltip shows the localized cosmetic name and its
						// unlock progress.
						PLInGameUI.SetTooltipLargeText(PLLocalize.Localize(unlockData.CosmeticName), unlockData.ProgressString, true, unlockData.ProgressPercent, false, false);
					}
				}
			}
		}
	}
}
