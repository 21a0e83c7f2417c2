/*
 * Builds the world-space item upgrade panel in code: a translucent square on worldUiCanvas placed
 * from WeapUpgradeUIWorldRoot, holding a title, item name, message, before and after stat texts,
 * an upgrade button with its cost, and a count of current upgrade materials. The one method
 * creates every object and keeps references in class fields (WeapUpgradeUIRoot, the WeapUpgrade_*
 * texts and images, WeapUpgradeBtn and its image, WeapUpgradeUI_RoomArea). Texts start as
 * placeholders, "0" or empty strings. worldUiCanvas and EngUpgradeBtn must already be assigned,
 * since both are read while building.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
	/// <summary>
	/// Child offsets below are in panel units. Text objects use a 0.25 scale with large rects, so
	/// 1300x800 shows as 325x200 on the 450x450 panel.
	/// </summary>
	private void CreateWeapUpgradeUI()
	{
		// With no world root, nothing is created and every field set by this method keeps its
		// previous value.
		if (WeapUpgradeUIWorldRoot == null)
		{
			return;
		}
		// The root panel; passing Image in the constructor adds the component, which also gives
		// the object a RectTransform for the sizing calls below.
		GameObject gameObject = new GameObject("WeapUpgradeUI", new Type[]
		{
			typeof(Image)
		});
		gameObject.transform.SetParent(worldUiCanvas.transform);
		// Dividing by 0.02 equals multiplying by 50, the same factor used on the scale, so
		// position and scale get one conversion: a root at (1, 2, 0) lands at (50, 100, 0).
		gameObject.transform.localPosition = WeapUpgradeUIWorldRoot.localPosition / 0.02f;
		gameObject.transform.localRotation = WeapUpgradeUIWorldRoot.localRotation;
		gameObject.transform.localScale = WeapUpgradeUIWorldRoot.localScale * 50f;
		// Every object here that sets a layer uses 3, so the panel parts share one layer.
		gameObject.layer = 3;
		WeapUpgradeUIRoot = gameObject;
		// Color times a float scales alpha as well, giving (0.4, 0.4, 0.4, 0.4), a
		// half-see-through gray.
		gameObject.GetComponent<Image>().color = Color.white * 0.4f;
		// Copies the converted position into the RectTransform's anchored position before the
		// panel is resized to 450 by 450.
		gameObject.GetComponent<RectTransform>().anchoredPosition3D = gameObject.transform.localPosition;
		gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
		gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 450f);
		// Writes the same converted position again once the size is set, so the transform ends at
		// the world root's scaled position.
		gameObject.transform.localPosition = WeapUpgradeUIWorldRoot.localPosition / 0.02f;
		// Computed from the panel transform after its final position is set, so it must stay after
		// the positioning steps.
		WeapUpgradeUI_RoomArea = GetRoomAreaForTransform(gameObject.transform);

		GameObject gameObject2 = new GameObject("bg", new Type[]
		{
			typeof(Image)
		});
		gameObject2.transform.SetParent(gameObject.transform);
		// Sits 107 units above the panel center; at 100 units tall it spans y 57 to 157, within
		// the panel's top half (the panel reaches 225).
		gameObject2.transform.localPosition = new Vector3(0f, 107f, 0f);
		gameObject2.transform.localRotation = Quaternion.identity;
		gameObject2.transform.localScale = Vector3.one;
		gameObject2.layer = 3;
		// Black times 0.4 gives (0, 0, 0, 0.4), a dark strip over the gray panel.
		gameObject2.GetComponent<Image>().color = Color.black * 0.4f;
		gameObject2.GetComponent<RectTransform>().anchoredPosition3D = gameObject2.transform.localPosition;
		gameObject2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
		gameObject2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100f);

		GameObject gameObject3 = new GameObject("SHIPCOMP_NAME", new Type[]
		{
			typeof(Text)
		});
		gameObject3.transform.SetParent(gameObject.transform);
		gameObject3.transform.localPosition = new Vector3(0f, 20f, 0f);
		gameObject3.transform.localRotation = Quaternion.identity;
		// Scale 0.25 with a 1300x800 rect gives 325x200 panel units, and best fit shrinks the font
		// from 85 down to 10 to fit.
		gameObject3.transform.localScale = Vector3.one * 0.25f;
		gameObject3.GetComponent<RectTransform>().anchoredPosition3D = gameObject3.transform.localPosition;
		gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
		gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		// Kept in WeapUpgrade_ItemName; the three stat texts below are parented to this object, so
		// they inherit its scale and follow its position.
		Text ret = WeapUpgrade_ItemName = gameObject3.GetComponent<Text>();
		ret.font = PLGlobal.Instance.MainFont;
		ret.resizeTextMaxSize = 85;
		ret.resizeTextMinSize = 10;
		ret.resizeTextForBestFit = true;
		ret.alignment = TextAnchor.UpperCenter;
		ret.raycastTarget = false;
		// The large line spacing spreads any multi-line name far apart vertically inside the
		// 800-unit-tall rect.
		ret.lineSpacing = 900f;
		ret.text = "SHIPCOMP_NAME";
		ret.color = Color.white;


		GameObject gameObject4 = new GameObject("SHIPCOMP_NAME", new Type[]
		{
			typeof(Text)
		});
		gameObject4.transform.SetParent(gameObject.transform);
		gameObject4.transform.localPosition = new Vector3(0f, 30f, 0f);
		gameObject4.transform.localRotation = Quaternion.identity;
		gameObject4.transform.localScale = Vector3.one * 0.25f;
		gameObject4.GetComponent<RectTransform>().anchoredPosition3D = gameObject4.transform.localPosition;
		gameObject4.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
		gameObject4.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		Text ret2 = WeapUpgrade_Message = gameObject4.GetComponent<Text>();
		ret2.font = PLGlobal.Instance.MainFont;
		ret2.resizeTextMaxSize = 85;
		ret2.resizeTextMinSize = 10;
		ret2.resizeTextForBestFit = true;
		ret2.alignment = TextAnchor.UpperCenter;
		ret2.raycastTarget = false;
		ret2.text = "";
		ret2.color = Color.white;





		// The title sits higher at y 100 and is wider (1450, i.e. 362.5 panel units) and
		// left-aligned, unlike the centered name and message.
		GameObject gameObject5 = new GameObject("SHIPCOMP_NAME", new Type[]
		{
			typeof(Text)
		});
		gameObject5.transform.SetParent(gameObject.transform);
		gameObject5.transform.localPosition = new Vector3(0f, 100f, 0f);
		gameObject5.transform.localRotation = Quaternion.identity;
		gameObject5.transform.localScale = Vector3.one * 0.25f;
		gameObject5.GetComponent<RectTransform>().anchoredPosition3D = gameObject5.transform.localPosition;
		gameObject5.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1450f);
		gameObject5.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		Text ret3 = WeapUpgrade_ScreenTitle = gameObject5.GetComponent<Text>();
		ret3.font = PLGlobal.Instance.MainFont;
		ret3.resizeTextMaxSize = 85;
		ret3.resizeTextMinSize = 10;
		ret3.resizeTextForBestFit = true;
		ret3.alignment = TextAnchor.UpperLeft;
		ret3.raycastTarget = false;
		// Passed through PLLocalize, so the shown title follows the current language.
		ret3.text = PLLocalize.Localize("ITEM UPGRADER", false);
		ret3.color = Color.white;




		GameObject gameObject7 = new GameObject("SHIPCOMP_STATTYPE", new Type[]
		{
			typeof(Text)
		});
		// Parented to the item name text, so its 1300x800 rect and offsets are in the name's units
		// and shrink by the name's 0.25 scale.
		gameObject7.transform.SetParent(WeapUpgrade_ItemName.transform);
		// Anchors at the bottom center of the name rect; the anchored position set after this is
		// an offset from that point.
		gameObject7.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0f);
		gameObject7.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0f);
		gameObject7.transform.localRotation = Quaternion.identity;
		gameObject7.transform.localScale = Vector3.one;
		// Offset -100 in name units is -25 in panel units; the before text sits further left at
		// -400 (-100 panel units) and the after text right at 155 (38.75).
		gameObject7.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-100f, 0f, 0f);
		gameObject7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
		gameObject7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		Text ret5 = WeapUpgrade_ShipCompStatType = gameObject7.GetComponent<Text>();
		ret5.font = PLGlobal.Instance.MainFont;
		ret5.resizeTextMaxSize = 64;
		ret5.resizeTextMinSize = 10;
		ret5.resizeTextForBestFit = true;
		ret5.alignment = TextAnchor.UpperLeft;
		ret5.raycastTarget = false;
		ret5.text = "SHIPCOMP_STATLEFT";
		ret5.color = Color.gray;
		GameObject gameObject8 = new GameObject("SHIPCOMP_STATLEFT", new Type[]
		{
			typeof(Text)
		});
		gameObject8.transform.SetParent(WeapUpgrade_ItemName.transform);
		gameObject8.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0f);
		gameObject8.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0f);
		gameObject8.transform.localRotation = Quaternion.identity;
		gameObject8.transform.localScale = Vector3.one;
		gameObject8.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-400f, 0f, 0f);
		gameObject8.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
		gameObject8.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		// Right-aligned, so the value ends at the right edge of its rect, left of the stat type
		// text.
		Text ret6 = WeapUpgrade_ShipCompStatBefore = gameObject8.GetComponent<Text>();
		ret6.font = PLGlobal.Instance.MainFont;
		ret6.resizeTextMaxSize = 64;
		ret6.resizeTextMinSize = 10;
		ret6.resizeTextForBestFit = true;
		ret6.alignment = TextAnchor.UpperRight;
		ret6.raycastTarget = false;
		ret6.text = "SHIPCOMP_STATLEFT";
		ret6.color = Color.gray;
		GameObject gameObject9 = new GameObject("SHIPCOMP_STATRIGHT", new Type[]
		{
			typeof(Text)
		});
		gameObject9.transform.SetParent(WeapUpgrade_ItemName.transform);
		gameObject9.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0f);
		gameObject9.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0f);
		gameObject9.transform.localRotation = Quaternion.identity;
		gameObject9.transform.localScale = Vector3.one;
		gameObject9.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(155f, 0f, 0f);
		gameObject9.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
		gameObject9.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		Text ret7 = WeapUpgrade_ShipCompStatAfter = gameObject9.GetComponent<Text>();
		ret7.font = PLGlobal.Instance.MainFont;
		ret7.resizeTextMaxSize = 64;
		ret7.resizeTextMinSize = 10;
		ret7.resizeTextForBestFit = true;
		ret7.alignment = TextAnchor.UpperRight;
		ret7.raycastTarget = false;
		ret7.text = "SHIPCOMP_STATRIGHT";
		// The after value uses a lighter gray (0.75) than the gray type and before texts, so the
		// two values can be told apart.
		ret7.color = new Color(0.75f, 0.75f, 0.75f, 1f);

		// Image and Button on one object, so the image is the button's graphic and takes its
		// clicks.
		GameObject gameObject10 = new GameObject("EXTRACT_BTN", new Type[]
		{
			typeof(Image),
			typeof(Button)
		});
		WeapUpgradeBtn = gameObject10.GetComponent<Button>();
		WeapUpgradeBtnImage = gameObject10.GetComponent<Image>();
		// Sliced type stretches the sprite's middle while keeping its borders, so the tab sprite
		// fits the 250x50 size.
		WeapUpgradeBtnImage.sprite = PLGlobal.Instance.TabFillSprite;
		WeapUpgradeBtnImage.type = Image.Type.Sliced;
		// The image shares the button's GameObject, so this parents the whole button to the panel.
		WeapUpgradeBtnImage.transform.SetParent(gameObject.transform);
		WeapUpgradeBtn.transform.localPosition = new Vector3(70f, -180f, 0f);
		WeapUpgradeBtn.transform.localRotation = Quaternion.identity;
		WeapUpgradeBtn.transform.localScale = Vector3.one;
		WeapUpgradeBtn.gameObject.layer = 3;
		WeapUpgradeBtn.GetComponent<RectTransform>().anchoredPosition3D = WeapUpgradeBtn.transform.localPosition;
		WeapUpgradeBtn.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 250f);
		WeapUpgradeBtn.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		// ColorBlock is a struct, so this copies the engineering button's state colors; changing
		// normalColor leaves EngUpgradeBtn untouched and only WeapUpgradeBtn gets gray.
		ColorBlock colors = EngUpgradeBtn.colors;
		colors.normalColor = Color.gray;
		WeapUpgradeBtn.colors = colors;
		// Each button made here gets its own listener, which forwards every click to
		// WeapUpgradeBtn_OnClick.
		WeapUpgradeBtn.onClick.AddListener(delegate ()
		{
			WeapUpgradeBtn_OnClick();
		});
		GameObject gameObject11 = new GameObject("ExtractBtnLabel", new Type[]
		{
			typeof(Text)
		});
		// Child of the button, so it moves with it; at scale 1 its 200x50 rect fits inside the
		// 250x50 button.
		gameObject11.transform.SetParent(gameObject10.transform);
		gameObject11.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject11.transform.localRotation = Quaternion.identity;
		gameObject11.transform.localScale = Vector3.one;
		Text component3 = gameObject11.GetComponent<Text>();
		component3.alignment = TextAnchor.MiddleCenter;
		component3.resizeTextForBestFit = true;
		component3.resizeTextMinSize = 8;
		component3.resizeTextMaxSize = 18;
		// Black text set on the button's sprite; best fit keeps it between 8 and 18.
		component3.color = Color.black;
		component3.raycastTarget = false;
		component3.text = PLLocalize.Localize("UPGRADE", false);
		component3.font = PLGlobal.Instance.MainFont;
		component3.GetComponent<RectTransform>().anchoredPosition3D = component3.transform.localPosition;
		component3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f);
		component3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		GameObject gameObject12 = new GameObject("Label", new Type[]
		{
			typeof(Text)
		});
		gameObject12.transform.SetParent(gameObject.transform);
		// Same height as the button (-180) and to its left, so the cost reads beside the UPGRADE
		// button.
		gameObject12.transform.localPosition = new Vector3(-130f, -180f, 0f);
		gameObject12.transform.localRotation = Quaternion.identity;
		gameObject12.transform.localScale = Vector3.one * 0.25f;
		gameObject12.GetComponent<RectTransform>().anchoredPosition3D = gameObject12.transform.localPosition;
		gameObject12.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
		gameObject12.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		Text component4 = gameObject12.GetComponent<Text>();
		Text ret16 = WeapUpgrade_CostLabel = component4;
		ret16.font = PLGlobal.Instance.MainFont;
		ret16.resizeTextMaxSize = 150;
		ret16.resizeTextMinSize = 10;
		ret16.resizeTextForBestFit = true;
		ret16.alignment = TextAnchor.MiddleCenter;
		ret16.raycastTarget = false;
		// Placeholder cost; best fit up to 150 at scale 0.25 keeps large numbers inside 325x200
		// panel units.
		ret16.text = "0";
		ret16.color = Color.white;
		GameObject gameObject13 = new GameObject("UpgIcon", new Type[]
		{
			typeof(Image)
		});
		// Parented to the cost text, so the -175 offset is in its scaled units: -43.75 panel
		// units, placing the icon left of the number.
		gameObject13.transform.SetParent(component4.transform);
		gameObject13.transform.localPosition = new Vector3(-175f, 0f, 0f);
		gameObject13.transform.localRotation = Quaternion.identity;
		gameObject13.transform.localScale = Vector3.one;
		gameObject13.layer = 3;
		Image component5 = gameObject13.GetComponent<Image>();
		Image ret17 = WeapUpgrade_CostLabelImage = component5;
		ret17.sprite = PLGlobal.Instance.UpgradeMaterialIconSprite;
		ret17.GetComponent<RectTransform>().anchoredPosition3D = gameObject13.transform.localPosition;
		// 128x128 inside the 0.25-scaled label shows as 32x32 on the panel.
		ret17.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 128f);
		ret17.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 128f);
		GameObject gameObject14 = new GameObject("Label", new Type[]
		{
			typeof(Text)
		});
		gameObject14.transform.SetParent(gameObject.transform);
		// Placed at the panel's top right (175, 190), away from the cost row at the bottom.
		gameObject14.transform.localPosition = new Vector3(175f, 190f, 0f);
		gameObject14.transform.localRotation = Quaternion.identity;
		gameObject14.transform.localScale = Vector3.one * 0.25f;
		gameObject14.GetComponent<RectTransform>().anchoredPosition3D = gameObject14.transform.localPosition;
		gameObject14.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
		gameObject14.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		Text component6 = gameObject14.GetComponent<Text>();
		Text ret18 = WeapUpgrade_CurrentUpgradeMatsLabel = component6;
		ret18.font = PLGlobal.Instance.MainFont;
		ret18.resizeTextMaxSize = 150;
		ret18.resizeTextMinSize = 10;
		ret18.resizeTextForBestFit = true;
		ret18.alignment = TextAnchor.MiddleCenter;
		ret18.raycastTarget = false;
		// Starts at "0"; built like the cost label, but kept in
		// WeapUpgrade_CurrentUpgradeMatsLabel.
		ret18.text = "0";
		ret18.color = Color.white;
		GameObject gameObject15 = new GameObject("UpgIcon", new Type[]
		{
			typeof(Image)
		});
		gameObject15.transform.SetParent(component6.transform);
		gameObject15.transform.localPosition = new Vector3(-175f, 0f, 0f);
		gameObject15.transform.localRotation = Quaternion.identity;
		gameObject15.transform.localScale = Vector3.one;
		gameObject15.layer = 3;
		// This second icon is not kept in any field; it can only be reached through the label's
		// transform.
		Image component7 = gameObject15.GetComponent<Image>();
		component7.sprite = PLGlobal.Instance.UpgradeMaterialIconSprite;
		component7.GetComponent<RectTransform>().anchoredPosition3D = gameObject15.transform.localPosition;
		component7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 128f);
		component7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 128f);
	}
}
