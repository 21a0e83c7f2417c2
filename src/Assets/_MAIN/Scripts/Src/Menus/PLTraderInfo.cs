/*
 * Drives one shop row that shows a single ware from a trader. Update fills the name and
 * description once, then refreshes the price, level and icon every frame from the trader's
 * pricing. OnClickBuy checks purchase limits and credits, then asks the master client over RPC to
 * buy or sell the ware; components and pawn items send different arguments. OnTradeWare sets the
 * menu's item being traded, unless the ware sits in a locked ship slot. The remaining overrides
 * forward to MyWare or to the trader.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PLShopItemDisplay_Ware : PLShopItemDisplay
{
    public override void OnClickBuy()
    {
        // Nothing happens unless the ship, the menu, the trader, the ware and the local player all
        // exist.
        if (PLEncounterManager.Instance.PlayerShip != null && this.MyMenu != null && this.MyMenu.GetTraderInfo() != null && this.MyWare != null && PLNetworkManager.Instance.LocalPlayer != null)
        {
            // With crew purchase limits on, only a player whose class ID is 0 may buy or sell ship
            // components; other ware types stay open to every player.
            if (PLNetworkManager.Instance.LocalPlayer.GetClassID() != 0 && this.MyWare.WareType == EWareType.SHIP_COMP && PLServer.Instance.CrewPurchaseLimitsEnabled)
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't buy or sell components while crew purchase limits are enabled", false);
            }
            else
            {
                // This price is used for the credit check and for OnCreditsSpent; each RPC below
                // asks the trader for the price again.
                int warePrice = this.MyMenu.GetTraderInfo().GetWarePrice(this.IsSellView, this.MyWare);
                // Selling skips the credit check. Buying needs credits of at least the price, so
                // 500 credits can pay for a ware priced at exactly 500.
                if (this.IsSellView || PLServer.Instance.CurrentCrewCredits >= warePrice)
                {
                    if (this.MyWare.WareType == EWareType.SHIP_COMP)
                    {
                        PLShipComponent plshipComponent = this.MyWare as PLShipComponent;
                        if (plshipComponent != null)
                        {
                            // The menu's display mode is invalidated before the request goes out,
                            // so it is rebuilt whatever the master client decides.
                            this.MyMenu.InvalidateInternalDisplayMode();
                            if (!this.IsSellView)
                            {
                                PLMusic.PostEvent("play_sx_ingamemenu_ui_buy", base.gameObject);
                                // Spent credits are recorded locally as soon as the request is
                                // sent, before the master client has answered.
                                PLGameProgressManager.Instance.OnCreditsSpent(warePrice);
                                // A component is identified by its hash and NetID, together with
                                // the ship ID and the buyer's player ID.
                                this.MyMenu.GetTraderInfo().photonView.RPC("BuyComponent", PhotonTargets.MasterClient, new object[]
                                {
                                    PLEncounterManager.Instance.PlayerShip.ShipID,
                                    (int)plshipComponent.getHash(),
                                    this.MyMenu.GetTraderInfo().GetWarePrice(this.IsSellView, plshipComponent),
                                    plshipComponent.NetID,
                                    PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
                                });
                            }
                            else
                            {
                                // Selling plays the same buy sound event.
                                PLMusic.PostEvent("play_sx_ingamemenu_ui_buy", base.gameObject);
                                this.MyMenu.GetTraderInfo().photonView.RPC("SellComponent", PhotonTargets.MasterClient, new object[]
                                {
                                        PLEncounterManager.Instance.PlayerShip.ShipID,
                                        plshipComponent.NetID,
                                        this.MyMenu.GetTraderInfo().GetWarePrice(this.IsSellView, plshipComponent),
                                        PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
                                });
                            }
                        }
                    }
                    else if (this.MyWare.WareType == EWareType.PAWN)
                    {
                        PLPawnItem plpawnItem = this.MyWare as PLPawnItem;
                        if (plpawnItem != null)
                        {
                            this.MyMenu.InvalidateInternalDisplayMode();
                            if (!this.IsSellView)
                            {
                                PLMusic.PostEvent("play_sx_ingamemenu_ui_buy", base.gameObject);
                                PLGameProgressManager.Instance.OnCreditsSpent(warePrice);
                                // A pawn item is bought by the ware ID the trader assigns to it,
                                // not by its NetID.
                                this.MyMenu.GetTraderInfo().photonView.RPC("BuyPawnItem", PhotonTargets.MasterClient, new object[]
                                {
                                    this.MyMenu.GetTraderInfo().GetWareIDOfWare(plpawnItem),
                                    this.MyMenu.GetTraderInfo().GetWarePrice(this.IsSellView, plpawnItem),
                                    PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
                                });
                            }
                            else
                            {
                                PLMusic.PostEvent("play_sx_ingamemenu_ui_buy", base.gameObject);
                                // A pawn item is sold by its own NetID. No ship ID is sent, unlike
                                // the component sale above.
                                this.MyMenu.GetTraderInfo().photonView.RPC("SellPawnItem", PhotonTargets.MasterClient, new object[]
                                {
                                    plpawnItem.NetID,
                                    this.MyMenu.GetTraderInfo().GetWarePrice(this.IsSellView, plpawnItem),
                                    PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
                                });
                            }
                        }
                    }
                }
                else
                {
                    PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Not enough credits to complete transaction!", false);
                }
            }
        }
    }

    protected override void Update()
    {
        if (this.MyWare != null && this.MyMenu != null && PLEncounterManager.Instance.PlayerShip != null)
        {
            // Name and description are written only on the first frame that passes the checks
            // above. Price, level and icon are refreshed on every frame.
            if (!this.setupNameAndDesc)
            {
                this.setupNameAndDesc = true;
                this.NameLabel.text = this.MyWare.GetItemName(false);
                this.InfoLabel.text = this.MyWare.GetShortDesc();
            }
            if (this.MyMenu != null && this.MyMenu.GetTraderInfo() != null)
            {
                // Special wares get a "(-50%)" line under the price. The price value itself still
                // comes from the trader's GetWarePrice.
                if (this.IsSpecial)
                {
                    int num = this.MyMenu.GetTraderInfo().GetWarePrice(this.IsSellView, this.MyWare);
                    this.PriceLabel.text = num.ToString("N0") + " CR\n <size=11>(-50%)</size>";
                }
                else
                {
                    int num2 = this.MyMenu.GetTraderInfo().GetWarePrice(this.IsSellView, this.MyWare);
                    this.PriceLabel.text = num2.ToString("N0") + " CR";
                }
            }
            else
            {
                // A dash stands in for the price while the trader is unavailable.
                this.PriceLabel.text = "-";
            }
            if (this.IsSpecial)
            {
                // A lerp of 0.8 from blue toward black gives RGB (0, 0, 0.2), a dark blue. Alpha
                // stays at 1.
                this.BGTexture.color = Color.Lerp(Color.blue, Color.black, 0.8f);
            }
            this.Level.text = this.MyWare.GetLevelForDisplay();
            // Random.Range with int bounds excludes its maximum, so it returns 0 through 9. The
            // icon is therefore reassigned on about one frame in ten.
            if (UnityEngine.Random.Range(0, 10) == 1)
            {
                this.IconTexture.texture = this.MyWare.IconTexture();
            }
            // The icon object is switched on once a texture is present and is not switched off
            // here again.
            if (this.IconTexture.mainTexture != null && !this.IconTexture.gameObject.activeSelf)
            {
                this.IconTexture.gameObject.SetActive(true);
            }
        }
    }

    public override void OnTradeWare()
    {
        // Only slot items can be blocked. Any other ware goes straight to ItemBeingTraded.
        PLSlotItem plslotItem = this.MyWare as PLSlotItem;
        if (plslotItem != null)
        {
            // The check looks up the player ship's slot of the component's actual slot type.
            PLSlot slot = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(plslotItem.ActualSlotType);
            if (slot != null && slot.Locked)
            {
                PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't trade component. It is in a locked slot!", false);
            }
            else
            {
                this.MyMenu.ItemBeingTraded = this.MyWare;
            }
        }
        else
        {
            this.MyMenu.ItemBeingTraded = this.MyWare;
        }
    }

    public override string GetItemName(bool skipLocalization)
    {
        return this.MyWare.GetItemName(skipLocalization);
    }

    /// <summary>
    /// The caller's isSellView argument is used here, not this row's IsSellView field.
    /// </summary>
    public override int GetPrice(bool isSellView)
    {
        return this.MyMenu.GetTraderInfo().GetWarePrice(isSellView, this.MyWare);
    }

    public override string GetShortDesc()
    {
        return this.MyWare.GetShortDesc();
    }

    public override int GetNetID()
    {
        return this.MyWare.NetID;
    }

    public override PLWare GetWare()
    {
        return this.MyWare;
    }

    public override bool IsValid()
    {
        return this.MyWare != null;
    }

    /// <summary>
    /// The ware this row displays. Most members here read it without a null check, so it must be
    /// assigned before they run.
    /// </summary>
    public PLWare MyWare;

    /// <summary>
    /// Marks a special offer, which gets the discount text and the dark blue background.
    /// </summary>
    public bool IsSpecial;

    /// <summary>
    /// Set once the name and description labels have been filled, so they are not written every
    /// frame.
    /// </summary>
    private bool setupNameAndDesc;
}
