/*
 * Keeps the local player's ship's cargo and hidden-cargo display objects in step with its cargo
 * components, turns research-locker items into research materials over the network, and finds the
 * room area around a transform. UpdateCargoVisuals fills a display slot for each cargo component
 * whose SortID matches the slot's Index, then hands the list to UpdateCODList, which destroys
 * displays that have gone stale. The lookup helpers scan the display lists in order and return the
 * first match. ClickAtomize runs on a client and asks the master client, by RPC, to run
 * ServerClickAtomize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PLShipInfo : PLShipInfoBase
{
	// Token: 0x06005536 RID: 21814 RVA: 0x002EAB38 File Offset: 0x002E8D38
	private void UpdateCODList(ref List<PLShipComponent> cargo, ref List<CargoObjectDisplay> cods)
	{
		// For each display that has a spawned object, this copies the root renderer's enabled
		// state onto its child renderers. It then tears the display down if it is stale: it has no
		// item, its item's SortID differs from the slot's Index, or its item is no longer in the
		// cargo list. Clearing DisplayedItem and DisplayObj lets a later pass set the slot up
		// again.
		using (List<CargoObjectDisplay>.Enumerator enumerator = cods.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CargoObjectDisplay cod = enumerator.Current;
				if (cod.DisplayObj != null)
				{
					if (cod.RootObjRenderer != null && cod.DisplayObjRenderers != null)
					{
						foreach (Renderer renderer in cod.DisplayObjRenderers)
						{
							renderer.enabled = cod.RootObjRenderer.enabled;
						}
					}
					if (cod.DisplayedItem == null || cod.DisplayedItem.SortID != cod.Index || !cargo.Contains(cod.DisplayedItem))
					{
						UnityEngine.Object.Destroy(cod.DisplayObj);
						cod.DisplayedItem = null;
						cod.DisplayObj = null;
					}
				}
			}
		}
	}

	// Token: 0x06005537 RID: 21815 RVA: 0x002EAC40 File Offset: 0x002E8E40
	private void UpdateCargoVisuals()
	{
		// The academy ship, when present, overrides the pawn's current ship. Visuals update only
		// when a local pawn exists and the resolved ship is this one.
		PLShipInfo plshipInfo = null;
		if (PLNetworkManager.Instance.MyLocalPawn != null)
		{
			plshipInfo = PLNetworkManager.Instance.MyLocalPawn.CurrentShip;
		}
		if (PLAcademyShipInfo.Instance != null)
		{
			plshipInfo = PLAcademyShipInfo.Instance;
		}
		if (!(PLNetworkManager.Instance.MyLocalPawn != null) || !(plshipInfo == this))
		{
			return;
		}

        {
            List<PLShipComponent> componentsOfType = MyStats.GetComponentsOfType( ESlotType.E_COMP_CARGO, true );
            using ( List<PLShipComponent>.Enumerator enumerator2 = componentsOfType.GetEnumerator() ) {
                while ( enumerator2.MoveNext() ) {
                    PLShipComponent newCargo = enumerator2.Current;
                    // A display already showing this component at its current SortID is left as it
                    // is. Otherwise the slot whose Index equals the SortID is set up. For example,
                    // when an item moves from SortID 2 to 5, there is no match at 5, so slot 5 is
                    // set up. Slot 2 then fails the SortID check in UpdateCODList and is
                    // destroyed.
                    CargoObjectDisplay cargoObjectDisplay = GetCODDisplayingCargoAtID( newCargo, newCargo.SortID );
                    if ( cargoObjectDisplay == null ) {
                        cargoObjectDisplay = GetCargoComponentForID( newCargo.SortID );
                        if ( cargoObjectDisplay != null ) {
                            SetupCOD( cargoObjectDisplay, newCargo, false );
                        }
                    }
                }
            }
            // Cleanup runs after setup, so it only removes displays that the loop above did not
            // claim.
            UpdateCODList( ref componentsOfType, ref this.CargoObjectDisplays );
        }
		// Hidden cargo goes through the same two steps, using the hidden display list and passing
		// true to SetupCOD.
		List<PLShipComponent> componentsOfType2 = MyStats.GetComponentsOfType(ESlotType.E_COMP_HIDDENCARGO, true);
		using (List<PLShipComponent>.Enumerator enumerator3 = componentsOfType2.GetEnumerator())
		{
			while (enumerator3.MoveNext())
			{
				PLShipComponent cargo = enumerator3.Current;
				CargoObjectDisplay cargoObjectDisplay2 = GetHiddenCODDisplayingCargoAtID(cargo, cargo.SortID);
				if (cargoObjectDisplay2 == null)
				{
					cargoObjectDisplay2 = GetHiddenCargoComponentForID(cargo.SortID);
					if (cargoObjectDisplay2 != null)
					{
						SetupCOD(cargoObjectDisplay2, cargo, true);
					}
				}
			}
		}
		UpdateCODList(ref componentsOfType2, ref this.HiddenCargoObjectDisplays);
	}

    // Token: 0x06005538 RID: 21816 RVA: 0x0001904C File Offset: 0x0001724C
    public virtual bool IsCurrentlyAvailableToCreateGameWith()
	{
		return true;
	}

	// Token: 0x06005539 RID: 21817 RVA: 0x002EAD8C File Offset: 0x002E8F8C
	public virtual string GetLockedReasonString()
	{
		return string.Empty;
	}

    // Token: 0x0600553C RID: 21820 RVA: 0x002EAE60 File Offset: 0x002E9060
    public CargoObjectDisplay GetCargoComponentForID(int inID)
	{
           // Matches on Index alone, whatever the slot is currently showing. Returns null when no
           // slot has that index.
           foreach ( CargoObjectDisplay cargoObjectDisplay in this.CargoObjectDisplays ) {
            if ( cargoObjectDisplay.Index == inID ) {
                return cargoObjectDisplay;
            }
        }
        return null;
    }

	// Token: 0x0600553D RID: 21821 RVA: 0x002EAED4 File Offset: 0x002E90D4
	public CargoObjectDisplay GetHiddenCODDisplayingCargoAtID(PLShipComponent inCargo, int inSortID)
	{
		foreach (CargoObjectDisplay cargoObjectDisplay in this.HiddenCargoObjectDisplays)
		{
			// Both the item reference and the slot index must match. The same item shown in a
			// different slot does not count.
			if (cargoObjectDisplay.DisplayedItem == inCargo && cargoObjectDisplay.Index == inSortID)
			{
				return cargoObjectDisplay;
			}
		}
		return null;
	}

	// Token: 0x0600553E RID: 21822 RVA: 0x002EAF48 File Offset: 0x002E9148
	public CargoObjectDisplay GetHiddenCargoComponentForID(int inID)
	{
		foreach (CargoObjectDisplay cargoObjectDisplay in this.HiddenCargoObjectDisplays)
		{
			if (cargoObjectDisplay.Index == inID)
			{
				return cargoObjectDisplay;
			}
		}
		return null;
	}

    // Token: 0x0600553F RID: 21823 RVA: 0x002EAFB4 File Offset: 0x002E91B4
    public CargoObjectDisplay GetCODDisplayingCargoAtID(PLShipComponent inCargo, int inSortID)
	{
        foreach ( CargoObjectDisplay cargoObjectDisplay in CargoObjectDisplays )
        {
            if ( cargoObjectDisplay.DisplayedItem == inCargo && cargoObjectDisplay.Index == inSortID )return cargoObjectDisplay;
        }
        return null;
    }

	// Token: 0x06005541 RID: 21825 RVA: 0x00190080 File Offset: 0x0018E280
	public void ClickAtomize()
	{
		// Only the master client performs the atomizing. The sound plays locally at once, whatever
		// the server then does.
		this.photonView.RPC("ServerClickAtomize", PhotonTargets.MasterClient, Array.Empty<object>());
		PLMusic.PostEvent("play_sx_ship_generic_internal_research_atomizer_activate", this.ResearchLockerCollider.gameObject);
	}

	// Token: 0x06005542 RID: 21826 RVA: 0x002EB080 File Offset: 0x002E9280
	[PunRPC]
	public void ServerClickAtomize()
	{
		// Items are gathered first and removed in a second loop, with one RPC per item sent to all
		// clients, so AllItems is not changed while it is being enumerated.
		List<PLPawnItem> list = new List<PLPawnItem>();
		foreach (PLPawnItem plpawnItem in PLServer.Instance.ResearchLockerInventory.AllItems)
		{
			// Important items stay in the locker. Other items that are not research materials are
			// still removed, but they add nothing to the totals.
			if (!plpawnItem.ImportantItem)
			{
				PLPawnItem_ResearchMaterial plpawnItem_ResearchMaterial = plpawnItem as PLPawnItem_ResearchMaterial;
				if (plpawnItem_ResearchMaterial != null)
				{
					// Adds each of the six material amounts in ResearchResult to the server total
					// at the same index.
					for (int i = 0; i < 6; i++)
					{
						PLServer.Instance.ResearchMaterials[i] += plpawnItem_ResearchMaterial.ResearchResult[i];
					}
				}
				list.Add(plpawnItem);
			}
		}
		foreach (PLPawnItem plpawnItem2 in list)
		{
			PLServer.Instance.photonView.RPC("RemoveItemByNetID", PhotonTargets.All, new object[]
			{
				plpawnItem2.NetID
			});
		}
	}

	// Token: 0x0600557D RID: 21885 RVA: 0x001906E8 File Offset: 0x0018E8E8
	public PLLocker[] GetLockers()
	{
		return this.Lockers;
	}

	// Token: 0x06005619 RID: 22041 RVA: 0x002EFF94 File Offset: 0x002EE194
	private PLRoomArea GetRoomAreaForTransform(Transform inTransform)
	{
		// Among the room areas that contain the position (with a 1f argument), this picks the one
		// whose transform origin is nearest, or null if none contains it. Squared distance keeps
		// the same ordering without taking a square root.
		float num = float.MaxValue;
		PLRoomArea result = null;
		PLRoomArea[] allRoomAreas = this.AllRoomAreas;
		for (int i = 0; i < allRoomAreas.Length; i++)
		{
			PLRoomArea roomArea = allRoomAreas[i];
			if (roomArea != null && roomArea.Contains(inTransform.position, 1f))
			{
				float num2 = Vector3.SqrMagnitude(roomArea.transform.position - inTransform.position);
				if (num2 < num)
				{
					num = num2;
					result = roomArea;
				}
			}
		}
		return result;
	}
}
