/*
 * Shows one ship's component slots as grids of icons, lets the user drag a component onto another
 * cell, and offers a tab with a read-only list of ship stats. Each Draw call works in a fixed
 * order: it refreshes stats, resolves a pending drop, clears the hover state, draws the tabs, and
 * draws the grid in two passes inside a scroll view. It then shows a tooltip and records the
 * content size for the next call. DrawSlotItems records the hovered cell and starts drags. The
 * next Draw call reads that hover state before clearing it, so a drop always resolves against the
 * previous frame's layout. The fields x and y form a layout cursor shared by DrawGrid,
 * DrawSlotItems and Draw.
 */
using UnityEngine;

public class PLEditComponentMenu : PLMenu
{
    /// <summary>
    /// Scroll offset of the grid view, also added to the mouse position when hit-testing cells. It
    /// is used for the stats tab as well.
    /// </summary>
    private Vector2 m_ScrollPositionGrid = Vector2.zero;
    private Vector2 m_ScrollPositionStats = Vector2.zero;
    private PLShipInfoBase m_Ship;
    /// <summary>
    /// Layout cursor in screen coordinates, reset by DrawGrid and advanced by DrawSlotItems. Draw
    /// reads its final value to size GridDrawRect.
    /// </summary>
    private float x;
    private float y;
    /// <summary>
    /// Slot whose cell lay under the mouse during the last icon pass, or null if there was none. It
    /// is cleared on every Draw after drop handling.
    /// </summary>
    private PLSlot HoverSlot;
    /// <summary>
    /// Cell index within HoverSlot, matched against each component's SortID.
    /// </summary>
    private int HoverSlotIndex;
    /// <summary>
    /// Mouse position relative to the grabbed icon's top-left corner, so the dragged icon keeps the
    /// same offset from the cursor.
    /// </summary>
    private Vector2 dragMouseOffset;
    /// <summary>
    /// Non-null only while a drag is in progress. It is cleared when the select button is released
    /// or the back button is pressed.
    /// </summary>
    private PLShipComponent DraggingComponent;
    /// <summary>
    /// Scroll-view content rect computed at the end of the previous Draw. Before the first Draw it
    /// is an empty rect.
    /// </summary>
    private Rect GridDrawRect;
    /// <summary>
    /// Required by every branch that changes a component. Without it, a drop only ends the drag.
    /// </summary>
    private bool CanEdit;
    /// <summary>
    /// Chooses between the stats list and the slot grids; it is set by the two tab buttons.
    /// </summary>
    private bool ViewingStats;

    public PLEditComponentMenu(PLShipInfoBase inInfo, bool canEdit)
    {
        this.m_Ship = inInfo;
        this.CanEdit = canEdit;
    }

    public override void Update()
    {
        base.Update();
        // The UnityEngine.Object comparison also treats a destroyed ship as null, so stats are
        // refreshed only for a live ship that has stats.
        if ((UnityEngine.Object)this.m_Ship != (UnityEngine.Object)null && this.m_Ship.MyStats != null)
            this.m_Ship.MyStats.Update();
    }

    private void DrawShipStats(Rect inDrawArea, PLShipInfoBase inShipInfo)
    {
        // Draws a fixed two-column list: labels at the left margin and values 260 px to the right.
        // Rows are 20 px apart, with 40 px between groups. Some values are scaled only for
        // display.
        float num = 0.0f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + num, inDrawArea.width, 120f), "HULL STATS", PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y1 = num + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y1, inDrawArea.width, 120f), "\tIntegrity", PLGlobal.Instance.guiStyleMenuSmallLabel);
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y1, inDrawArea.width, 120f), inShipInfo.MyStats.HullMax.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y2 = y1 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y2, inDrawArea.width, 120f), "\tArmor", PLGlobal.Instance.guiStyleMenuSmallLabel);
        // Armor is shown multiplied by 250, so a HullArmor of 0.4 displays as "100".
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y2, inDrawArea.width, 120f), (inShipInfo.MyStats.HullArmor * 250f).ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y3 = y2 + 40f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y3, inDrawArea.width, 120f), "SHIELD STATS", PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y4 = y3 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y4, inDrawArea.width, 120f), "\tIntegrity", PLGlobal.Instance.guiStyleMenuSmallLabel);
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y4, inDrawArea.width, 120f), inShipInfo.MyStats.ShieldsMax.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y5 = y4 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y5, inDrawArea.width, 120f), "\tCharge Rate", PLGlobal.Instance.guiStyleMenuSmallLabel);
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y5, inDrawArea.width, 120f), inShipInfo.MyStats.ShieldsChargeRate.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y6 = y5 + 40f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y6, inDrawArea.width, 120f), "CPU STATS", PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y7 = y6 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y7, inDrawArea.width, 120f), "\tShield Coprocessor", PLGlobal.Instance.guiStyleMenuSmallLabel);
        // The two CPU rows read ComputingPower entries 1 and 2.
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y7, inDrawArea.width, 120f), inShipInfo.MyStats.ComputingPower[1].ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y8 = y7 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y8, inDrawArea.width, 120f), "\tCyber Defense", PLGlobal.Instance.guiStyleMenuSmallLabel);
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y8, inDrawArea.width, 120f), inShipInfo.MyStats.ComputingPower[2].ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y9 = y8 + 40f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y9, inDrawArea.width, 120f), "OTHER STATS", PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y10 = y9 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y10, inDrawArea.width, 120f), "\tO2 Fill Rate", PLGlobal.Instance.guiStyleMenuSmallLabel);
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y10, inDrawArea.width, 120f), inShipInfo.MyStats.OxygenRefillRate.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y11 = y10 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y11, inDrawArea.width, 120f), "\tMax Thrust", PLGlobal.Instance.guiStyleMenuSmallLabel);
        // ThrustOutputMax is shown multiplied by 10 here, so 2.5 displays as "25".
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y11, inDrawArea.width, 120f), (inShipInfo.MyStats.ThrustOutputMax * 10f).ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y12 = y11 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y12, inDrawArea.width, 120f), "\tWarp Charge Rate", PLGlobal.Instance.guiStyleMenuSmallLabel);
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y12, inDrawArea.width, 120f), inShipInfo.MyStats.WarpChargeRate.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y13 = y12 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y13, inDrawArea.width, 120f), "\tWarp Range", PLGlobal.Instance.guiStyleMenuSmallLabel);
        // WarpRange is multiplied by 100 and shown with one decimal, so 0.123 displays as "12.3".
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y13, inDrawArea.width, 120f), (inShipInfo.MyStats.WarpRange * 100f).ToString("0.0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y14 = y13 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y14, inDrawArea.width, 120f), "\tMass", PLGlobal.Instance.guiStyleMenuSmallLabel);
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y14, inDrawArea.width, 120f), inShipInfo.MyStats.Mass.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y15 = y14 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y15, inDrawArea.width, 120f), "\tThrust", PLGlobal.Instance.guiStyleMenuSmallLabel);
        // The same ThrustOutputMax field is scaled by 100 in this row, so 2.5 displays as "250".
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y15, inDrawArea.width, 120f), (inShipInfo.MyStats.ThrustOutputMax * 100f).ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
        float y16 = y15 + 20f;
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin, inDrawArea.y + this.borderMargin + y16, inDrawArea.width, 120f), "\tInertia Thrust", PLGlobal.Instance.guiStyleMenuSmallLabel);
        GUI.Label(new Rect(inDrawArea.x + this.borderMargin + 260f, inDrawArea.y + this.borderMargin + y16, inDrawArea.width, 120f), (inShipInfo.MyStats.InertiaThrustOutputMax * 100f).ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
    }

    public override void Draw(bool inputEnabled = true)
    {
        // Unlike Update, there is no null check here, so m_Ship and its MyStats must be set before
        // the menu is drawn.
        this.m_Ship.MyStats.Update();
        base.Draw(inputEnabled);
        // Swapping is allowed when the encounter's player ship can swap without a depot, or when
        // any of its sensor objects allows component editing. With no player ship it stays false.
        bool canSwap = false;
        if ((UnityEngine.Object)PLEncounterManager.Instance.PlayerShip != (UnityEngine.Object)null)
        {
            if (PLEncounterManager.Instance.PlayerShip.CanSwapComponentsWithoutDepot())
            {
                canSwap = true;
            }
            else
            {
                foreach (PLSensorObject allSensorObject in PLEncounterManager.Instance.PlayerShip.GetAllSensorObjects())
                {
                    if ((UnityEngine.Object)allSensorObject != (UnityEngine.Object)null && allSensorObject.AllowsComponentEditing)
                    {
                        canSwap = true;
                        break;
                    }
                }
            }
        }
        // A drop resolves on the first Draw where select is no longer held during a drag.
        // HoverSlot still holds the cell found in the previous frame's icon pass.
        if (!PLInput.Instance.GetButton(PLInputBase.EInputActionName.MENU_SELECT) && this.DraggingComponent != null)
        {
            if (this.HoverSlot != null)
            {
                // Finds the component occupying the hovered cell by its SortID; this stays null
                // for an empty cell.
                PLShipComponent plShipComponent = (PLShipComponent)null;
                foreach (PLShipComponent plShipComponent2 in this.HoverSlot)
                {
                    if (plShipComponent2.SortID == this.HoverSlotIndex)
                    {
                        plShipComponent = plShipComponent2;
                        break;
                    }
                }
                // Only a local player whose class ID is 0 can apply a drop. For anyone else, the
                // release just ends the drag.
                if ((UnityEngine.Object)PLNetworkManager.Instance.LocalPlayer != (UnityEngine.Object)null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
                {
                    // Without canSwap, the only drops that continue are cargo-type components
                    // dropped onto a cargo or airlock slot. The && binds before the ||.
                    if (canSwap || (this.HoverSlot.Type == ESlotType.E_COMP_CARGO || this.HoverSlot.Type == ESlotType.E_COMP_AIRLOCK) && this.DraggingComponent.SlotType == ESlotType.E_COMP_CARGO)
                    {
                        // The hovered cell is occupied, so the branches below exchange the two
                        // components according to their slot types.
                        if (plShipComponent != null && this.CanEdit)
                        {
                            // Same slot type: the two SortIDs are swapped locally. For example,
                            // dragging SortID 3 onto the cell holding SortID 0 leaves the dragged
                            // component at 0 and the occupant at 3.
                            if (this.HoverSlot.Type == this.DraggingComponent.SlotType)
                            {
                                int sortId = plShipComponent.SortID;
                                plShipComponent.SortID = this.DraggingComponent.SortID;
                                this.DraggingComponent.SortID = sortId;
                                // A non-master client also asks the master client to apply each
                                // new SortID.
                                if (!PhotonNetwork.isMasterClient)
                                {
                                    PLServer.Instance.photonView.RPC("CaptainChangeItemSortID", PhotonTargets.MasterClient, (object)this.Ship.ShipID, (object)plShipComponent.NetID, (object)plShipComponent.SortID);
                                    PLServer.Instance.photonView.RPC("CaptainChangeItemSortID", PhotonTargets.MasterClient, (object)this.Ship.ShipID, (object)this.DraggingComponent.NetID, (object)this.DraggingComponent.SortID);
                                }
                            }
                            else if (this.HoverSlot.Type != ESlotType.E_COMP_CARGO && this.DraggingComponent.SlotType == ESlotType.E_COMP_CARGO && this.DraggingComponent.ActualSlotType == plShipComponent.ActualSlotType)
                            {
                                // A cargo component dropped onto an occupied non-cargo cell of the
                                // same ActualSlotType. Both SortIDs are reset, the occupant gets
                                // the dragged component's visual slot, and the dragged component
                                // is shown in the hovered slot type.
                                PLServer.Instance.ResetItemSortID(this.m_Ship.ShipID, plShipComponent.NetID);
                                PLServer.Instance.ResetItemSortID(this.m_Ship.ShipID, this.DraggingComponent.NetID);
                                PLServer.Instance.CaptainChangeItemVisualSlot(this.m_Ship.ShipID, plShipComponent.NetID, (int)this.DraggingComponent.VisualSlotType);
                                PLServer.Instance.CaptainChangeItemVisualSlot(this.m_Ship.ShipID, this.DraggingComponent.NetID, (int)this.HoverSlot.Type);
                                // The same four changes are forwarded to the master client when
                                // this client is not the master.
                                if (!PhotonNetwork.isMasterClient)
                                {
                                    PLServer.Instance.photonView.RPC("ResetItemSortID", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)plShipComponent.NetID);
                                    PLServer.Instance.photonView.RPC("ResetItemSortID", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)this.DraggingComponent.NetID);
                                    PLServer.Instance.photonView.RPC("CaptainChangeItemVisualSlot", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)plShipComponent.NetID, (object)(int)this.DraggingComponent.VisualSlotType);
                                    PLServer.Instance.photonView.RPC("CaptainChangeItemVisualSlot", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)this.DraggingComponent.NetID, (object)(int)this.HoverSlot.Type);
                                }
                            }
                            else if (this.HoverSlot.Type == ESlotType.E_COMP_CARGO && this.DraggingComponent.SlotType != ESlotType.E_COMP_CARGO && this.DraggingComponent.ActualSlotType == plShipComponent.ActualSlotType)
                            {
                                // The reverse exchange: an installed component dropped onto an
                                // occupied cargo cell of the same ActualSlotType. The dragged
                                // component goes to cargo, and the occupant takes the dragged
                                // component's SlotType.
                                PLServer.Instance.ResetItemSortID(this.m_Ship.ShipID, plShipComponent.NetID);
                                PLServer.Instance.ResetItemSortID(this.m_Ship.ShipID, this.DraggingComponent.NetID);
                                PLServer.Instance.CaptainChangeItemVisualSlot(this.m_Ship.ShipID, this.DraggingComponent.NetID, (int)this.HoverSlot.Type);
                                PLServer.Instance.CaptainChangeItemVisualSlot(this.m_Ship.ShipID, plShipComponent.NetID, (int)this.DraggingComponent.SlotType);
                                if (!PhotonNetwork.isMasterClient)
                                {
                                    PLServer.Instance.photonView.RPC("ResetItemSortID", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)plShipComponent.NetID);
                                    PLServer.Instance.photonView.RPC("ResetItemSortID", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)this.DraggingComponent.NetID);
                                    PLServer.Instance.photonView.RPC("CaptainChangeItemVisualSlot", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)this.DraggingComponent.NetID, (object)(int)this.HoverSlot.Type);
                                    PLServer.Instance.photonView.RPC("CaptainChangeItemVisualSlot", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)plShipComponent.NetID, (object)(int)this.DraggingComponent.SlotType);
                                }
                            }
                        }
                        else if (this.HoverSlot.Type != ESlotType.E_COMP_CARGO && this.HoverSlot.Type == this.DraggingComponent.ActualSlotType && this.CanEdit)
                        {
                            // Empty cell in the component's own non-cargo slot type. A component
                            // currently shown elsewhere, for example in cargo, first gets its
                            // visual slot set back to its actual slot.
                            if (this.DraggingComponent.ActualSlotType != this.DraggingComponent.VisualSlotType)
                            {
                                PLServer.Instance.CaptainChangeItemVisualSlot(this.m_Ship.ShipID, this.DraggingComponent.NetID, (int)this.DraggingComponent.ActualSlotType);
                                if (!PhotonNetwork.isMasterClient)
                                    PLServer.Instance.photonView.RPC("CaptainChangeItemVisualSlot", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)this.DraggingComponent.NetID, (object)(int)this.DraggingComponent.ActualSlotType);
                            }
                            // The component then takes the hovered cell's index as its SortID.
                            this.DraggingComponent.SortID = this.HoverSlotIndex;
                            if (!PhotonNetwork.isMasterClient)
                                PLServer.Instance.photonView.RPC("CaptainChangeItemSortID", PhotonTargets.MasterClient, (object)this.Ship.ShipID, (object)this.DraggingComponent.NetID, (object)this.DraggingComponent.SortID);
                        }
                        else if (this.HoverSlot.Type == ESlotType.E_COMP_CARGO && this.DraggingComponent.ActualSlotType != ESlotType.E_COMP_HULL && this.CanEdit)
                        {
                            // Empty cargo cell, with any component except a hull. If the component
                            // is shown in its own slot, its visual slot is changed to cargo before
                            // it takes the cell index.
                            if (this.DraggingComponent.ActualSlotType == this.DraggingComponent.VisualSlotType)
                            {
                                PLServer.Instance.CaptainChangeItemVisualSlot(this.m_Ship.ShipID, this.DraggingComponent.NetID, (int)this.HoverSlot.Type);
                                if (!PhotonNetwork.isMasterClient)
                                    PLServer.Instance.photonView.RPC("CaptainChangeItemVisualSlot", PhotonTargets.MasterClient, (object)this.m_Ship.ShipID, (object)this.DraggingComponent.NetID, (object)(int)this.HoverSlot.Type);
                            }
                            this.DraggingComponent.SortID = this.HoverSlotIndex;
                            if (!PhotonNetwork.isMasterClient)
                                PLServer.Instance.photonView.RPC("CaptainChangeItemSortID", PhotonTargets.MasterClient, (object)this.Ship.ShipID, (object)this.DraggingComponent.NetID, (object)this.DraggingComponent.SortID);
                        }
                        else if (this.DraggingComponent.ActualSlotType != this.DraggingComponent.VisualSlotType && this.HoverSlot.Type == ESlotType.E_COMP_AIRLOCK && this.CanEdit)
                            PLServer.Instance.photonView.RPC("CaptainFlushAirlockComponent", PhotonTargets.MasterClient, (object)this.Ship.ShipID, (object)this.DraggingComponent.NetID);
                    }
                }
            }
            // The drag ends after every release, whether or not a change was applied.
            this.DraggingComponent = (PLShipComponent)null;
        }
        // Back cancels a drag, except when XR is enabled.
        if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.MENU_BACK) && !PLSteamVR_AllPlatforms.XRSettingsenabled)
            this.DraggingComponent = (PLShipComponent)null;
        // Hover state is cleared here, and the icon pass below sets it again if the mouse is over
        // a cell.
        this.HoverSlot = (PLSlot)null;
        this.HoverSlotIndex = 0;
        // The non-short-circuit & still draws the button, but a click changes the tab only when
        // input is enabled.
        if (GUI.Button(new Rect(this.BorderRect.x + this.borderMargin, this.BorderRect.y + 20f, 150f, 32f), "Components", PLGlobal.Instance.guiStyleMenuButton) & inputEnabled)
            this.ViewingStats = false;
        if (GUI.Button(new Rect(this.BorderRect.x + this.borderMargin + 160f, this.BorderRect.y + 20f, 150f, 32f), "Stats", PLGlobal.Instance.guiStyleMenuButton) & inputEnabled)
            this.ViewingStats = true;
        // This frame's layout is not known until the grid is drawn, so the scroll content uses the
        // size recorded by the previous Draw.
        Rect getDrawRect = this.GridDrawRect;
        this.m_ScrollPositionGrid = GUI.BeginScrollView(new Rect(this.BorderRect.x, this.BorderRect.y, this.BorderRect.width, this.BorderRect.height), this.m_ScrollPositionGrid, getDrawRect);
        // The stats list is also drawn inside the grid scroll view, using the grid's scroll
        // offset.
        if (this.ViewingStats)
            this.DrawShipStats(this.BorderRect, this.Ship);
        else
        {
            // The first pass draws every cell background. The second draws icons, detects hover
            // and starts drags, so all icons and the dragged icon are drawn above every
            // background.
            this.DrawGrid(true);
            this.DrawGrid(false);
        }
        GUI.EndScrollView();
        // After the scroll view closes, a tooltip is requested for the component in the hovered
        // cell. Empty cells get no tooltip.
        if (this.HoverSlot != null)
        {
            PLShipComponent plShipComponent = (PLShipComponent)null;
            foreach (PLShipComponent plShipComponent2 in this.HoverSlot)
            {
                if (plShipComponent2.SortID == this.HoverSlotIndex)
                {
                    plShipComponent = plShipComponent2;
                    break;
                }
            }
            if (plShipComponent != null)
                PLTooltip.AddRequest(new PLTooltipRequest(plShipComponent, this.MousePosition, -1));
        }
        // The content size comes from where the cursor ended, plus padding. For example, x = 900
        // and y = 700 give a 1100 × 800 rect. On the stats tab, x and y keep their values from the
        // last grid draw.
        this.GridDrawRect = new Rect(this.BorderRect.x, this.BorderRect.y, this.x + 200f, this.y + 100f);
    }

    private void DrawGrid(bool bgOnly)
    {
        // The cursor starts at the top-left margin, 40 px below the tab buttons. Slot groups are
        // then laid out in this fixed order, wrapping into new columns as needed.
        this.x = this.BorderRect.x + this.borderMargin;
        this.y = this.BorderRect.y + this.borderMargin + 40f;
        this.DrawSlotItems("Hull", ESlotType.E_COMP_HULL, bgOnly);
        this.DrawSlotItems("Hull Plating", ESlotType.E_COMP_HULLPLATING, bgOnly);
        this.DrawSlotItems("Shield Generators", ESlotType.E_COMP_SHLD, bgOnly);
        this.DrawSlotItems("Ship Turrets", ESlotType.E_COMP_TURRET, bgOnly);
        this.DrawSlotItems("Auto Turrets", ESlotType.E_COMP_AUTO_TURRET, bgOnly);
        this.DrawSlotItems("Main Turret", ESlotType.E_COMP_MAINTURRET, bgOnly);
        this.DrawSlotItems("Silos", ESlotType.E_COMP_TRACKERMISSILE, bgOnly);
        this.DrawSlotItems("Nuclear Devices", ESlotType.E_COMP_NUCLEARDEVICE, bgOnly);
        this.DrawSlotItems("Warp Drive", ESlotType.E_COMP_WARP, bgOnly);
        this.DrawSlotItems("Reactor", ESlotType.E_COMP_REACTOR, bgOnly);
        this.DrawSlotItems("Sensors", ESlotType.E_COMP_SENS, bgOnly);
        this.DrawSlotItems("Programs", ESlotType.E_COMP_PROGRAM, bgOnly);
        this.DrawSlotItems("Extractor", ESlotType.E_COMP_SALVAGE_SYSTEM, bgOnly);
        this.DrawSlotItems("O2 Generator", ESlotType.E_COMP_O2, bgOnly);
        this.DrawSlotItems("Processors", ESlotType.E_COMP_CPU, bgOnly);
        this.DrawSlotItems("Main Thrusters", ESlotType.E_COMP_THRUSTER, bgOnly);
        this.DrawSlotItems("Rotational Thrusters", ESlotType.E_COMP_INERTIA_THRUSTER, bgOnly);
        this.DrawSlotItems("Maneuver Thrusters", ESlotType.E_COMP_MANEUVER_THRUSTER, bgOnly);
        this.DrawSlotItems("Cargo", ESlotType.E_COMP_CARGO, bgOnly);
        // The Viruses group is drawn only in internal builds.
        if (!(bool)PLNetworkManager.Instance.IsInternalBuild)
            return;
        this.DrawSlotItems("Viruses", ESlotType.E_COMP_VIRUS, bgOnly);
    }

    private void DrawSlotItems(string inTitle, ESlotType inType, bool bgOnlyPass)
    {
        // Lays out one slot's MaxItems cells in rows of five under a title. A slot that is missing
        // or has zero capacity is skipped and takes no space.
        int num = 5;
        float iconSizeScaled = PLGlobal.GetIconSizeScaled();
        PLSlot slot = this.m_Ship.MyStats.GetSlot(inType);
        if (slot == null || slot.MaxItems == 0)
            return;
        // The block height is one title row plus the rows of cells. For example, MaxItems 7 gives
        // (6 / 5) + 2 = 3 icon heights, and MaxItems 5 gives 2.
        float num2 = (float)((slot.MaxItems - 1) / num + 2) * iconSizeScaled;
        // A block that would cross the bottom border, less three margins, starts a new column. The
        // cursor returns to the top and moves right by six icons: five cells plus a gap. Blocks
        // taller than 85% of the border never wrap.
        if ((double)this.y - (double)this.BorderRect.y + (double)num2 > (double)this.BorderRect.height - (double)this.borderMargin * 3.0 && (double)num2 < (double)this.BorderRect.height * 0.850000023841858)
        {
            this.y = this.BorderRect.y + this.borderMargin + 40f;
            this.x += iconSizeScaled * (float)num + iconSizeScaled;
        }
        // The title's bottom edge sits on the bottom of the title row, at y plus one icon height.
        float height = PLGlobal.Instance.guiStyleComponentMenuSlotTitle.CalcHeight(new GUIContent(inTitle), 200f);
        GUI.Label(new Rect(this.x, this.y + iconSizeScaled - height, 200f, 40f), inTitle, PLGlobal.Instance.guiStyleComponentMenuSlotTitle);
        for (int index1 = 0; index1 < slot.MaxItems; ++index1)
        {
            // The cell's occupant is the first component whose SortID equals the cell index; a
            // cell with no match is empty.
            PLSlotItem plSlotItem = (PLSlotItem)null;
            foreach (PLShipComponent plShipComponent in slot)
            {
                if (plShipComponent.SortID == index1)
                {
                    plSlotItem = (PLSlotItem)plShipComponent;
                    break;
                }
            }
            // In the icon pass, the dragged component follows the cursor instead of its cell. Its
            // original cell then gets neither a hit test nor an icon.
            if (!bgOnlyPass && (object)this.DraggingComponent == (object)plSlotItem && plSlotItem != null)
                GUI.DrawTexture(new Rect(this.MousePosition.x - this.dragMouseOffset.x, this.MousePosition.y - this.dragMouseOffset.y, iconSizeScaled, iconSizeScaled), (Texture)this.DraggingComponent.IconTexture());
            else
            {
                int num3 = num;
                // Converts the cell index to a row and column. For example, index 7 is row 1,
                // column 2, and the row is shifted down by one to leave room for the title.
                int index2 = index1 / num3;
                int index3 = index1 % num3;
                Rect rect = new Rect(this.x + (float)index3 * iconSizeScaled, this.y + (float)(index2 + 1) * iconSizeScaled, iconSizeScaled, iconSizeScaled);
                // The scroll offset is added so the mouse matches the scrolled content
                // coordinates.
                if (!bgOnlyPass && rect.Contains(this.MousePosition + new Vector2(this.m_ScrollPositionGrid.x, this.m_ScrollPositionGrid.y)))
                {
                    this.HoverSlot = slot;
                    this.HoverSlotIndex = index1;
                    // Pressing select on an occupied cell starts a drag; empty cells only register
                    // as hovered.
                    if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.MENU_SELECT) && plSlotItem != null)
                    {
                        this.DraggingComponent = plSlotItem as PLShipComponent;
                        this.dragMouseOffset = this.MousePosition - new Vector2(rect.x, rect.y);
                    }
                }
                if (bgOnlyPass)
                    GUI.DrawTexture(rect, (Texture)PLGlobal.Instance.SlotItem_BGTexture);
                if (!bgOnlyPass && plSlotItem != null)
                    GUI.DrawTexture(PLGlobal.ScaleRectDown(rect, 0.1f), (Texture)plSlotItem.IconTexture());
            }
        }
        // Moves the cursor below this block for the next slot group.
        this.y += num2;
    }

    /// <summary>
    /// Setting this property changes which ship's stats and slots are drawn. The drop RPCs read the
    /// same field through either Ship or m_Ship.
    /// </summary>
    public PLShipInfoBase Ship
    {
        get
        {
            return this.m_Ship;
        }
        set
        {
            this.m_Ship = value;
        }
    }
}
