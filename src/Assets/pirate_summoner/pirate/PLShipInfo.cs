/*
 * Builds the world-space salvage panel in code, chooses which ship to salvage, and relays
 * cloaking-panel switch pulls over the network. CreateSalvageOpUIs hangs a tree of Image, Text and
 * Button objects under worldUiCanvas and keeps the Text, RawImage and Button references in
 * Salvage_ fields for other code to fill in. Its buttons send Photon RPCs to the master client.
 * GetTargetSalvageShip refreshes its choice at most once per second: the player ship's target if
 * that is valid, otherwise the valid ship with the lowest TagID. The three cloaking RPCs run the
 * panel-wide switch action on every receiver that has a panel, and only the master client also
 * sends a notification about the human crew member who acted.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
    /// <summary>
    /// Builds the salvage panel once per call and does no cleanup, so calling it again adds a
    /// second panel under the same canvas and overwrites the stored references. Each element's
    /// RectTransform position is copied from its transform position so the two agree before sizing.
    /// </summary>
    private void CreateSalvageOpUIs()
    {
        // Without the anchor transform there is nothing to place the panel against, so no objects
        // are created and the Salvage_ fields keep whatever they held before.
        if (SalvageOpUIWorldRoot == null)
        {
            return;
        }
        GameObject uiRoot = new GameObject("SalvageOpUI", new Type[]
        {
            typeof(Image)
        });
        uiRoot.transform.SetParent(worldUiCanvas.transform);
        // The position is divided by 0.02 and the scale multiplied by 50 (1/0.02), which undo each
        // other; a root at local (1, 2, 0) lands at (50, 100, 0) in the canvas's units.
        uiRoot.transform.localPosition = SalvageOpUIWorldRoot.localPosition / 0.02f;
        uiRoot.transform.localRotation = SalvageOpUIWorldRoot.localRotation;
        uiRoot.transform.localScale = SalvageOpUIWorldRoot.localScale * 50f;
        // Layer 3 is set on the root, the component icon and the three buttons; the text children
        // are not given a layer here.
        uiRoot.layer = 3;
        SalvageUIRoot = uiRoot;
        // Multiplying white by 0.4 also scales alpha, giving (0.4, 0.4, 0.4, 0.4), so the
        // background is a translucent grey.
        uiRoot.GetComponent<Image>().color = Color.white * 0.4f;
        uiRoot.GetComponent<RectTransform>().anchoredPosition3D = uiRoot.transform.localPosition;
        uiRoot.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
        uiRoot.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 600f);
        // Position is assigned again after the rect was resized, so the final local position still
        // matches the scaled anchor.
        uiRoot.transform.localPosition = SalvageOpUIWorldRoot.localPosition / 0.02f;
        CreateSalvageOpSHIPUI(uiRoot);
        GameObject extractorNameObject = new GameObject("Label", new Type[]
        {
            typeof(Text)
        });
        extractorNameObject.transform.SetParent(uiRoot.transform);
        extractorNameObject.transform.localPosition = new Vector3(0f, 260f, 0f);
        extractorNameObject.transform.localRotation = Quaternion.identity;
        // The labels use a 0.25 scale with large rects, so this 1600 x 150 box takes up 400 x 37.5
        // units of the 400 x 600 panel.
        extractorNameObject.transform.localScale = Vector3.one * 0.25f;
        extractorNameObject.GetComponent<RectTransform>().anchoredPosition3D = extractorNameObject.transform.localPosition;
        extractorNameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1600f);
        extractorNameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150f);
        Text extractorNameText = extractorNameObject.GetComponent<Text>();
        // Starts empty and is kept in a field so the extractor name can be written later.
        this.Salvage_ExtractorName = extractorNameText;
        extractorNameText.font = PLGlobal.Instance.MainFont;
        extractorNameText.resizeTextMaxSize = 90;
        extractorNameText.resizeTextMinSize = 10;
        extractorNameText.resizeTextForBestFit = true;
        extractorNameText.alignment = TextAnchor.MiddleCenter;
        extractorNameText.raycastTarget = false;
        extractorNameText.text = "";
        extractorNameText.color = Color.white;
        GameObject compIconObject = new GameObject("compicon", new Type[]
        {
            typeof(RawImage)
        });
        // The icon keeps scale 1, so its 64 x 64 rect stays 64 x 64 in panel units, centred 180
        // units above the panel centre.
        Salvage_CompIconImage = compIconObject.GetComponent<RawImage>();
        Salvage_CompIconImage.transform.SetParent(uiRoot.transform);
        Salvage_CompIconImage.transform.localPosition = new Vector3(0f, 180f, 0f);
        Salvage_CompIconImage.transform.localRotation = Quaternion.identity;
        Salvage_CompIconImage.transform.localScale = Vector3.one;
        Salvage_CompIconImage.gameObject.layer = 3;
        Salvage_CompIconImage.GetComponent<RectTransform>().anchoredPosition3D = Salvage_CompIconImage.transform.localPosition;
        Salvage_CompIconImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 64f);
        Salvage_CompIconImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 64f);
        GameObject compNameObject = new GameObject("SHIPCOMP_NAME", new Type[]
        {
            typeof(Text)
        });
        compNameObject.transform.SetParent(uiRoot.transform);
        // The name (y = 20) and description (y = 40) are both top-aligned in tall boxes, so their
        // text starts near the top of each box rather than at these centre points. At 0.25 scale
        // the name box is 325 x 200 units.
        compNameObject.transform.localPosition = new Vector3(0f, 20f, 0f);
        compNameObject.transform.localRotation = Quaternion.identity;
        compNameObject.transform.localScale = Vector3.one * 0.25f;
        compNameObject.GetComponent<RectTransform>().anchoredPosition3D = compNameObject.transform.localPosition;
        compNameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
        compNameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
        this.Salvage_ShipCompName = compNameObject.GetComponent<Text>();
        this.Salvage_ShipCompName.font = PLGlobal.Instance.MainFont;
        this.Salvage_ShipCompName.resizeTextMaxSize = 85;
        this.Salvage_ShipCompName.resizeTextMinSize = 10;
        this.Salvage_ShipCompName.resizeTextForBestFit = true;
        this.Salvage_ShipCompName.alignment = TextAnchor.UpperCenter;
        this.Salvage_ShipCompName.raycastTarget = false;
        // The placeholder strings stay visible until other code assigns real text through the
        // stored fields.
        this.Salvage_ShipCompName.text = "SHIPCOMP_NAME";
        this.Salvage_ShipCompName.color = Color.white;
        GameObject compDescObject = new GameObject("SHIPCOMP_DESC", new Type[]
        {
            typeof(Text)
        });
        compDescObject.transform.SetParent(uiRoot.transform);
        compDescObject.transform.localPosition = new Vector3(0f, 40f, 0f);
        compDescObject.transform.localRotation = Quaternion.identity;
        compDescObject.transform.localScale = Vector3.one * 0.25f;
        compDescObject.GetComponent<RectTransform>().anchoredPosition3D = compDescObject.transform.localPosition;
        compDescObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
        compDescObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 350f);
        this.Salvage_ShipCompDesc = compDescObject.GetComponent<Text>();
        this.Salvage_ShipCompDesc.font = PLGlobal.Instance.MainFont;
        this.Salvage_ShipCompDesc.resizeTextMaxSize = 50;
        this.Salvage_ShipCompDesc.resizeTextMinSize = 10;
        this.Salvage_ShipCompDesc.resizeTextForBestFit = true;
        this.Salvage_ShipCompDesc.alignment = TextAnchor.UpperCenter;
        this.Salvage_ShipCompDesc.raycastTarget = false;
        this.Salvage_ShipCompDesc.text = "SHIPCOMP_DESC";
        // At 0.25 scale the description box is 325 x 87.5 units, and its best-fit text ranges from
        // 10 to 50.
        this.Salvage_ShipCompDesc.color = Color.gray;
        GameObject statLeftObject = new GameObject("SHIPCOMP_STATLEFT", new Type[]
        {
            typeof(Text)
        });
        // Both stat texts are children of the description, so they inherit its 0.25 scale. They
        // are anchored at its bottom centre and moved 420 units down in its space, about 105 panel
        // units.
        statLeftObject.transform.SetParent(Salvage_ShipCompDesc.transform);
        statLeftObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0f);
        statLeftObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0f);
        statLeftObject.transform.localRotation = Quaternion.identity;
        statLeftObject.transform.localScale = Vector3.one;
        statLeftObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -420f, 0f);
        // Left and right stats share one rect and differ only in alignment, which gives two
        // columns of text in the same box.
        statLeftObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
        statLeftObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
        this.Salvage_ShipCompStatLeft = statLeftObject.GetComponent<Text>();
        this.Salvage_ShipCompStatLeft.font = PLGlobal.Instance.MainFont;
        this.Salvage_ShipCompStatLeft.resizeTextMaxSize = 64;
        this.Salvage_ShipCompStatLeft.resizeTextMinSize = 10;
        this.Salvage_ShipCompStatLeft.resizeTextForBestFit = true;
        this.Salvage_ShipCompStatLeft.alignment = TextAnchor.UpperLeft;
        this.Salvage_ShipCompStatLeft.raycastTarget = false;
        this.Salvage_ShipCompStatLeft.text = "SHIPCOMP_STATLEFT";
        this.Salvage_ShipCompStatLeft.color = Color.gray;
        GameObject statRightObject = new GameObject("SHIPCOMP_STATRIGHT", new Type[]
        {
            typeof(Text)
        });
        statRightObject.transform.SetParent(Salvage_ShipCompDesc.transform);
        statRightObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0f);
        statRightObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0f);
        statRightObject.transform.localRotation = Quaternion.identity;
        statRightObject.transform.localScale = Vector3.one;
        statRightObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -420f, 0f);
        statRightObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
        statRightObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
        this.Salvage_ShipCompStatRight = statRightObject.GetComponent<Text>();
        this.Salvage_ShipCompStatRight.font = PLGlobal.Instance.MainFont;
        this.Salvage_ShipCompStatRight.resizeTextMaxSize = 64;
        this.Salvage_ShipCompStatRight.resizeTextMinSize = 10;
        this.Salvage_ShipCompStatRight.resizeTextForBestFit = true;
        this.Salvage_ShipCompStatRight.alignment = TextAnchor.UpperRight;
        this.Salvage_ShipCompStatRight.raycastTarget = false;
        this.Salvage_ShipCompStatRight.text = "SHIPCOMP_STATRIGHT";
        this.Salvage_ShipCompStatRight.color = Color.gray;
        GameObject extractBtnObject = new GameObject("EXTRACT_BTN", new Type[]
        {
            typeof(Image),
            typeof(Button)
        });
        Button extractButton = extractBtnObject.GetComponent<Button>();
        ExtractBtnImage = extractBtnObject.GetComponent<Image>();
        ExtractBtnImage.sprite = PLGlobal.Instance.TabFillSprite;
        // Sliced mode stretches the tab sprite's centre while keeping its borders, so it can fill
        // the 250 x 50 button.
        ExtractBtnImage.type = Image.Type.Sliced;
        ExtractBtnImage.transform.SetParent(uiRoot.transform);
        extractButton.transform.localPosition = new Vector3(50f, -250f, 0f);
        extractButton.transform.localRotation = Quaternion.identity;
        extractButton.transform.localScale = Vector3.one;
        extractButton.gameObject.layer = 3;
        extractButton.GetComponent<RectTransform>().anchoredPosition3D = extractButton.transform.localPosition;
        extractButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 250f);
        extractButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
        // ColorBlock is a struct, so it must be copied, changed and assigned back; setting
        // extractButton.colors.normalColor directly would not compile.
        ColorBlock colors = extractButton.colors;
        colors.normalColor = Color.gray;
        extractButton.colors = colors;
        // Clicks are ignored unless more than 2 s have passed since the last attempt on this
        // client. For example, clicks at t = 10 and t = 11.5 send one RPC, and a click at t = 12.1
        // sends another. The strict comparison also rejects a click exactly 2 s later.
        extractButton.onClick.AddListener(delegate ()
        {
            if (Time.time - this.LastLocalExtractionAttemptTime > 2f)
            {
                this.LastLocalExtractionAttemptTime = Time.time;
                // Only the master client receives the request and nothing changes locally, so any
                // visible result depends on the master's handling.
                this.photonView.RPC("AttemptExtraction", PhotonTargets.MasterClient, new object[0]);
            }
        });
        GameObject extractLabelObject = new GameObject("ExtractBtnLabel", new Type[]
        {
            typeof(Text)
        });
        // The label sits at the button's origin with scale 1, so its 200 x 50 rect is centred
        // inside the 250 x 50 button.
        extractLabelObject.transform.SetParent(extractBtnObject.transform);
        extractLabelObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        extractLabelObject.transform.localRotation = Quaternion.identity;
        extractLabelObject.transform.localScale = Vector3.one;
        Text extractLabel = extractLabelObject.GetComponent<Text>();
        extractLabel.alignment = TextAnchor.MiddleCenter;
        extractLabel.resizeTextForBestFit = true;
        extractLabel.resizeTextMinSize = 8;
        extractLabel.resizeTextMaxSize = 18;
        extractLabel.color = Color.black;
        extractLabel.raycastTarget = false;
        // Text is taken from the localization table by key; the other captions on this panel are
        // fixed strings.
        extractLabel.text = PLLocalize.Localize("EXTRACT", false);
        extractLabel.font = PLGlobal.Instance.MainFont;
        extractLabel.GetComponent<RectTransform>().anchoredPosition3D = extractLabel.transform.localPosition;
        extractLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f);
        extractLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
        // Shares the name "Label" with the extractor-name object, so lookups by name cannot tell
        // the two apart.
        GameObject percentLabelObject = new GameObject("Label", new Type[]
        {
            typeof(Text)
        });
        percentLabelObject.transform.SetParent(uiRoot.transform);
        percentLabelObject.transform.localPosition = new Vector3(-130f, -250f, 0f);
        percentLabelObject.transform.localRotation = Quaternion.identity;
        percentLabelObject.transform.localScale = Vector3.one * 0.25f;
        percentLabelObject.GetComponent<RectTransform>().anchoredPosition3D = percentLabelObject.transform.localPosition;
        percentLabelObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
        percentLabelObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
        Text percentLabel = percentLabelObject.GetComponent<Text>();
        this.Salvage_PercentLabel = percentLabel;
        percentLabel.font = PLGlobal.Instance.MainFont;
        percentLabel.resizeTextMaxSize = 150;
        percentLabel.resizeTextMinSize = 10;
        percentLabel.resizeTextForBestFit = true;
        percentLabel.alignment = TextAnchor.MiddleCenter;
        percentLabel.raycastTarget = false;
        // The percentage is a placeholder until something writes to Salvage_PercentLabel.
        percentLabel.text = "60%";
        percentLabel.color = Color.white;
        GameObject nextBtnObject = new GameObject("next_BTN", new Type[]
        {
            typeof(Image),
            typeof(Button)
        });
        Button nextButton = nextBtnObject.GetComponent<Button>();
        Salvage_CompRightBtn = nextButton;
        Image nextButtonImage = nextBtnObject.GetComponent<Image>();
        nextButtonImage.sprite = PLGlobal.Instance.TriangleSprite;
        nextButtonImage.type = Image.Type.Sliced;
        nextButtonImage.transform.SetParent(uiRoot.transform);
        // The triangle sprite is turned 90 degrees about z so it points sideways, right of the
        // icon; the prev button uses -90 degrees on the left.
        nextButton.transform.localPosition = new Vector3(120f, 180f, 0f);
        nextButton.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
        nextButton.transform.localScale = Vector3.one * 0.65f;
        nextButton.gameObject.layer = 3;
        nextButton.GetComponent<RectTransform>().anchoredPosition3D = nextButton.transform.localPosition;
        nextButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50f);
        nextButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
        ColorBlock nextColors = nextButton.colors;
        nextColors.normalColor = Color.gray;
        nextButton.colors = nextColors;
        // Every click stamps the time locally. A non-master client moves SalvageComp_ID itself
        // before asking the master, so its index changes without waiting for a round trip. The
        // master calls SalvageNext directly instead of sending an RPC to itself.
        nextButton.onClick.AddListener(delegate ()
        {
            this.LastLocalSalvageCompIDChangedTime = Time.time;
            if (!PhotonNetwork.isMasterClient)
            {
                this.SalvageComp_ID++;
                this.photonView.RPC("SalvageNext", PhotonTargets.MasterClient, new object[0]);
                return;
            }
            this.SalvageNext();
        });
        GameObject nextLabelObject = new GameObject("nextBtnLabel", new Type[]
        {
            typeof(Text)
        });
        nextLabelObject.transform.SetParent(nextBtnObject.transform);
        // The label is turned back by -90 degrees so the text reads level. Its (-35, 0) offset in
        // the rotated, 0.65-scaled button space maps to (0, -22.75) in panel units, placing the
        // word just below the arrow.
        nextLabelObject.transform.localPosition = new Vector3(-35f, 0f, 0f);
        nextLabelObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
        nextLabelObject.transform.localScale = Vector3.one;
        Text nextLabel = nextLabelObject.GetComponent<Text>();
        nextLabel.alignment = TextAnchor.MiddleCenter;
        nextLabel.resizeTextForBestFit = false;
        nextLabel.fontSize = 24;
        nextLabel.color = Color.white;
        nextLabel.raycastTarget = false;
        nextLabel.text = PLLocalize.Localize("next", false);
        nextLabel.font = PLGlobal.Instance.MainFont;
        nextLabel.GetComponent<RectTransform>().anchoredPosition3D = nextLabel.transform.localPosition;
        nextLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f);
        nextLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
        GameObject prevBtnObject = new GameObject("prev_BTN", new Type[]
        {
            typeof(Image),
            typeof(Button)
        });
        Button prevButton = prevBtnObject.GetComponent<Button>();
        Salvage_CompLeftBtn = prevButton;
        Image prevButtonImage = prevBtnObject.GetComponent<Image>();
        prevButtonImage.sprite = PLGlobal.Instance.TriangleSprite;
        prevButtonImage.type = Image.Type.Sliced;
        prevButtonImage.transform.SetParent(uiRoot.transform);
        prevButton.transform.localPosition = new Vector3(-120f, 180f, 0f);
        prevButton.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
        prevButton.transform.localScale = Vector3.one * 0.65f;
        prevButton.gameObject.layer = 3;
        prevButton.GetComponent<RectTransform>().anchoredPosition3D = prevButton.transform.localPosition;
        prevButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50f);
        prevButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
        ColorBlock prevColors = prevButton.colors;
        prevColors.normalColor = Color.gray;
        prevButton.colors = prevColors;
        prevButton.onClick.AddListener(delegate ()
        {
            // Mirrors the next button with a decrement and SalvagePrev. The caption offset (35, 0)
            // under a -90 degree turn also lands below the arrow.
            this.LastLocalSalvageCompIDChangedTime = Time.time;
            if (!PhotonNetwork.isMasterClient)
            {
                this.SalvageComp_ID--;
                this.photonView.RPC("SalvagePrev", PhotonTargets.MasterClient, new object[0]);
                return;
            }
            this.SalvagePrev();
        });
        GameObject prevLabelObject = new GameObject("prevBtnLabel", new Type[]
        {
            typeof(Text)
        });
        prevLabelObject.transform.SetParent(prevBtnObject.transform);
        // The opposite sign of offset and rotation from the next label puts both captions in the
        // same place relative to their arrows.
        prevLabelObject.transform.localPosition = new Vector3(35f, 0f, 0f);
        prevLabelObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
        prevLabelObject.transform.localScale = Vector3.one;
        Text prevLabel = prevLabelObject.GetComponent<Text>();
        prevLabel.alignment = TextAnchor.MiddleCenter;
        prevLabel.resizeTextForBestFit = false;
        prevLabel.fontSize = 24;
        prevLabel.color = Color.white;
        prevLabel.raycastTarget = false;
        prevLabel.text = PLLocalize.Localize("prev", false);
        prevLabel.font = PLGlobal.Instance.MainFont;
        prevLabel.GetComponent<RectTransform>().anchoredPosition3D = prevLabel.transform.localPosition;
        prevLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f);
        prevLabel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
    }

    /// <summary>
    /// A ship qualifies when it has no team (-1) or is abandoned, is not a base, and is not this
    /// ship; an abandoned ship on team 1 passes. The argument is dereferenced, so callers in this
    /// file check for null first.
    /// </summary>
    private bool IsValidSalvageTarget(PLShipInfoBase shipInfoBase)
    {
        return (shipInfoBase.TeamID == -1 || shipInfoBase.IsAbandoned()) && !shipInfoBase.IsShipInfoBase && shipInfoBase != this;
    }

    /// <summary>
    /// Ascending comparison for List.Sort; ships with equal TagID compare as equal, and List.Sort
    /// does not keep their input order.
    /// </summary>
    public static int SortShipsByTagID(PLShipInfoBase a, PLShipInfoBase b)
    {
        return a.TagID.CompareTo(b.TagID);
    }

    /// <summary>
    /// Returns the cached choice unless more than 1 s has passed since the last refresh, so the
    /// scan over AllShips runs at most once per second per instance.
    /// </summary>
    private PLShipInfoBase GetTargetSalvageShip()
    {
        if (Time.time - this.lastTargetSalvageShipSetTime > 1f)
        {
            this.lastTargetSalvageShipSetTime = Time.time;
            // Clearing first means that if neither source yields a valid ship, null is cached for
            // the next second instead of an old pick.
            this.cachedTargetSalvageShip = null;
            if (PLEncounterManager.Instance.PlayerShip != null)
            {
                this.cachedTargetSalvageShip = PLEncounterManager.Instance.PlayerShip.TargetShip;
            }
            // The player ship's own target wins when valid; an invalid target falls through to the
            // scan below.
            if (this.cachedTargetSalvageShip != null && !this.IsValidSalvageTarget(this.cachedTargetSalvageShip))
            {
                this.cachedTargetSalvageShip = null;
            }
            if (this.cachedTargetSalvageShip == null)
            {
                // The field list is reused and cleared on each refresh, so it only holds ships
                // from the latest scan.
                this.sortedShips.Clear();
                this.sortedShips.AddRange(PLEncounterManager.Instance.AllShips.Values);
                // Nulls must go before sorting because SortShipsByTagID reads TagID on both
                // arguments. Ships with TagID -1 are never candidates.
                this.sortedShips.RemoveAll((PLShipInfoBase item) => item == null || item.TagID == -1);
                this.sortedShips.Sort(new Comparison<PLShipInfoBase>(SortShipsByTagID));
                // Takes the first valid ship in TagID order; with TagIDs 3, 7 and 12 where ship 3
                // is not a salvage target, ship 7 is chosen.
                using (List<PLShipInfoBase>.Enumerator enumerator = this.sortedShips.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        PLShipInfoBase ship = enumerator.Current;
                        if (ship != null && this.IsValidSalvageTarget(ship))
                        {
                            this.cachedTargetSalvageShip = ship;
                            break;
                        }
                    }
                }
            }
        }
        return this.cachedTargetSalvageShip;
    }

    /// <summary>
    /// Runs on each client that gets the RPC, so every copy of the panel pulls switch one. Only the
    /// master sends the notice, and only for a known non-bot player on team 0 who is not the player
    /// returned for class 0. That player is the one notified. The payload is a localization key
    /// with a [PL] token, the acting player's ID, a server time 6000 ms past the current estimate,
    /// and true.
    /// </summary>
    [PunRPC]
    public void CloakingSystemPanel_PullSwitchOne(int playerID)
    {
        if (this.CloakingPanel != null)
        {
            this.CloakingPanel.PullSwitchOneAll();
            if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
            {
                PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(playerID);
                if (playerFromPlayerID != null && playerFromPlayerID.TeamID == 0 && !playerFromPlayerID.IsBot)
                {
                    PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                    if (cachedFriendlyPlayerOfClass != null && playerFromPlayerID != cachedFriendlyPlayerOfClass)
                    {
                        PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
                        {
                            "[PL] has begun to prime the cloaking system",
                            playerFromPlayerID.GetPlayerID(),
                            PLServer.Instance.GetEstimatedServerMs() + 6000,
                            true
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same flow as PullSwitchOne, but it cancels switch two on every panel copy and sends the
    /// cancellation notice.
    /// </summary>
    [PunRPC]
    public void CloakingSystemPanel_PullSwitchTwo_CancelPriming(int playerID)
    {
        if (this.CloakingPanel != null)
        {
            this.CloakingPanel.PullSwitchTwo_Cancel_All();
            if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
            {
                PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(playerID);
                if (playerFromPlayerID != null && playerFromPlayerID.TeamID == 0 && !playerFromPlayerID.IsBot)
                {
                    PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                    if (cachedFriendlyPlayerOfClass != null && playerFromPlayerID != cachedFriendlyPlayerOfClass)
                    {
                        PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
                        {
                            "[PL] has cancelled priming the cloaking system",
                            playerFromPlayerID.GetPlayerID(),
                            PLServer.Instance.GetEstimatedServerMs() + 6000,
                            true
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same flow again, pulling switch two on all panel copies and telling the class-0 player that
    /// the cloak was activated.
    /// </summary>
    [PunRPC]
    public void CloakingSystemPanel_PullSwitchTwo(int playerID)
    {
        if (this.CloakingPanel != null)
        {
            this.CloakingPanel.PullSwitchTwoAll();
            if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
            {
                PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(playerID);
                if (playerFromPlayerID != null && playerFromPlayerID.TeamID == 0 && !playerFromPlayerID.IsBot)
                {
                    PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                    if (cachedFriendlyPlayerOfClass != null && playerFromPlayerID != cachedFriendlyPlayerOfClass)
                    {
                        PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
                        {
                            "[PL] has activated the cloaking system",
                            playerFromPlayerID.GetPlayerID(),
                            PLServer.Instance.GetEstimatedServerMs() + 6000,
                            true
                        });
                    }
                }
            }
        }
    }
}
