/*
 * Builds the world-space UI pieces for ship systems and the salvage target display, and handles
 * the engineering and weapon upgrade buttons plus a networked reputation-reveal call. The UI
 * builders each create GameObjects with Image or Text components on layer 3 and use the shared
 * sliced TabFillSprite and MainFont. Some of them store what they build in ship fields
 * (DialogueOutlines, SysInstUI_SubTransformRoomAreas, SalvageShipUIRoot, Salvage_ShipName) for
 * other code to use. The two button handlers run local checks, showing a timed error for each
 * failed check. They share one two-second throttle before asking the master client, by RPC, to do
 * the upgrade.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Pathfinding;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
    /// <summary>
    /// Adds a non-clickable sliced backdrop under parent and registers it in DialogueOutlines. The
    /// horizontal size is fixed at 600, and the argument named width (340 by default) is applied to
    /// the vertical axis.
    /// </summary>
    private void CreateOutlineObject(Transform parent, Sprite sprite, Vector3 offset, float alpha, float width = 340f)
    {
        GameObject gameObject = new GameObject("DialogueChoiceBG", new Type[]
        {
                typeof(Image)
        });
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = offset;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;
        gameObject.layer = 3;
        Image component = gameObject.GetComponent<Image>();
        component.sprite = sprite;
        component.type = Image.Type.Sliced;
        component.color = new Color(1f, 1f, 1f, alpha);
        component.raycastTarget = false;
        component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 600f);
        component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, width);
        // Position is set again after the size calls, so the object ends at the given offset
        // whatever the resizing did.
        component.transform.localPosition = offset;
        DialogueOutlines.Add(component);
    }

    /// <summary>
    /// Runs on every client that receives the RPC: each client marks the reputation as revealed and
    /// clears hostile ships on every other known ship. Only the master client, and only on the
    /// player ship, goes on to send a notification.
    /// </summary>
    [PunRPC]
    public virtual void RevealCrewRepClicked(PhotonMessageInfo pmi)
    {
        PLServer.Instance.IsCrewRepRevealed = true;
        foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
        {
            // Null entries and this ship itself are skipped, so only other ships have their
            // hostile lists cleared.
            if (!(ship == null) && ship != this)
            {
                ship.ClearHostileShips(true);
            }
        }
        if (PLServer.Instance != null && PhotonNetwork.isMasterClient && this.GetIsPlayerShip())
        {
            PLPlayer player = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
            // Only a human sender on team 0 triggers the notice, and only when that sender is not
            // the cached friendly player of class 0, so that player never notifies themselves.
            if (player != null && player.TeamID == 0 && !player.IsBot)
            {
                PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                if (cachedFriendlyPlayerOfClass != null && player != cachedFriendlyPlayerOfClass)
                {
                    // The notification goes only to that class-0 player and carries the sender's
                    // player ID plus a time stamp 6000 ms past the estimated server time.
                    PLServer.Instance.photonView.RPC("AddNotificationLocalize", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[] {
                            "[PL] has revealed the crew's reputation",
                            player.GetPlayerID(),
                            PLServer.Instance.GetEstimatedServerMs() + 6000,
                            true
                    });
                }
            }
        }
    }

    /// <summary>
    /// Creates a system healthbar
    /// </summary>
    /// <param name="parent">Parent transform</param>
    /// <param name="pos">Local position</param>
    /// <param name="color">Color of the bar</param>
    private Image CreateSystemHealthBar(Transform parent, Vector3 pos, Color color)
    {
        // Three images are stacked: a colored 224x49 frame, a dark 220x45 background drawn over it
        // as a later sibling, and a 220x45 fill inside the background. The 2-unit margin on each
        // side of the frame shows as a colored border, which is 0.5 units at the 0.25 scale.
        GameObject gameObject = new GameObject("HealthBarBGBG", new Type[]
        {
                typeof(Image)
        });
        gameObject.transform.SetParent(parent.transform);
        gameObject.transform.localPosition = pos;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one * 0.25f;
        gameObject.layer = 3;
        Image component = gameObject.GetComponent<Image>();
        component.sprite = PLGlobal.Instance.TabFillSprite;
        component.type = Image.Type.Sliced;
        component.color = color;
        component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 224f);
        component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 49f);
        gameObject.transform.localPosition = pos;
        GameObject gameObject2 = new GameObject("HealthBarBG", new Type[]
        {
                typeof(Image)
        });
        gameObject2.transform.SetParent(parent.transform);
        gameObject2.transform.localPosition = pos;
        gameObject2.transform.localRotation = Quaternion.identity;
        gameObject2.transform.localScale = Vector3.one * 0.25f;
        gameObject2.layer = 3;
        Image component2 = gameObject2.GetComponent<Image>();
        component2.sprite = PLGlobal.Instance.TabFillSprite;
        component2.type = Image.Type.Sliced;
        component2.color = new Color(0.1f, 0.1f, 0.1f, 1f);
        component2.GetComponent<RectTransform>().anchoredPosition3D = pos;
        component2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 220f);
        component2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 45f);
        GameObject gameObject3 = new GameObject("HealthBar", new Type[]
        {
                typeof(Image)
        });
        gameObject3.transform.SetParent(gameObject2.transform);
        gameObject3.transform.localPosition = Vector3.zero;
        gameObject3.transform.localRotation = Quaternion.identity;
        gameObject3.transform.localScale = Vector3.one;
        gameObject3.layer = 3;
        Image component3 = gameObject3.GetComponent<Image>();
        component3.sprite = PLGlobal.Instance.TabFillSprite;
        component3.type = Image.Type.Sliced;
        component3.color = color;
        // Pivot and both anchors sit at the left-middle edge, so resizing the returned fill
        // horizontally keeps its left end fixed and moves only the right end; for example, a width
        // of 110 covers the left half of the bar.
        component3.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
        component3.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0.5f);
        component3.GetComponent<RectTransform>().anchorMax = new Vector2(0f, 0.5f);
        component3.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        component3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 220f);
        component3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 45f);
        // Only the fill image is returned; the frame and background are reachable only through the
        // hierarchy.
        return component3;
    }

    /// <summary>
    /// Creates the world space UI
    /// </summary>
    private GameObject CreateSysIntUI(Transform worldUIRoot, Color color, string text)
    {
        GameObject gameObject = new GameObject("SysUI", new Type[]
        {
                typeof(Image)
        });
        // The panel is parented to worldUiCanvas, not to worldUIRoot, which only supplies the
        // pose. Dividing the position by 0.02 and multiplying the scale by 50 use the same factor,
        // so a root at local x = 1 lands at x = 50 on the canvas.
        gameObject.transform.SetParent(worldUiCanvas.transform);
        gameObject.transform.localPosition = worldUIRoot.localPosition / 0.02f;
        gameObject.transform.localRotation = worldUIRoot.localRotation;
        gameObject.transform.localScale = worldUIRoot.localScale * 50f;
        gameObject.layer = 3;
        // The room-area lookup runs after the position is set, so the key's entry reflects the
        // panel's final location. Calling this twice with the same result overwrites rather than
        // adds.
        this.SysInstUI_SubTransformRoomAreas[gameObject.transform] = this.GetRoomAreaForTransform(gameObject.transform);
        Image component = gameObject.GetComponent<Image>();
        component.sprite = PLGlobal.Instance.TabFillSprite;
        component.type = Image.Type.Sliced;
        // The panel is 100x160 black at 80% opacity.
        component.color = new Color(0f, 0f, 0f, 0.8f);
        component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
        component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 160f);
        gameObject.transform.localPosition = worldUIRoot.localPosition / 0.02f;
        GameObject gameObject2 = new GameObject("TopBG", new Type[]
        {
                typeof(Image)
        });
        gameObject2.transform.SetParent(gameObject.transform);
        gameObject2.transform.localPosition = new Vector3(0f, 52f, 0f);
        gameObject2.transform.localRotation = Quaternion.identity;
        gameObject2.transform.localScale = Vector3.one * 0.25f;
        gameObject2.layer = 3;
        Image component2 = gameObject2.GetComponent<Image>();
        component2.sprite = PLGlobal.Instance.TabFillSprite;
        component2.type = Image.Type.Sliced;
        // The header strip is the given color scaled to 15% brightness but fully opaque; at 0.25
        // scale its 280x130 size shows as 70x32.5, wider than the 100-unit panel.
        component2.color = new Color(color.r * 0.15f, color.g * 0.15f, color.b * 0.15f, 1f);
        component2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 280f);
        component2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 130f);
        gameObject2.transform.localPosition = new Vector3(0f, 52f, 0f);
        GameObject gameObject3 = new GameObject("Label", new Type[]
        {
                typeof(Text)
        });
        gameObject3.transform.SetParent(gameObject.transform);
        gameObject3.transform.localPosition = new Vector3(0f, 60f, 0f);
        gameObject3.transform.localRotation = Quaternion.identity;
        gameObject3.transform.localScale = Vector3.one * 0.25f;
        gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
        gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 80f);
        gameObject3.transform.localPosition = new Vector3(0f, 60f, 0f);
        Text component3 = gameObject3.GetComponent<Text>();
        component3.font = PLGlobal.Instance.MainFont;
        // With best fit on, Unity picks the font size between the min and max settings to fit the
        // 240x80 box.
        component3.resizeTextMaxSize = 10;
        component3.resizeTextMinSize = 26;
        component3.resizeTextForBestFit = true;
        component3.alignment = TextAnchor.MiddleCenter;
        component3.raycastTarget = false;
        component3.text = text;
        component3.color = color;
        // The root panel is returned rather than the label, so callers get the whole group to
        // position or toggle.
        return gameObject;
    }

    /// <summary>
    /// Creates the salvage operation UI
    /// </summary>
    private void CreateSalvageOpSHIPUI(GameObject instBGObjRoot)
    {
        // Places the salvage panel in one of two ways. If SalvageOpSHIPUIWorldRoot_Override is
        // set, the panel goes on worldUiCanvas and the same /0.02 and x50 conversion is used as
        // for system panels. Otherwise it sits at a fixed pose under instBGObjRoot, rotated 345
        // degrees about Y.
        GameObject gameObject = new GameObject("SalvageOpUI", new Type[]
        {
                typeof(Image)
        });
        if (this.SalvageOpSHIPUIWorldRoot_Override != null)
        {
            gameObject.transform.SetParent(worldUiCanvas.transform);
            gameObject.transform.localPosition = this.SalvageOpSHIPUIWorldRoot_Override.localPosition / 0.02f;
            gameObject.transform.localRotation = this.SalvageOpSHIPUIWorldRoot_Override.localRotation;
            gameObject.transform.localScale = this.SalvageOpSHIPUIWorldRoot_Override.localScale * 50f;
        }
        else
        {
            gameObject.transform.SetParent(instBGObjRoot.transform);
            gameObject.transform.localPosition = new Vector3(-390f, 210f, -55f);
            gameObject.transform.localRotation = Quaternion.Euler(0f, 345f, 0f);
            gameObject.transform.localScale = Vector3.one;
        }
        // SalvageShipUIRoot is assigned here, before the children exist, and keeps the root for
        // other code.
        SalvageShipUIRoot = gameObject;
        gameObject.layer = 3;
        // Multiplying Color.white by 0.4 also scales alpha, giving (0.4, 0.4, 0.4, 0.4), a dim
        // translucent panel.
        gameObject.GetComponent<Image>().color = Color.white * 0.4f;
        gameObject.GetComponent<RectTransform>().anchoredPosition3D = gameObject.transform.localPosition;
        gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360f);
        gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 180f);
        // The position is re-applied after the sizing calls, using the same branch as the
        // placement above so both paths end at their intended spot.
        if (this.SalvageOpSHIPUIWorldRoot_Override != null)
        {
            gameObject.transform.localPosition = this.SalvageOpSHIPUIWorldRoot_Override.localPosition / 0.02f;
        }
        else
        {
            gameObject.transform.localPosition = new Vector3(-390f, 210f, -55f);
        }
        GameObject gameObject2 = new GameObject("Label", new Type[]
        {
                typeof(Text)
        });
        gameObject2.transform.SetParent(gameObject.transform);
        gameObject2.transform.localPosition = new Vector3(0f, 60f, 0f);
        gameObject2.transform.localRotation = Quaternion.identity;
        gameObject2.transform.localScale = Vector3.one * 0.25f;
        gameObject2.GetComponent<RectTransform>().anchoredPosition3D = gameObject2.transform.localPosition;
        // Text boxes are 1600x150 at 0.25 scale, so they cover 400x37.5 units and extend past the
        // 360-unit panel on both sides.
        gameObject2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1600f);
        gameObject2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150f);
        gameObject2.transform.localPosition = new Vector3(0f, 60f, 0f);
        Text component = gameObject2.GetComponent<Text>();
        component.font = PLGlobal.Instance.MainFont;
        component.resizeTextMaxSize = 55;
        component.resizeTextMinSize = 10;
        component.resizeTextForBestFit = true;
        component.alignment = TextAnchor.MiddleCenter;
        component.raycastTarget = false;
        // The heading is localized once at creation, so a later language change does not update
        // it.
        component.text = PLLocalize.Localize("EXTRACTION TARGET", false);
        component.color = Color.white;
        GameObject gameObject3 = new GameObject("Salvage_ShipName", new Type[]
        {
                typeof(Text)
        });
        gameObject3.transform.SetParent(gameObject.transform);
        gameObject3.transform.localPosition = new Vector3(0f, 0f, 0f);
        gameObject3.transform.localRotation = Quaternion.identity;
        gameObject3.transform.localScale = Vector3.one * 0.25f;
        gameObject3.GetComponent<RectTransform>().anchoredPosition3D = gameObject3.transform.localPosition;
        gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1600f);
        gameObject3.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150f);
        gameObject3.transform.localPosition = new Vector3(0f, 0f, 0f);
        // The ship-name text starts empty and is kept in Salvage_ShipName; nothing here fills it
        // in.
        this.Salvage_ShipName = gameObject3.GetComponent<Text>();
        this.Salvage_ShipName.font = PLGlobal.Instance.MainFont;
        this.Salvage_ShipName.resizeTextMaxSize = 95;
        this.Salvage_ShipName.resizeTextMinSize = 10;
        this.Salvage_ShipName.resizeTextForBestFit = true;
        this.Salvage_ShipName.alignment = TextAnchor.MiddleCenter;
        this.Salvage_ShipName.raycastTarget = false;
        this.Salvage_ShipName.text = "";
        this.Salvage_ShipName.color = Color.white;
    }

    private void EngUpgradeBtn_OnClick()
    {
        // A repair depot counts as available when the flight AI exists and its cached depot list
        // is non-empty.
        bool flag = this.MyFlightAI != null && this.MyFlightAI.cachedRepairDepotList.Count > 0;
        List<PLShipComponent> upgradableComponents = this.GetUpgradableComponents();
        // An index outside the upgradable list, including a negative one, does nothing and shows
        // no message.
        if (this.UpgradeComp_ID >= 0 && this.UpgradeComp_ID < upgradableComponents.Count)
        {
            PLShipComponent plshipComponent = upgradableComponents[this.UpgradeComp_ID];
            // The checks run in a fixed order: talent, depot access, level cap, then material
            // cost. Only the first failure is shown, and each failure returns before the throttle
            // is touched.
            if (PLNetworkManager.Instance.LocalPlayer == null || PLNetworkManager.Instance.LocalPlayer.Talents[55] == 0)
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't upgrade components without Component Upgrader talent", false);
                return;
            }
            if (!flag && !this.CanSwapComponentsWithoutDepot())
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't upgrade components without repair depot", false);
                return;
            }
            // A component at level GetMaxCompUpgradeLevel() + 1 or higher is refused. With a max
            // of 3, level 3 passes this check but level 4 does not. A null component skips both
            // the level and cost checks.
            if (plshipComponent != null && plshipComponent.Level >= this.GetMaxCompUpgradeLevel() + 1)
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Component can't be upgraded any more!", false);
                return;
            }
            if (plshipComponent != null && PLServer.Instance.CurrentUpgradeMats < this.GetMatCostForComp(plshipComponent))
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't afford component upgrade. Process more scrap!", false);
                return;
            }
            // LastLocalCompUpgradeAttemptTime is shared with the weapon button, so a request from
            // either button blocks both for 2 seconds; a click at 1.5 s after the last request is
            // silently ignored.
            if (Time.time - LastLocalCompUpgradeAttemptTime > 2f)
            {
                LastLocalCompUpgradeAttemptTime = Time.time;
                // The request carries no arguments, so nothing about the chosen component travels
                // with it. The sound plays only when a request is actually sent.
                base.photonView.RPC("AttemptEngCompUpgrade", PhotonTargets.MasterClient, Array.Empty<object>());
                PLMusic.PostEvent("play_sx_ui_ship_upgradecomponent", base.gameObject);
            }
        }
    }

    private void WeapUpgradeBtn_OnClick()
    {
        // Nothing happens when no base item is selected.
        if (this.WeapUpgrade_BaseItem != null)
        {
            // Mirrors the engineering path but checks Talents[54], the item level cap from
            // GetMaxItemUpgradeLevel and the item material cost; an item at max + 1 or higher is
            // refused.
            if (PLNetworkManager.Instance.LocalPlayer == null || PLNetworkManager.Instance.LocalPlayer.Talents[54] == 0)
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't upgrade items without Item Upgrader talent", false);
                return;
            }
            if (this.WeapUpgrade_BaseItem != null && this.WeapUpgrade_BaseItem.Level >= this.GetMaxItemUpgradeLevel() + 1)
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Item can't be upgraded any more!", false);
                return;
            }
            if (this.WeapUpgrade_BaseItem != null && PLServer.Instance.CurrentUpgradeMats < this.GetMatCostForItem(this.WeapUpgrade_BaseItem))
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't afford item upgrade. Process more scrap!", false);
                return;
            }
            // Uses the same timestamp as the component button, so the two upgrade kinds share one
            // two-second window.
            if (Time.time - LastLocalCompUpgradeAttemptTime > 2f)
            {
                LastLocalCompUpgradeAttemptTime = Time.time;
                base.photonView.RPC("AttemptWeapItemUpgrade", PhotonTargets.MasterClient, Array.Empty<object>());
                PLMusic.PostEvent("play_sx_ui_ship_upgradecomponent", base.gameObject);
            }
        }
    }
}
