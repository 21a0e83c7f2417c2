/*
 * Tracks which of a player's pawn items is in hand and keeps that choice in step between clients
 * and the master client. Each frame, Update creates a starting item once on the master and sets
 * items up against the owning pawn, looking for that pawn while it is missing. It then turns
 * hotkeys, next/previous buttons, mouse scroll or bot utility into a new ActiveItemEquipID. The
 * end of Update resolves that number to an item in AllItems, and non-master clients report changes
 * from their own input to the master by RPC. ServerEquip moves items between equip slots, and
 * GetAllItems can append the owning class's locker lists to the base inventory.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


public class PLPawnInventory : PLPawnInventoryBase {
    public PLPlayer MyPlayer;

    private PLPawn MyPawn;

    /// <summary>
    /// Item currently in hand. Update keeps it matching ActiveItemEquipID, and the master drops it
    /// when it leaves AllItems, is unequipped (-1) or can no longer be equipped.
    /// </summary>
    public PLPawnItem ActiveItem;

    /// <summary>
    /// Backing store for ActiveItemEquipID; write it through the property so the change time and
    /// equip sound stay in step.
    /// </summary>
    private ObscuredInt m_ActiveItemEquipID;

    /// <summary>
    /// Time.time of the last real change of ActiveItemEquipID; next/previous buttons wait 0.15 s
    /// after it and mouse scroll waits 0.1 s.
    /// </summary>
    public float LastActiveItemChangeTime = float.MinValue;

    /// <summary>
    /// Guards the one-time starting item creation in Update on the master; SetCreatedStartingItems
    /// can preset or re-arm it.
    /// </summary>
    private bool CreatedStartingItems;

    public void OnLateJoin(PhotonPlayer inPlayer) {
    }

    public void SetCreatedStartingItems(bool inCreated) {
        CreatedStartingItems = inCreated;
    }

    /// <summary>
    /// Starts from the base list holding this inventory's own items. When the player is off planet
    /// and has a class ID within ClassInfos, it appends the lists of that class's locker inventory.
    /// The locker is queried with true, which in this override stops it from appending locker lists
    /// of its own. Passing noAltInv skips the locker entirely.
    /// </summary>
    public override List<List<PLPawnItem>> GetAllItems(bool noAltInv = false) {
        List<List<PLPawnItem>> allItems = base.GetAllItems();
        if (!noAltInv && (MyPlayer != null) && !MyPlayer.OnPlanet && MyPlayer.GetClassID() != -1 && (PLServer.Instance.ClassInfos.Count > MyPlayer.GetClassID())) {
            PLServerClassInfo pLServerClassInfo = PLServer.Instance.ClassInfos[MyPlayer.GetClassID()];
            if (pLServerClassInfo != null) {
                List<List<PLPawnItem>> allItems2 = pLServerClassInfo.ClassLockerInventory.GetAllItems(true);
                foreach (List<PLPawnItem> item in allItems2) {
                    allItems.Add(item);
                }
            }
        }

        return allItems;
    }

    /// <summary>
    /// Highest EquipID in AllItems, never below 0. For EquipIDs 0, 1 and 3 it returns 3; for an
    /// empty list or only unequipped (-1) items it returns 0. Used as the wrap target when cycling.
    /// </summary>
    private int GetMaxEquipID() {
        int num = 0;
        foreach (PLPawnItem allItem in AllItems) {
            num = Mathf.Max(num, allItem.EquipID);
        }

        return num;
    }

    private void Update() {
        base.Update();
        // Runs once on the master: takes the next NetID from the server counter, advances the
        // counter, and creates an item of type, subtype and level 0 in equip slot 0 through
        // UpdateItem.
        if (PhotonNetwork.isMasterClient && !CreatedStartingItems && (PLServer.Instance != null)) {
            CreatedStartingItems = true;
            PLServer instance = PLServer.Instance;
            int pawnInvItemIDCounter = instance.PawnInvItemIDCounter;
            instance.PawnInvItemIDCounter = pawnInvItemIDCounter + 1;
            UpdateItem(pawnInvItemIDCounter, 0, 0, 0, 0);
        }

        // Without a camera system nothing below runs, including the pawn lookup and input
        // handling.
        if (PLCameraSystem.Instance == null) {
            return;
        }

        if (!PLCameraSystem.Instance.IsCameraControlledByCutscene()) {
            foreach (PLPawnItem allItem in AllItems) {
                if (allItem == null) {
                    continue;
                }

                // An item not yet set up is given the pawn and skips its update for this frame;
                // with no pawn known it stays unset until one is found.
                if (!allItem.IsSetup) {
                    if (MyPawn != null) {
                        allItem.Setup(MyPawn, this);
                    }

                    continue;
                }

                allItem.OnUpdate();
                if (allItem == ActiveItem) {
                    allItem.OnActive();
                } else {
                    allItem.OnInActive();
                }
            }
        }

        // Until the owning pawn is found, the rest of Update is skipped. Once found, every item is
        // marked un-set-up so the loop above sets them up against this pawn on the next frame.
        if (!(MyPawn != null)) {
            if (PLNetworkManager.Instance.CurrentGame != null) {
                foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns) {
                    if ((pawn != null) && (pawn.MyPlayer == MyPlayer)) {
                        MyPawn = pawn;
                        ResetPawnItemSetup();
                        break;
                    }
                }
            }

            return;
        }

        // With nothing in hand, the first item in AllItems is taken. The master records its
        // EquipID directly, while a client only asks the master. The client's local
        // ActiveItemEquipID may therefore still differ, and the resolution at the end of this
        // method then picks the item at that number.
        if ((ActiveItem == null) && (AllItems.Count > 0) && (MyPlayer != null) && (MyPlayer.GetPlayerID() != -1)) {
            foreach (PLPawnItem allItem2 in AllItems) {
                ActiveItem = allItem2;
                if (!PhotonNetwork.isMasterClient) {
                    PLServer.Instance.photonView.RPC("PlayerChangeActivePawnItem",
                        PhotonTargets.MasterClient, MyPlayer.GetPlayerID(), ActiveItem.EquipID);
                } else {
                    ActiveItemEquipID = ActiveItem.EquipID;
                }

                break;
            }
        }

        // Input is read only for the locally controlled pawn while the camera is in LocalPawn
        // mode.
        bool flag = PLNetworkManager.Instance != null && MyPawn == PLNetworkManager.Instance.MyLocalPawn && PLCameraSystem.Instance != null && PLCameraSystem.Instance.CurrentCameraMode != null && PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "LocalPawn";
        var Flag_ShouldSendRPC = false;
        if (flag) {
            // Hotkeys select slots 0 to 5 directly on release; if several are released in one
            // frame, the last one checked wins.
            if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.use_primary)) {
                ActiveItemEquipID = 0;
                Flag_ShouldSendRPC = true;
            }

            if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.use_secondary)) {
                ActiveItemEquipID = 1;
                Flag_ShouldSendRPC = true;
            }

            if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.use_heavy)) {
                ActiveItemEquipID = 2;
                Flag_ShouldSendRPC = true;
            }

            if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.use_item_3)) {
                ActiveItemEquipID = 3;
                Flag_ShouldSendRPC = true;
            }

            if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.use_item_4)) {
                ActiveItemEquipID = 4;
                Flag_ShouldSendRPC = true;
            }

            if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.use_item_5)) {
                ActiveItemEquipID = 5;
                Flag_ShouldSendRPC = true;
            }

            // Cycling is allowed only when no tab menu, starmap, main menu, dialogue, container,
            // order menu or trader is open.
            if (!PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && !PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && (PLCameraSystem.Instance != null) && (PLCameraSystem.Instance.GetModeString() == "LocalPawn") && (PLTabMenu.Instance != null) && !PLTabMenu.Instance.TabMenuActive && (PLTabMenu.Instance.DialogueMenu != null) && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance == null && PLTabMenu.Instance.TargetContainer == null && !PLTabMenu.Instance.IsDisplayingOrderMenu() && (PLTabMenu.Instance.ItemShopMenu.GetTraderInfo() == null)) {
                if ((Time.time - LastActiveItemChangeTime) > 0.15f) {
                    if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.ITEM_PREV)) {
                        Flag_ShouldSendRPC = true;

                        // Steps back one slot, then past up to five more empty slots, and wraps
                        // below 0 to the highest slot. With items at 0, 1 and 3: from 3 it lands
                        // on 1; from 0 it goes to -1, runs on to -6 and wraps to 3.
                        ActiveItemEquipID--;

                        for (int i = 0; i < 5 && (GetItemAtEquipID(ActiveItemEquipID) == null); i++) {
                            ActiveItemEquipID--;
                        }
                        
                        if (ActiveItemEquipID < 0) {
                            ActiveItemEquipID = GetMaxEquipID();
                        }
                    } else if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.ITEM_NEXT)) {
                        Flag_ShouldSendRPC = true;

                        // Steps forward the same way and wraps past the highest slot to 0. With
                        // items at 0, 1 and 3: from 3 it tries 4 through 9, finds nothing, exceeds
                        // 3 and wraps to 0.
                        ActiveItemEquipID++;
                        
                        for (int j = 0; j < 5 && (GetItemAtEquipID(ActiveItemEquipID) == null); j++) {
                            ActiveItemEquipID++;
                        }

                        if (ActiveItemEquipID > GetMaxEquipID()) {
                            ActiveItemEquipID = 0;
                        }
                    }
                }

                if ((Time.time - LastActiveItemChangeTime) > 0.1f) {
                    // Scrolling up selects the previous slot and scrolling down the next, with the
                    // same skipping and wrapping as the buttons. A button press and a scroll in
                    // the same frame both apply.
                    if (Input.mouseScrollDelta.y > 0.15f) {
                        Flag_ShouldSendRPC = true;

                        ActiveItemEquipID--;
                        
                        for (int k = 0; k < 5 && (GetItemAtEquipID(ActiveItemEquipID) == null); k++) {
                            ActiveItemEquipID--;
                        }
                        
                        if (ActiveItemEquipID < 0) {
                            ActiveItemEquipID = GetMaxEquipID();
                        }
                    } else if (Input.mouseScrollDelta.y < -0.15f) {
                        Flag_ShouldSendRPC = true;

                        ActiveItemEquipID++;

                        for (int l = 0; l < 5 && (GetItemAtEquipID(ActiveItemEquipID) == null); l++) {
                            ActiveItemEquipID++;
                        }

                        if (ActiveItemEquipID > GetMaxEquipID()) {
                            ActiveItemEquipID = 0;
                        }
                    }
                }
            }
        }

        // On the master, a bot's choice is overwritten every frame by its utility rating, so input
        // above has no lasting effect for bots.
        if (PhotonNetwork.isMasterClient && MyPlayer.IsBot) {
            ActiveItemEquipID = GetAIActiveItemEquipID();
        }

        // EquipID of the item in hand before any change this frame, or 0 when nothing is in hand.
        // A requested slot 0 with no item is therefore not resolved here; the first-item step
        // picks one on the next frame.
        int num = 0;
        if (ActiveItem != null) {
            num = ActiveItem.EquipID;
        }

        // The master drops an item in hand that is no longer in this inventory, is unequipped or
        // is not equippable, and resets the slot to 0.
        if (PhotonNetwork.isMasterClient && ActiveItem != null && (!AllItems.Contains(ActiveItem) ||
            ActiveItem.EquipID == -1 || !ActiveItem.CanBeEquipped)) {
            ActiveItem = null;
            ActiveItemEquipID = 0;
        }

        // When the requested slot differs from the item in hand, the first non-null item at that
        // slot is taken. A client reports the change to the master only when it came from its own
        // input this frame. If the slot is empty, the selection falls back to 0, and that is
        // reported too.
        if (num != ActiveItemEquipID) {
            ActiveItem = null;
            foreach (PLPawnItem allItem3 in AllItems) {
                if (allItem3 != null && allItem3.EquipID == ActiveItemEquipID) {
                    ActiveItem = allItem3;
                    if (!PhotonNetwork.isMasterClient && Flag_ShouldSendRPC) {
                        PLServer.Instance.photonView.RPC("PlayerChangeActivePawnItem", PhotonTargets.MasterClient,
                            MyPlayer.GetPlayerID(), ActiveItemEquipID);
                    }

                    break;
                }
            }

            if (ActiveItem == null) {
                ActiveItemEquipID = 0;
                if (!PhotonNetwork.isMasterClient && Flag_ShouldSendRPC) {
                    PLServer.Instance.photonView.RPC("PlayerChangeActivePawnItem", PhotonTargets.MasterClient,
                        MyPlayer.GetPlayerID(), ActiveItemEquipID);
                }
            }
        }

        if (ActiveItem != null) {
            MyPawn.IsAimingGun = ActiveItem.IsAiming();
        }
    }

    /// <summary>
    /// Also resets the selected slot to 1, not 0. Since ActiveItem is now null, the next Update
    /// resolves slot 1 or falls back to 0.
    /// </summary>
    public override void Clear() {
        base.Clear();
        ActiveItem = null;
        ActiveItemEquipID = 1;
    }

    /// <summary>
    /// Returns the first non-null item with that EquipID, or null; if two items share a slot, only
    /// the earlier one is found.
    /// </summary>
    public PLPawnItem GetItemAtEquipID(int inEquipID) {
        foreach (var allItem in AllItems) {
            if (allItem != null && allItem.EquipID == inEquipID) {
                PLPawnItem result = allItem;
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Marks every item un-set-up so that Update calls Setup again with the current pawn.
    /// </summary>
    public void ResetPawnItemSetup() {
        foreach (var allItem in AllItems) {
            allItem.IsSetup = false;
        }
    }

    /// <summary>
    /// A controller that is not a PLBotController gives slot 0.
    /// </summary>
    private int GetAIActiveItemEquipID() {
        PLBotController pLBotController = MyPawn.MyController as PLBotController;
        if (pLBotController != null) {
            return DetermineActiveItemEquipID_WithUtility(pLBotController.AI_ItemUtilityRequest);
        }

        return 0;
    }

    /// <summary>
    /// Rates every equippable item the AI may use now whose main or alternate utility matches. The
    /// rating is scaled market price × (1 − 0.05 × EquipID); items that use ammo are further
    /// multiplied by 0.9 and by the ammo ratio clamped to 0.5..1. Example: price 1000 at slot 2
    /// gives 900, and with an ammo ratio under 0.5 it becomes 900 × 0.9 × 0.5 = 405. The highest
    /// rating wins and an earlier item keeps a tie. E_NONE or no match gives slot 0.
    /// </summary>
    private int DetermineActiveItemEquipID_WithUtility(EItemUtilityType utility) {
        if (utility == EItemUtilityType.E_NONE) {
            return 0;
        }

        PLPawnItem _item = null;
        float _itemRating = -1f;
        foreach (var allItem in AllItems) {
            if (allItem == null || !allItem.CanBeEquipped ||
                !allItem.ShouldAIConsiderUsingThisRightNow() || allItem.EquipID == -1)
                continue;

            if (allItem.MyUtilityType == utility || allItem.MyAltUtilityType == utility) {
                float num = (float)allItem.GetScaledMarketPrice(true);

                float num2 = 1f - (float)allItem.EquipID * 0.05f;
                num *= num2;
                if (allItem.UsesAmmo) {
                    num *= 0.9f;
                    num *= Mathf.Clamp((float)(allItem.AmmoCurrent / allItem.AmmoMax), 0.5f, 1f);
                }

                if (num > _itemRating) {
                    _itemRating = num;
                    _item = allItem;
                }

            }
        }

        if (_item != null) {
            return _item.EquipID;
        }

        return 0;
    }

    /// <summary>
    /// The setter acts only on a real change: it stamps LastActiveItemChangeTime, plays the equip
    /// sound on the pawn when this is the local player's inventory, then stores the value. Setting
    /// the same value leaves the cooldown timer alone.
    /// </summary>
    public int ActiveItemEquipID {
        get {
            return m_ActiveItemEquipID;
        }
        set {
            if (m_ActiveItemEquipID != value) {
                if ((PLNetworkManager.Instance != null) && (MyPlayer == PLNetworkManager.Instance.LocalPlayer)
                    && (MyPawn != null)) {
                    PLMusic.PostEvent("play_player_item_equip", MyPawn.gameObject);
                }

                LastActiveItemChangeTime = Time.time;
                m_ActiveItemEquipID = value;
            }
        }
    }

    /// <summary>
    /// Moves the item with the given NetID to slot equipmentID, where -1 unequips it. An item
    /// already in that slot takes the moved item's old slot: item A at 2 moved to 0 over item B
    /// leaves B at 2 and A at 0. Items of type E_HANDS are never moved, and a slot held by one
    /// blocks the move. Missing or unequippable items are ignored.
    /// </summary>
    [PunRPC]
    public void ServerEquip(int itemNetID, int equipmentID) {
        var pawnitemAtNetID = GetItemAtNetID(itemNetID);
        if ((pawnitemAtNetID == null) || !pawnitemAtNetID.CanBeEquipped) {
            return;
        }

        bool swapped = pawnitemAtNetID.PawnItemType == EPawnItemType.E_HANDS;
        if ((equipmentID != -1) && !swapped) {
            PLPawnItem pawnItemAtEquipID = GetItemAtEquipID(equipmentID);
            if (pawnItemAtEquipID != null) {
                if (pawnItemAtEquipID.PawnItemType != EPawnItemType.E_HANDS) {
                    pawnItemAtEquipID.EquipID = pawnitemAtNetID.EquipID;
                } else {
                    swapped = true;
                }
            }
        }

        if (!swapped) {
            pawnitemAtNetID.EquipID = equipmentID;
        }
    }
}
