/*
 * Builds the ship's world-space UI canvas under the static interior and, when a dialogue text
 * anchor is set, a full comms dialogue panel on that canvas; it also gives a crew ship extra
 * random CPUs and programs according to the server chaos level. CreateShipWorldUICanvas creates
 * the canvas and stores it in worldUiCanvas. It calls four creation helpers before the dialogue
 * block and CreateResearchWorldUI after it. The dialogue block fills fields such as
 * DialogueTextBG, DialogueChoiceBG and DialogueGlitchImages, and its arrow buttons change
 * DialogueChoicePage. AddCrewShipCompVariety is separate: it draws every random value from one
 * PLRand seeded with its offset argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
	/// <summary>
	/// Canvas children placed from anchors divide by this 0.02 scale, so changing it here means
	/// changing the matching 0.02 divisors and 50 multipliers in the dialogue block.
	/// </summary>
	private void CreateShipWorldUICanvas()
	{
		// The canvas carries both a PLGraphicRaycaster and an OVRRaycaster; the two are configured
		// the same way below.
		UnityEngine.GameObject gameObject = new UnityEngine.GameObject("ShipWorldUICanvas", typeof(UnityEngine.Canvas), typeof(UnityEngine.UI.CanvasScaler), typeof(PLGraphicRaycaster), typeof(OVRRaycaster), typeof(PLInputManagerSwitcher));
		gameObject.transform.SetParent(InteriorStatic.transform);
		gameObject.transform.localPosition = UnityEngine.Vector3.zero;
		gameObject.transform.localRotation = UnityEngine.Quaternion.identity;
		// A scale of 0.02 lets the UI be laid out in pixel-like units: a 600-unit panel spans 12
		// units in the interior's space.
		gameObject.transform.localScale = UnityEngine.Vector3.one * 0.02f;
		// Every object created in this method gets this same layer value.
		gameObject.layer = 3;
		worldUiCanvas = gameObject.GetComponent<UnityEngine.Canvas>();
		worldUiCanvas.sortingOrder = 1;
		PLGraphicRaycaster component = gameObject.GetComponent<PLGraphicRaycaster>();
		component.MouseInputFlipInReflection = true;
		gameObject.GetComponent<OVRRaycaster>().blockingObjects = UnityEngine.UI.GraphicRaycaster.BlockingObjects.ThreeD;
		component.blockingObjects = UnityEngine.UI.GraphicRaycaster.BlockingObjects.ThreeD;
		// Index 0 must exist: an empty LocalPawnCameras list, or a missing camera system instance,
		// throws here before any helper below runs.
		worldUiCanvas.worldCamera = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0];
		CreateShipInstUIs();
		CreateSalvageOpUIs();
		CreateEngUpgradeUI();
		CreateWeapUpgradeUI();
		// Only the text anchor is checked, yet the block also reads DialogueWorldRoot_Choices, so
		// that anchor has to be set whenever the text anchor is.
		if (DialogueWorldRoot_Text != null)
		{
			UnityEngine.GameObject gameObject2 = new UnityEngine.GameObject("DialogueBG", typeof(UnityEngine.UI.Image));
			gameObject2.transform.SetParent(gameObject.transform);
			// Dividing by the canvas scale turns the anchor's local position into canvas units; an
			// anchor at x = 3 lands at x = 150. Multiplying the scale by 50 cancels the canvas's
			// 0.02 in the same way.
			gameObject2.transform.localPosition = DialogueWorldRoot_Text.transform.localPosition / 0.02f;
			gameObject2.transform.localRotation = DialogueWorldRoot_Text.transform.localRotation;
			gameObject2.transform.localScale = DialogueWorldRoot_Text.transform.localScale * 50f;
			gameObject2.layer = 3;
			DialogueTextBG = gameObject2.GetComponent<UnityEngine.UI.Image>();
			DialogueTextBG.sprite = PLGlobal.Instance.TabFillSprite;
			DialogueTextBG.type = UnityEngine.UI.Image.Type.Sliced;
			// Pale blue at 10% alpha, the same tint used for the choice panel and the glitch
			// strips.
			DialogueTextBG.color = new UnityEngine.Color(0.5f, 0.5f, 1f, 0.1f);
			DialogueTextBG.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 600f);
			DialogueTextBG.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 350f);
			// This backdrop ignores raycasts so it does not catch clicks aimed at controls layered
			// with it.
			DialogueTextBG.raycastTarget = false;
			// The position is set again after sizing, so the final localPosition is always the one
			// computed from the anchor, whatever the resizing did to the transform.
			gameObject2.transform.localPosition = DialogueWorldRoot_Text.transform.localPosition / 0.02f;
			UnityEngine.GameObject obj = new UnityEngine.GameObject("CloseCommsBtnGO", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
			UnityEngine.UI.Button component2 = obj.GetComponent<UnityEngine.UI.Button>();
			obj.GetComponent<UnityEngine.UI.Image>().sprite = PLGlobal.Instance.CloseCommsSprite;
			component2.transform.SetParent(DialogueTextBG.transform);
			// On the 600x350 panel, whose half extents are 300 and 175, (280, 187) puts the button
			// centre 20 units in from the right edge and 12 units above the top edge, so the
			// 32-unit button straddles the top-right corner.
			component2.transform.localPosition = new UnityEngine.Vector3(280f, 187f, 0f);
			component2.transform.localRotation = UnityEngine.Quaternion.identity;
			component2.transform.localScale = UnityEngine.Vector3.one;
			component2.gameObject.layer = 3;
			UnityEngine.UI.ColorBlock colors = component2.colors;
			// ColorBlock is a struct, so it is copied out, edited, and written back; editing
			// component2.colors.normalColor in place would not compile.
			colors.normalColor = UnityEngine.Color.gray;
			component2.colors = colors;
			component2.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 32f);
			component2.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 32f);
			component2.transform.localPosition = new UnityEngine.Vector3(280f, 187f, 0f);
			component2.onClick.AddListener(delegate
			{
				// Clicking the close button passes null as the hail target together with this
				// ship.
				PLCommsScreen.SelectHailTarget(null, this);
			});
			DialogueChoiceBGObj = new UnityEngine.GameObject("DialogueChoiceBG", typeof(UnityEngine.UI.Image));
			DialogueChoiceBGObj.transform.SetParent(gameObject.transform);
			DialogueChoiceBGObj.transform.localPosition = DialogueWorldRoot_Choices.transform.localPosition / 0.02f;
			DialogueChoiceBGObj.transform.localRotation = DialogueWorldRoot_Choices.transform.localRotation;
			DialogueChoiceBGObj.transform.localScale = DialogueWorldRoot_Choices.transform.localScale * 50f;
			DialogueChoiceBGObj.layer = 3;
			DialogueChoiceBG = DialogueChoiceBGObj.GetComponent<UnityEngine.UI.Image>();
			DialogueChoiceBG.sprite = PLGlobal.Instance.TabFillSprite;
			DialogueChoiceBG.type = UnityEngine.UI.Image.Type.Sliced;
			DialogueChoiceBG.color = new UnityEngine.Color(0.5f, 0.5f, 1f, 0.1f);
			DialogueChoiceBG.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 600f);
			// The choice panel is 340 tall, 10 less than the text panel; the timer image below and
			// the outline calls repeat this 340.
			DialogueChoiceBG.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 340f);
			DialogueChoiceBGObj.transform.localPosition = DialogueWorldRoot_Choices.transform.localPosition / 0.02f;
			UnityEngine.GameObject gameObject3 = new UnityEngine.GameObject("DialogueChoiceBGTimer", typeof(UnityEngine.UI.Image));
			gameObject3.transform.SetParent(DialogueChoiceBGObj.transform);
			// The timer sits one unit off the panel centre on each axis, including depth.
			gameObject3.transform.localPosition = UnityEngine.Vector3.one;
			gameObject3.transform.localRotation = UnityEngine.Quaternion.identity;
			gameObject3.transform.localScale = UnityEngine.Vector3.one;
			gameObject3.layer = 3;
			DialogueChoiceBG_Timer = gameObject3.GetComponent<UnityEngine.UI.Image>();
			DialogueChoiceBG_Timer.sprite = PLGlobal.Instance.DialogueChoiceBG_Timer;
			DialogueChoiceBG_Timer.type = UnityEngine.UI.Image.Type.Filled;
			// With Radial360, fillOrigin 3 is Image.Origin360.Left, so the red fill sweeps from
			// the left side. fillAmount is not set here and keeps its default of a full circle.
			DialogueChoiceBG_Timer.fillMethod = UnityEngine.UI.Image.FillMethod.Radial360;
			DialogueChoiceBG_Timer.fillOrigin = 3;
			DialogueChoiceBG_Timer.color = new UnityEngine.Color(1f, 0f, 0f, 1f);
			DialogueChoiceBG_Timer.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 600f);
			DialogueChoiceBG_Timer.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 340f);
			gameObject3.transform.localPosition = UnityEngine.Vector3.one;
			// Each panel gets four outline layers at depths 4, -6, -12 and -18 with values 0.3,
			// 0.05, 0.05 and 0.02. The last argument repeats the panel's height: 340 here and 350
			// for the text panel.
			CreateOutlineObject(DialogueChoiceBG.transform, PLGlobal.Instance.OutlineSprite, new UnityEngine.Vector3(0f, 0f, 4f), 0.3f, 340f);
			CreateOutlineObject(DialogueChoiceBG.transform, PLGlobal.Instance.OutlineSprite, new UnityEngine.Vector3(0f, 0f, -6f), 0.05f, 340f);
			CreateOutlineObject(DialogueChoiceBG.transform, PLGlobal.Instance.OutlineSprite, new UnityEngine.Vector3(0f, 0f, -12f), 0.05f, 340f);
			CreateOutlineObject(DialogueChoiceBG.transform, PLGlobal.Instance.OutlineSprite, new UnityEngine.Vector3(0f, 0f, -18f), 0.02f, 340f);
			CreateOutlineObject(DialogueTextBG.transform, PLGlobal.Instance.OutlineSprite, new UnityEngine.Vector3(0f, 0f, 4f), 0.3f, 350f);
			CreateOutlineObject(DialogueTextBG.transform, PLGlobal.Instance.OutlineSprite, new UnityEngine.Vector3(0f, 0f, -6f), 0.05f, 350f);
			CreateOutlineObject(DialogueTextBG.transform, PLGlobal.Instance.OutlineSprite, new UnityEngine.Vector3(0f, 0f, -12f), 0.05f, 350f);
			CreateOutlineObject(DialogueTextBG.transform, PLGlobal.Instance.OutlineSprite, new UnityEngine.Vector3(0f, 0f, -18f), 0.02f, 350f);
			// Exactly eight glitch strips are created. Indices 0 to 3 go on the text panel and 4
			// to 7 on the choice panel, so code that indexes DialogueGlitchImages relies on this
			// split.
			DialogueGlitchImages = new UnityEngine.UI.Image[8];
			for (int i = 0; i < 8; i++)
			{
				UnityEngine.GameObject obj2 = new UnityEngine.GameObject("dialogueGlitch", typeof(UnityEngine.UI.Image));
				UnityEngine.UI.Image component3 = obj2.GetComponent<UnityEngine.UI.Image>();
				if (i < 4)
				{
					obj2.transform.SetParent(DialogueTextBG.transform);
				}
				else
				{
					obj2.transform.SetParent(DialogueChoiceBG.transform);
				}
				obj2.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 5f);
				obj2.transform.localRotation = UnityEngine.Quaternion.identity;
				obj2.transform.localScale = UnityEngine.Vector3.one;
				obj2.layer = 3;
				component3.sprite = PLGlobal.Instance.TabShadowSprite;
				component3.type = UnityEngine.UI.Image.Type.Sliced;
				component3.color = new UnityEngine.Color(0.5f, 0.5f, 1f, 0.1f);
				component3.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 600f);
				// Each strip gets its own random height between 70 and 190 at creation time, so
				// strip heights differ between canvases and between calls.
				component3.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, UnityEngine.Random.Range(70f, 190f));
				obj2.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 5f);
				// Raycasts are disabled so the overlapping strips never block the close button or
				// the page arrows.
				component3.raycastTarget = false;
				DialogueGlitchImages[i] = component3;
			}
			// The title and both text fields are parented to the text backdrop, gameObject2, so
			// they follow its anchor-derived position, rotation and scale.
			UnityEngine.GameObject obj3 = new UnityEngine.GameObject("DialogueTitle", typeof(UnityEngine.UI.Text));
			obj3.transform.SetParent(gameObject2.transform);
			obj3.transform.localPosition = new UnityEngine.Vector3(20f, 0f, 0f);
			obj3.transform.localRotation = UnityEngine.Quaternion.identity;
			obj3.transform.localScale = UnityEngine.Vector3.one;
			obj3.layer = 3;
			DialogueTitle = obj3.GetComponent<UnityEngine.UI.Text>();
			DialogueTitle.font = PLGlobal.Instance.MainFont;
			DialogueTitle.alignment = TextAnchor.UpperLeft;
			DialogueTitle.resizeTextForBestFit = true;
			DialogueTitle.resizeTextMaxSize = 28;
			// Multiplying a Color scales alpha as well, so the title is drawn at 75% brightness
			// and 75% opacity; the 0.8 factors below work the same way.
			DialogueTitle.color = UnityEngine.Color.white * 0.75f;
			DialogueTitle.raycastTarget = false;
			DialogueTitle.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 620f);
			// The title rect, 620x410, is larger than the 600x350 backdrop. With upper-left
			// alignment and the 20-unit x offset, the text starts near the backdrop's top-left.
			DialogueTitle.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 410f);
			obj3.transform.localPosition = new UnityEngine.Vector3(20f, 0f, 0f);
			DialogueTitle.text = "";
			UnityEngine.GameObject obj4 = new UnityEngine.GameObject("DialogueTextRight", typeof(UnityEngine.UI.Text));
			obj4.transform.SetParent(gameObject2.transform);
			obj4.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
			obj4.transform.localRotation = UnityEngine.Quaternion.identity;
			obj4.transform.localScale = UnityEngine.Vector3.one;
			obj4.layer = 3;
			DialogueTextRight = obj4.GetComponent<UnityEngine.UI.Text>();
			DialogueTextRight.font = PLGlobal.Instance.MainFont;
			// DialogueTextRight and DialogueText share the same 540x300 rect at the same spot.
			// Only their alignment differs, lower-right against lower-left, so both can show text
			// without overlapping when the lines are short.
			DialogueTextRight.alignment = TextAnchor.LowerRight;
			DialogueTextRight.resizeTextForBestFit = false;
			DialogueTextRight.fontSize = 14;
			DialogueTextRight.color = UnityEngine.Color.white * 0.8f;
			// Overflow on both axes lets text spill past the 540x300 rect instead of being clipped
			// or wrapped; the fixed size of 14 keeps best-fit from shrinking it.
			DialogueTextRight.verticalOverflow = VerticalWrapMode.Overflow;
			DialogueTextRight.horizontalOverflow = HorizontalWrapMode.Overflow;
			DialogueTextRight.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 540f);
			DialogueTextRight.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 300f);
			obj4.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
			DialogueTextRight.text = "";
			UnityEngine.GameObject obj5 = new UnityEngine.GameObject("DialogueText", typeof(UnityEngine.UI.Text));
			obj5.transform.SetParent(gameObject2.transform);
			obj5.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
			obj5.transform.localRotation = UnityEngine.Quaternion.identity;
			obj5.transform.localScale = UnityEngine.Vector3.one;
			obj5.layer = 3;
			DialogueText = obj5.GetComponent<UnityEngine.UI.Text>();
			DialogueText.font = PLGlobal.Instance.MainFont;
			DialogueText.alignment = TextAnchor.LowerLeft;
			DialogueText.resizeTextForBestFit = false;
			DialogueText.fontSize = 14;
			DialogueText.color = UnityEngine.Color.white * 0.8f;
			DialogueText.verticalOverflow = VerticalWrapMode.Overflow;
			DialogueText.horizontalOverflow = HorizontalWrapMode.Overflow;
			DialogueText.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 540f);
			DialogueText.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 300f);
			obj5.transform.SetParent(gameObject2.transform);
			obj5.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
			DialogueText.text = "";
			// The page label and both arrows are parented to the choice backdrop at y = 110. The
			// 80-wide label is centred, and the arrows at x = -40 and x = +40 sit centred on its
			// left and right edges.
			UnityEngine.GameObject gameObject4 = new UnityEngine.GameObject("DialogueChoice_PageLabel", typeof(UnityEngine.UI.Text));
			DialogueChoice_PageLabel = gameObject4.GetComponent<UnityEngine.UI.Text>();
			DialogueChoice_PageLabel.font = PLGlobal.Instance.MainFont;
			DialogueChoice_PageLabel.transform.SetParent(DialogueChoiceBG.transform);
			DialogueChoice_PageLabel.alignment = TextAnchor.MiddleCenter;
			DialogueChoice_PageLabel.transform.localPosition = new UnityEngine.Vector3(0f, 110f, 0f);
			DialogueChoice_PageLabel.transform.localRotation = UnityEngine.Quaternion.identity;
			DialogueChoice_PageLabel.transform.localScale = UnityEngine.Vector3.one;
			DialogueChoice_PageLabel.gameObject.layer = 3;
			DialogueChoice_PageLabel.resizeTextForBestFit = true;
			// Best fit keeps the label between 8 and 18 points within its 80x25 rect.
			DialogueChoice_PageLabel.resizeTextMinSize = 8;
			DialogueChoice_PageLabel.resizeTextMaxSize = 18;
			DialogueChoice_PageLabel.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 80f);
			DialogueChoice_PageLabel.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 25f);
			DialogueChoice_PageLabel.transform.localPosition = new UnityEngine.Vector3(0f, 110f, 0f);
			UnityEngine.GameObject obj6 = new UnityEngine.GameObject("DialogueChoice_Left", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
			DialogueChoice_Left = obj6.GetComponent<UnityEngine.UI.Button>();
			obj6.GetComponent<UnityEngine.UI.Image>().sprite = PLGlobal.Instance.LeftArrowSprite;
			DialogueChoice_Left.transform.SetParent(DialogueChoiceBG.transform);
			DialogueChoice_Left.transform.localPosition = new UnityEngine.Vector3(-40f, 110f, 0f);
			DialogueChoice_Left.transform.localRotation = UnityEngine.Quaternion.identity;
			DialogueChoice_Left.transform.localScale = UnityEngine.Vector3.one;
			DialogueChoice_Left.gameObject.layer = 3;
			DialogueChoice_Left.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 32f);
			DialogueChoice_Left.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 32f);
			DialogueChoice_Left.transform.localPosition = new UnityEngine.Vector3(-40f, 110f, 0f);
			DialogueChoice_Left.onClick.AddListener(delegate
			{
				// Each click on the left arrow lowers DialogueChoicePage by one; this handler
				// applies no lower limit.
				DialogueChoicePage--;
			});
			UnityEngine.GameObject obj7 = new UnityEngine.GameObject("DialogueChoice_Right", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
			DialogueChoice_Right = obj7.GetComponent<UnityEngine.UI.Button>();
			obj7.GetComponent<UnityEngine.UI.Image>().sprite = PLGlobal.Instance.RightArrowSprite;
			DialogueChoice_Right.transform.SetParent(DialogueChoiceBG.transform);
			DialogueChoice_Right.transform.localPosition = new UnityEngine.Vector3(40f, 110f, 0f);
			DialogueChoice_Right.transform.localRotation = UnityEngine.Quaternion.identity;
			DialogueChoice_Right.transform.localScale = UnityEngine.Vector3.one;
			DialogueChoice_Right.gameObject.layer = 3;
			DialogueChoice_Right.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, 32f);
			DialogueChoice_Right.GetComponent<UnityEngine.RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, 32f);
			DialogueChoice_Right.transform.localPosition = new UnityEngine.Vector3(40f, 110f, 0f);
			DialogueChoice_Right.onClick.AddListener(delegate
			{
				// Each click on the right arrow raises DialogueChoicePage by one, mirroring the
				// left arrow.
				DialogueChoicePage++;
			});
		}
		// Runs whether or not the dialogue block was built.
		CreateResearchWorldUI();
	}

	/// <summary>
	/// Adds up to five CPU and program pairs, one for each integer threshold from 1 to 5 that the
	/// server's ChaosLevel exceeds. A level of 3.5 passes 1, 2 and 3 and adds three pairs; a level
	/// of exactly 3 passes only 1 and 2 and adds two.
	/// </summary>
	protected void AddCrewShipCompVariety(int offset)
	{
		// Every draw comes from this single generator, in a fixed order. Adding, removing or
		// reordering calls below changes every value drawn after it.
		PLRand pLRand = new PLRand(offset);
		if ((float)PLServer.Instance.ChaosLevel > 1f)
		{
			// C# evaluates arguments left to right, so the CPU's seed from Next() is drawn before
			// the three floats for its level. If NextFloat returns values in [0,1), the level
			// rounds to 1 or 2: 0.9*0.8*0.8 = 0.576 gives 1.576 and rounds to 2, while 0.5*0.5*0.5
			// = 0.125 gives 1.125 and rounds to 1.
			AddRandomCPU(pLRand.Next(), UnityEngine.Mathf.RoundToInt(1f + pLRand.NextFloat() * pLRand.NextFloat() * pLRand.NextFloat()));
			// Each program added this way is always given level 1, unlike the CPU drawn just
			// before it.
			AddRandomProgram(pLRand.Next(), 1);
		}
		if ((float)PLServer.Instance.ChaosLevel > 2f)
		{
			AddRandomCPU(pLRand.Next(), UnityEngine.Mathf.RoundToInt(1f + pLRand.NextFloat() * pLRand.NextFloat() * pLRand.NextFloat()));
			AddRandomProgram(pLRand.Next(), 1);
		}
		if ((float)PLServer.Instance.ChaosLevel > 3f)
		{
			AddRandomCPU(pLRand.Next(), UnityEngine.Mathf.RoundToInt(1f + pLRand.NextFloat() * pLRand.NextFloat() * pLRand.NextFloat()));
			AddRandomProgram(pLRand.Next(), 1);
		}
		if ((float)PLServer.Instance.ChaosLevel > 4f)
		{
			AddRandomCPU(pLRand.Next(), UnityEngine.Mathf.RoundToInt(1f + pLRand.NextFloat() * pLRand.NextFloat() * pLRand.NextFloat()));
			AddRandomProgram(pLRand.Next(), 1);
		}
		// This fifth threshold is the last, so a ChaosLevel above 5 adds no more than five pairs.
		if ((float)PLServer.Instance.ChaosLevel > 5f)
		{
			AddRandomCPU(pLRand.Next(), UnityEngine.Mathf.RoundToInt(1f + pLRand.NextFloat() * pLRand.NextFloat() * pLRand.NextFloat()));
			AddRandomProgram(pLRand.Next(), 1);
		}
	}
}
