/*
 * Builds and refreshes the panel of priority overrides for the AI data of the player selected in
 * the orders list, and is meant to be called repeatedly, since row positions are eased with
 * Time.unscaledDeltaTime. The first time an override is seen it gets a row of UI objects, and on
 * later calls that row's colors, pips, button visibility and numeric data field are refreshed from
 * the override. Rows whose overrides were not visited in a call are destroyed. The remaining rows
 * and a base importance row are then stacked, and a pulsing connector line links the selected
 * priority's background to the first active override. When the new-override menu is open, its
 * buttons are relabeled, laid out and given tooltips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

public partial class PLTabMenu : MonoBehaviour
{
  /// <summary>
  /// Shared per-call state: processedPDOverrides and PDOverridesToDelete are scratch lists,
  /// allPDOverrideDisplays persists between calls, and activeYPod is written by the layout pass for
  /// use by the next call's coloring step.
  /// </summary>
  private void UpdatePDOverrides()
  {
    // True only when a local player exists and its class ID is 0. It gates the new-override button
    // and the up, down, delete and edit buttons, and its negation is one condition for sorting the
    // overrides.
    bool flag = (UnityEngine.Object) PLNetworkManager.Instance.LocalPlayer != (UnityEngine.Object) null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0;
    int orderItemPriorityID;
    // A result of -1 means no priority is selected, which hides the whole override panel below.
    int priorityToModify1 = this.GetSelectedPriority(out orderItemPriorityID, true);
    // The selected priority and player ID are copied into fields that other members of the class
    // can read.
    this.TEMP_SelectedPriority = priorityToModify1;
    this.TEMP_SelectedPlayer = this.OrdersListSelectedPlayerID;
    // Both lists are reused on every call, so they are cleared first. Otherwise rows processed on
    // earlier calls would escape the sweep that destroys stale rows.
    this.processedPDOverrides.Clear();
    this.PDOverridesToDelete.Clear();
    PLPlayer playerFromPlayerId = PLServer.Instance.GetPlayerFromPlayerID(this.OrdersListSelectedPlayerID);
    // Records whether the selected player ID resolved to no player.
    this.TEMP_SelectedPlayerIsNULL = (UnityEngine.Object) playerFromPlayerId == (UnityEngine.Object) null;
    // The panel is only shown for a selected priority on a player that has AI data. In the else
    // branch no row is marked processed, so the later sweep destroys every existing row.
    if (priorityToModify1 != -1 && (UnityEngine.Object) playerFromPlayerId != (UnityEngine.Object) null && playerFromPlayerId.GetAIData() != null)
    {
      // The new-override button's visibility follows the class ID check.
      PLGlobal.SafeGameObjectSetActive(this.PriorityOverrideRoot.gameObject, true);
      PLGlobal.SafeGameObjectSetActive(this.NewOverrideBtn.gameObject, flag);
      // BaseOverrideRoot acts as a one-time initialisation guard for the connector line, its two
      // end caps and the base importance row, which are all created together inside this block.
      if ((UnityEngine.Object) this.BaseOverrideRoot == (UnityEngine.Object) null)
      {
        // A vertical bar under the grid. Its height, width and position are set each call in the
        // connector step near the end of the method.
        this.OverrideLine = new GameObject("OverrideLine").AddComponent<Image>();
        this.OverrideLine.color = Color.white;
        this.OverrideLine.transform.SetParent(((Component) this.PriorityOverrideGrid).transform);
        this.OverrideLine.transform.localScale = Vector3.one;
        this.OverrideLine.transform.localPosition = new Vector3(0.0f, 0.0f);
        // This cap is anchored at the line's lower-left corner with a left-middle pivot. At 10 by
        // 4 it sticks out sideways as a tick at the bottom end.
        this.OverrideLineBottom = new GameObject("OverrideLineBottomObj").AddComponent<Image>();
        this.OverrideLineBottomTransform = ((Component) this.OverrideLineBottom).GetComponent<RectTransform>();
        this.OverrideLineBottom.color = Color.white;
        this.OverrideLineBottom.transform.SetParent(this.OverrideLine.transform);
        this.OverrideLineBottom.transform.localScale = Vector3.one;
        this.OverrideLineBottom.transform.localPosition = new Vector3(0.0f, 0.0f);
        this.OverrideLineBottom.GetComponent<RectTransform>().anchorMin = new Vector2(0.0f, 0.0f);
        this.OverrideLineBottom.GetComponent<RectTransform>().anchorMax = new Vector2(0.0f, 0.0f);
        this.OverrideLineBottom.GetComponent<RectTransform>().pivot = (Vector2) new Vector3(0.0f, 0.5f);
        this.OverrideLineBottom.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 0.0f);
        this.OverrideLineBottom.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 10f);
        this.OverrideLineBottom.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 4f);
        // This cap mirrors the bottom one, anchored at the upper-right corner with a right-middle
        // pivot, so it forms a tick at the top end on the other side.
        this.OverrideLineTop = new GameObject("OverrideLineTopObj").AddComponent<Image>();
        this.OverrideLineTopTransform = ((Component) this.OverrideLineTop).GetComponent<RectTransform>();
        this.OverrideLineTop.color = Color.white;
        this.OverrideLineTop.transform.SetParent(this.OverrideLine.transform);
        this.OverrideLineTop.transform.localScale = Vector3.one;
        this.OverrideLineTop.transform.localPosition = new Vector3(0.0f, 0.0f);
        this.OverrideLineTop.GetComponent<RectTransform>().anchorMin = new Vector2(1f, 1f);
        this.OverrideLineTop.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
        this.OverrideLineTop.GetComponent<RectTransform>().pivot = (Vector2) new Vector3(1f, 0.5f);
        this.OverrideLineTop.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 0.0f);
        this.OverrideLineTop.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 10f);
        this.OverrideLineTop.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 4f);
        // The base importance row sits under the grid. The layout step places it below every
        // override row.
        this.BaseOverrideRoot = new GameObject(nameof (BaseOverrideRoot));
        this.BaseOverrideRoot.transform.SetParent(((Component) this.PriorityOverrideGrid).transform);
        this.BaseOverrideRoot.transform.localRotation = Quaternion.identity;
        this.BaseOverrideRoot.transform.localScale = Vector3.one;
        this.BaseOverrideRoot.transform.localPosition = new Vector3(0.0f, 0.0f);
        // The label is placed at x -140 and is 160 by 40.
        this.BaseOverrideText = new GameObject("Name").AddComponent<Text>();
        this.BaseOverrideText.font = PLGlobal.Instance.MainFont;
        ((Component) this.BaseOverrideText).transform.SetParent(this.BaseOverrideRoot.transform);
        ((Component) this.BaseOverrideText).transform.localRotation = Quaternion.identity;
        ((Component) this.BaseOverrideText).transform.localScale = Vector3.one;
        ((Component) this.BaseOverrideText).transform.localPosition = new Vector3(-140f, 0.0f);
        ((Component) this.BaseOverrideText).GetComponent<RectTransform>().anchoredPosition3D = ((Component) this.BaseOverrideText).transform.localPosition;
        ((Component) this.BaseOverrideText).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 160f);
        ((Component) this.BaseOverrideText).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
        // The label string is passed through PLLocalize.Localize.
        this.BaseOverrideText.text = PLLocalize.Localize("BASE IMPORTANCE", false);
        ((Graphic) this.BaseOverrideText).color = Color.white;
        this.BaseOverrideText.alignment = TextAnchor.MiddleLeft;
        this.BaseOverrideText.font = PLGlobal.Instance.MainFont;
        this.BaseOverrideText.resizeTextForBestFit = false;
        this.BaseOverrideText.fontSize = 17;
        // Five 28-pixel pips are placed at x = 70 + 30 * index, that is 70, 100, 130, 160 and 190,
        // which leaves a 2-pixel gap between them.
        this.BaseOverrideImages = new Image[5];
        for (int index = 0; index < 5; ++index)
        {
          GameObject gameObject = new GameObject();
          gameObject.transform.SetParent(this.BaseOverrideRoot.transform);
          gameObject.transform.localRotation = Quaternion.identity;
          gameObject.transform.localScale = Vector3.one;
          gameObject.transform.localPosition = new Vector3(70f + (float) index * 30f, 0.0f);
          this.BaseOverrideImages[index] = gameObject.AddComponent<Image>();
          this.BaseOverrideImages[index].sprite = this.OrderSideBtnSprite;
          gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(70f + (float) index * 30f, 0.0f);
          gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 28f);
          gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 28f);
          // The listeners added after the loop map pip indexes 0 to 4 to levels 1 to 5. Each one
          // passes a literal level, so no loop variable is captured.
          gameObject.AddComponent<Button>();
        }
        ((UnityEvent) ((Component) this.BaseOverrideImages[0]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.BaseOverride_SetPriority(1)));
        ((UnityEvent) ((Component) this.BaseOverrideImages[1]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.BaseOverride_SetPriority(2)));
        ((UnityEvent) ((Component) this.BaseOverrideImages[2]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.BaseOverride_SetPriority(3)));
        ((UnityEvent) ((Component) this.BaseOverrideImages[3]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.BaseOverride_SetPriority(4)));
        ((UnityEvent) ((Component) this.BaseOverrideImages[4]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.BaseOverride_SetPriority(5)));
      }
      // The AIPriority for the selected priority ID is looked up. If it is null, no rows are
      // processed and the sweep removes all of them.
      AIPriority forPriId = playerFromPlayerId.GetAIData().GetPriorityWithPriID(priorityToModify1);
      if (forPriId != null)
      {
        // The sort below works in place on the list returned by Overrides. The layout pass later
        // reads forPriId.Overrides again.
        List<PLAIPriorityOverride> overrides = forPriId.Overrides;
        // Sorting only happens on the Photon master client, and only when the local player does
        // not have class ID 0.
        if (!flag && PhotonNetwork.isMasterClient)
        {
          // Overrides are ordered by MasterClient_SortID in ascending order, so sort IDs 3 and 1
          // put the 1 first. Equal sort IDs fall back to comparing GetHashCode values.
          overrides.Sort(new Comparison<PLAIPriorityOverride>((a, b) =>
          {
            if (a.MasterClient_SortID != b.MasterClient_SortID)
              return a.MasterClient_SortID.CompareTo(b.MasterClient_SortID);
            return a.GetHashCode().CompareTo(b.GetHashCode());
          }));
        }
        // Counts the non-null overrides handled so far. It serves as the row index that decides
        // whether the Up and Down buttons show.
        int num1 = 0;
        foreach (PLAIPriorityOverride priorityOverride in overrides)
        {
          // Null entries are skipped and do not advance the row index.
          if (priorityOverride != null)
          {
            // Whether this override's type and sub ID carry an integer data field. It decides
            // whether an input field is built and whether its text is parsed back into Data.
            bool flag2 = PLAIPriorityOverride.HasDataField(priorityOverride.OverrideType, priorityOverride.OverrideSubID);
            // Looks up an existing row for this override so each override keeps one row across
            // calls.
            PLTabMenu.PriorityOverrideDisplay pod = this.GetPriorityOverrideDisplay(priorityOverride);
            // The build path only creates the objects. Name text, colors and filled pips are
            // applied in the else branch on a later call, once the lookup returns this row.
            if (pod == null)
            {
              pod = new PLTabMenu.PriorityOverrideDisplay();
              pod.Override = priorityOverride;
              // Records which priority ID the row was built for.
              pod.PriorityIndex = priorityToModify1;
              pod.Root = new GameObject("PriorityOverrideDisplay");
              pod.Root.transform.SetParent(((Component) this.PriorityOverrideGrid).transform);
              pod.Root.transform.localRotation = Quaternion.identity;
              pod.Root.transform.localScale = Vector3.one;
              pod.Root.transform.localPosition = new Vector3(0.0f, 0.0f);
              // The name label sits at x -80 and is 280 by 40. Best fit shrinks long names from
              // size 17 down to 12.
              pod.OverrideName = new GameObject("Name").AddComponent<Text>();
              pod.OverrideName.font = PLGlobal.Instance.MainFont;
              ((Component) pod.OverrideName).transform.SetParent(pod.Root.transform);
              ((Component) pod.OverrideName).transform.localRotation = Quaternion.identity;
              ((Component) pod.OverrideName).transform.localScale = Vector3.one;
              ((Component) pod.OverrideName).transform.localPosition = new Vector3(-80f, 0.0f);
              ((Component) pod.OverrideName).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-80f, 0.0f);
              ((Component) pod.OverrideName).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 280f);
              ((Component) pod.OverrideName).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
              pod.OverrideName.text = "";
              ((Graphic) pod.OverrideName).color = Color.white;
              pod.OverrideName.alignment = TextAnchor.MiddleLeft;
              pod.OverrideName.font = PLGlobal.Instance.MainFont;
              pod.OverrideName.resizeTextForBestFit = true;
              pod.OverrideName.resizeTextMaxSize = 17;
              pod.OverrideName.resizeTextMinSize = 12;
              // The override's pips use the same spacing as the base row. Each pip button sets
              // this row's level through SetPriorityOverrideDisplay_Level.
              pod.PriorityImages = new Image[5];
              for (int index = 0; index < 5; ++index)
              {
                GameObject gameObject = new GameObject();
                gameObject.transform.SetParent(pod.Root.transform);
                gameObject.transform.localRotation = Quaternion.identity;
                gameObject.transform.localScale = Vector3.one;
                gameObject.transform.localPosition = new Vector3(70f + (float) index * 30f, 0.0f);
                pod.PriorityImages[index] = gameObject.AddComponent<Image>();
                pod.PriorityImages[index].sprite = this.OrderOutlineSprite;
                gameObject.GetComponent<RectTransform>().anchoredPosition3D = gameObject.transform.localPosition;
                gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 28f);
                gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 28f);
                gameObject.AddComponent<Button>();
              }
              ((UnityEvent) ((Component) pod.PriorityImages[0]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.SetPriorityOverrideDisplay_Level(pod, 1)));
              ((UnityEvent) ((Component) pod.PriorityImages[1]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.SetPriorityOverrideDisplay_Level(pod, 2)));
              ((UnityEvent) ((Component) pod.PriorityImages[2]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.SetPriorityOverrideDisplay_Level(pod, 3)));
              ((UnityEvent) ((Component) pod.PriorityImages[3]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.SetPriorityOverrideDisplay_Level(pod, 4)));
              ((UnityEvent) ((Component) pod.PriorityImages[4]).GetComponent<Button>().onClick).AddListener((UnityAction) (() => this.SetPriorityOverrideDisplay_Level(pod, 5)));
              // Edit button with a "*" label. Its background object holds the Image and Button,
              // and a child object holds the Text.
              GameObject gameObject1 = new GameObject();
              Image image1 = gameObject1.AddComponent<Image>();
              GameObject gameObject2 = new GameObject();
              Text text1 = gameObject2.AddComponent<Text>();
              Button button1 = gameObject1.AddComponent<Button>();
              pod.EditX = button1;
              // Layer 5 is Unity's built-in UI layer.
              gameObject1.layer = 5;
              gameObject2.layer = 5;
              // A ColorBlock built with new leaves fadeDuration at 0 and disabledColor fully
              // transparent. Only the listed fields are set.
              ColorBlock colorBlock1 = new ColorBlock();
              colorBlock1.normalColor = Color.white * 0.7f;
              colorBlock1.highlightedColor = Color.white;
              colorBlock1.selectedColor = Color.white;
              colorBlock1.pressedColor = Color.black;
              colorBlock1.colorMultiplier = 1f;
              ((Selectable) button1).colors = colorBlock1;
              ((UnityEvent) button1.onClick).AddListener((UnityAction) (() =>
              {
                // The old state is read before ResetAllExtendedPriorityOverrides runs, so the new
                // state is the inverse of what the row had before. Pressing an open row closes it.
                bool extended = pod.Extended;
                this.ResetAllExtendedPriorityOverrides();
                pod.Extended = !extended;
                // When a row with an input field opens, the field is refilled from Data formatted
                // with "G", which drops any text that was typed but never parsed.
                if (!((UnityEngine.Object) pod.InputField != (UnityEngine.Object) null) || !pod.Extended)
                  return;
                pod.InputField.text = pod.Override.Data.ToString("G");
              }));
              gameObject1.transform.SetParent(pod.Root.transform);
              // The edit button sits at x 335, to the right of the Down button at 300.
              gameObject1.transform.localPosition = new Vector3(335f, 0.0f);
              gameObject1.transform.localRotation = Quaternion.identity;
              gameObject1.transform.localScale = Vector3.one;
              gameObject2.transform.SetParent(gameObject1.transform);
              gameObject2.transform.localPosition = new Vector3(0.0f, 0.0f);
              gameObject2.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180f);
              gameObject2.transform.localScale = Vector3.one;
              image1.rectTransform.anchoredPosition3D = ((Component) image1).transform.localPosition;
              ((Component) image1).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 26f);
              ((Component) image1).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 36f);
              image1.sprite = this.OrderSideBtnSprite;
              // Filled type on an image with no fill settings changed draws the whole sprite.
              image1.type = Image.Type.Filled;
              ((Graphic) image1).color = Color.white;
              text1.text = "*";
              ((Graphic) text1).color = Color.white;
              text1.alignment = TextAnchor.MiddleCenter;
              text1.font = PLGlobal.Instance.MainFont;
              text1.resizeTextForBestFit = false;
              text1.fontSize = 18;
              ((Graphic) text1).raycastTarget = false;
              GameObject gameObject3 = new GameObject();
              Image image2 = gameObject3.AddComponent<Image>();
              GameObject gameObject4 = new GameObject();
              Text text2 = gameObject4.AddComponent<Text>();
              Button button2 = gameObject3.AddComponent<Button>();
              // The Invert button sits at (335, -45), directly below the edit button. It is only
              // shown while the row is extended.
              pod.Invert = button2;
              gameObject3.layer = 5;
              gameObject4.layer = 5;
              ColorBlock colorBlock2 = new ColorBlock();
              colorBlock2.normalColor = Color.white * 0.7f;
              colorBlock2.highlightedColor = Color.white;
              colorBlock2.pressedColor = Color.black;
              colorBlock2.selectedColor = Color.white;
              colorBlock2.colorMultiplier = 1f;
              ((Selectable) button2).colors = colorBlock2;
              ((UnityEvent) button2.onClick).AddListener((UnityAction) (() =>
              {
                // Flips Inverted and sets NetDirty, in the same way the data-field parse step
                // marks changes.
                pod.Override.Inverted = !pod.Override.Inverted;
                pod.Override.NetDirty = true;
              }));
              gameObject3.transform.SetParent(pod.Root.transform);
              gameObject3.transform.localPosition = new Vector3(335f, -45f);
              gameObject3.transform.localRotation = Quaternion.identity;
              gameObject3.transform.localScale = Vector3.one;
              gameObject4.transform.SetParent(gameObject3.transform);
              gameObject4.transform.localPosition = new Vector3(0.0f, 0.0f);
              gameObject4.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
              gameObject4.transform.localScale = Vector3.one;
              image2.rectTransform.anchoredPosition3D = ((Component) image2).transform.localPosition;
              ((Component) image2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 26f);
              ((Component) image2).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 36f);
              image2.sprite = this.OrderSideBtnSprite;
              image2.type = Image.Type.Filled;
              ((Graphic) image2).color = Color.white;
              text2.text = "!";
              ((Graphic) text2).color = Color.white;
              text2.alignment = TextAnchor.MiddleCenter;
              text2.font = PLGlobal.Instance.MainFont;
              text2.resizeTextForBestFit = false;
              text2.fontSize = 18;
              ((Graphic) text2).raycastTarget = false;
              // Only overrides with a data field get an input field.
              if (flag2)
              {
                // The input field is placed at (-80, -40), under the name label, inside the extra
                // 45 pixels that the layout gives to extended rows.
                GameObject gameObject5 = new GameObject("InputData");
                Image image3 = new GameObject("InputDataBG").AddComponent<Image>();
                image3.sprite = PLGlobal.Instance.TabFillSprite;
                ((Component) image3).transform.SetParent(gameObject5.transform);
                ((Component) image3).transform.localRotation = Quaternion.identity;
                ((Component) image3).transform.localScale = Vector3.one;
                ((Component) image3).transform.localPosition = Vector3.zero;
                ((Component) image3).GetComponent<RectTransform>().anchoredPosition3D = ((Component) image3).transform.localPosition;
                ((Component) image3).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 120f);
                ((Component) image3).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 36f);
                // Adding a RectTransform to a fresh GameObject replaces its plain Transform, so
                // the InputField gets UI layout.
                pod.InputField = gameObject5.AddComponent<RectTransform>().gameObject.AddComponent<InputField>();
                ((Selectable) pod.InputField).targetGraphic = (Graphic) image3;
                // The field's tint is darker than the buttons': 0.3 when idle and 0.5 when
                // highlighted or selected.
                ColorBlock colors = ((Selectable) pod.InputField).colors;
                colors.normalColor = Color.white * 0.3f;
                colors.highlightedColor = Color.white * 0.5f;
                colors.selectedColor = Color.white * 0.5f;
                ((Selectable) pod.InputField).colors = colors;
                Text text3 = new GameObject("InputDataText").AddComponent<Text>();
                ((Component) text3).transform.SetParent(((Component) pod.InputField).transform);
                ((Component) text3).transform.localRotation = Quaternion.identity;
                ((Component) text3).transform.localScale = Vector3.one;
                ((Component) text3).transform.localPosition = Vector3.zero;
                ((Component) text3).GetComponent<RectTransform>().anchoredPosition3D = ((Component) text3).transform.localPosition;
                ((Component) text3).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
                ((Component) text3).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 36f);
                text3.supportRichText = false;
                ((Component) pod.InputField).transform.SetParent(pod.Root.transform);
                ((Component) pod.InputField).transform.localRotation = Quaternion.identity;
                ((Component) pod.InputField).transform.localScale = Vector3.one;
                ((Component) pod.InputField).transform.localPosition = new Vector3(-80f, -40f);
                ((Component) pod.InputField).GetComponent<RectTransform>().anchoredPosition3D = ((Component) pod.InputField).transform.localPosition;
                ((Component) pod.InputField).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 120f);
                ((Component) pod.InputField).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 36f);
                // Wiring textComponent makes typed characters render into this Text.
                pod.InputField.textComponent = text3;
                Text text4 = text3;
                // The field starts out showing the override's current Data.
                int data = pod.Override.Data;
                string str = data.ToString();
                text4.text = str;
                ((Graphic) text3).color = Color.white;
                text3.alignment = TextAnchor.MiddleLeft;
                text3.font = PLGlobal.Instance.MainFont;
                text3.resizeTextForBestFit = false;
                text3.fontSize = 28;
                ((Graphic) text3).raycastTarget = true;
                ((Component) pod.InputField).gameObject.SetActive(false);
              }
              // Delete button drawn as a red "-" at x 230. Clicking it calls RemovePOD for this
              // row.
              GameObject gameObject6 = new GameObject();
              Image image4 = gameObject6.AddComponent<Image>();
              GameObject gameObject7 = new GameObject();
              Text text5 = gameObject7.AddComponent<Text>();
              Button button3 = gameObject6.AddComponent<Button>();
              pod.Delete = button3;
              ((UnityEvent) button3.onClick).AddListener((UnityAction) (() => this.RemovePOD(pod)));
              gameObject6.layer = 5;
              gameObject7.layer = 5;
              ColorBlock colorBlock3 = new ColorBlock();
              colorBlock3.normalColor = Color.white * 0.7f;
              colorBlock3.highlightedColor = Color.white;
              colorBlock3.selectedColor = Color.white;
              colorBlock3.pressedColor = Color.black;
              colorBlock3.colorMultiplier = 1f;
              ((Selectable) button3).colors = colorBlock3;
              gameObject6.transform.SetParent(pod.Root.transform);
              gameObject6.transform.localPosition = new Vector3(230f, 0.0f);
              gameObject6.transform.localRotation = Quaternion.identity;
              gameObject6.transform.localScale = Vector3.one;
              gameObject7.transform.SetParent(gameObject6.transform);
              gameObject7.transform.localPosition = new Vector3(0.0f, 0.0f);
              gameObject7.transform.localRotation = Quaternion.identity;
              gameObject7.transform.localScale = Vector3.one;
              ((Component) image4).GetComponent<RectTransform>().anchoredPosition3D = ((Component) image4).transform.localPosition;
              ((Component) image4).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 26f);
              ((Component) image4).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 36f);
              image4.sprite = this.OrderSideBtnSprite;
              image4.type = Image.Type.Filled;
              ((Graphic) image4).color = Color.red;
              text5.text = "-";
              ((Graphic) text5).color = Color.red;
              text5.alignment = TextAnchor.MiddleCenter;
              text5.font = PLGlobal.Instance.MainFont;
              text5.resizeTextForBestFit = false;
              text5.fontSize = 18;
              ((Graphic) text5).raycastTarget = false;
              // Up button with a "^" label at x 265. Clicking it calls RaisePriority for this row.
              GameObject gameObject8 = new GameObject();
              Image image5 = gameObject8.AddComponent<Image>();
              GameObject gameObject9 = new GameObject();
              Text text6 = gameObject9.AddComponent<Text>();
              Button button4 = gameObject8.AddComponent<Button>();
              pod.Up = button4;
              ((UnityEvent) button4.onClick).AddListener((UnityAction) (() => this.RaisePriority(pod)));
              gameObject8.layer = 5;
              gameObject9.layer = 5;
              ColorBlock colorBlock4 = new ColorBlock();
              colorBlock4.normalColor = Color.white * 0.7f;
              colorBlock4.highlightedColor = Color.white;
              colorBlock4.selectedColor = Color.white;
              colorBlock4.pressedColor = Color.black;
              colorBlock4.colorMultiplier = 1f;
              ((Selectable) button4).colors = colorBlock4;
              gameObject8.transform.SetParent(pod.Root.transform);
              gameObject8.transform.localPosition = new Vector3(265f, 0.0f);
              gameObject8.transform.localRotation = Quaternion.identity;
              gameObject8.transform.localScale = Vector3.one;
              gameObject9.transform.SetParent(gameObject8.transform);
              gameObject9.transform.localPosition = new Vector3(0.0f, 0.0f);
              gameObject9.transform.localRotation = Quaternion.identity;
              gameObject9.transform.localScale = Vector3.one;
              ((Component) image5).GetComponent<RectTransform>().anchoredPosition3D = ((Component) image5).transform.localPosition;
              ((Component) image5).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 26f);
              ((Component) image5).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 36f);
              image5.sprite = this.OrderSideBtnSprite;
              image5.type = Image.Type.Filled;
              ((Graphic) image5).color = Color.white;
              text6.text = "^";
              ((Graphic) text6).color = Color.white;
              text6.alignment = TextAnchor.MiddleCenter;
              text6.font = PLGlobal.Instance.MainFont;
              text6.resizeTextForBestFit = false;
              text6.fontSize = 18;
              ((Graphic) text6).raycastTarget = false;
              // Down button at x 300. Its "^" label is rotated 180 degrees so it points down.
              // Clicking it calls LowerPriority.
              GameObject gameObject10 = new GameObject();
              Image image6 = gameObject10.AddComponent<Image>();
              GameObject gameObject11 = new GameObject();
              Text text7 = gameObject11.AddComponent<Text>();
              Button button5 = gameObject10.AddComponent<Button>();
              pod.Down = button5;
              ((UnityEvent) button5.onClick).AddListener((UnityAction) (() => this.LowerPriority(pod)));
              gameObject10.layer = 5;
              gameObject11.layer = 5;
              ColorBlock colorBlock5 = new ColorBlock();
              colorBlock5.normalColor = Color.white * 0.7f;
              colorBlock5.highlightedColor = Color.white;
              colorBlock5.selectedColor = Color.white;
              colorBlock5.pressedColor = Color.black;
              colorBlock5.colorMultiplier = 1f;
              ((Selectable) button5).colors = colorBlock5;
              gameObject10.transform.SetParent(pod.Root.transform);
              gameObject10.transform.localPosition = new Vector3(300f, 0.0f);
              gameObject10.transform.localRotation = Quaternion.identity;
              gameObject10.transform.localScale = Vector3.one;
              gameObject11.transform.SetParent(gameObject10.transform);
              gameObject11.transform.localPosition = new Vector3(0.0f, 0.0f);
              gameObject11.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180f);
              gameObject11.transform.localScale = Vector3.one;
              ((Component) image6).GetComponent<RectTransform>().anchoredPosition3D = ((Component) image6).transform.localPosition;
              ((Component) image6).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 26f);
              ((Component) image6).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 36f);
              image6.sprite = this.OrderSideBtnSprite;
              image6.type = Image.Type.Filled;
              ((Graphic) image6).color = Color.white;
              text7.text = "^";
              ((Graphic) text7).color = Color.white;
              text7.alignment = TextAnchor.MiddleCenter;
              text7.font = PLGlobal.Instance.MainFont;
              text7.resizeTextForBestFit = false;
              text7.fontSize = 18;
              ((Graphic) text7).raycastTarget = false;
              // Registering the row lets the lookup find it on later calls and lets the sweep
              // remove it once its override is gone.
              this.allPDOverrideDisplays.Add(pod);
            }
            else
            {
              // Refresh path for a row that already exists. The name is read from the override
              // each call.
              pod.OverrideName.text = pod.Override.GetName();
              // Default dim color 0.6. The row chosen as the line target on the previous call
              // pulses, and other active rows use 0.9.
              Color color = Color.white * 0.6f;
              if (pod == this.activeYPod)
                color = PLInGameUI.FromAlpha(Color.white * (0.8f + 0.2f * Mathf.Sin(Time.unscaledTime * 12f)), 1f);
              else if (pod.Override.IsActive(playerFromPlayerId, forPriId))
                color = Color.white * 0.9f;
              // Up is hidden on the first row and Down on the row whose index equals
              // overrides.Count - 1, and both also need the class ID check. With three overrides,
              // row 0 shows only Down, row 1 shows both, and row 2 shows only Up.
              PLGlobal.SafeGameObjectSetActive(((Component) pod.Up).gameObject, num1 > 0 & flag);
              PLGlobal.SafeGameObjectSetActive(((Component) pod.Down).gameObject, num1 < overrides.Count - 1 & flag);
              // Delete and edit are only offered to a local player with class ID 0.
              PLGlobal.SafeGameObjectSetActive(((Component) pod.Delete).gameObject, flag);
              PLGlobal.SafeGameObjectSetActive(((Component) pod.EditX).gameObject, flag);
              ((Graphic) pod.OverrideName).color = color;
              // Pips with an index below Priority are filled. Priority 3 fills pips 0 to 2 and
              // outlines pips 3 and 4, 0 or less outlines all five, and 5 or more fills all five.
              for (int index = 0; index < 5; ++index)
              {
                if (index < pod.Override.Priority)
                  PLGlobal.SafeSetSprite(pod.PriorityImages[index], this.OrderFilledSprite);
                else
                  PLGlobal.SafeSetSprite(pod.PriorityImages[index], this.OrderOutlineSprite);
                ((Graphic) pod.PriorityImages[index]).color = color;
              }
              // The Invert button follows the row's extended state.
              PLGlobal.SafeGameObjectSetActive(((Component) pod.Invert).gameObject, pod.Extended);
              if (flag2 && (UnityEngine.Object) pod.InputField != (UnityEngine.Object) null)
              {
                int i = 0;
                // The field text is parsed on every call. Data is only written, and NetDirty only
                // set, when the text parses as an int and differs from Data, so empty, non-numeric
                // or out-of-range text leaves Data unchanged.
                if (int.TryParse(pod.InputField.text, out i) && pod.Override.Data != i)
                {
                  pod.Override.Data = i;
                  pod.Override.NetDirty = true;
                }
                PLGlobal.SafeGameObjectSetActive(((Component) pod.InputField).gameObject, pod.Extended);
              }
            }
            // Marks the row as seen this call so the sweep keeps it.
            this.processedPDOverrides.Add(pod);
            ++num1;
          }
        }
      }
    }
    else
    {
      // With no selection or no AI data, both the panel and the new-override button are hidden.
      PLGlobal.SafeGameObjectSetActive(this.PriorityOverrideRoot.gameObject, false);
      PLGlobal.SafeGameObjectSetActive(this.NewOverrideBtn.gameObject, false);
    }
    // Sweep step: every registered row that was not processed this call is queued. Removal happens
    // in a second loop because removing from allPDOverrideDisplays while enumerating it would
    // throw.
    foreach (PLTabMenu.PriorityOverrideDisplay allPdOverrideDisplay in this.allPDOverrideDisplays)
    {
      if (allPdOverrideDisplay != null && !this.processedPDOverrides.Contains(allPdOverrideDisplay))
        this.PDOverridesToDelete.Add(allPdOverrideDisplay);
    }
    foreach (PLTabMenu.PriorityOverrideDisplay pod in this.PDOverridesToDelete)
    {
      // Destroying the root takes the row's labels, pips, buttons and input field with it.
      UnityEngine.Object.Destroy((UnityEngine.Object) pod.Root.gameObject);
      this.allPDOverrideDisplays.Remove(pod);
    }
    // Layout cursor: the first row targets y -15 and each row moves the cursor down 45, plus
    // another 45 when extended. For rows A, B (extended) and C, the targets are -15, -60 and -150,
    // and the base row goes to -195.
    float num2 = -15f;
    // flag3 records whether an active override row was found, and y holds the Y where the
    // connector line should end.
    bool flag3 = false;
    float y = 0.0f;
    // Cleared here and reassigned to the first active row below. The coloring step reads it on the
    // next call.
    this.activeYPod = (PLTabMenu.PriorityOverrideDisplay) null;
    // If the player is missing or has no AI data, the selected player ID is reset to -1.
    if ((UnityEngine.Object) playerFromPlayerId != (UnityEngine.Object) null && playerFromPlayerId.GetAIData() != null)
    {
      // The list is read again here, after any sort, so rows stack in list order.
      AIPriority forPriId = playerFromPlayerId.GetAIData().GetPriorityWithPriID(priorityToModify1);
      if (forPriId != null)
      {
        foreach (PLAIPriorityOverride priorityOverride in forPriId.Overrides)
        {
          if (priorityOverride != null)
          {
            PLTabMenu.PriorityOverrideDisplay pod = this.GetPriorityOverrideDisplay(priorityOverride);
            if (pod != null)
            {
              // Each call moves a row Clamp01(dt * 10) of the remaining distance toward its slot.
              // At 60 fps that is about 0.17, and a frame of 0.1 seconds or longer snaps the row
              // into place. New rows start at (0, 0) and slide into their slot.
              pod.Root.transform.localPosition = Vector3.Lerp(pod.Root.transform.localPosition, new Vector3(0.0f, num2), Mathf.Clamp01(Time.unscaledDeltaTime * 10f));
              // The line targets the first active override, and y takes its current eased position
              // rather than its final slot.
              if (!flag3 && pod.Override.IsActive(playerFromPlayerId, forPriId))
              {
                flag3 = true;
                y = pod.Root.transform.localPosition.y;
                this.activeYPod = pod;
              }
              // Every row found advances the cursor, whether or not it is active.
              num2 -= 45f;
              if (pod.Extended)
                num2 -= 45f;
            }
          }
        }
      }
    }
    else
      this.OrdersListSelectedPlayerID = -1;
    // The base row is eased to the cursor's final position, below all override rows.
    if ((UnityEngine.Object) this.BaseOverrideRoot != (UnityEngine.Object) null)
    {
      this.BaseOverrideRoot.transform.localPosition = Vector3.Lerp(this.BaseOverrideRoot.transform.localPosition, new Vector3(0.0f, num2), Mathf.Clamp01(Time.unscaledDeltaTime * 10f));
      // With no active override, the line points at the base row instead.
      if (!flag3)
        y = this.BaseOverrideRoot.transform.localPosition.y;
      // selectedPD supplies the base priority shown by the pips. Without it the base row keeps its
      // previous colors and sprites.
      if ((UnityEngine.Object) playerFromPlayerId != (UnityEngine.Object) null && this.selectedPD != null)
      {
        // The base label pulses when it is the line target and is dimmed to 0.6 otherwise,
        // matching the override rows.
        if (!flag3)
          ((Graphic) this.BaseOverrideText).color = PLInGameUI.FromAlpha(Color.white * (0.8f + 0.2f * Mathf.Sin(Time.unscaledTime * 12f)), 1f);
        else
          ((Graphic) this.BaseOverrideText).color = Color.white * 0.6f;
        // Base pips are filled when their index is below BasePriority, using the same rule as the
        // override pips, and take the label's color.
        for (int index = 0; index < 5; ++index)
        {
          if (index < this.selectedPD.AIPriority.BasePriority)
            PLGlobal.SafeSetSprite(this.BaseOverrideImages[index], this.OrderFilledSprite);
          else
            PLGlobal.SafeSetSprite(this.BaseOverrideImages[index], this.OrderOutlineSprite);
          ((Graphic) this.BaseOverrideImages[index]).color = ((Graphic) this.BaseOverrideText).color;
        }
      }
    }
    // The connector is only drawn once it exists and the selected priority entry has a background.
    if ((UnityEngine.Object) this.OverrideLine != (UnityEngine.Object) null && this.selectedPD != null && (UnityEngine.Object) this.selectedPD.BG != (UnityEngine.Object) null)
    {
      // num3 is the line's anchor on the selected priority side, 15 above that background's local
      // Y.
      float num3 = this.selectedPD.BG.transform.localPosition.y + 15f;
      // num4 is +1 when the target row is at or below the anchor and -1 when it is above.
      // Mathf.Sign returns 1 for a zero difference.
      float num4 = Mathf.Sign(num3 - y);
      if ((double) num4 < 0.0)
      {
        // When the target is above the anchor, the caps are shifted 6 pixels outward.
        this.OverrideLineTopTransform.anchoredPosition3D = new Vector3(6f, 0.0f, 0.0f);
        this.OverrideLineBottomTransform.anchoredPosition3D = new Vector3(-6f, 0.0f, 0.0f);
      }
      else
      {
        this.OverrideLineTopTransform.anchoredPosition3D = Vector3.zero;
        this.OverrideLineBottomTransform.anchoredPosition3D = Vector3.zero;
      }
      ((Graphic) this.OverrideLine).color = PLInGameUI.FromAlpha(Color.white * (0.8f + 0.2f * Mathf.Sin(Time.unscaledTime * 12f)), 1f);
      ((Graphic) this.OverrideLineTop).color = ((Graphic) this.OverrideLine).color;
      ((Graphic) this.OverrideLineBottom).color = ((Graphic) this.OverrideLine).color;
      // The bar is centered at y + height * num4 / 2, so in both directions it runs from y to num3
      // + 25. For example, y -200 and num3 -50 give num4 1 and height 175, spanning -200 to -25.
      float height = Mathf.Abs(y - num3) + 25f * num4;
      ((Component) this.OverrideLine).transform.localPosition = new Vector3(-240f, y + 0.5f * (height * num4), 0.0f);
      ((Component) this.OverrideLine).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
      ((Component) this.OverrideLine).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 4f);
    }
    // The rest only runs while the new-override menu is open.
    if (!this.NewOverrideMenu.activeSelf)
      return;
    // IDs up to 7 show the plain order text. Higher IDs get a suffix numbered from 1, so ID 8 gets
    // " (C1)" and ID 9 gets " (C2)".
    for (int index = 0; index < this.CaptainsOrdersOverrideBtnText.Length; ++index)
    {
      if (index <= 7)
        PLGlobal.SafeLabelSetText(this.CaptainsOrdersOverrideBtnText[index], PLInGameUI.Instance.GetTextOfCaptainOrderID(index));
      else
        PLGlobal.SafeLabelSetText(this.CaptainsOrdersOverrideBtnText[index], PLInGameUI.Instance.GetTextOfCaptainOrderID(index) + " (C" + (index - 7).ToString() + ")");
    }
    // The chosen custom event category keeps full color, and the others are dimmed with a 0.7
    // multiplier.
    for (int index = 0; index < this.NewOverride_CustomEventCategoryButtons.Length; ++index)
    {
      ColorBlock colors = ((Selectable) this.NewOverride_CustomEventCategoryButtons[index]).colors;
      if (index == this.NewOverride_CustomEventCategory)
        colors.colorMultiplier = 1f;
      else
        colors.colorMultiplier = 0.7f;
      ((Selectable) this.NewOverride_CustomEventCategoryButtons[index]).colors = colors;
    }
    // Grid layout for the custom event buttons: it starts at (-300, 422), steps 265 per column and
    // 55 per row, with 4 buttons per row. The fifth visible button lands at (-300, 367).
    float num5 = -300f;
    float num6 = num5;
    float num7 = 422f;
    float num8 = 55f;
    float num9 = 265f;
    int num10 = 4;
    int num11 = 0;
    int num12 = 0;
    // The array index doubles as the custom event ID.
    for (int ofId = 0; ofId < this.CustomEventOverrideBtnText.Length; ++ofId)
    {
      Text text = this.CustomEventOverrideBtnText[ofId];
      // Hidden IDs are deactivated and take no grid slot, so visible buttons close up.
      if (this.ShouldShowCustomEventOfID(ofId))
      {
        PLGlobal.SafeGameObjectSetActive(((Component) ((Component) text).transform.parent).gameObject, true);
        ((Component) text).transform.parent.localPosition = new Vector3(num6, num7);
        // Labels come from the E_CUSTOM override name for this ID, with no override instance.
        PLGlobal.SafeLabelSetText(this.CustomEventOverrideBtnText[ofId], PLAIPriorityOverride.GetName(EPriorityOverrideType.E_CUSTOM, ofId, (PLAIPriorityOverride) null));
        ++num12;
        num6 += num9;
        if (num12 >= num10)
        {
          num12 = 0;
          ++num11;
          num6 = num5;
          num7 -= num8;
        }
      }
      else
        PLGlobal.SafeGameObjectSetActive(((Component) ((Component) text).transform.parent).gameObject, false);
    }
    // Tooltips are only resolved while some object is hovered.
    if (!((UnityEngine.Object) this.hoverGO != (UnityEngine.Object) null))
      return;
    // Each button's override ID is its index in its array, because the counter advances for every
    // button. When a button's parent object is the hovered one, that button's text and the
    // matching override tooltip are shown.
    int forOverrideId = 0;
    foreach (Text text in this.CaptainsOrdersOverrideBtnText)
    {
      if ((UnityEngine.Object) ((Component) ((Component) text).transform.parent).gameObject == (UnityEngine.Object) this.hoverGO)
        PLInGameUI.SetTooltipLargeText(text.text, PLAIPriorityOverride.GetTooltipTextForOverride(EPriorityOverrideType.E_CAPTAINS_ORDER, forOverrideId, null));
      ++forOverrideId;
    }
    // Same matching rule for custom event buttons, using the E_CUSTOM type.
    int num13 = 0;
    foreach (Text text in this.CustomEventOverrideBtnText)
    {
      if ((UnityEngine.Object) ((Component) ((Component) text).transform.parent).gameObject == (UnityEngine.Object) this.hoverGO)
        PLInGameUI.SetTooltipLargeText(text.text, PLAIPriorityOverride.GetTooltipTextForOverride(EPriorityOverrideType.E_CUSTOM, num13, null));
      ++num13;
    }
    // Same matching rule for alert level buttons, using the E_ALERT_LEVEL type.
    int num14 = 0;
    foreach (Text text in this.AlertLevelOverrideBtnText)
    {
      if ((UnityEngine.Object) ((Component) ((Component) text).transform.parent).gameObject == (UnityEngine.Object) this.hoverGO)
        PLInGameUI.SetTooltipLargeText(text.text, PLAIPriorityOverride.GetTooltipTextForOverride(EPriorityOverrideType.E_ALERT_LEVEL, num14, null));
      ++num14;
    }
  }
}
