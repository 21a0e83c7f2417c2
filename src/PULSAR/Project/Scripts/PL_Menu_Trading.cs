/*
 * Runs a trader screen drawn with Unity's immediate-mode GUI, redrawn on every Draw call. The left
 * scroll area switches between the trader's wares and the player ship's components, lists them by
 * slot type, and gives each one a price button and a hover tooltip. The right scroll area shows
 * the trader's name and description plus fixed coolant, fuel and missile-refill purchase buttons,
 * each of which sends a Photon RPC to the master client. All purchase and selection actions happen
 * only when the local player's class ID is 0. The height measured while drawing wares feeds the
 * next frame's scroll view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLTradingMenu : PLMenu
{
    /// <summary>
    /// Holds the trader data that is read for the name, description and wares on every Draw.
    /// </summary>
    public PLTradingMenu(PLTraderInfo inTraderInfo)
    {
        this.MyTraderInfo = inTraderInfo;
    }

    public override void Start(PLMainMenu inMainMenu)
    {
        base.Start(inMainMenu);
        this.borderWidth    = 0.75f;
        this.borderMinWidth = 650f;
        this.borderMaxWidth = 1000f;

        // Seeds the scroll height used before DrawTab has measured the real content.
        this.WaresTabTotalScrollHeight = 2000f;
    }

    public override void Update()
    {
        base.Update();
        // Both pending lists are emptied every Update, so entries added by the click handlers last
        // only until the next Update.
        this.WaresToBuy.Clear();
        this.ComponentsToSell.Clear();
    }

    public override void Draw(bool inputEnabled = true)
    {
        base.Draw(inputEnabled);

        this.BuySellArea_Width = 500f;

        // The 20 extra pixels of width past the 500 px content area leave room for the vertical
        // scrollbar. The top 50 px hold the tab buttons.
        this.BuySellAreaRect     = new Rect(this.BorderRect.x, this.BorderRect.y + 50f, this.BuySellArea_Width + 20f, this.BorderRect.height - 50f);
        // WaresTabTotalScrollHeight is rewritten by DrawTab inside this scroll view. The height
        // measured in one frame therefore sets the scrollable area of the next frame.
        this.BuySellAreaViewRect = new Rect(0f, 0f, this.BuySellArea_Width, this.WaresTabTotalScrollHeight);

        this.DrawWaresTabLinks();

        this.BuySellArea_ScrollPos = GUI.BeginScrollView(this.BuySellAreaRect, this.BuySellArea_ScrollPos, this.BuySellAreaViewRect);

        this.DrawWaresTab();

        GUI.EndScrollView();

        // Example: with a border 1000 px wide, the right area gets 1000 - 500 - 40 = 460 px of
        // content, in a 480 px rect that starts 520 px from the border's left edge.
        this.RightSideArea_Width = this.BorderRect.width - this.BuySellArea_Width - 40f;

        this.RightSideAreaRect     = new Rect(this.BorderRect.x + this.BuySellArea_Width + 20f, this.BorderRect.y, this.RightSideArea_Width + 20f, this.BorderRect.height - 50f);
        this.RightSideAreaViewRect = new Rect(0f, 0f, this.RightSideArea_Width, 1000f);

        this.RightSideArea_ScrollPos = GUI.BeginScrollView(this.RightSideAreaRect, this.RightSideArea_ScrollPos, this.RightSideAreaViewRect);
        
        GUI.Label(new Rect(0f, 40f, this.RightSideArea_Width, 35f), this.MyTraderInfo.Name, PLGlobal.Instance.guiStyleTraderName);
        GUI.Label(new Rect(0f, 70f, this.RightSideArea_Width, 35f), this.MyTraderInfo.Desc, PLGlobal.Instance.guiStyleTraderDesc);

        // Positions inside DrawSpecials are relative to this scroll view. Only the rect's width is
        // used from the argument.
        DrawSpecials(this.RightSideAreaRect);   

        GUI.EndScrollView();        
    }

    private void DrawSpecials(Rect inRect)
    {
        float menu_border = 15f;

        Rect specialsRect = new Rect(menu_border, 150f, inRect.width - menu_border*2f, 400f);
        // Shows litres as fill fraction times capacity. For example, 0.5 × 1000 displays "500 /
        // 1000 L".
        GUI.Label(new Rect(menu_border, 120f, 400f, 40f), "Current Coolant: "+(PLEncounterManager.Instance.PlayerShip.ReactorCoolantLevelPercent * PLEncounterManager.Instance.PlayerShip.MyStats.ReactorCoolantCapacity).ToString("0") + " / " + PLEncounterManager.Instance.PlayerShip.MyStats.ReactorCoolantCapacity.ToString("0") + " L");

        if (GUI.Button(new Rect(menu_border, 160f, 400f, 40f), "Buy 500 L Coolant (2000 Cr)"))
        {
            // Non-zero class IDs can press the button, but nothing is sent. The RPC carries the
            // ship ID, the litres and the credit cost fixed in the button text.
            if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
            {
                PLServer.Instance.photonView.RPC("CaptainBuy_Coolant", PhotonTargets.MasterClient, new object[]
                {
                    PLEncounterManager.Instance.PlayerShip.ShipID,
                    500,
                    2000
                });
            }
        }

        if (GUI.Button(new Rect(menu_border, 210f, 400f, 40f), "Buy 50 L Coolant (200 Cr)"))
        {
            if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
            {
                PLServer.Instance.photonView.RPC("CaptainBuy_Coolant", PhotonTargets.MasterClient, new object[]
                {
                    PLEncounterManager.Instance.PlayerShip.ShipID,
                    50,
                    200
                });
            }
        }

        if (GUI.Button(new Rect(menu_border, 260f, 400f, 40f), "Buy 5 L Coolant (20 Cr)"))
        {
            if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
            {
                PLServer.Instance.photonView.RPC("CaptainBuy_Coolant", PhotonTargets.MasterClient, new object[]
                {
                    PLEncounterManager.Instance.PlayerShip.ShipID,
                    5,
                    20
                });
            }
        }

        // Fuel buttons use the same RPC pattern as coolant: ship ID, capsule count, then cost.
        GUI.Label(new Rect(menu_border, 340f, 400f, 40f), "Current Fuel: "+ PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules.ToString());

        if (GUI.Button(new Rect(menu_border, 380f, 400f, 40f), "Buy 10 Fuel Capsules (500 Cr)"))
        {
            if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
            {
                PLServer.Instance.photonView.RPC("CaptainBuy_Fuel", PhotonTargets.MasterClient, new object[]
                {
                    PLEncounterManager.Instance.PlayerShip.ShipID,
                    10,
                    500
                });
            }
        }

        if (GUI.Button(new Rect(menu_border, 430f, 400f, 40f), "Buy 1 Fuel Capsule (50 Cr)"))
        {
            if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
            {
                PLServer.Instance.photonView.RPC("CaptainBuy_Fuel", PhotonTargets.MasterClient, new object[]
                {
                    PLEncounterManager.Instance.PlayerShip.ShipID,
                    1,
                    50
                });
            }
        }

        // Offers refills for each tracker-missile silo that is short of capacity. Buttons stack
        // downward from y = 520 in 50 px steps, using one row counter shared across all silos.
        List <PLShipComponent> silos = PLEncounterManager.Instance.PlayerShip.MyStats.GetComponentsOfType(ESlotType.E_COMP_TRACKERMISSILE);
        int row = 0;
        for (int j = 0; j < silos.Count; j++)
        {
            PLTrackerMissile tmiss = silos[j] as PLTrackerMissile;
            if (tmiss != null)
            {
                // Example: with AmmoCapacity 6 and SubTypeData 4, missing_amount is 2. That silo
                // gets a "Buy 1" button and a "Buy 2" button priced at twice MissileRefillPrice,
                // and uses two rows.
                int missing_amount = tmiss.AmmoCapacity - tmiss.SubTypeData;
                if (missing_amount > 0)
                {
                    if (GUI.Button(new Rect(menu_border, 520f + row * 50f, 400f, 40f), "Buy 1 " + tmiss.Name + " Refill (" + tmiss.MissileRefillPrice.ToString() + " Cr)"))
                    {
                        if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
                        {
                            // The silo is identified by its NetID so the receiver can pick the
                            // right component. The RPC carries count and total price.
                            PLServer.Instance.photonView.RPC("CaptainBuy_MissileRefill", PhotonTargets.MasterClient, new object[]
                            {
                                                PLEncounterManager.Instance.PlayerShip.ShipID,
                                                tmiss.NetID,
                                                1,
                                                tmiss.MissileRefillPrice
                            });
                        }
                    }
                    // The row advances even when the button was not clicked, so the layout stays
                    // stable from frame to frame.
                    row++;
                    if (missing_amount > 1)
                    {
                        if (GUI.Button(new Rect(menu_border, 520f + row * 50f, 400f, 40f), "Buy " + missing_amount.ToString() + " " + tmiss.Name + " Refills (" + (tmiss.MissileRefillPrice * missing_amount).ToString() + " Cr)"))
                        {
                            if (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
                            {
                                PLServer.Instance.photonView.RPC("CaptainBuy_MissileRefill", PhotonTargets.MasterClient, new object[]
                                {
                                                PLEncounterManager.Instance.PlayerShip.ShipID,
                                                tmiss.NetID,
                                                missing_amount,
                                                tmiss.MissileRefillPrice*missing_amount
                                });
                            }
                        }
                        row++;
                    }
                }
            }
        }
    }

    private void DrawSpecial(Rect inSpecialsRect, PLShipComponent inShipComp, int inIndex)
    {
        int num  = inIndex % 2;
        int num2 = inIndex / 2;

        float num3 = inSpecialsRect.width * 0.5f;
        float num4 = 120f;

        Rect rect = new Rect(inSpecialsRect.x + (float)num * num3, inSpecialsRect.y + (float)num2 * num4, num3, num3);

        GUI.DrawTexture(new Rect(rect.x + num3 * 0.5f - 24f, rect.y, 48f, 48f), inShipComp.IconTexture());
        GUI.Label(new Rect(rect.x, rect.y + 70f, num3, 50f), inShipComp.Name, PLGlobal.Instance.guiStyleTraderRightMenuItemName);
    }

    protected virtual void DrawWaresTabLinks()
    {
        // Selects which list DrawWaresTab shows. Index 0 is the trader's wares and index 1 is the
        // player ship's components.
        if (GUI.Button(new Rect(this.BuySellAreaRect.x + 15f, this.BuySellAreaRect.y - 25f, 80f, 20f), "Buy"))
        {
            this.BuySellTabIndex = 0;
        }
        if (GUI.Button(new Rect(this.BuySellAreaRect.x + 125f, this.BuySellAreaRect.y - 25f, 80f, 20f), "Sell Cargo"))
        {
            this.BuySellTabIndex = 1;
        }
    }

    protected virtual void DrawWaresTab()
    {
        switch (this.BuySellTabIndex)
        {
            case 0:
                // The trader's Wares dictionary values are copied into a list so DrawTab can group
                // them by slot type.
                if (this.MyTraderInfo.MyPDE != null)
                {
                    List<PLShipComponent> allComponents = new List<PLShipComponent>();
                    foreach (PLShipComponent comp in this.MyTraderInfo.MyPDE.Wares.Values )
                    {
                        allComponents.Add(comp);
                    }
                    this.DrawTab(new OnClickActionBtn(this.OnBuyComponent), new GetActionLabel(this.GetBuyLabel), allComponents);
                }
                break;
            case 1:
                if (PLEncounterManager.Instance.PlayerShip != null)
                {
                    List<PLShipComponent> allComponents2 = new List<PLShipComponent>();
                    foreach (PLShipComponent comp in PLEncounterManager.Instance.PlayerShip.MyStats.AllComponents )
                    {
                        // Only components whose visual slot type differs from their actual slot
                        // type are offered for sale.
                        if (comp.VisualSlotType != comp.ActualSlotType)
                        {
                            allComponents2.Add(comp);
                        }
                    }
                    // Both tabs share DrawTab. They differ only in the click handler and in the
                    // price label, which passes true or false to GetScaledMarketPrice.
                    this.DrawTab(new OnClickActionBtn(this.OnSellComponent), new GetActionLabel(this.GetSellLabel), allComponents2);
                }
                break;
        }
    }

    private string GetBuyLabel(PLShipComponent inComp)
    {
        return inComp.GetScaledMarketPrice(false).ToString();
    }

    private string GetSellLabel(PLShipComponent inComp)
    {
        return inComp.GetScaledMarketPrice(true).ToString();
    }

    private void DrawTab(OnClickActionBtn inClickActionBtn, GetActionLabel inGetActionLabel, List<PLShipComponent> allComponents)
    {
        // DrawTab requires the trader's MyPDE, so the sell tab also draws nothing without it.
        if (this.MyTraderInfo != null && this.MyTraderInfo.MyPDE != null)
        {
            // Stacks the slot-type sections in a fixed order, starting 15 px from the top. Each
            // call returns the height it used, and that height becomes the next section's top.
            float num = 15f;

            num += this.DrawSlotType(num, ESlotType.E_COMP_HULL,                "Hull(s)",                  inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_HULLPLATING,         "Hull Plating(s)",          inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_REACTOR,             "Reactor(s)",               inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_THRUSTER,            "Thrusters(s)",             inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_WARP,                "Warp Drive(s)",            inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_SHLD,                "Shield Generator(s)",      inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_CPU,                 "CPU(s)",                   inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_TURRET,              "Turret(s)",                inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_TRACKERMISSILE,      "Silo(s)",                  inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_MAINTURRET,          "Main Turret(s)",           inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_NUCLEARDEVICE,       "Nuclear Devices(s)",       inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_O2,                  "O2 Generator(s)",          inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_PROGRAM,             "Program(s)",               inClickActionBtn, inGetActionLabel, allComponents);
            num += this.DrawSlotType(num, ESlotType.E_COMP_SCRAP,               "Scrap(s)",                 inClickActionBtn, inGetActionLabel, allComponents);

            // Keeps 200 px of slack below the last section in the scroll height used on the next
            // frame.
            this.WaresTabTotalScrollHeight = num + 200f;
        }
    }

    /// <summary>
    /// Returns 0 when no component matches, so empty slot types take no space. Otherwise it returns
    /// 50 px for the header plus 40 px per item. For example, two reactors give 50 + 80 = 130.
    /// </summary>
    private float DrawSlotType(float inTop, ESlotType inSlotType, string inHeaderName, OnClickActionBtn inClickActionBtn, GetActionLabel inGetActionLabel, List<PLShipComponent> allComponents)
    {
        float num = 0f;

        bool flag = false;
        foreach (PLShipComponent PLShipComponent in allComponents)
        {

            if (PLShipComponent.ActualSlotType == inSlotType)
            {
                // Draws the header only once, and only on the first matching component.
                if (!flag)
                {
                    GUI.Label(new Rect(15f, inTop + 15f, 300f, 40f), inHeaderName, PLGlobal.Instance.guiStyleTraderItemHeader);
                    num += 50f;
                    flag = true;
                }

                num += this.DrawShipComponent(inTop + num, PLShipComponent, inClickActionBtn, inGetActionLabel);
            }
        }
        return num;
    }

    private void OnBuyComponent(PLShipComponent inComp, int inPrice)
    {
        // Adds a component only once and only for a class-0 local player. The price argument is
        // not used.
        if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && !this.WaresToBuy.Contains(inComp))
        {
            this.WaresToBuy.Add(inComp);
        }
    }

    private void OnSellComponent(PLShipComponent inComp, int inPrice)
    {
        // Stores the NetID rather than the component, with the same class and duplicate checks as
        // buying.
        if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && !this.ComponentsToSell.Contains(inComp.NetID))
        {
            this.ComponentsToSell.Add(inComp.NetID);
        }
    }

    private float DrawShipComponent(float inTop, PLShipComponent inShipComp, OnClickActionBtn inClickActionBtn, GetActionLabel inGetActionLabel)
    {
        GUI.Label(new Rect(75f, inTop, 310f, 32f),  inShipComp.Name,                    PLGlobal.Instance.guiStyleTraderItemName);
        // The icon rect doubles as the hover area for the tooltip.
        Rect TooltipRect = new Rect(35f, inTop - 16f, 32f, 32f);
        GUI.DrawTexture(TooltipRect, inShipComp.IconTexture());

        // The label is a price string that is parsed back to an int twice: once for the button
        // text, with N0 thousands grouping (12500 becomes "12,500 Cr" in an English culture), and
        // once for the click callback.
        string actionLabel = inGetActionLabel(inShipComp);
        if (GUI.Button(new Rect(415f, inTop - 16f, 90f, 32f), int.Parse(actionLabel).ToString("N0") + " Cr"))
        {
            inClickActionBtn(inShipComp, int.Parse(actionLabel));
        }

        Vector3 updatedMousePosition    = PLStandaloneInputModule.Instance.GetUpdatedMousePosition();
        // Flips the input module's bottom-up mouse Y into GUI space, where Y grows downward.
        Vector2 mouse_pos               = new Vector2(updatedMousePosition.x, (float)Screen.height - updatedMousePosition.y);
        // Converts the screen position into the scroll view's content coordinates by removing the
        // area's offset and adding the scroll position, so the hit test matches the icon's
        // position inside the view.
        Vector2 tooltip_pos             = (mouse_pos - new Vector2(this.BuySellAreaRect.x, this.BuySellAreaRect.y)) + this.BuySellArea_ScrollPos;
        bool    inside                  = TooltipRect.Contains(tooltip_pos);

        if (inside)
        {
            PLTooltip.AddRequest(new PLTooltipRequest(inShipComp, new Vector2(updatedMousePosition.x, (float)Screen.height - updatedMousePosition.y), int.Parse(actionLabel)));        
        }

        // Fixed height per row. DrawSlotType sums these values to lay out the items below.
        return 40f;
    }

    protected float BuySellArea_Width;
    protected Rect BuySellAreaRect;

    protected Rect BuySellAreaViewRect;
    protected Vector2 BuySellArea_ScrollPos;
    protected float RightSideArea_Width;
    protected Rect RightSideAreaRect;
    protected Rect RightSideAreaViewRect;
    protected Vector2 RightSideArea_ScrollPos;

    protected float WaresTabTotalScrollHeight;
    protected int BuySellTabIndex;
    protected PLTraderInfo MyTraderInfo;
    private List<PLShipComponent> WaresToBuy = new List<PLShipComponent>();
    private List<int> ComponentsToSell = new List<int>();
}
