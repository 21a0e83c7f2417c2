/*
 * Builds and refreshes the rows of ships and other space targets that run down the right side of
 * the in-game UI, with currentShip's sensors deciding what is shown. A first pass creates one row
 * for each visible space target that has none yet, as a tree of Text and Image objects under
 * ShipInfoGrid. Ship rows get a name, a title, shield and hull bars, a lock icon and an alert
 * marker; other targets get only a name and a hull bar. Every row also gets a clickable background
 * that calls SetShipAsTarget. The rows live in AllDisplayRightShipRightInfos across calls, where
 * they are sorted, laid out top-down under optional BEACONS and SHIPS headings, and updated from
 * ship stats or target HP values. Rows flagged ShouldDelete are destroyed at the end, and since
 * the update reads Time.deltaTime and Time.time for animation and detection timeouts, the method
 * expects to be called every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLInGameUI : MonoBehaviour
{
	/// <summary>
	/// Runs a creation pass, a sort, a layout-and-update pass over at most the first nine rows, and
	/// a removal pass, in that order; removal must come last because the update pass is what sets
	/// ShouldDelete. When currentShip is null no rows are created and every visible row is marked
	/// for removal; while it is in warp the same happens, except for a row showing currentShip
	/// itself that still has hull.
	/// </summary>
	private void UpdateAllRightShips(PLShipInfo currentShip)
	{
		// flag is true only when the player ship exists and its CurrentRace is null; rows for
		// ships other than player ships are created and kept only while it holds, and detection of
		// them counts only then.
		bool flag = false;
		if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.CurrentRace == null)
		{
			flag = true;
		}
		// Creation is skipped while currentShip is null or in warp, but the sort, layout and
		// cleanup below still run.
		if (currentShip != null && !currentShip.InWarp)
		{
			foreach (int key in PLEncounterManager.Instance.AllSpaceTargets.Keys)
			{
				// Each target is looked up by its key, and a null entry is skipped.
				PLSpaceTarget plspaceTarget = PLEncounterManager.Instance.AllSpaceTargets[key];
				// The as cast yields null for targets that are not ships, which selects the
				// second, lighter row layout below.
				PLShipInfoBase plshipInfoBase = plspaceTarget as PLShipInfoBase;
				if (plspaceTarget != null)
				{
					if (plspaceTarget.IsVisibleToPlayersInUI())
					{
						// IsDisplayingSpaceTarget keeps a target from getting a second row, so
						// only targets without one reach the builders.
						if (!this.IsDisplayingSpaceTarget(plspaceTarget))
						{
							// Both stay null when neither builder accepts the target, and the
							// shared tail at the end of this block is then skipped.
							PLInGameUI.DisplayShipRightInfo displayShipRightInfo = null;
							GameObject rootinUI = null;
							if (plshipInfoBase != null)
							{
								// A ship row needs stats, a positive hull, and either to be a
								// player ship or to carry a TagID other than -1 while flag holds.
								if (plshipInfoBase.MyStats != null && (plshipInfoBase.GetIsPlayerShip() || (plshipInfoBase.TagID != -1 && flag)) && plshipInfoBase.MyStats.HullCurrent > 0f)
								{
									displayShipRightInfo = new PLInGameUI.DisplayShipRightInfo();
									rootinUI = new GameObject();
									displayShipRightInfo.SpaceTarget = plspaceTarget;
									displayShipRightInfo.Ship = plshipInfoBase;
									displayShipRightInfo.Root = rootinUI;
									// Only the player's own ship gets Scale 2, which doubles every
									// horizontal offset and width below that multiplies by Scale,
									// while heights and vertical offsets stay fixed. Example: the
									// name label sits at x -440 instead of -220 and the bars grow
									// to 200 wide.
									if (displayShipRightInfo.Ship == PLEncounterManager.Instance.PlayerShip)
									{
										displayShipRightInfo.Scale = 2f;
									}
									// Setting transform.parent keeps the world position, so local
									// position, rotation and scale are reset right after to put
									// the row at the grid's origin.
									rootinUI.transform.parent = this.ShipInfoGrid.transform;
									rootinUI.transform.localPosition = new Vector3(0f, 0f, 0f);
									rootinUI.transform.localRotation = Quaternion.identity;
									rootinUI.transform.localScale = Vector3.one;
									// Passing Text to the constructor adds that component, and
									// with it a RectTransform, when the object is created.
									GameObject gameObject = new GameObject("Name", new Type[]
									{
										typeof(Text)
									});
									gameObject.transform.SetParent(rootinUI.transform);
									// At Scale 1 this right-aligned label is 160 wide and centered
									// at x -220, so it spans -300 to -140 and names end just left
									// of the bars, which start at -125.
									gameObject.transform.localPosition = new Vector3(-220f * displayShipRightInfo.Scale, 0f, 0f);
									gameObject.transform.localRotation = Quaternion.identity;
									gameObject.transform.localScale = Vector3.one;
									displayShipRightInfo.NameLabel = gameObject.GetComponent<Text>();
									displayShipRightInfo.NameLabel.alignment = TextAnchor.MiddleRight;
									displayShipRightInfo.NameLabel.resizeTextForBestFit = false;
									displayShipRightInfo.NameLabel.resizeTextMinSize = 8;
									displayShipRightInfo.NameLabel.resizeTextMaxSize = 12;
									// Overflow lets a long name run past the label's width instead
									// of wrapping; the update pass measures that width to size the
									// background.
									displayShipRightInfo.NameLabel.horizontalOverflow = HorizontalWrapMode.Overflow;
									displayShipRightInfo.NameLabel.raycastTarget = false;
									displayShipRightInfo.NameLabel.font = PLGlobal.Instance.MainFont;
									displayShipRightInfo.NameLabel.GetComponent<RectTransform>().anchoredPosition3D = displayShipRightInfo.NameLabel.transform.localPosition;
									displayShipRightInfo.NameLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 160f * displayShipRightInfo.Scale);
									displayShipRightInfo.NameLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 23f);
									GameObject gameObject2 = new GameObject("Title", new Type[]
									{
										typeof(Text)
									});
									// The title is a child of the name label, so it moves with it;
									// the update pass centers it over the name text.
									gameObject2.transform.SetParent(gameObject.transform);
									gameObject2.transform.localPosition = new Vector3(0f, 10f, 0f);
									gameObject2.transform.localRotation = Quaternion.identity;
									gameObject2.transform.localScale = Vector3.one;
									displayShipRightInfo.TitleLabel = gameObject2.GetComponent<Text>();
									displayShipRightInfo.TitleLabel.alignment = TextAnchor.MiddleCenter;
									displayShipRightInfo.TitleLabel.resizeTextForBestFit = false;
									displayShipRightInfo.TitleLabel.resizeTextMinSize = Mathf.RoundToInt(8f * displayShipRightInfo.Scale);
									displayShipRightInfo.TitleLabel.resizeTextMaxSize = Mathf.RoundToInt(12f * displayShipRightInfo.Scale);
									displayShipRightInfo.TitleLabel.fontSize = Mathf.RoundToInt(9f * displayShipRightInfo.Scale);
									displayShipRightInfo.TitleLabel.horizontalOverflow = HorizontalWrapMode.Overflow;
									displayShipRightInfo.TitleLabel.raycastTarget = false;
									displayShipRightInfo.TitleLabel.font = PLGlobal.Instance.MainFont;
									displayShipRightInfo.TitleLabel.GetComponent<RectTransform>().anchoredPosition3D = displayShipRightInfo.TitleLabel.transform.localPosition;
									displayShipRightInfo.TitleLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 160f * displayShipRightInfo.Scale);
									displayShipRightInfo.TitleLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 23f);
									// Titles start hidden and are enabled in the update pass only
									// for non-player ships with a relic hunter, bounty hunter or
									// sector commander flag.
									displayShipRightInfo.TitleLabel.enabled = false;
									GameObject gameObject3 = new GameObject("QTShld", new Type[]
									{
										typeof(Image)
									});
									gameObject3.transform.SetParent(rootinUI.transform);
									// This line is 2 units tall at y 13, directly above the shield
									// bar, whose 6-unit height around y 9 spans 6 to 12; the
									// update pass shows it only while the ship's quantum shield is
									// active.
									gameObject3.transform.localPosition = new Vector3(-125f * displayShipRightInfo.Scale, 13f, 0f);
									gameObject3.transform.localRotation = Quaternion.identity;
									gameObject3.transform.localScale = Vector3.one;
									gameObject3.GetComponent<RectTransform>().anchoredPosition3D = gameObject3.transform.localPosition;
									// A left pivot fixes each bar's left end at x -125*Scale, so
									// changing its width grows or shrinks it to the right only;
									// the update pass draws fill levels this way.
									gameObject3.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
									gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 102f * displayShipRightInfo.Scale);
									gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 2f);
									gameObject3.GetComponent<Image>().color = Color.magenta * 0.8f;
									gameObject3.GetComponent<Image>().raycastTarget = false;
									displayShipRightInfo.QTShld = gameObject3.GetComponent<Image>();
									// The shield group is three images stacked at the same spot:
									// the black background, the slow bar, then the live bar. Later
									// siblings draw on top, so the live bar covers the slow one
									// and leaves only its trailing part visible.
									GameObject gameObject4 = new GameObject("ShldBarBG", new Type[]
									{
										typeof(Image)
									});
									gameObject4.transform.SetParent(rootinUI.transform);
									gameObject4.transform.localPosition = new Vector3(-125f * displayShipRightInfo.Scale, 9f, 0f);
									gameObject4.transform.localRotation = Quaternion.identity;
									gameObject4.transform.localScale = Vector3.one;
									gameObject4.GetComponent<RectTransform>().anchoredPosition3D = gameObject4.transform.localPosition;
									gameObject4.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
									gameObject4.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * displayShipRightInfo.Scale);
									gameObject4.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 6f);
									gameObject4.GetComponent<Image>().color = Color.black;
									gameObject4.GetComponent<Image>().raycastTarget = false;
									GameObject gameObject5 = new GameObject("ShldBarSlow", new Type[]
									{
										typeof(Image)
									});
									gameObject5.transform.SetParent(rootinUI.transform);
									gameObject5.transform.localPosition = new Vector3(-125f * displayShipRightInfo.Scale, 9f, 0f);
									gameObject5.transform.localRotation = Quaternion.identity;
									gameObject5.transform.localScale = Vector3.one;
									displayShipRightInfo.ShldBarSlow = gameObject5.GetComponent<Image>();
									displayShipRightInfo.ShldBarSlow_Rect = gameObject5.GetComponent<RectTransform>();
									gameObject5.GetComponent<RectTransform>().anchoredPosition3D = gameObject5.transform.localPosition;
									gameObject5.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
									gameObject5.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * displayShipRightInfo.Scale);
									gameObject5.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 6f);
									gameObject5.GetComponent<Image>().raycastTarget = false;
									GameObject gameObject6 = new GameObject("ShldBar", new Type[]
									{
										typeof(Image)
									});
									gameObject6.transform.SetParent(rootinUI.transform);
									gameObject6.transform.localPosition = new Vector3(-125f * displayShipRightInfo.Scale, 9f, 0f);
									gameObject6.transform.localRotation = Quaternion.identity;
									gameObject6.transform.localScale = Vector3.one;
									displayShipRightInfo.ShldBar = gameObject6.GetComponent<Image>();
									displayShipRightInfo.ShldBar_Rect = gameObject6.GetComponent<RectTransform>();
									gameObject6.GetComponent<RectTransform>().anchoredPosition3D = gameObject6.transform.localPosition;
									gameObject6.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
									gameObject6.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * displayShipRightInfo.Scale);
									gameObject6.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 6f);
									gameObject6.GetComponent<Image>().raycastTarget = false;
									GameObject gameObject7 = new GameObject("ShldBarCap", new Type[]
									{
										typeof(Image)
									});
									// The cap is a child of the slow bar and anchored to its right
									// edge, so it always marks the end of the slow bar however
									// wide that becomes.
									gameObject7.transform.SetParent(gameObject5.transform);
									gameObject7.transform.localPosition = new Vector3(0f, 0f, 0f);
									gameObject7.transform.localRotation = Quaternion.identity;
									gameObject7.transform.localScale = Vector3.one;
									displayShipRightInfo.ShldCap = gameObject7.GetComponent<Image>();
									displayShipRightInfo.ShldCap_Rect = gameObject7.GetComponent<RectTransform>();
									gameObject7.GetComponent<RectTransform>().anchorMin = new Vector2(1f, 0.5f);
									gameObject7.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.5f);
									gameObject7.GetComponent<RectTransform>().anchoredPosition3D = gameObject7.transform.localPosition;
									gameObject7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 4f);
									gameObject7.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 6f);
									// After the anchors move to the right edge, the anchored
									// position is zeroed so the 4-wide cap is centered on that
									// edge.
									gameObject7.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
									gameObject7.GetComponent<Image>().raycastTarget = false;
									// The hull group repeats the shield group's layering and cap,
									// but is 16 tall at y -4.
									GameObject gameObject8 = new GameObject("HullBarBG", new Type[]
									{
										typeof(Image)
									});
									gameObject8.transform.SetParent(rootinUI.transform);
									gameObject8.transform.localPosition = new Vector3(-125f * displayShipRightInfo.Scale, -4f, 0f);
									gameObject8.transform.localRotation = Quaternion.identity;
									gameObject8.transform.localScale = Vector3.one;
									gameObject8.GetComponent<RectTransform>().anchoredPosition3D = gameObject8.transform.localPosition;
									gameObject8.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
									gameObject8.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * displayShipRightInfo.Scale);
									gameObject8.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 16f);
									gameObject8.GetComponent<Image>().color = Color.black;
									gameObject8.GetComponent<Image>().raycastTarget = false;
									GameObject gameObject9 = new GameObject("HullBarSlow", new Type[]
									{
										typeof(Image)
									});
									gameObject9.transform.SetParent(rootinUI.transform);
									gameObject9.transform.localPosition = new Vector3(-125f * displayShipRightInfo.Scale, -4f, 0f);
									gameObject9.transform.localRotation = Quaternion.identity;
									gameObject9.transform.localScale = Vector3.one;
									displayShipRightInfo.HullBarSlow = gameObject9.GetComponent<Image>();
									displayShipRightInfo.HullBarSlow_Rect = gameObject9.GetComponent<RectTransform>();
									gameObject9.GetComponent<RectTransform>().anchoredPosition3D = gameObject9.transform.localPosition;
									gameObject9.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
									gameObject9.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * displayShipRightInfo.Scale);
									gameObject9.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 16f);
									gameObject9.GetComponent<Image>().raycastTarget = false;
									GameObject gameObject10 = new GameObject("HullBar", new Type[]
									{
										typeof(Image)
									});
									gameObject10.transform.SetParent(rootinUI.transform);
									gameObject10.transform.localPosition = new Vector3(-125f * displayShipRightInfo.Scale, -4f, 0f);
									gameObject10.transform.localRotation = Quaternion.identity;
									gameObject10.transform.localScale = Vector3.one;
									displayShipRightInfo.HullBar = gameObject10.GetComponent<Image>();
									displayShipRightInfo.HullBar_Rect = gameObject10.GetComponent<RectTransform>();
									gameObject10.GetComponent<RectTransform>().anchoredPosition3D = gameObject10.transform.localPosition;
									gameObject10.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
									gameObject10.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * displayShipRightInfo.Scale);
									gameObject10.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 16f);
									gameObject10.GetComponent<Image>().raycastTarget = false;
									GameObject gameObject11 = new GameObject("HullBarCap", new Type[]
									{
										typeof(Image)
									});
									gameObject11.transform.SetParent(gameObject9.transform);
									gameObject11.transform.localPosition = new Vector3(0f, 0f, 0f);
									gameObject11.transform.localRotation = Quaternion.identity;
									gameObject11.transform.localScale = Vector3.one;
									displayShipRightInfo.HullCap = gameObject11.GetComponent<Image>();
									displayShipRightInfo.HullCap_Rect = gameObject11.GetComponent<RectTransform>();
									gameObject11.GetComponent<RectTransform>().anchoredPosition3D = gameObject11.transform.localPosition;
									gameObject11.GetComponent<RectTransform>().anchorMin = new Vector2(1f, 0.5f);
									gameObject11.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.5f);
									gameObject11.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 4f);
									gameObject11.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 16f);
									gameObject11.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
									displayShipRightInfo.HullCap.raycastTarget = false;
									// The lock icon's starting x is replaced on every update by a
									// position just left of the background.
									GameObject gameObject12 = new GameObject("LockIcon", new Type[]
									{
										typeof(RawImage)
									});
									gameObject12.transform.SetParent(rootinUI.transform);
									gameObject12.transform.localPosition = new Vector3(-280f * displayShipRightInfo.Scale, 0f, 0f);
									gameObject12.transform.localRotation = Quaternion.identity;
									gameObject12.transform.localScale = Vector3.one;
									displayShipRightInfo.LockIcon = gameObject12.GetComponent<RawImage>();
									displayShipRightInfo.LockIcon_Rect = gameObject12.GetComponent<RectTransform>();
									displayShipRightInfo.LockIcon.GetComponent<RectTransform>().anchoredPosition3D = displayShipRightInfo.LockIcon.transform.localPosition;
									displayShipRightInfo.LockIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 30f * displayShipRightInfo.Scale);
									displayShipRightInfo.LockIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 30f);
									displayShipRightInfo.LockIcon.texture = (Texture2D)Resources.Load("Icons/30_Reactor");
									displayShipRightInfo.LockIcon.color = PLGlobal.Instance.ClassColors[0];
									displayShipRightInfo.LockIcon.raycastTarget = false;
									GameObject gameObject13 = new GameObject("Alert", new Type[]
									{
										typeof(Image)
									});
									// The alert marker is a 10 by 30 strip at the row's origin,
									// which is the right end of the row because the background
									// extends leftward from there.
									gameObject13.transform.SetParent(rootinUI.transform);
									gameObject13.transform.localPosition = new Vector3(0f, 0f, 0f);
									gameObject13.transform.localRotation = Quaternion.identity;
									gameObject13.transform.localScale = Vector3.one;
									displayShipRightInfo.AlertTexture = gameObject13.GetComponent<Image>();
									displayShipRightInfo.AlertTexture_Rect = gameObject13.GetComponent<RectTransform>();
									displayShipRightInfo.AlertTexture.GetComponent<RectTransform>().anchoredPosition3D = displayShipRightInfo.AlertTexture.transform.localPosition;
									displayShipRightInfo.AlertTexture.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 10f);
									displayShipRightInfo.AlertTexture.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 30f);
									displayShipRightInfo.AlertTexture.raycastTarget = false;
								}
							}
							else if (plspaceTarget.SpaceTarget_ShowOnRightSide())
							{
								// Targets that are not ships get only a name and an unscaled hull
								// bar, with no shield, cap, lock, alert, title or quantum-shield
								// elements; the update pass touches those elements only on rows
								// that have a Ship.
								displayShipRightInfo = new PLInGameUI.DisplayShipRightInfo();
								rootinUI = new GameObject();
								displayShipRightInfo.SpaceTarget = plspaceTarget;
								displayShipRightInfo.Root = rootinUI;
								rootinUI.transform.parent = this.ShipInfoGrid.transform;
								rootinUI.transform.localPosition = new Vector3(0f, 0f, 0f);
								rootinUI.transform.localRotation = Quaternion.identity;
								rootinUI.transform.localScale = Vector3.one;
								GameObject gameObject14 = new GameObject("Name", new Type[]
								{
									typeof(Text)
								});
								gameObject14.transform.SetParent(rootinUI.transform);
								// The same spot as a ship row at Scale 1, but the label here is
								// 150 wide and 20 tall.
								gameObject14.transform.localPosition = new Vector3(-220f, 0f, 0f);
								gameObject14.transform.localRotation = Quaternion.identity;
								gameObject14.transform.localScale = Vector3.one;
								displayShipRightInfo.NameLabel = gameObject14.GetComponent<Text>();
								displayShipRightInfo.NameLabel.alignment = TextAnchor.MiddleRight;
								displayShipRightInfo.NameLabel.resizeTextForBestFit = false;
								displayShipRightInfo.NameLabel.resizeTextMinSize = 8;
								displayShipRightInfo.NameLabel.resizeTextMaxSize = 10;
								displayShipRightInfo.NameLabel.horizontalOverflow = HorizontalWrapMode.Overflow;
								displayShipRightInfo.NameLabel.raycastTarget = false;
								displayShipRightInfo.NameLabel.font = PLGlobal.Instance.MainFont;
								displayShipRightInfo.NameLabel.GetComponent<RectTransform>().anchoredPosition3D = displayShipRightInfo.NameLabel.transform.localPosition;
								displayShipRightInfo.NameLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150f);
								displayShipRightInfo.NameLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
								GameObject gameObject15 = new GameObject("HullBarBG", new Type[]
								{
									typeof(Image)
								});
								gameObject15.transform.SetParent(rootinUI.transform);
								// A thinner hull bar, 10 tall and centered on the row at y 0.
								gameObject15.transform.localPosition = new Vector3(-125f, 0f, 0f);
								gameObject15.transform.localRotation = Quaternion.identity;
								gameObject15.transform.localScale = Vector3.one;
								gameObject15.GetComponent<RectTransform>().anchoredPosition3D = gameObject15.transform.localPosition;
								gameObject15.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
								gameObject15.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
								gameObject15.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 10f);
								gameObject15.GetComponent<Image>().color = Color.black;
								gameObject15.GetComponent<Image>().raycastTarget = false;
								GameObject gameObject16 = new GameObject("HullBarSlow", new Type[]
								{
									typeof(Image)
								});
								gameObject16.transform.SetParent(rootinUI.transform);
								gameObject16.transform.localPosition = new Vector3(-125f, 0f, 0f);
								gameObject16.transform.localRotation = Quaternion.identity;
								gameObject16.transform.localScale = Vector3.one;
								displayShipRightInfo.HullBarSlow = gameObject16.GetComponent<Image>();
								displayShipRightInfo.HullBarSlow_Rect = gameObject16.GetComponent<RectTransform>();
								gameObject16.GetComponent<RectTransform>().anchoredPosition3D = gameObject16.transform.localPosition;
								gameObject16.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
								gameObject16.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
								gameObject16.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 10f);
								gameObject16.GetComponent<Image>().raycastTarget = false;
								GameObject gameObject17 = new GameObject("HullBar", new Type[]
								{
									typeof(Image)
								});
								gameObject17.transform.SetParent(rootinUI.transform);
								gameObject17.transform.localPosition = new Vector3(-125f, 0f, 0f);
								gameObject17.transform.localRotation = Quaternion.identity;
								gameObject17.transform.localScale = Vector3.one;
								displayShipRightInfo.HullBar = gameObject17.GetComponent<Image>();
								displayShipRightInfo.HullBar_Rect = gameObject17.GetComponent<RectTransform>();
								gameObject17.GetComponent<RectTransform>().anchoredPosition3D = gameObject17.transform.localPosition;
								gameObject17.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
								gameObject17.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
								gameObject17.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 10f);
								gameObject17.GetComponent<Image>().raycastTarget = false;
							}
							// Shared tail for both kinds of row: a clickable background,
							// registration in the list and a final position reset.
							if (displayShipRightInfo != null)
							{
								GameObject gameObject18 = new GameObject("BG", new Type[]
								{
									typeof(Image)
								});
								// As the last child it is drawn above the other elements, and
								// because all of those turn raycastTarget off, clicks anywhere on
								// the row reach this Button.
								gameObject18.transform.SetParent(rootinUI.transform);
								gameObject18.transform.localPosition = new Vector3(0f, 0f, 0f);
								gameObject18.transform.localRotation = Quaternion.identity;
								gameObject18.transform.localScale = Vector3.one;
								displayShipRightInfo.BGTexture = gameObject18.GetComponent<Image>();
								displayShipRightInfo.BGTexture_Rect = gameObject18.GetComponent<RectTransform>();
								// Right-edge anchors and pivot make the background extend leftward
								// from the row's origin; its width is replaced on every update to
								// fit the name.
								displayShipRightInfo.BGTexture.GetComponent<RectTransform>().anchorMin = new Vector2(1f, 0.5f);
								displayShipRightInfo.BGTexture.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.5f);
								displayShipRightInfo.BGTexture.GetComponent<RectTransform>().pivot = new Vector2(1f, 0.5f);
								displayShipRightInfo.BGTexture.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
								displayShipRightInfo.BGTexture.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 470f);
								// 35 tall for ship rows and 22 for others, close to the 35 and 23
								// unit steps used in the layout pass.
								displayShipRightInfo.BGTexture.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (displayShipRightInfo.Ship != null) ? 35f : 22f);
								Button button = displayShipRightInfo.BGTexture.gameObject.AddComponent<Button>();
								ColorBlock colors = button.colors;
								colors.highlightedColor = Color.white;
								colors.normalColor = Color.white * 0.7f;
								button.colors = colors;
								// The delegate captures this iteration's own row variable, so each
								// button targets the space target it was built for.
								button.onClick.AddListener(delegate()
								{
									SetShipAsTarget(displayShipRightInfo.SpaceTarget);
								});
								// The list persists across calls; the sort and update below work
								// on all of its rows, old and new.
								this.AllDisplayRightShipRightInfos.Add(displayShipRightInfo);
								rootinUI.transform.localPosition = Vector3.zero;
								rootinUI.transform.localScale = Vector3.one;
							}
						}
					}
				}
			}
		}
		// Two rows that both have ships put non-beacons before beacons; otherwise a row with a
		// Ship comes before one without; then the target nearer the player ship's exterior comes
		// first; then the smaller current y; then the hash code. These directions follow from
		// false sorting before true in bool.CompareTo.
		this.AllDisplayRightShipRightInfos.Sort(delegate(PLInGameUI.DisplayShipRightInfo shipA, PLInGameUI.DisplayShipRightInfo shipB)
		{
			if (shipA != null && shipB != null && shipA.Root != null && shipB.Root != null)
			{
				if (shipA.Ship != null && shipB.Ship != null && (shipB.Ship.ShipTypeID == EShipType.E_BEACON) != (shipA.Ship.ShipTypeID == EShipType.E_BEACON))
				{
					return (shipA.Ship.ShipTypeID == EShipType.E_BEACON).CompareTo(shipB.Ship.ShipTypeID == EShipType.E_BEACON);
				}
				if ((shipA.Ship != null) != (shipB.Ship != null))
				{
					// The arguments are swapped here so the row with a Ship sorts first: if only A
					// has one, false.CompareTo(true) gives -1.
					return (shipB.Ship != null).CompareTo(shipA.Ship != null);
				}
				if (shipA.SpaceTarget != null && shipB.SpaceTarget != null && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.Exterior != null)
				{
					// Squared distance gives the same order as distance and needs no square root.
					return Vector3.SqrMagnitude(shipA.SpaceTarget.GetCurrentSensorPosition() - PLEncounterManager.Instance.PlayerShip.Exterior.transform.position).CompareTo(Vector3.SqrMagnitude(shipB.SpaceTarget.GetCurrentSensorPosition() - PLEncounterManager.Instance.PlayerShip.Exterior.transform.position));
				}
				if (shipA.Root != null && shipB.Root != null)
				{
					return shipA.Root.transform.localPosition.y.CompareTo(shipB.Root.transform.localPosition.y);
				}
				// List.Sort is not stable, so this last tie-break gives otherwise equal rows a
				// consistent order.
				return shipA.GetHashCode().CompareTo(shipB.GetHashCode());
			}
			// A null entry, or a row without a Root, compares as equal to anything.
			return 0;
		});
		// count is read once here and also used by the removal loop, which decrements it as it
		// removes rows.
		int count = this.AllDisplayRightShipRightInfos.Count;
		// num is the running y for the next element, starting at 20 and moving down; flag2 and
		// num2 track the beacon heading, flag3 and num3 the ships heading.
		float num = 20f;
		bool flag2 = false;
		float num2 = 0f;
		bool flag3 = false;
		float num3 = 0f;
		// Worked layout: a player ship row first puts the ships heading at y 20 and takes 25
		// units, so the row sits at -5 and the next starts at -40. A second ship sits at -40. A
		// beacon then puts the beacon heading at -75 and itself at -100, and a non-ship target
		// after it sits at -135.
		for (int i = 0; i < count; i++)
		{
			PLInGameUI.DisplayShipRightInfo displayShipRightInfo2 = this.AllDisplayRightShipRightInfos[i];
			if (displayShipRightInfo2 != null)
			{
				// Only indices 0 to 8, nine rows, are shown and updated; later rows are just
				// deactivated, so their ShouldDelete is not re-evaluated in this call.
				if (i > 8)
				{
					PLGlobal.SafeGameObjectSetActive(displayShipRightInfo2.Root, false);
				}
				else
				{
					PLGlobal.SafeGameObjectSetActive(displayShipRightInfo2.Root, true);
					// The first beacon row reserves 25 units above itself for the BEACONS heading,
					// and the first non-beacon ship row does the same for SHIPS.
					if (displayShipRightInfo2.Ship != null && displayShipRightInfo2.Ship.ShipTypeID == EShipType.E_BEACON && !flag2)
					{
						flag2 = true;
						num2 = num;
						num -= 25f;
					}
					if (displayShipRightInfo2.Ship != null && displayShipRightInfo2.Ship.ShipTypeID != EShipType.E_BEACON && !flag3)
					{
						flag3 = true;
						num3 = num;
						num -= 25f;
					}
					if (displayShipRightInfo2.Root != null)
					{
						displayShipRightInfo2.Root.transform.localPosition = new Vector3(0f, num, 0f);
					}
					// Ship rows take 35 units and non-ship rows 23.
					num -= ((displayShipRightInfo2.Ship != null) ? 35f : 23f);
					// Player ships get a 19-point name and everything else 12; with best fit off,
					// this size is what gets drawn.
					displayShipRightInfo2.NameLabel.fontSize = ((displayShipRightInfo2.Ship != null && displayShipRightInfo2.Ship.GetIsPlayerShip()) ? 19 : 12);
					if (displayShipRightInfo2.Ship != null)
					{
						// Detection holds when the row is currentShip itself, or when its sensor
						// object is detected by currentShip while flag is true, and the row must
						// also still have stats and a positive hull.
						if (displayShipRightInfo2.SpaceTarget != null && displayShipRightInfo2.Ship.MyStats != null && displayShipRightInfo2.Ship.MyStats.HullCurrent > 0f && currentShip != null && (displayShipRightInfo2.SpaceTarget == currentShip || (displayShipRightInfo2.Ship.MySensorObjectShip != null && displayShipRightInfo2.Ship.MySensorObjectShip.IsDetectedBy(currentShip) && flag)))
						{
							displayShipRightInfo2.TimeWithoutDetection = 0f;
						}
						else
						{
							// Otherwise the lost-detection timer grows by the frame time; further
							// down it is compared with 0.1 s plus one frame to decide whether the
							// bars are blanked.
							displayShipRightInfo2.TimeWithoutDetection += Time.deltaTime;
							// The row is dropped when there is no currentShip, when currentShip is
							// in warp and this row is not currentShip, when it lacks a target or
							// stats, when its hull has gone below zero, or when a non-player ship
							// has TagID -1 or flag is false.
							if (currentShip == null || (currentShip.InWarp && displayShipRightInfo2.SpaceTarget != currentShip) || displayShipRightInfo2.SpaceTarget == null || displayShipRightInfo2.Ship.MyStats == null || displayShipRightInfo2.Ship.MyStats.HullCurrent < 0f || (!displayShipRightInfo2.Ship.GetIsPlayerShip() && (displayShipRightInfo2.Ship.TagID == -1 || !flag)))
							{
								displayShipRightInfo2.ShouldDelete = true;
							}
						}
					}
					else if (displayShipRightInfo2.SpaceTarget == null || currentShip == null || currentShip.InWarp || !displayShipRightInfo2.SpaceTarget.IsVisibleToPlayersInUI())
					{
						displayShipRightInfo2.ShouldDelete = true;
					}
					// Scale is fixed when a row is built, so a Scale 2 row whose ship is no longer
					// the player ship, or a Scale 1 row whose ship now is, is removed, since its
					// widths and offsets were built for the other scale.
					if (displayShipRightInfo2.Scale == 2f && displayShipRightInfo2.Ship != PLEncounterManager.Instance.PlayerShip)
					{
						displayShipRightInfo2.ShouldDelete = true;
					}
					else if (displayShipRightInfo2.Scale == 1f && displayShipRightInfo2.Ship == PLEncounterManager.Instance.PlayerShip)
					{
						displayShipRightInfo2.ShouldDelete = true;
					}
					if (displayShipRightInfo2.Ship != null)
					{
						char tagChar = PLGlobal.getTagChar(displayShipRightInfo2.Ship.TagID);
						// The name is set on the first update and afterwards refreshed at random
						// with a chance of 0.001 per row per frame, about once every 1000 frames,
						// or roughly 17 s at 60 frames per second. A sensor object's name takes
						// precedence over the localized ship name with its tag character.
						if (!displayShipRightInfo2.NameLabel_Initialized || UnityEngine.Random.value < 0.001f)
						{
							displayShipRightInfo2.NameLabel_Initialized = true;
							if (displayShipRightInfo2.Ship.MySensorObjectShip != null)
							{
								PLGlobal.SafeLabelSetText(displayShipRightInfo2.NameLabel, PLReadableStringManager.Instance.GetFormattedResultFromInputString(displayShipRightInfo2.Ship.MySensorObjectShip.GetName()));
							}
							else
							{
								PLGlobal.SafeLabelSetText(displayShipRightInfo2.NameLabel, displayShipRightInfo2.cNameLabel.ToString(tagChar, PLReadableStringManager.Instance.GetFormattedResultFromInputString(PLLocalize.Localize(displayShipRightInfo2.Ship.ShipNameValue, false))));
							}
						}
						if (displayShipRightInfo2.TitleLabel != null)
						{
							// The order of these checks sets priority: relic hunter over bounty
							// hunter over sector commander, and player ships never get a title.
							if (!displayShipRightInfo2.Ship.GetIsPlayerShip() && displayShipRightInfo2.Ship.IsRelicHunter)
							{
								displayShipRightInfo2.TitleLabel.enabled = true;
								PLGlobal.SafeLabelSetText(displayShipRightInfo2.TitleLabel, PLLocalize.Localize("RELIC HUNTER", false));
								displayShipRightInfo2.TitleLabel.color = PLGlobal.Instance.ClassColors[4];
							}
							else if (!displayShipRightInfo2.Ship.GetIsPlayerShip() && displayShipRightInfo2.Ship.IsBountyHunter)
							{
								displayShipRightInfo2.TitleLabel.enabled = true;
								PLGlobal.SafeLabelSetText(displayShipRightInfo2.TitleLabel, PLLocalize.Localize("BOUNTY HUNTER", false));
								displayShipRightInfo2.TitleLabel.color = PLGlobal.Instance.ClassColors[3];
							}
							else if (!displayShipRightInfo2.Ship.GetIsPlayerShip() && displayShipRightInfo2.Ship.IsSectorCommander)
							{
								displayShipRightInfo2.TitleLabel.enabled = true;
								PLGlobal.SafeLabelSetText(displayShipRightInfo2.TitleLabel, PLLocalize.Localize("SECTOR CMDR.", false));
								displayShipRightInfo2.TitleLabel.color = PLGlobal.Instance.ClassColors[1];
							}
							else
							{
								displayShipRightInfo2.TitleLabel.enabled = false;
							}
							// While a title is shown the name drops to y -5 to make room; the y
							// checks write the position only when it actually has to change.
							if (displayShipRightInfo2.TitleLabel.enabled && displayShipRightInfo2.NameLabel.GetComponent<RectTransform>().anchoredPosition3D.y == 0f)
							{
								displayShipRightInfo2.NameLabel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(displayShipRightInfo2.NameLabel.transform.localPosition.x, -5f, displayShipRightInfo2.NameLabel.transform.localPosition.z);
							}
							else if (!displayShipRightInfo2.TitleLabel.enabled && displayShipRightInfo2.NameLabel.GetComponent<RectTransform>().anchoredPosition3D.y != 0f)
							{
								displayShipRightInfo2.NameLabel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(displayShipRightInfo2.NameLabel.transform.localPosition.x, 0f, displayShipRightInfo2.NameLabel.transform.localPosition.z);
							}
						}
						// Fill fractions are clamped to 0..1 and count as full when the ship has
						// no stats.
						float num4 = (displayShipRightInfo2.Ship.MyStats != null) ? Mathf.Clamp01(displayShipRightInfo2.Ship.MyStats.HullCurrent / displayShipRightInfo2.Ship.MyStats.HullMax) : 1f;
						float num5 = (displayShipRightInfo2.Ship.MyStats != null) ? Mathf.Clamp01(displayShipRightInfo2.Ship.MyStats.ShieldsCurrent / displayShipRightInfo2.Ship.MyStats.ShieldsMax) : 1f;
						// The lerped values, stored on the ship, drive the trailing slow bars. For
						// 0.8 s after damage they hold still, then until 4 s they ease toward the
						// real value at 9 per second, and after 4 s they snap to it. Example: hull
						// drops from 0.8 to 0.5, the slow bar stays at 0.8 for 0.8 s and then
						// shrinks toward 0.5.
						if (Time.time - displayShipRightInfo2.Ship.LastHullDamageRecievedTime > 4f)
						{
							displayShipRightInfo2.Ship.LerpedHullAlpha = num4;
						}
						else if (Time.time - displayShipRightInfo2.Ship.LastHullDamageRecievedTime > 0.8f)
						{
							displayShipRightInfo2.Ship.LerpedHullAlpha = Mathf.Lerp(displayShipRightInfo2.Ship.LerpedHullAlpha, num4, Time.deltaTime * 9f);
						}
						if (Time.time - displayShipRightInfo2.Ship.LastShldDamageRecievedTime > 4f)
						{
							displayShipRightInfo2.Ship.LerpedShieldsAlpha = num5;
						}
						else if (Time.time - displayShipRightInfo2.Ship.LastShldDamageRecievedTime > 0.8f)
						{
							displayShipRightInfo2.Ship.LerpedShieldsAlpha = Mathf.Lerp(displayShipRightInfo2.Ship.LerpedShieldsAlpha, num5, Time.deltaTime * 9f);
						}
						// Beacons and infected ships get no alert marker.
						displayShipRightInfo2.AlertTexture.enabled = (displayShipRightInfo2.Ship.ShipTypeID != EShipType.E_BEACON && !displayShipRightInfo2.Ship.IsInfected);
						if (displayShipRightInfo2.AlertTexture.enabled)
						{
							Color color = Color.white;
							// AlertLevel 1 maps to yellow, 2 and 3 map to red, and any other value
							// maps to green; the marker fades toward that color at a rate of 5 per
							// second instead of switching at once.
							switch (displayShipRightInfo2.Ship.AlertLevel)
							{
							case 1:
								color = Color.yellow;
								break;
							case 2:
							case 3:
								color = Color.red;
								break;
							default:
								color = Color.green;
								break;
							}
							displayShipRightInfo2.AlertTexture.color = Color.Lerp(displayShipRightInfo2.AlertTexture.color, color, Time.deltaTime * 5f);
							// For 2 s after the alert level changes, the name blinks between the
							// alert color and a 30 percent whitened version of it, switching every
							// eighth of a second because 4*Time.time%1 repeats every 0.25 s.
							if (Time.time - displayShipRightInfo2.Ship.LastAlertLevelSetTime < 2f)
							{
								if (4f * Time.time % 1f < 0.5f)
								{
									displayShipRightInfo2.NameLabel.color = color;
								}
								else
								{
									displayShipRightInfo2.NameLabel.color = Color.Lerp(color, Color.white, 0.3f);
								}
							}
							else
							{
								displayShipRightInfo2.NameLabel.color = Color.white;
							}
						}
						else
						{
							displayShipRightInfo2.NameLabel.color = Color.white;
						}
						// The lock icon shows only on the row whose ShipID is currentShip's sensor
						// dish target.
						displayShipRightInfo2.LockIcon.enabled = (currentShip != null && displayShipRightInfo2.Ship.ShipID == currentShip.SensorDishTargetShipID);
						bool flag5 = false;
						if (currentShip != null)
						{
							flag5 = currentShip.IsActiveScanInProgress();
						}
						// Bars are drawn only while detection has been lost for less than 0.1 s
						// plus one frame, which gives a short grace period; otherwise they
						// collapse to zero and the name is dimmed.
						if (displayShipRightInfo2.TimeWithoutDetection < 0.1f + Time.deltaTime)
						{
							// While currentShip runs an active scan, real values are replaced with
							// noise.
							if (!flag5)
							{
								// The live bars show the exact current fraction; for example, hull
								// 0.5 at Scale 1 gives a 50-wide bar.
								displayShipRightInfo2.HullBar_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * num4 * displayShipRightInfo2.Scale);
								displayShipRightInfo2.ShldBar_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * num5 * displayShipRightInfo2.Scale);
								// t grows with the gap between the slow and live values. A gap of
								// 0.25 gives 1, so the cap turns fully white and the slow bar
								// shows at full color. With no gap, t is clamped to 0.2, and the
								// slow bar gets 0.3 raised to the 0.4 floor. Color.Lerp clamps t
								// at 1, so values up to 1.8 act as 1 there.
								float t = Mathf.Clamp(4f * (displayShipRightInfo2.Ship.LerpedHullAlpha - num4), 0.2f, 1.8f);
								displayShipRightInfo2.HullCap.color = Color.Lerp(displayShipRightInfo2.HullBar.color, Color.white, t);
								float t2 = Mathf.Clamp(4f * (displayShipRightInfo2.Ship.LerpedShieldsAlpha - num5), 0.2f, 1.8f);
								displayShipRightInfo2.ShldCap.color = Color.Lerp(displayShipRightInfo2.ShldBar.color, Color.white, t2);
								displayShipRightInfo2.HullBar.color = Color.Lerp(Color.grey, Color.white, t * 0.5f);
								displayShipRightInfo2.QTShld.enabled = displayShipRightInfo2.Ship.IsQuantumShieldActive;
								displayShipRightInfo2.HullBarSlow.color = PLGlobal.Instance.HullColor * Mathf.Clamp(t * 1.5f, 0.4f, 1f);
								displayShipRightInfo2.ShldBarSlow.color = PLGlobal.Instance.ShieldsColor * Mathf.Clamp(t2 * 1.5f, 0.4f, 1f);
								// num6 is the shield slow bar's fraction; it starts as the lerped
								// shield value and may be replaced below.
								float num6 = displayShipRightInfo2.Ship.LerpedShieldsAlpha;
								if (displayShipRightInfo2.Ship.MyStats != null)
								{
									PLShieldGenerator myShieldGenerator = displayShipRightInfo2.Ship.MyShieldGenerator;
									// When the generator's integrity is below what it needs to
									// form a bubble and the ship has nonzero max shields, the
									// shield bars turn red and the cap pulses, because Time.time %
									// 0.5 * 2 ramps from 0 to 1 every half second. The slow bar
									// then shows MinIntegrityAfterDamage as a fraction of
									// ShieldsMax.
									if (myShieldGenerator != null && myShieldGenerator.MinIntegrityToCreateBubble > myShieldGenerator.Current && displayShipRightInfo2.Ship.MyStats.ShieldsMax != 0f)
									{
										displayShipRightInfo2.ShldBar.color = Color.red;
										displayShipRightInfo2.ShldCap.color = Color.red * (Time.time % 0.5f) * 2f;
										displayShipRightInfo2.ShldBarSlow.color = new Color(0.2f, 0f, 0f, 1f);
										num6 = Mathf.Clamp01(myShieldGenerator.MinIntegrityAfterDamage / displayShipRightInfo2.Ship.MyStats.ShieldsMax);
									}
									else if (!displayShipRightInfo2.Ship.ShieldIsActive)
									{
										displayShipRightInfo2.ShldBar.color = Color.black;
									}
									else
									{
										displayShipRightInfo2.ShldBar.color = Color.Lerp(Color.grey, Color.white, t2 * 0.5f);
									}
								}
								else
								{
									displayShipRightInfo2.ShldBar.color = Color.Lerp(Color.grey, Color.white, t2 * 0.5f);
								}
								// The slow bars use the lerped values, so after damage they trail
								// behind the live bars and expose the segment between the two.
								displayShipRightInfo2.HullBarSlow_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * displayShipRightInfo2.Ship.LerpedHullAlpha * displayShipRightInfo2.Scale);
								displayShipRightInfo2.ShldBarSlow_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * num6 * displayShipRightInfo2.Scale);
							}
							else
							{
								// Each width is 80 times the product of three cubed random
								// numbers, which is heavily biased toward tiny values: the cube of
								// a uniform value averages 0.25, so the product averages 1/64, or
								// about 1.25 units.
								displayShipRightInfo2.HullBar_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f * Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 3f) * Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 3f) * Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 3f) * displayShipRightInfo2.Scale);
								displayShipRightInfo2.ShldBar_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f * Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 3f) * Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 3f) * Mathf.Pow(UnityEngine.Random.Range(0f, 1f), 3f) * displayShipRightInfo2.Scale);
								displayShipRightInfo2.HullBarSlow_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
								displayShipRightInfo2.ShldBarSlow_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
								// Multiplying white by 0 also zeroes alpha, which makes the caps
								// invisible; the name is drawn at half brightness and half alpha.
								displayShipRightInfo2.HullCap.color = Color.white * 0f;
								displayShipRightInfo2.ShldCap.color = Color.white * 0f;
								displayShipRightInfo2.NameLabel.color = Color.white * 0.5f;
								displayShipRightInfo2.QTShld.enabled = false;
							}
						}
						else
						{
							// Without recent detection, every bar collapses to zero width and the
							// caps and quantum-shield line are hidden.
							displayShipRightInfo2.HullBar_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
							displayShipRightInfo2.ShldBar_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
							displayShipRightInfo2.HullBarSlow_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
							displayShipRightInfo2.ShldBarSlow_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
							displayShipRightInfo2.HullCap.color = Color.white * 0f;
							displayShipRightInfo2.ShldCap.color = Color.white * 0f;
							displayShipRightInfo2.NameLabel.color = Color.white * 0.5f;
							displayShipRightInfo2.QTShld.enabled = false;
						}
					}
					else if (displayShipRightInfo2.SpaceTarget != null)
					{
						// Non-ship rows refresh their name every frame and read their fractions
						// straight from the target.
						PLGlobal.SafeLabelSetText(displayShipRightInfo2.NameLabel, displayShipRightInfo2.SpaceTarget.GetNameForUI());
						displayShipRightInfo2.HullBar_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f * displayShipRightInfo2.SpaceTarget.GetHPAlphaCurrent());
						displayShipRightInfo2.HullBarSlow_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 99.5f * displayShipRightInfo2.SpaceTarget.GetSlowHPAlphaCurrent());
						// A highlighted target flashes its hull bar red for 0.2 s of every 0.4 s
						// and shows grey otherwise, and the name copies that color.
						if (displayShipRightInfo2.SpaceTarget.SpaceTarget_HighlightNow())
						{
							float num7 = Time.time % 0.4f;
							displayShipRightInfo2.HullBar.color = ((num7 < 0.2f) ? Color.red : Color.gray);
						}
						else
						{
							displayShipRightInfo2.HullBar.color = Color.gray;
						}
						displayShipRightInfo2.NameLabel.color = displayShipRightInfo2.HullBar.color;
					}
					if (displayShipRightInfo2.SpaceTarget != null)
					{
						// The background is sized to 160*Scale plus the name text's preferred
						// width. Example: a 90-wide name at Scale 1 gives a 250-wide background
						// and puts the lock icon at x -270.
						TextGenerationSettings generationSettings = displayShipRightInfo2.NameLabel.GetGenerationSettings(displayShipRightInfo2.NameLabel.rectTransform.rect.size);
						float num8 = 160f * displayShipRightInfo2.Scale;
						float num9;
						// For a canvas that is not world-space, the measured width is divided by
						// the root's x scale to convert it into the grid's local units.
						if (this.NonScaledUIRoot.renderMode != RenderMode.WorldSpace)
						{
							num9 = displayShipRightInfo2.NameLabel.cachedTextGeneratorForLayout.GetPreferredWidth(displayShipRightInfo2.NameLabel.text, generationSettings) / this.NonScaledUIRoot.transform.localScale.x;
						}
						else
						{
							num9 = displayShipRightInfo2.NameLabel.cachedTextGeneratorForLayout.GetPreferredWidth(displayShipRightInfo2.NameLabel.text, generationSettings);
						}
						num8 += num9;
						displayShipRightInfo2.BGTexture.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num8);
						if (displayShipRightInfo2.LockIcon_Rect != null)
						{
							displayShipRightInfo2.LockIcon_Rect.anchoredPosition3D = new Vector3(-num8 - 20f, 0f);
						}
						if (displayShipRightInfo2.TitleLabel != null && displayShipRightInfo2.TitleLabel.enabled)
						{
							// At Scale 1 the label spans -80 to 80 with right-aligned text, so
							// text of width w is centered at 80 - w/2; the title is placed there,
							// 13 units up, so it sits centered over the name.
							displayShipRightInfo2.TitleLabel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(80f + num9 * -0.5f, 13f, 0f);
						}
						// Background tint is blue at 0.2 alpha for the player ship, red pulsing
						// between 0.25 and 0.35 alpha for the captain's current target, and clear
						// otherwise.
						if (PLEncounterManager.Instance.PlayerShip == displayShipRightInfo2.SpaceTarget)
						{
							displayShipRightInfo2.BGTexture.color = new Color(0f, 0.5f, 1f, 0.2f);
						}
						else if (PLEncounterManager.Instance.PlayerShip != null && displayShipRightInfo2.SpaceTarget.SpaceTargetID == PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID)
						{
							displayShipRightInfo2.BGTexture.color = new Color(1f, 0f, 0f, 0.3f - Mathf.Sin(Time.time * 5f) * 0.05f);
						}
						else
						{
							displayShipRightInfo2.BGTexture.color = new Color(0f, 0f, 0f, 0f);
						}
					}
				}
			}
		}
		// Headings are created on first need, reused afterwards, and hidden rather than destroyed
		// when no row of their kind is shown.
		if (flag2)
		{
			if (this.BeaconTitle == null)
			{
				this.BeaconTitle = new GameObject("beacontitle").AddComponent<Text>();
				this.BeaconTitle.text = PLLocalize.Localize("BEACONS", false);
				this.BeaconTitle.fontSize = 11;
				this.BeaconTitle.font = PLGlobal.Instance.MainFont;
				this.BeaconTitle.color = Color.gray;
				this.BeaconTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 25f);
				this.BeaconTitle.alignment = TextAnchor.UpperLeft;
				this.BeaconTitle.transform.SetParent(this.ShipInfoGrid.transform, false);
			}
			// x -45 and the y saved during layout put the heading in the 25-unit gap reserved
			// above the first row of its kind.
			this.BeaconTitle.transform.localPosition = new Vector3(-45f, num2, 0f);
			this.BeaconTitle.enabled = true;
		}
		else if (this.BeaconTitle != null)
		{
			this.BeaconTitle.enabled = false;
		}
		if (flag3)
		{
			if (this.ShipsTitle == null)
			{
				this.ShipsTitle = new GameObject("shiptitle").AddComponent<Text>();
				this.ShipsTitle.text = PLLocalize.Localize("SHIPS", false);
				this.ShipsTitle.fontSize = 11;
				this.ShipsTitle.font = PLGlobal.Instance.MainFont;
				this.ShipsTitle.color = Color.gray;
				this.ShipsTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 25f);
				this.ShipsTitle.alignment = TextAnchor.UpperLeft;
				this.ShipsTitle.transform.SetParent(this.ShipInfoGrid.transform, false);
			}
			this.ShipsTitle.transform.localPosition = new Vector3(-45f, num3, 0f);
			this.ShipsTitle.enabled = true;
		}
		else if (this.ShipsTitle != null)
		{
			this.ShipsTitle.enabled = false;
		}
		// Runs last so the flags set by the update pass take effect in the same call; removing an
		// item shifts the later ones down, so j and count both step back to revisit the same
		// index.
		for (int j = 0; j < count; j++)
		{
			PLInGameUI.DisplayShipRightInfo displayShipRightInfo3 = this.AllDisplayRightShipRightInfos[j];
			if (displayShipRightInfo3 != null && displayShipRightInfo3.ShouldDelete)
			{
				count--;
				j--;
				if (displayShipRightInfo3.Root != null)
				{
					// Destroying Root removes the whole row, including all its child elements and
					// its button.
					UnityEngine.Object.Destroy(displayShipRightInfo3.Root.gameObject);
				}
				this.AllDisplayRightShipRightInfos.Remove(displayShipRightInfo3);
			}
		}
	}
}
