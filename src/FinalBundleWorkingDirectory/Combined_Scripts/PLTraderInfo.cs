/*
 * Keeps one trader's stock of wares in sync over Photon, with the master client acting as the
 * authority. Update first resolves the trader's persistent data entry, MyPDE. That entry lives on
 * the OptionalShip's persistent info when a ship is set, and otherwise in the current encounter's
 * persistent data under the trader ID. On the master, buy and sell RPCs check the player's class
 * and the crew credits, move items, components and credits, then broadcast AddOrUpdateWare or
 * RemoveWare. Clients start with an empty entry and fill it by requesting every ware once, after
 * the first serialization pass. The add and remove handlers run as coroutines that wait for MyPDE
 * to exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLTraderInfo : PLMonoBehaviour
{
    public bool SpaceTrader
    {
        get
        {
            return this.m_SpaceTrader;
        }
        set
        {
            this.m_SpaceTrader = value;
        }
    }

    /// <summary>
    /// Registers this instance in the static All list while it is enabled; OnDisable takes it out
    /// again, so All holds only enabled traders.
    /// </summary>
    private void OnEnable()
    {
        PLTraderInfo.All.Add(this);
    }

    private void OnDisable()
    {
        PLTraderInfo.All.Remove(this);
    }

    protected virtual void Start()
    {
        base.Start();
        // Only m_TraderID is written in OnPhotonSerializeView, so unreliable sync suits it: each
        // later update simply overwrites the ID.
        this.photonView.synchronization = ViewSynchronization.Unreliable;
    }

    /// <summary>
    /// Update treats an ID of -1 as unassigned and resolves MyPDE only after the ID has been set
    /// here or by serialization.
    /// </summary>
    public void SetTraderID(int id)
    {
        this.m_TraderID = id;
    }

    /// <summary>
    /// Only the master client fills the new entry with wares, so on clients it stays empty until
    /// AddOrUpdateWare RPCs arrive. With a ship the entry is stored as the ship's OptionalTPDE;
    /// without one it is stored in the current encounter under inTraderID.
    /// </summary>
    public virtual TraderPersistantDataEntry CreateDataEntry(int inTraderID)
    {
        if (PLNetworkManager.Instance.IsInternalBuild)
        {
            Debug.Log("CreateDataEntry:   GetCPEI: " + PLEncounterManager.Instance.GetCPEI().ToString());
        }
        TraderPersistantDataEntry traderPersistantDataEntry = new TraderPersistantDataEntry();
        if (PhotonNetwork.isMasterClient)
        {
            this.CreateInitialWares(traderPersistantDataEntry);
        }
        if (this.OptionalShip != null)
        {
            this.OptionalShip.PersistantShipInfo.OptionalTPDE = traderPersistantDataEntry;
        }
        else
        {
            PLEncounterManager.Instance.GetCPEI().MyPersistantData.SetTraderDataEntry(inTraderID, traderPersistantDataEntry);
        }
        return traderPersistantDataEntry;
    }

    /// <summary>
    /// The base version only creates specials; subclasses override this to add regular stock.
    /// </summary>
    public virtual void CreateInitialWares(TraderPersistantDataEntry inPDE)
    {
        this.CreateSpecials(inPDE);
    }

    /// <summary>
    /// Does nothing unless EnableSpecials is set. It stamps the current jump count so Update can
    /// time the next refresh. It then removes the old specials from Wares, clears Specials, and
    /// adds a fresh batch.
    /// </summary>
    public virtual void CreateSpecials(TraderPersistantDataEntry inPDE)
    {
        if (!this.EnableSpecials)
        {
            return;
        }
        inPDE.LastSpecialRefreshJumpID = (int)PLNetworkManager.Instance.NumJumps;
        // Each old special is found in Wares by comparing values with ==, and only the first
        // matching key is removed. The default of -1 guards the case where no key matches.
        foreach (PLWare plware in inPDE.Specials.Values)
        {
            if (inPDE.Wares.ContainsValue(plware))
            {
                int num = -1;
                foreach (int num2 in inPDE.Wares.Keys)
                {
                    if (inPDE.Wares[num2] == plware)
                    {
                        num = num2;
                        break;
                    }
                }
                if (num != -1)
                {
                    inPDE.Wares.Remove(num);
                }
            }
        }
        inPDE.Specials.Clear();
        // The batch size is 0, so no specials are added, unless fragment 1 has been collected on
        // the server; in that case 8 are added.
        int num3 = 0;
        if (PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(1))
        {
            num3 = 8;
        }
        for (int i = 0; i < num3; i++)
        {
            PLWare plware2;
            // m_SpaceTrader selects random ship components; otherwise the trader offers random
            // pawn items.
            if (this.m_SpaceTrader)
            {
                plware2 = PLShipComponent.CreateRandom();
            }
            else
            {
                plware2 = PLPawnItem.CreateRandom();
            }
            if (plware2 != null)
            {
                // The ID returned by ServerAddWare is reused as the Specials key, so each special
                // shares its key with its Wares entry; IsWareSpecial depends on that match.
                int key = inPDE.ServerAddWare(plware2);
                inPDE.Specials.Add(key, plware2);
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // Fallback setup: after 16 seconds with no encounter instance, the trader adopts the
        // current one. On the master it also takes the next TraderIDCounter value if no ID was
        // assigned, and the post-increment leaves the next ID for the next trader.
        this.m_Lifetime += Time.deltaTime;
        if (this.m_Lifetime > 16f && this.MyPEI == null)
        {
            Debug.Log("Late Emergency Setup for TraderInfo ", base.gameObject);
            this.MyPEI = PLEncounterManager.Instance.GetCPEI();
            if (PhotonNetwork.isMasterClient && this.m_TraderID == -1)
            {
                this.m_TraderID = PLServer.Instance.TraderIDCounter++;
            }
        }
        // A client asks the master for the full ware list once, after the first serialization
        // pass, once its player is verified and MyPDE exists. The flag is set before the RPC, so
        // the request is never repeated for this instance.
        if (!PhotonNetwork.isMasterClient && PhotonNetwork.player != null && PhotonNetwork.player.Verified && this.ClientCanRequestWares && this.MyPDE != null && !this.ClientHasRequestedWares)
        {
            this.ClientHasRequestedWares = true;
            this.photonView.RPC("SendClient_AllWares", PhotonTargets.MasterClient, new object[0]);
        }
        // Resolves MyPDE only once. It reuses an existing entry when one is stored; otherwise it
        // creates one. In the ship path it waits while PersistantShipInfo is null, and in the
        // encounter path while MyPEI is null.
        if (this.MyPDE == null && this.m_TraderID != -1)
        {
            if (this.OptionalShip != null)
            {
                if (this.OptionalShip.PersistantShipInfo != null)
                {
                    if (this.OptionalShip.PersistantShipInfo.OptionalTPDE == null)
                    {
                        this.MyPDE = this.CreateDataEntry(this.m_TraderID);
                    }
                    else
                    {
                        this.MyPDE = this.OptionalShip.PersistantShipInfo.OptionalTPDE;
                    }
                }
            }
            else if (this.MyPEI != null)
            {
                if (!this.MyPEI.MyPersistantData.IsTraderDataEntrySet(this.m_TraderID))
                {
                    this.MyPDE = this.CreateDataEntry(this.m_TraderID);
                }
                else
                {
                    this.MyPDE = this.MyPEI.MyPersistantData.GetDataEntry(this.m_TraderID);
                }
            }
        }
        // The master refreshes specials for traders without a ship once the jump gap is strictly
        // greater than NumJumpsToRefreshSpecials. Example: last refresh at jump 3 with the limit
        // at 5; jump 8 gives a gap of 5, so nothing happens, and jump 9 gives 6, so specials are
        // refreshed.
        if (this.OptionalShip == null && this.MyPDE != null && PhotonNetwork.isMasterClient && (int)PLNetworkManager.Instance.NumJumps - this.MyPDE.LastSpecialRefreshJumpID > this.NumJumpsToRefreshSpecials)
        {
            this.CreateSpecials(this.MyPDE);
        }
    }

    /// <summary>
    /// Deducts inPrice and returns true when the crew can pay; otherwise it leaves the credits
    /// unchanged and returns false. Class 0, or a call with no captain requirement, pays from the
    /// total. Other classes need the price to fit within the crew's available share, and the price
    /// is taken from both pools.
    /// </summary>
    private bool AttemptAndDoBuyTransaction(int inPrice, int inClass, bool requireCaptain)
    {
        int currentCrewCreditsAvailableToCrew = PLServer.Instance.CurrentCrewCreditsAvailableToCrew;
        int currentCrewCredits = PLServer.Instance.CurrentCrewCredits;
        // When crew purchase limits are off, every class pays from the total pool.
        if (!PLServer.Instance.CrewPurchaseLimitsEnabled)
        {
            requireCaptain = false;
        }
        if (inClass == 0 || !requireCaptain)
        {
            if (inPrice <= currentCrewCredits)
            {
                PLServer.Instance.SpentCredits(inPrice);
                PLServer.Instance.CurrentCrewCredits -= inPrice;
                // Keeps the available share within 0 to the new total. Example: total 1000,
                // available 900, the captain pays 200; the total becomes 800 and the available
                // share is clamped from 900 down to 800.
                PLServer.Instance.CurrentCrewCreditsAvailableToCrew = Mathf.Clamp(PLServer.Instance.CurrentCrewCreditsAvailableToCrew, 0, PLServer.Instance.CurrentCrewCredits);
                return true;
            }
        }
        else if (inPrice <= currentCrewCreditsAvailableToCrew)
        {
            PLServer.Instance.SpentCredits(inPrice);
            // Example: total 1000, available 300, class 2 buys for 200; available becomes 100 and
            // the total 800.
            PLServer.Instance.CurrentCrewCreditsAvailableToCrew -= inPrice;
            PLServer.Instance.CurrentCrewCredits -= inPrice;
            PLServer.Instance.CurrentCrewCreditsAvailableToCrew = Mathf.Clamp(PLServer.Instance.CurrentCrewCreditsAvailableToCrew, 0, PLServer.Instance.CurrentCrewCredits);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies the same pool rule as AttemptAndDoBuyTransaction without spending anything. It does
    /// not read CrewPurchaseLimitsEnabled, so the result follows the requireCaptain value passed
    /// in.
    /// </summary>
    public bool CanAfford(int inPrice, int inClass, bool requireCaptain)
    {
        int currentCrewCreditsAvailableToCrew = PLServer.Instance.CurrentCrewCreditsAvailableToCrew;
        int currentCrewCredits = PLServer.Instance.CurrentCrewCredits;
        if (inClass == 0 || !requireCaptain)
        {
            if (inPrice <= currentCrewCredits)
            {
                return true;
            }
        }
        else if (inPrice <= currentCrewCreditsAvailableToCrew)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Linear scan over the ware IDs; MyPDE must be non-null.
    /// </summary>
    public bool HasWareWithID(int inID)
    {
        foreach (int x in this.MyPDE.Wares.Keys)
        {
            if (x == inID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the key of the first ware equal (by ==) to the given ware, or -1 if none matches.
    /// </summary>
    public int GetWareIDOfWare(PLWare ware)
    {
        foreach (int num in this.MyPDE.Wares.Keys)
        {
            if (this.MyPDE.Wares[num] == ware)
            {
                return num;
            }
        }
        return -1;
    }

    /// <summary>
    /// Runs only on the master with MyPDE set; elsewhere it pauses the editor through Debug.Break
    /// and returns. The price comes from the caller. Nothing happens when the player is unknown,
    /// the ware ID is missing, the ware is not a pawn item, or the crew cannot pay.
    /// </summary>
    [PunRPC]
    protected virtual void BuyPawnItem(int inWareID, int inPrice, int inPlayer)
    {
        if (!PhotonNetwork.isMasterClient || this.MyPDE == null || PLServer.Instance == null)
        {
            Debug.Break();
            return;
        }
        PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(inPlayer);
        if (playerFromPlayerID != null && this.MyPDE.Wares.ContainsKey(inWareID))
        {
            PLPawnItem plpawnItem = this.MyPDE.Wares[inWareID] as PLPawnItem;
            if (plpawnItem != null && this.AttemptAndDoBuyTransaction(inPrice, playerFromPlayerID.GetClassID(), true))
            {
                // Each purchased item gets a fresh inventory net ID taken from the server's
                // counter.
                int netIDCounter = PLServer.Instance.PawnInvItemIDCounter++;
                playerFromPlayerID.MyInventory.UpdateItem(netIDCounter, (int)plpawnItem.PawnItemType, plpawnItem.SubType, plpawnItem.Level, -1);
                // Sent to All, the master included, so every copy removes the ware through the
                // same coroutine.
                this.photonView.RPC("RemoveWare", PhotonTargets.All, new object[]
                {
                    inWareID
                });
                // Notifies the class-0 player when any other human on team 0 makes a purchase.
                if (PLServer.Instance != null && PhotonNetwork.isMasterClient && playerFromPlayerID.TeamID == 0 && !playerFromPlayerID.IsBot)
                {
                    PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                    if (cachedFriendlyPlayerOfClass != null && playerFromPlayerID != cachedFriendlyPlayerOfClass)
                    {
                        PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
                        {
                            "[PL] has purchased: [STR0]",
                            playerFromPlayerID.GetPlayerID(),
                            PLServer.Instance.GetEstimatedServerMs() + 6000,
                            true,
                            plpawnItem.GetItemName(true)
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Master-only. The sale proceeds only when the player and the item at inNetID exist.
    /// </summary>
    [PunRPC]
    protected virtual void SellPawnItem(int inNetID, int inPrice, int inPlayer)
    {
        if (!PhotonNetwork.isMasterClient || PLServer.Instance == null)
        {
            Debug.Break();
            return;
        }
        PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(inPlayer);
        if (playerFromPlayerID != null)
        {
            PLPawnItem itemAtNetID = playerFromPlayerID.MyInventory.GetItemAtNetID(inNetID);
            if (itemAtNetID != null)
            {
                // Caps the price sent by the client at the trader's computed sell price, with 0 as
                // the floor.
                inPrice = Mathf.Clamp(inPrice, 0, this.GetWarePrice(true, itemAtNetID));
                // Other peers remove the item through the inventory's RPC, and the master removes
                // it directly on the next line.
                playerFromPlayerID.MyInventory.photonView.RPC("RemoveItemByNetID", PhotonTargets.Others, new object[]
                {
                    itemAtNetID.NetID
                });
                playerFromPlayerID.MyInventory.RemoveItem(itemAtNetID);
                // The sold item goes back into stock as a type-0 ware, rebuilt from its hash and
                // replicated to clients.
                this.ServerAddWare(0, (int)itemAtNetID.getHash());
                // A sale by a player other than class 0 also raises the crew's available share;
                // the total always rises, and SpentCredits receives the negative amount.
                if (playerFromPlayerID.GetClassID() != 0)
                {
                    PLServer.Instance.CurrentCrewCreditsAvailableToCrew += inPrice;
                }
                PLServer.Instance.SpentCredits(-inPrice);
                PLServer.Instance.CurrentCrewCredits += inPrice;
                if (PhotonNetwork.isMasterClient && playerFromPlayerID.TeamID == 0 && !playerFromPlayerID.IsBot)
                {
                    PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                    if (cachedFriendlyPlayerOfClass != null && playerFromPlayerID != cachedFriendlyPlayerOfClass)
                    {
                        PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
                        {
                            "[PL] has sold: [STR0]",
                            playerFromPlayerID.GetPlayerID(),
                            PLServer.Instance.GetEstimatedServerMs() + 6000,
                            true,
                            itemAtNetID.GetItemName(true)
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Master-only. It is allowed for class 0, or for any class when crew purchase limits are off,
    /// and only when the ship's ComponentIDMap holds inNetID.
    /// </summary>
    [PunRPC]
    protected virtual void SellComponent(int inShipID, int inNetID, int inPrice, int inPlayer)
    {
        if (!PhotonNetwork.isMasterClient || PLServer.Instance == null)
        {
            Debug.Break();
            return;
        }
        PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(inPlayer);
        if (playerFromPlayerID != null)
        {
            if (playerFromPlayerID.GetClassID() == 0 || !PLServer.Instance.CrewPurchaseLimitsEnabled)
            {
                PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
                if (PLServer.Instance != null && shipFromID != null && shipFromID.MyStats != null && shipFromID.MyStats.ComponentIDMap != null && shipFromID.MyStats.ComponentIDMap.ContainsKey(inNetID))
                {
                    inPrice = Mathf.Clamp(inPrice, 0, this.GetWarePrice(true, shipFromID.MyStats.ComponentIDMap[inNetID]));
                    // Sold components come back as type-1 wares.
                    this.ServerAddWare(1, (int)shipFromID.MyStats.ComponentIDMap[inNetID].getHash());
                    PLServer.Instance.SpentCredits(-inPrice);
                    PLServer.Instance.CurrentCrewCredits += inPrice;
                    if (PhotonNetwork.isMasterClient && playerFromPlayerID.TeamID == 0 && !playerFromPlayerID.IsBot)
                    {
                        PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                        if (cachedFriendlyPlayerOfClass != null && playerFromPlayerID != cachedFriendlyPlayerOfClass)
                        {
                            PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
                            {
                                "[PL] has sold: [STR0]",
                                playerFromPlayerID.GetPlayerID(),
                                PLServer.Instance.GetEstimatedServerMs() + 6000,
                                true,
                                shipFromID.MyStats.ComponentIDMap[inNetID].Name_NoTranslation
                            });
                        }
                    }
                    // The component is removed last, because the price, the ware hash and the
                    // notification name above are all read from its ComponentIDMap entry.
                    shipFromID.MyStats.RemoveShipComponentByNetID(inNetID);
                }
            }
        }
    }

    /// <summary>
    /// Specials are keyed by ware ID, so this depends on the ware's NetID matching its Wares key;
    /// it returns false while MyPDE is null.
    /// </summary>
    public bool IsWareSpecial(PLWare ware)
    {
        return this.MyPDE != null && this.MyPDE.Specials.ContainsKey(ware.NetID);
    }

    /// <summary>
    /// Starts at 1.0 and subtracts 5% for each reputation level with the current sector's faction.
    /// Faction 1 gives the discount only in AOG_HUB sectors, and -1 means the sector has no
    /// faction. Examples: rep 4 gives 0.8, rep 12 gives 0.4 clamped to 0.5, and rep -3 gives 1.15.
    /// </summary>
    public virtual float GetWareBuyPriceScalar()
    {
        float num = 1f;
        if (PLServer.GetCurrentSector() != null)
        {
            int faction = PLServer.GetCurrentSector().MySPI.Faction;
            if (faction != -1)
            {
                bool flag = true;
                if (faction == 1)
                {
                    if (PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.AOG_HUB)
                    {
                        flag = false;
                    }
                }
                if (flag)
                {
                    num -= 0.05f * (float)PLServer.Instance.RepLevels[faction];
                }
            }
        }
        return Mathf.Clamp(num, 0.5f, 2f);
    }

    /// <summary>
    /// The buy price is the market price times the scalar, rounded, and halved for specials. The
    /// sell price is the lower of the sell-side market price and the buy price minus 1. Example:
    /// market 1000 at scalar 0.8 gives a buy price of 800, 400 as a special; selling pays at most
    /// 799.
    /// </summary>
    public int GetWarePrice(bool isSellPrice, PLWare ware)
    {
        float wareBuyPriceScalar = this.GetWareBuyPriceScalar();
        int num = Mathf.RoundToInt((float)ware.GetScaledMarketPrice(false) * wareBuyPriceScalar);
        if (isSellPrice)
        {
            return Mathf.Min(ware.GetScaledMarketPrice(true), num - 1);
        }
        if (this.MyPDE != null && this.IsWareSpecial(ware))
        {
            num = Mathf.RoundToInt((float)num * 0.5f);
        }
        return num;
    }

    /// <summary>
    /// Captain purchase placed into the ship's cargo slot.
    /// </summary>
    [PunRPC]
    protected void BuyComponent(int inShipID, int Hash, int inPrice, int wareID, int inPlayerID)
    {
        this.CaptainBuyComponentInternal(inShipID, Hash, inPrice, wareID, inPlayerID, true);
    }

    /// <summary>
    /// Master-only. It returns the new component, or null when the player, ship, cargo room, ware
    /// ID or credits check fails. The component is built from the caller's Hash, not from the
    /// stored ware.
    /// </summary>
    protected PLShipComponent CaptainBuyComponentInternal(int inShipID, int Hash, int inPrice, int wareID, int inPlayerID, bool toCargo = true)
    {
        if (!PhotonNetwork.isMasterClient || PLServer.Instance == null)
        {
            Debug.Break();
            return null;
        }
        PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
        PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(inPlayerID);
        if (playerFromPlayerID != null && (playerFromPlayerID.GetClassID() == 0 || !PLServer.Instance.CrewPurchaseLimitsEnabled))
        {
            if (PLServer.Instance != null && shipFromID != null && shipFromID.MyStats != null)
            {
                PLSlot slot = shipFromID.MyStats.GetSlot(ESlotType.E_COMP_CARGO);
                // The cargo slot must exist and have free room only when the component goes to
                // cargo; an equip purchase skips this check.
                if (!toCargo || (slot != null && slot.Count < slot.MaxItems))
                {
                    if (this.MyPDE != null && this.HasWareWithID(wareID))
                    {
                        if (this.AttemptAndDoBuyTransaction(inPrice, playerFromPlayerID.GetClassID(), true))
                        {
                            PLShipComponent plshipComponent = PLShipComponent.CreateShipComponentFromHash(Hash, null);
                            // An equip purchase puts the component into its own ActualSlotType
                            // instead of cargo.
                            shipFromID.MyStats.AddShipComponent(plshipComponent, -1, toCargo ? ESlotType.E_COMP_CARGO : plshipComponent.ActualSlotType);
                            this.photonView.RPC("RemoveWare", PhotonTargets.All, new object[]
                            {
                                wareID
                            });
                            if (PLServer.Instance != null && PhotonNetwork.isMasterClient && playerFromPlayerID.TeamID == 0 && !playerFromPlayerID.IsBot)
                            {
                                PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
                                if (cachedFriendlyPlayerOfClass != null && playerFromPlayerID != cachedFriendlyPlayerOfClass)
                                {
                                    PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
                                    {
                                        "[PL] has purchased: [STR0]",
                                        playerFromPlayerID.GetPlayerID(),
                                        PLServer.Instance.GetEstimatedServerMs() + 6000,
                                        true,
                                        plshipComponent.Name_NoTranslation
                                    });
                                }
                            }
                            return plshipComponent;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Master-side helper: MyPDE must be set. MyPDE assigns the new ware's ID, and that same ID is
    /// sent to the other peers so their Wares keys match the master's.
    /// </summary>
    protected void ServerAddWare(int wareType, int wareHash)
    {
        PLWare wareFromHash = PLWare.CreateFromHash(wareType, wareHash);
        int num = this.MyPDE.ServerAddWare(wareFromHash);
        this.photonView.RPC("AddOrUpdateWare", PhotonTargets.Others, new object[]
        {
            num,
            wareType,
            wareHash,
            this.IsWareSpecial(wareFromHash)
        });
    }

    /// <summary>
    /// Empty in the base class; a subclass has to override it to handle this RPC.
    /// </summary>
    [PunRPC]
    protected virtual void BuyWare(int wareID, int playerID)
    {
    }

    /// <summary>
    /// Empty in the base class; a subclass has to override it to handle this RPC.
    /// </summary>
    [PunRPC]
    protected virtual void BuyAndEquipComponentWare(int inShipID, int Hash, int inPrice, int wareID)
    {
    }

    /// <summary>
    /// Same as BuyComponent, except the component is equipped into its slot instead of cargo.
    /// </summary>
    [PunRPC]
    protected void BuyAndEquipComponent(int inShipID, int Hash, int inPrice, int wareID, int inPlayerID)
    {
        this.CaptainBuyComponentInternal(inShipID, Hash, inPrice, wareID, inPlayerID, false);
    }

    /// <summary>
    /// Runs on the master when a client asks for the ware list; the reply goes only to the
    /// requesting player.
    /// </summary>
    [PunRPC]
    protected virtual void SendClient_AllWares(PhotonMessageInfo pmi)
    {
        Debug.Log("SendClient_AllWares");
        base.StartCoroutine(this.DelayedSendClient_AllWares(pmi.sender));
    }

    /// <summary>
    /// Polls every 0.2 s until MyPDE exists, waits 0.2 s more, then sends one ware every 0.2 s; a
    /// stock of 10 wares takes about 2 s. The wares are copied into a list first, so changes to
    /// Wares during the waits do not break the loop.
    /// </summary>
    private IEnumerator DelayedSendClient_AllWares(PhotonPlayer sender)
    {
        while (this.MyPDE == null)
        {
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.2f);
        if (sender != null)
        {
            if (PLNetworkManager.Instance.IsInternalBuild)
            {
                Debug.Log("DelayedSendClient_AllWares     MyPDE.Wares.Count " + this.MyPDE.Wares.Count.ToString() + "    sender " + sender.ToString());
            }
            List<PLWare> wareVals = new List<PLWare>(this.MyPDE.Wares.Values);
            foreach (PLWare ware in wareVals)
            {
                this.photonView.RPC("AddOrUpdateWare", sender, new object[]
                {
                    ware.NetID,
                    (int)ware.WareType,
                    (int)ware.getHash(),
                    this.IsWareSpecial(ware)
                });
                yield return new WaitForSeconds(0.2f);
            }
        }
        yield break;
    }

    /// <summary>
    /// The RPC can arrive before Update has resolved MyPDE, so this waits up to 30 one-second
    /// polls. If MyPDE is still null after that, the removal is dropped. A missing ID is ignored.
    /// </summary>
    private IEnumerator Safe_RemoveWare(int wareID)
    {
        int loops = 0;
        while (Application.isPlaying && loops < 30)
        {
            if (this.MyPDE != null)
            {
                break;
            }
            yield return new WaitForSeconds(1f);
            loops++;
        }
        if (this.MyPDE != null)
        {
            if (PLNetworkManager.Instance.IsInternalBuild)
            {
                Debug.Log("Safe_RemoveWare    wareID " + wareID.ToString());
            }
            if (this.MyPDE.Wares.ContainsKey(wareID))
            {
                this.MyPDE.Wares.Remove(wareID);
            }
            if (this.MyPDE.Specials.ContainsKey(wareID))
            {
                this.MyPDE.Specials.Remove(wareID);
            }
            if (PLTabMenu.Instance != null && PLTabMenu.Instance.ItemShopMenu != null)
            {
                PLTabMenu.Instance.ItemShopMenu.InvalidateInternalDisplayMode();
            }
        }
        yield break;
    }

    [PunRPC]
    protected virtual void RemoveWare(int wareID)
    {
        base.StartCoroutine(this.Safe_RemoveWare(wareID));
    }

    /// <summary>
    /// Waits for MyPDE the same way. If a ware with the same hash already exists it stops early,
    /// leaving Specials and the menu untouched; otherwise it replaces or adds the ware and marks it
    /// special when flagged.
    /// </summary>
    private IEnumerator Safe_AddOrUpdateWare(int wareID, int wareType, int wareHash, bool special)
    {
        int loops = 0;
        while (Application.isPlaying && loops < 30)
        {
            if (this.MyPDE != null)
            {
                break;
            }
            yield return new WaitForSeconds(1f);
            loops++;
        }
        if (this.MyPDE != null)
        {
            if (PLNetworkManager.Instance.IsInternalBuild)
            {
                Debug.Log("Safe_AddOrUpdateWare    wareID " + wareID.ToString());
            }
            if (this.MyPDE.Wares.ContainsKey(wareID))
            {
                PLWare plware = this.MyPDE.Wares[wareID];
                if (plware != null && (int)plware.getHash() == wareHash)
                {
                    yield break;
                }
                this.MyPDE.Wares[wareID] = PLWare.CreateFromHash(wareType, wareHash);
                if (special)
                {
                    this.MyPDE.Specials[wareID] = this.MyPDE.Wares[wareID];
                }
            }
            else
            {
                PLWare plware2 = PLWare.CreateFromHash(wareType, wareHash);
                this.MyPDE.Wares.Add(wareID, plware2);
                if (special)
                {
                    this.MyPDE.Specials.Add(wareID, plware2);
                }
            }
            if (PLTabMenu.Instance != null && PLTabMenu.Instance.ItemShopMenu != null)
            {
                PLTabMenu.Instance.ItemShopMenu.InvalidateInternalDisplayMode();
            }
            // Sets the ware's NetID to the master's ID, so IsWareSpecial and later sends look it
            // up under the right key.
            this.MyPDE.Wares[wareID].NetID = wareID;
        }
        yield break;
    }

    [PunRPC]
    protected virtual void AddOrUpdateWare(int wareID, int wareType, int wareHash, bool special)
    {
        base.StartCoroutine(this.Safe_AddOrUpdateWare(wareID, wareType, wareHash, special));
    }

    /// <summary>
    /// The first serialization pass sets ClientCanRequestWares, which holds back the client's ware
    /// request in Update until then. The writer sends the trader ID and the reader overwrites its
    /// own; any exception is swallowed.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        this.ClientCanRequestWares = true;
        try
        {
            if (stream.isWriting)
            {
                stream.SendNext(this.m_TraderID);
            }
            else
            {
                this.m_TraderID = (int)stream.ReceiveNext();
            }
        }
        catch
        {
        }
    }

    protected float GetFactionPriceScalar()
    {
        return 1f;
    }

    public string Name
    {
        get
        {
            return this.m_Name;
        }
        set
        {
            this.m_Name = value;
        }
    }

    public string Desc
    {
        get
        {
            return this.m_Desc;
        }
        set
        {
            this.m_Desc = value;
        }
    }

    /// <summary>
    /// Seconds since this trader first updated; after 16 seconds it triggers the fallback setup in
    /// Update.
    /// </summary>
    private float m_Lifetime;

    /// <summary>
    /// When set, the data entry lives on this ship's persistent info, and Update does not refresh
    /// specials.
    /// </summary>
    public PLShipInfoBase OptionalShip;

    public bool ContrabandDealer;

    /// <summary>
    /// Null until Update resolves it; most ware operations need it to be set.
    /// </summary>
    public TraderPersistantDataEntry MyPDE;

    public PLPersistantEncounterInstance MyPEI;

    private bool ClientCanRequestWares;

    private bool ClientHasRequestedWares;

    private string m_Name = "";

    private string m_Desc = "";

    /// <summary>
    /// Defaults to false, which makes CreateSpecials return at once unless it is set to true.
    /// </summary>
    protected bool EnableSpecials;

    /// <summary>
    /// -1 means no ID has been assigned yet.
    /// </summary>
    private int m_TraderID = -1;

    public bool ShowRepPriceDifference = true;

    /// <summary>
    /// The jump gap must be greater than this value before the master refreshes specials.
    /// </summary>
    private int NumJumpsToRefreshSpecials = 5;

    /// <summary>
    /// Chooses ship components (true) or pawn items (false) when specials are created.
    /// </summary>
    protected bool m_SpaceTrader = true;

    /// <summary>
    /// Holds every enabled trader, kept up to date by OnEnable and OnDisable.
    /// </summary>
    public static List<PLTraderInfo> All = new List<PLTraderInfo>();
}
