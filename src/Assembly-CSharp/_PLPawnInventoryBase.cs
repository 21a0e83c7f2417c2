/*
 * Holds a list of pawn items and keeps copies of it in step across the network, with the master
 * client as the source. At Start the master numbers each inventory from a static counter, while
 * clients ask the master for that number. Once a client has its number and a local player, it
 * tells the master it is ready. The master then starts a coroutine that streams UpdateItem RPCs
 * for new or changed items. Other RPCs move items to another inventory, remove them or pass
 * actions to them, retrying by NetID for a short time when the item is not present yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PLPawnInventoryBase : PLMonoBehaviour {
    /// <summary>
    /// Next ID handed out by the master; shared by every inventory in the process.
    /// </summary>
    private static int InventoryIDCounter;

    /// <summary>
    /// Stays -1 until assigned; Update waits for a real ID before announcing readiness.
    /// </summary>
    private int m_InventoryID = -1;

    protected string m_Name;

    private List<PLPawnItem> m_AllItems = new List<PLPawnItem>();

    /// <summary>
    /// Ensures the readiness RPC is sent only once per inventory.
    /// </summary>
    private bool ClientToldServerItIsReady;

    private float m_WeightCapacity = 20f;

    public PLPlayer PlayerOwner;

    private Color m_Color;

    public virtual List<List<PLPawnItem>> GetAllItems(bool noAltInv = false) {
        List<List<PLPawnItem>> result = new List<List<PLPawnItem>>();
        result.Add(m_AllItems);
        return result;
    }

    public List<PLPawnItem> AllItems {
        get {
            return m_AllItems;
        }
        set {
            m_AllItems = value;
        }
    }

    public int InventoryID {
        get {
            return m_InventoryID;
        }
        set {
            m_InventoryID = value;
        }
    }

    public string Name {
        get {
            return m_Name;
        }
        set {
            m_Name = value;
        }
    }

    public Color Color {
        get {
            return m_Color;
        }
        set {
            m_Color = value;
        }
    }

    public float WeightCapacity {
        get {
            return m_WeightCapacity;
        }
        set {
            m_WeightCapacity = value;
        }
    }

    /// <summary>
    /// Collects non-null items into a separate list first because RemoveItem changes AllItems. Each
    /// item is then unset up and removed without disturbing the loop, and the final Clear drops any
    /// null entries left.
    /// </summary>
    public virtual void Clear() {
        List<PLPawnItem> list = new List<PLPawnItem>();
        foreach (PLPawnItem allItem in AllItems) {
            if (allItem != null) {
                list.Add(allItem);
            }
        }

        foreach (PLPawnItem item in list) {
            if (item != null) {
                RemoveItem(item);
            }
        }

        AllItems.Clear();
    }

    /// <summary>
    /// The master assigns the next ID locally; a client asks the master, which answers through
    /// SetInventoryID.
    /// </summary>
    protected override void Start() {
        m_Color = Color.grey;
        base.Start();
        if (PhotonNetwork.isMasterClient) {
            m_InventoryID = InventoryIDCounter++;
            return;
        }

        photonView.RPC("AskServerForInvID", PhotonTargets.MasterClient);
    }

    /// <summary>
    /// A client announces itself once it has both a local player and an inventory ID, so the
    /// master's updates go to a known player.
    /// </summary>
    protected override void Update() {
        base.Update();
        if (!PhotonNetwork.isMasterClient && !ClientToldServerItIsReady &&
            (PLNetworkManager.Instance.LocalPlayer != null) && (m_InventoryID != -1)) {
            ClientToldServerItIsReady = true;
            photonView.RPC("TellServerClientIsReadyForUpdates", PhotonTargets.MasterClient,
                PLNetworkManager.Instance.LocalPlayer.GetPlayerID());
            Debug.Log("Sending TellServerClientIsReadyForUpdates   m_InventoryID:" + m_InventoryID);
        }

        // Registers this inventory in the network manager's shared list on every frame it is
        // missing from it.
        if ((PLNetworkManager.Instance != null) && !PLNetworkManager.Instance.AllPawnInventories.Contains(this)) {
            PLNetworkManager.Instance.AllPawnInventories.Add(this);
        }
    }

    [PunRPC]
    public void AskServerForInvID(PhotonMessageInfo pmi) {
        // Replies only to the asking client, with the master's ID for this inventory.
        photonView.RPC("SetInventoryID", pmi.sender, m_InventoryID);
    }

    [PunRPC]
    public void SetInventoryID(int inInvID) {
        m_InventoryID = inInvID;
    }

    /// <summary>
    /// Runs on the master; each call for a known player starts a separate stream of updates to that
    /// player.
    /// </summary>
    [PunRPC]
    public void TellServerClientIsReadyForUpdates(int inPlayerID) {
        var playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(inPlayerID);
        if (playerFromPlayerID != null) {
            StartCoroutine(KeepSendingClientsUpdatedInventory(playerFromPlayerID));
        }

        Debug.Log("Recieved TellServerClientIsReadyForUpdates inPlayerID:" + inPlayerID);
    }

    /// <summary>
    /// Per-recipient sync loop. After 0.2 s it repeats every 0.2 s while the player exists. It
    /// sends UpdateItem for each item with a NetID whose ServerUpdatedTime is later than the time
    /// it was last sent to this player, or that was never sent. Example: an item sent at 10.0 and
    /// stamped again at 12.0 is sent once more, while one not restamped is skipped. After every
    /// sixth message it pauses 0.33 s, or 0.66 s when the owner is missing or a bot.
    /// </summary>
    private IEnumerator KeepSendingClientsUpdatedInventory(PLPlayer inPlayer) {
        yield return new WaitForSeconds(0.2f);
        int msgCount = 0;
        var netIDToLastUpdatedTime = new Dictionary<int, float>();
        while (Application.isPlaying && (gameObject != null) && (inPlayer != null)) {
            if ((inPlayer.GetPhotonPlayer() != null) && (PlayerOwner != null)) {
                // Iterates a copy because the list can change while the coroutine is suspended.
                var itemsCopy = new List<PLPawnItem>(m_AllItems);
                foreach (PLPawnItem item in itemsCopy) {
                    if ((inPlayer == null) || (item == null) || (item.NetID == -1)) {
                        continue;
                    }

                    var itemLastUpdated = float.MinValue;
                    if (netIDToLastUpdatedTime.ContainsKey(item.NetID)) {
                        itemLastUpdated = netIDToLastUpdatedTime[item.NetID];
                    }

                    if ((((float)(item.ServerUpdatedTime - itemLastUpdated)) > 0f) || (itemLastUpdated == float.MinValue)) {
                        netIDToLastUpdatedTime[item.NetID] = Time.time;
                        photonView.RPC("UpdateItem", inPlayer.GetPhotonPlayer(), item.NetID, (int)item.PawnItemType,
                            item.SubType, item.Level, item.EquipID);
                        msgCount++;
                    }

                    if (msgCount > 5) {
                        msgCount = 0;
                        if ((PlayerOwner == null) || PlayerOwner.IsBot) {
                            yield return new WaitForSeconds(0.66f);
                        } else {
                            yield return new WaitForSeconds(0.33f);
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Checks every list from GetAllItems for the NetID; in a derived inventory these can include
    /// locker lists. A duplicate is ignored. Otherwise the item is stamped with the current time,
    /// so the sync loop sends it, and added to this inventory's own list.
    /// </summary>
    protected void AddItem_Internal(int inItemID, PLPawnItem inPawnItem) {
        var ItemAlreadyExists = false;
        foreach (List<PLPawnItem> item in GetAllItems()) {
            foreach (PLPawnItem loopPlayerItem in item) {
                if ((loopPlayerItem == null) || (loopPlayerItem.NetID != inItemID)) {
                    continue;
                }

                ItemAlreadyExists = true;
                break;
            }
        }

        if (!ItemAlreadyExists) {
            inPawnItem.ServerUpdatedTime = Time.time;
            m_AllItems.Add(inPawnItem);
        }
    }

    /// <summary>
    /// Moves an item by NetID from this inventory into the inventory with ID targetInvID. When the
    /// item is not here and the owner is off planet with a class, it is looked up in that class's
    /// locker instead. The item is unequipped (-1), added to the target, then removed from its
    /// source, which also unsets it up. The tab menu is flagged for rebuild even when nothing
    /// moved.
    /// </summary>
    [PunRPC]
    public void ServerItemSwap(int targetInvID, int itemNetID) {
        var invAtID = PLNetworkManager.Instance.GetInvAtID(targetInvID);
        PLPawnInventoryBase itemOwnerPawnInventory = this;

        PLPawnItem pawnitemAtNetID = itemOwnerPawnInventory.GetItemAtNetID(itemNetID);
        if (invAtID != null) {
            if ((pawnitemAtNetID == null) && (itemOwnerPawnInventory.PlayerOwner != null) && !itemOwnerPawnInventory.PlayerOwner.OnPlanet && itemOwnerPawnInventory.PlayerOwner.GetClassID() != -1) {
                PLServerClassInfo pLServerClassInfo = PLServer.Instance.ClassInfos[itemOwnerPawnInventory.PlayerOwner.GetClassID()];
                if (pLServerClassInfo != null) {
                    itemOwnerPawnInventory = pLServerClassInfo.ClassLockerInventory;
                    pawnitemAtNetID = itemOwnerPawnInventory.GetItemAtNetID(itemNetID);
                }
            }

            if ((pawnitemAtNetID != null) && (itemOwnerPawnInventory != null)) {
                pawnitemAtNetID.EquipID = -1;
                invAtID.AllItems.Add(pawnitemAtNetID);
                itemOwnerPawnInventory.RemoveItem(pawnitemAtNetID);
            }
        }

        if (PLTabMenu.Instance != null) {
            PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
        }
    }

    [PunRPC]
    public void UpdateItem(int inNetID, int inType, int inSubType, int inLevel, int inEquipID = -1) {
        PLPawnItem itemAtNetID = GetItemAtNetID(inNetID);
        if (itemAtNetID != null) {
            itemAtNetID.EquipID = inEquipID;
            itemAtNetID.Level = inLevel;
            itemAtNetID.SubType = inSubType;
            itemAtNetID.PawnItemType = (EPawnItemType)inType;
        } else {
            var pawnItem = PLPawnItem.CreateFromInfo((EPawnItemType)inType, inSubType, inLevel);
            if (pawnItem != null) {
                pawnItem.NetID = inNetID;
                pawnItem.EquipID = inEquipID;
                AddItem_Internal(inNetID, pawnItem);
            }
        }

        if (PLNetworkManager.Instance.IsInternalBuild) {
            Debug.Log("UpdateItem:    player: " +
                      (PlayerOwner != null ? PlayerOwner.GetPlayerName(false) : "null") + "    equipID: " + inEquipID);
        }

        if (PLTabMenu.Instance != null) {
            PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
        }
    }

    /// <summary>
    /// Sums the weights of this inventory's own items only, not locker lists; gives 0 when empty.
    /// </summary>
    public float GetCurrentWeight() {
        float weight = 0f;
        foreach (var allItem in m_AllItems) {
            weight += allItem.Weight;
        }

        return weight;
    }

    [PunRPC]
    public virtual void RemoveItemByNetID(int inNetID) {
        StartCoroutine(SafeRemoveItemByNetID(inNetID));
    }

    /// <summary>
    /// Looks again every 0.5 s, at most six times (about 3 s), and drops the request if the item
    /// never appears.
    /// </summary>
    private IEnumerator SafeRemoveItemByNetID(int inNetID) {
        var item = GetItemAtNetID(inNetID);
        for (int loops = 0; (item == null) && (loops < 6); loops++) {
            yield return new WaitForSeconds(0.5f);
            item = GetItemAtNetID(inNetID);
        }

        if (item != null) {
            RemoveItem(item);
        }
    }

    /// <summary>
    /// Items not in the list are ignored, but the tab menu is flagged for rebuild in every case.
    /// </summary>
    public void RemoveItem(PLPawnItem inItem) {
        if ((inItem != null) && m_AllItems.Contains(inItem)) {
            inItem.UnSetup();
            m_AllItems.Remove(inItem);
        }

        if (PLTabMenu.Instance != null) {
            PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
        }
    }

    [PunRPC]
    public void ItemOnAction(int inNetID, string inAction) {
        Debug.Log("PLPawnInventoryBase::ItemOnAction");
        StartCoroutine(SafeItemOnAction(inNetID, inAction));
    }

    /// <summary>
    /// Uses the same wait as removal: up to six retries 0.5 s apart, after which the action is
    /// dropped.
    /// </summary>
    private IEnumerator SafeItemOnAction(int inNetID, string inAction) {
        var item = GetItemAtNetID(inNetID);
        for (int loops = 0; (item == null) && (loops < 6); loops++) {
            yield return new WaitForSeconds(0.5f);
            item = GetItemAtNetID(inNetID);
        }

        if (item != null) {
            item.OnAction(inAction);
        }
    }

    /// <summary>
    /// Returns the first non-null item with that NetID in this inventory's own list, or null;
    /// locker lists are not searched.
    /// </summary>
    public PLPawnItem GetItemAtNetID(int inNetID) {
        foreach (var allItem in m_AllItems) {
            if (allItem != null && allItem.NetID == inNetID) {
                return allItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Subclasses of T also match; returns the first match in list order, or null.
    /// </summary>
    public T GetPawnItemOfType<T>() where T : PLPawnItem {
        foreach (var allItem in m_AllItems) {
            if (allItem != null && typeof(T).IsAssignableFrom(allItem.GetType())) {
                return allItem as T;
            }
        }

        return default(T);
    }

    /// <summary>
    /// Only a strictly greater price replaces the pick, so among equal prices the earliest item
    /// wins; returns null when none match.
    /// </summary>
    public T GetPawnItemOfType_MostExpensive<T>() where T : PLPawnItem {
        T pawnItemOfType_MostExpensive = default(T);
        var num = int.MinValue;
        foreach (var allItem in m_AllItems) {
            if (allItem != null && typeof(T).IsAssignableFrom(allItem.GetType())) {
                var scaledMarketPrice = allItem.GetScaledMarketPrice(false);
                if (scaledMarketPrice > num) {
                    pawnItemOfType_MostExpensive = allItem as T;
                    num = scaledMarketPrice;
                }
            }
        }

        return pawnItemOfType_MostExpensive;
    }

    /// <summary>
    /// Returns all items assignable to T in list order, or an empty list when none match.
    /// </summary>
    public List<T> GetPawnItemsOfType<T>() where T : PLPawnItem {
        var list = new List<T>();
        foreach (var allItem in m_AllItems) {
            if (allItem != null && typeof(T).IsAssignableFrom(allItem.GetType())) {
                list.Add(allItem as T);
            }
        }

        return list;
    }
}
