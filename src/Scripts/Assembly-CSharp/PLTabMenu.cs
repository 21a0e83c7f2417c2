/*
 * Mirrors the target player's inventory as a list of generated button rows, each row tied to one
 * item, and keeps them in step each time UpdatePIDs runs. That method also lays the rows out in
 * equipment or inventory grids, fills the details panel and rotatable 3D preview for the selected
 * row, and draws the send-item and equip-slot pop-ups. The click handlers set shared fields such
 * as ItemBeingEquipped and ItemBeingSent, which the next UpdatePIDs call turns into pop-up menus,
 * or they send Photon RPCs that change inventory, equipment, missions or ship components. The
 * component helpers sort slot types into grids and track which component display is hovered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLTabMenu : MonoBehaviour
{
	/// <summary>
	/// Matches allPIDs to the current items, then positions rows and updates every panel and
	/// pop-up. It reads one-frame button-down input, so equip and cancel presses only register on a
	/// call made in the frame they happen.
	/// </summary>
	private void UpdatePIDs()
	{
		// Holds the displays that match an item present right now; any entry in allPIDs that is
		// missing from this list is destroyed below.
		List<PLTabMenu.PawnItemDisplay> list = new List<PLTabMenu.PawnItemDisplay>();
		if (this.TargetPlayerInventory == null)
		{
			// Falls back to the local player, which may still be null, so the next check guards
			// again.
			this.TargetPlayerInventory = PLNetworkManager.Instance.LocalPlayer;
		}
		if (this.TargetPlayerInventory != null && this.TabMenuActive && this.TargetPlayerInventory.MyInventory != null)
		{
			for (int i = 0; i < this.TargetPlayerInventory.MyInventory.AllItems.Count; i++)
			{
				PLPawnItem plpawnItem = this.TargetPlayerInventory.MyInventory.AllItems[i];
				// Reuses an existing display for the item so its button lasts across calls and
				// keeps its selection.
				PLTabMenu.PawnItemDisplay pawnItemDisplay = this.GetPawnItemDisplay(plpawnItem);
				if (pawnItemDisplay == null)
				{
					pawnItemDisplay = new PLTabMenu.PawnItemDisplay();
					pawnItemDisplay.Item = plpawnItem;
					// Builds a button root carrying an Image, with a child Text. It starts under
					// InventoryGrid, and the layout loops below may move it to EquipmentGrid.
					GameObject gameObject = new GameObject();
					GameObject gameObject2 = new GameObject();
					gameObject.transform.SetParent(this.InventoryGrid);
					Button button = gameObject.AddComponent<Button>();
					Image image = gameObject.AddComponent<Image>();
					Text text = gameObject2.AddComponent<Text>();
					gameObject2.transform.SetParent(gameObject.transform);
					text.text = plpawnItem.GetItemName(false);
					text.color = PLGlobal.GetColorBGForWare(plpawnItem);
					text.alignment = TextAnchor.MiddleLeft;
					text.font = PLGlobal.Instance.MainFont;
					text.fontSize = 32;
					button.transform.localScale = Vector3.one;
					button.transform.localRotation = Quaternion.identity;
					// The button is 550 by 50 and the label 520 wide, which leaves 30 units of the
					// row outside the text.
					button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 550f);
					button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
					text.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 520f);
					text.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
					ColorBlock colors = default(ColorBlock);
					// Normal colour is black with zero alpha, so the row background shows only
					// while it is highlighted, selected or pressed.
					colors.normalColor = Color.black * 0f;
					colors.highlightedColor = Color.black;
					colors.selectedColor = Color.black;
					colors.pressedColor = Color.black;
					colors.colorMultiplier = 1f;
					button.colors = colors;
					button.targetGraphic = image;
					pawnItemDisplay.Button = button;
					pawnItemDisplay.Image = image;
					pawnItemDisplay.Name = text;
					list.Add(pawnItemDisplay);
					// New displays go into allPIDs so later calls find and reuse them rather than
					// build another button.
					this.allPIDs.Add(pawnItemDisplay);
				}
				else
				{
					list.Add(pawnItemDisplay);
				}
			}
			// Stale displays are gathered first and removed in a second loop, so allPIDs is never
			// changed while it is being indexed.
			List<PLTabMenu.PawnItemDisplay> list2 = new List<PLTabMenu.PawnItemDisplay>();
			for (int j = 0; j < this.allPIDs.Count; j++)
			{
				PLTabMenu.PawnItemDisplay item = this.allPIDs[j];
				if (!list.Contains(item))
				{
					list2.Add(item);
				}
			}
			for (int k = 0; k < list2.Count; k++)
			{
				PLTabMenu.PawnItemDisplay pawnItemDisplay2 = list2[k];
				// Drops the selection when its display is destroyed, so the details code below
				// never reads a removed row.
				if (this.prevSelectedPID == pawnItemDisplay2)
				{
					this.prevSelectedPID = null;
				}
				UnityEngine.Object.Destroy(pawnItemDisplay2.Button.gameObject);
				this.allPIDs.Remove(pawnItemDisplay2);
			}
		}
		// Runs even when there is no inventory, over whatever displays are left in allPIDs.
		for (int l = 0; l < this.allPIDs.Count; l++)
		{
			PLTabMenu.PawnItemDisplay pawnItemDisplay3 = this.allPIDs[l];
			if (this.TabMenuActive && this.CurrentTabIndex == 2 && pawnItemDisplay3.Item != null)
			{
				pawnItemDisplay3.Name.text = pawnItemDisplay3.Item.GetItemName(false);
			}
			// While an item is being equipped, every row gets navigation None, so directional
			// input cannot move the selection back onto the list.
			Navigation.Mode mode = Navigation.Mode.Automatic;
			if (this.ItemBeingEquipped != null)
			{
				mode = Navigation.Mode.None;
			}
			// Assigns only on change; the fresh Navigation struct carries just the mode and
			// default values for everything else.
			if (pawnItemDisplay3.Button.navigation.mode != mode)
			{
				Navigation navigation = default(Navigation);
				navigation.mode = mode;
				pawnItemDisplay3.Button.navigation = navigation;
			}
		}
		// Equipped items are placed by slot number: EquipID 2 sits at y = -80 in EquipmentGrid.
		for (int m = 0; m < this.allPIDs.Count; m++)
		{
			PLTabMenu.PawnItemDisplay pawnItemDisplay4 = this.allPIDs[m];
			if (pawnItemDisplay4.Item.EquipID >= 0)
			{
				if (pawnItemDisplay4.Button.transform.parent != this.EquipmentGrid)
				{
					pawnItemDisplay4.Button.transform.SetParent(this.EquipmentGrid);
				}
				pawnItemDisplay4.Button.transform.localPosition = new Vector3(0f, (float)(-40 * pawnItemDisplay4.Item.EquipID), 0f);
			}
		}
		// Unequipped items stack in list order, 40 units apart from 0, so the third sits at -80.
		// num2 counts them for the content height.
		float num = 0f;
		int num2 = 0;
		for (int n = 0; n < this.allPIDs.Count; n++)
		{
			PLTabMenu.PawnItemDisplay pawnItemDisplay5 = this.allPIDs[n];
			if (pawnItemDisplay5.Item.EquipID < 0)
			{
				if (pawnItemDisplay5.Button.transform.parent != this.InventoryGrid)
				{
					pawnItemDisplay5.Button.transform.SetParent(this.InventoryGrid);
				}
				num2++;
				pawnItemDisplay5.Button.transform.localPosition = new Vector3(0f, num, 0f);
				num -= 40f;
			}
		}
		// The reset button shows only while another player's inventory is being viewed.
		PLGlobal.SafeGameObjectSetActive(this.EditPlayerInvBtn_Reset.gameObject, this.TargetPlayerInventory != PLNetworkManager.Instance.LocalPlayer);
		if (PLServer.Instance != null)
		{
			// Checks class IDs 1 to 4 and packs each bot found into the next free button. With
			// bots at classes 2 and 4, buttons 0 and 1 are used and the loop after this hides
			// buttons 2 and 3.
			int num3 = 1;
			int i2 = 0;
			for (int num4 = 0; num4 < 4; num4++)
			{
				PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(num3);
				if (cachedFriendlyPlayerOfClass != null)
				{
					if (cachedFriendlyPlayerOfClass.IsBot)
					{
						PLGlobal.SafeGameObjectSetActive(this.BotInvBtns[i2].gameObject, true);
						PLGlobal.SafeLabelSetText(this.BotInvLabels[i2], PLReadableStringManager.Instance.GetFormattedResultFromInputString(cachedFriendlyPlayerOfClass.GetPlayerName(false)));
						this.playerForBotBtnID[i2] = cachedFriendlyPlayerOfClass;
						if (cachedFriendlyPlayerOfClass == this.TargetPlayerInventory)
						{
							// The bot whose inventory is currently shown gets the normal colour
							// block; the other bots get the muted one.
							this.BotInvBtns[i2].colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
						}
						else
						{
							this.BotInvBtns[i2].colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock_Muted;
						}
						i2++;
					}
				}
				num3++;
			}
			for (int j2 = i2; j2 < 4; j2++)
			{
				PLGlobal.SafeGameObjectSetActive(this.BotInvBtns[j2].gameObject, false);
			}
		}
		// Height is 300 plus 45 for each unequipped row; four rows give 480, a little more than
		// their 40-unit spacing takes.
		this.InvContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300f + (float)num2 * 45f);
		// The details panel and preview are shown only on tab index 2 with a selected item whose
		// type is not NONE; otherwise the else branch hides them.
		if (this.prevSelectedPID != null && this.m_TabMenuActive && this.CurrentTabIndex == 2 && this.prevSelectedPID.Item.PawnItemType != EPawnItemType.NONE)
		{
			if (!this.ItemInfo.gameObject.activeSelf)
			{
				this.ItemInfo.gameObject.SetActive(true);
			}
			this.ItemName.text = this.prevSelectedPID.Item.GetItemName(false);
			this.ItemDesc.text = this.prevSelectedPID.Item.Desc;
			this.ItemDescLeft.text = this.prevSelectedPID.Item.GetStatLineLeft() + this.prevSelectedPID.Item.GetExtraLineLeft();
			this.ItemDescRight.text = this.prevSelectedPID.Item.GetStatLineRight() + this.prevSelectedPID.Item.GetExtraLineRight();
			if (!this.InvItemRenderer_ItemRoot.gameObject.activeSelf)
			{
				this.InvItemRenderer_ItemRoot.SetActive(true);
			}
			// The equip input opens the slot pop-up for the selected item, the same effect as
			// ClickUseItem on an equippable item.
			if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.PawnItemEquip))
			{
				this.ItemBeingEquipped = this.prevSelectedPID.Item;
			}
			// The preview is rebuilt when none exists or the selection has changed, and the old
			// instance is destroyed first.
			if (this.CurrentInvRenderingItem == null || this.prevSelectedPID.Item != this.ItemBeingRenderered)
			{
				if (this.ItemBeingRenderered != null)
				{
					UnityEngine.Object.Destroy(this.CurrentInvRenderingItem);
					this.CurrentInvRenderingItem = null;
				}
				// Stores which item the preview belongs to, so the next call can tell whether the
				// selection changed.
				this.ItemBeingRenderered = this.prevSelectedPID.Item;
				if (this.prevSelectedPID.Item.GetVisualPrefab() != null)
				{
					GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(this.prevSelectedPID.Item.GetVisualPrefab());
					gameObject3.transform.SetParent(this.InvItemRenderer_ItemRoot.transform);
					gameObject3.transform.localPosition = Vector3.zero;
					gameObject3.transform.localRotation = Quaternion.identity;
					this.CurrentInvRenderingItem = gameObject3.gameObject;
					MeshFilter componentInChildren = this.CurrentInvRenderingItem.GetComponentInChildren<MeshFilter>();
					if (componentInChildren != null)
					{
						componentInChildren.transform.localPosition = Vector3.zero;
						componentInChildren.transform.localRotation = Quaternion.identity;
						// Moves the model so its mesh centre sits on the root, and dragging then
						// spins it about that centre. The centre is scaled by the largest axis of
						// the mesh scale: centre (0,0.5,0) with scale (2,1,1) gives an offset of
						// (0,-1,0).
						gameObject3.transform.localPosition = -componentInChildren.mesh.bounds.center * Mathf.Max(new float[]
						{
							componentInChildren.transform.localScale.x,
							componentInChildren.transform.localScale.y,
							componentInChildren.transform.localScale.z
						});
					}
					// GetComponentsInChildren includes the root, so the whole instance ends up on
					// layer 30.
					foreach (Transform transform in this.CurrentInvRenderingItem.GetComponentsInChildren<Transform>())
					{
						transform.gameObject.layer = 30;
					}
				}
			}
			Vector3 updatedMousePosition = PLStandaloneInputModule.Instance.GetUpdatedMousePosition(false);
			// Dragging while UIShiftBack is held rotates the root in world space by the mouse
			// delta: 10 units of rightward movement turn it by -10 degrees about the world y axis.
			if (this.Inv_MouseOverItemImage && PLInput.Instance.GetButton(PLInputBase.EInputActionName.UIShiftBack))
			{
				Vector3 vector = updatedMousePosition - this.Inv_ItemImageLastMousePos;
				this.InvItemRenderer_ItemRoot.transform.Rotate(vector.y, -vector.x, 0f, Space.World);
			}
			// The last position is stored on every call, even when not dragging, so a drag that
			// starts later does not jump by the movement made before it.
			this.Inv_ItemImageLastMousePos = updatedMousePosition;
		}
		else
		{
			this.Inv_MouseOverItemImage = false;
			if (this.InvItemRenderer_ItemRoot.gameObject.activeSelf)
			{
				this.InvItemRenderer_ItemRoot.SetActive(false);
			}
			if (this.ItemInfo.gameObject.activeSelf)
			{
				this.ItemInfo.gameObject.SetActive(false);
			}
		}
		// The preview camera renders only when tab 2 is open and a preview model exists.
		this.InvRenderer_Camera.enabled = (this.TabMenuActive && this.CurrentTabIndex == 2 && this.CurrentInvRenderingItem != null);
		if (this.ItemBeingRenderered != null)
		{
			// The field of view is 40 times the item's multiplier; a multiplier of 1.5 gives 60.
			this.InvRenderer_Camera.fieldOfView = 40f * this.ItemBeingRenderered.InvCameraFOVMultipler;
		}
		PLGlobal.SafeGameObjectSetActive(this.DiscardItemButton.gameObject, this.prevSelectedPID != null && this.prevSelectedPID.Item.PawnItemType != EPawnItemType.NONE && (this.prevSelectedPID.Item.EquipID > 0 || !this.prevSelectedPID.Item.ImportantItem));
		PLGlobal.SafeGameObjectSetActive(this.UseItemButton.gameObject, this.prevSelectedPID != null && this.prevSelectedPID.Item.PawnItemType != EPawnItemType.NONE && (this.prevSelectedPID.Item.CanBeEquipped || this.prevSelectedPID.Item.AvailableActions.Count > 0));
		// Labels the use button "Change Slot" or "Equip" for equippable items, otherwise the first
		// action name. With neither, the label is hidden.
		if (this.prevSelectedPID != null && this.prevSelectedPID.Item.PawnItemType != EPawnItemType.NONE)
		{
			if (this.prevSelectedPID.Item.CanBeEquipped)
			{
				if (this.prevSelectedPID.Item.EquipID >= 0)
				{
					this.UseItemText.text = PLLocalize.Localize("Change Slot", false);
				}
				else
				{
					this.UseItemText.text = PLLocalize.Localize("Equip", false);
				}
				this.UseItemText.gameObject.SetActive(true);
			}
			else if (this.prevSelectedPID.Item.AvailableActions.Count > 0)
			{
				this.UseItemText.text = this.prevSelectedPID.Item.AvailableActions[0];
				this.UseItemText.gameObject.SetActive(true);
			}
			else
			{
				this.UseItemText.text = "";
				this.UseItemText.gameObject.SetActive(false);
			}
			// The label matches ClickDiscardItem: an equipped item is unequipped rather than
			// dropped.
			if (this.prevSelectedPID.Item.EquipID >= 0)
			{
				this.DiscardItemText.text = PLLocalize.Localize("Unequip", false);
			}
			else
			{
				this.DiscardItemText.text = PLLocalize.Localize("Drop", false);
			}
		}
		// Leaving tab 2, closing the menu, or a cancel or shift input clears both pending
		// operations, so both pop-ups close further down.
		if (this.CurrentTabIndex != 2 || !this.TabMenuActive || PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.UICancelEquip) || PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.UIShiftEquip))
		{
			this.ItemBeingEquipped = null;
			this.ItemBeingSent = null;
		}
		if (this.ItemBeingSent != null)
		{
			if (!this.SendItemMenu.activeSelf)
			{
				this.SendItemMenu.SetActive(true);
			}
			this.SendItemMenu.transform.localPosition = this.OffsetForCameraFOV();
			// The target list is rebuilt on every call. A player qualifies if on the player team,
			// with a class set, other than the inventory owner, alive for more than 1 second, and
			// with an inventory and a pawn.
			this.SendPlayerTargets.Clear();
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				if (plplayer != null && plplayer.TeamID == PLEncounterManager.EShipTeam.E_PLAYER && plplayer.GetClassID() != -1 && plplayer != this.TargetPlayerInventory && plplayer.PlayerLifeTime > 1f && plplayer.MyInventory != null && plplayer.GetPawn() != null)
				{
					this.SendPlayerTargets.Add(plplayer);
				}
			}
			this.ItemBeingSentName.text = this.ItemBeingSent.GetItemName(false);
			bool flag2 = false;
			int num5 = 0;
			// Fills four target rows and notes which one holds the UI selection. Rows beyond the
			// target count show a dimmed "-".
			for (int k = 0; k < 4; k++)
			{
				if (EventSystem.current.currentSelectedGameObject == this.SendItem_Targets[k].gameObject)
				{
					flag2 = true;
					num5 = k;
				}
				if (this.SendPlayerTargets.Count > k)
				{
					// Class IDs 0 to 4 index ClassColors; any other ID is shown in grey.
					if (this.SendPlayerTargets[k].GetClassID() >= 0 && this.SendPlayerTargets[k].GetClassID() < 5)
					{
						this.SendItem_Targets[k].color = PLGlobal.Instance.ClassColors[this.SendPlayerTargets[k].GetClassID()];
					}
					else
					{
						this.SendItem_Targets[k].color = Color.grey;
					}
					this.SendItem_Targets[k].text = this.SendPlayerTargets[k].GetPlayerName(false);
				}
				else
				{
					this.SendItem_Targets[k].text = "-";
					this.SendItem_Targets[k].color = Color.grey * 0.7f;
				}
			}
			// When no row is selected and the menu is active, focus is forced onto the first row,
			// and the selector follows the selected row (row 0 by default).
			if (!flag2 && this.TabMenuActive)
			{
				EventSystem.current.SetSelectedGameObject(this.SendItem_Targets[0].gameObject);
			}
			this.SendItem_Selector.transform.localPosition = new Vector3(this.SendItem_Selector.transform.localPosition.x, this.SendItem_Targets[num5].transform.localPosition.y, 0f);
		}
		else if (this.SendItemMenu.activeSelf)
		{
			this.SendItemMenu.SetActive(false);
		}
		if (this.ItemBeingEquipped != null)
		{
			if (!this.EquipItemMenu.activeSelf)
			{
				this.EquipItemMenu.SetActive(true);
			}
			this.EquipItemMenu.transform.localPosition = this.OffsetForCameraFOV();
			this.Equipment.text = this.ItemBeingEquipped.GetItemName(false);
			bool flag3 = false;
			int num6 = 0;
			// Six slots with 1-based labels for 0-based EquipIDs, so EquipID 0 is labelled "[1]".
			// This matches the i - 1 in ClickEquipmentSlot.
			for (int num7 = 0; num7 < 6; num7++)
			{
				if (EventSystem.current.currentSelectedGameObject == this.Slots[num7].gameObject)
				{
					flag3 = true;
					num6 = num7;
				}
				string text2 = "[" + (num7 + 1).ToString() + "] ";
				PLPawnItem itemAtEquipID = this.TargetPlayerInventory.MyInventory.GetItemAtEquipID(num7);
				if (itemAtEquipID == this.ItemBeingEquipped)
				{
					text2 += PLLocalize.Localize(" (THIS ITEM)", false);
				}
				else if (itemAtEquipID != null)
				{
					text2 = text2 + " " + itemAtEquipID.GetItemName(false);
				}
				else
				{
					text2 += PLLocalize.Localize(" (EMPTY)", false);
				}
				this.Slots[num7].text = text2;
			}
			if (!flag3 && this.TabMenuActive)
			{
				EventSystem.current.SetSelectedGameObject(this.Slots[0].gameObject);
			}
			this.EquipmentSelector.transform.localPosition = new Vector3(this.EquipmentSelector.transform.localPosition.x, this.Slots[num6].transform.localPosition.y, 0f);
			// Returning here keeps the EquipItemMenu hide below from running while an equip is
			// pending.
			return;
		}
		if (this.EquipItemMenu.activeSelf)
		{
			this.EquipItemMenu.SetActive(false);
		}
	}

	public void ClearSelectedSCD()
	{
		this.selectedSCD = null;
		this.prevSelectedSCD = null;
	}

	/// <summary>
	/// An equippable item opens the slot pop-up. Otherwise its first action goes by RPC through the
	/// local player's inventory to the other clients and also runs here, so every client applies
	/// it.
	/// </summary>
	public void ClickUseItem()
	{
		if (this.prevSelectedPID != null)
		{
			if (this.prevSelectedPID.Item.CanBeEquipped)
			{
				this.ItemBeingEquipped = this.prevSelectedPID.Item;
				return;
			}
			if (this.prevSelectedPID.Item.AvailableActions.Count > 0)
			{
				PLNetworkManager.Instance.LocalPlayer.MyInventory.photonView.RPC("ItemOnAction", PhotonTargets.Others, new object[]
				{
					this.prevSelectedPID.Item.NetID,
					this.prevSelectedPID.Item.AvailableActions[0]
				});
				this.prevSelectedPID.Item.OnAction(this.prevSelectedPID.Item.AvailableActions[0]);
			}
		}
	}

	public void ClickSendItem()
	{
		// Only marks the item; the next UpdatePIDs call builds the target pop-up from it.
		if (this.prevSelectedPID != null && this.TargetPlayerInventory != null && (this.prevSelectedPID.Item == null || this.prevSelectedPID.Item.PawnItemType != EPawnItemType.NONE))
		{
			this.ItemBeingSent = this.prevSelectedPID.Item;
		}
	}

	public void ClickSendItemOfIndex(int i)
	{
		if (this.ItemBeingSent != null)
		{
			// i indexes SendPlayerTargets as built by the last UpdatePIDs call; an index out of
			// range just closes the pop-up at the end.
			if (this.SendPlayerTargets.Count > 0 && this.SendPlayerTargets.Count > i && this.TargetPlayerInventory != null)
			{
				PLPlayer plplayer = this.SendPlayerTargets[i];
				PLTabMenu.Instance.ShouldRecreateLocalInventory = true;
				// Every client receives the swap, with the destination inventory ID and the item's
				// network ID.
				this.TargetPlayerInventory.photonView.RPC("ServerItemSwap", PhotonTargets.All, new object[]
				{
					plplayer.MyInventory.InventoryID,
					this.ItemBeingSent.NetID
				});
				// When the sender's inventory belongs to a human on the player team, the class-0
				// player is notified unless that player is the local one. The RPC carries the
				// estimated server time plus 6000 ms.
				if (PLServer.Instance != null && this.TargetPlayerInventory.TeamID == PLEncounterManager.EShipTeam.E_PLAYER && !this.TargetPlayerInventory.IsBot)
				{
					PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
					if (cachedFriendlyPlayerOfClass != null && PLNetworkManager.Instance.LocalPlayer != cachedFriendlyPlayerOfClass)
					{
						PLServer.Instance.photonView.RPC("AddNotification_ThreeString_LocalizedStrings", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
						{
							"[PL] has sent a [[STR0]] to [[STR1]]",
							PLNetworkManager.Instance.LocalPlayer.GetPlayerID(),
							PLServer.Instance.GetEstimatedServerMs() + 6000,
							true,
							this.ItemBeingSent.GetItemName(true),
							plplayer.GetPlayerName(false),
							""
						});
					}
				}
				// The recipient gets a message only when human and linked to a Photon player.
				if (!plplayer.IsBot && plplayer.GetPhotonPlayer() != null)
				{
					plplayer.photonView.RPC("RecieveTimedMsg", plplayer.GetPhotonPlayer(), new object[]
					{
						"You have recieved a [[STR0]] from [STR1]",
						this.ItemBeingSent.GetItemName(true),
						PLNetworkManager.Instance.LocalPlayer.GetPlayerName(false)
					});
				}
			}
			// Cleared whether or not the send went ahead, so the pop-up closes either way.
			this.ItemBeingSent = null;
		}
	}

	public void ClickDiscardItem()
	{
		// Important items are refused. An equipped item is unequipped with EquipID -1 and stays
		// selected; anything else is dropped through the master client and the selection is
		// cleared.
		if (this.prevSelectedPID != null && this.TargetPlayerInventory != null && this.prevSelectedPID.Item != null && !this.prevSelectedPID.Item.ImportantItem)
		{
			if (this.prevSelectedPID.Item.EquipID >= 0)
			{
				this.TargetPlayerInventory.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, new object[]
				{
					this.prevSelectedPID.Item.NetID,
					-1
				});
				return;
			}
			this.TargetPlayerInventory.photonView.RPC("TellServerToDropItem", PhotonTargets.MasterClient, new object[]
			{
				this.prevSelectedPID.Item.NetID
			});
			if (this.TargetPlayerInventory.GetPawn() != null)
			{
				// The drop animation RPC goes only to other clients.
				this.TargetPlayerInventory.GetPawn().photonView.RPC("Anim_DropItem", PhotonTargets.Others, Array.Empty<object>());
			}
			this.prevSelectedPID = null;
		}
	}

	/// <summary>
	/// i is the 1-based slot from the pop-up labels, so i = 3 equips into EquipID 2.
	/// </summary>
	public void ClickEquipmentSlot(int i)
	{
		if (this.ItemBeingEquipped != null)
		{
			this.TargetPlayerInventory.MyInventory.photonView.RPC("ServerEquip", PhotonTargets.All, new object[]
			{
				this.ItemBeingEquipped.NetID,
				i - 1
			});
			this.ItemBeingEquipped = null;
		}
	}

	public void ClickAbandonMission()
	{
		// The request is sent only when the local player has class ID 0 and a mission is selected;
		// the master client decides the outcome.
		if (this.prevSelectedMD != null && this.prevSelectedMD.Mission != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			PLServer.Instance.photonView.RPC("AttemptAbandonMissionOfTypeID", PhotonTargets.MasterClient, new object[]
			{
				this.prevSelectedMD.Mission.MissionTypeID
			});
		}
	}

	public void EquipUnEquipComponent()
	{
		// Swapping is allowed when the ship can swap without a depot, or when any of its sensor
		// objects allows component editing.
		bool flag = false;
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			if (PLEncounterManager.Instance.PlayerShip.CanSwapComponentsWithoutDepot())
			{
				flag = true;
			}
			else
			{
				List<PLSensorObject> allSensorObjects = PLEncounterManager.Instance.PlayerShip.GetAllSensorObjects();
				for (int i = 0; i < allSensorObjects.Count; i++)
				{
					PLSensorObject plsensorObject = allSensorObjects[i];
					if (plsensorObject != null && plsensorObject.AllowsComponentEditing)
					{
						flag = true;
						break;
					}
				}
			}
		}
		// Only class ID 0 may move components; any other class gets an error message.
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			if (this.prevSelectedSCD != null && this.prevSelectedSCD.Component != null && !this.prevSelectedSCD.Component.Slot.Locked)
			{
				PLSlot slot = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(ESlotType.E_COMP_CARGO);
				PLSlot slot2 = PLEncounterManager.Instance.PlayerShip.MyStats.GetSlot(this.prevSelectedSCD.Component.ActualSlotType);
				if (slot2 != null)
				{
					if (flag)
					{
						// A component outside cargo moves to visual slot 12 when the cargo slot
						// has room. One inside cargo goes back to its ActualSlotType slot when
						// that slot has room. Otherwise a no-room error is set.
						if (!this.prevSelectedSCD.Component.InCargoSlot() && slot.Count < slot.MaxItems)
						{
							PLServer.Instance.photonView.RPC("CaptainChangeItemVisualSlot", PhotonTargets.MasterClient, new object[]
							{
								PLEncounterManager.Instance.PlayerShip.ShipID,
								this.prevSelectedSCD.Component.NetID,
								12
							});
							return;
						}
						if (this.prevSelectedSCD.Component.InCargoSlot() && slot2.Count < slot2.MaxItems)
						{
							PLServer.Instance.photonView.RPC("CaptainChangeItemVisualSlot", PhotonTargets.MasterClient, new object[]
							{
								PLEncounterManager.Instance.PlayerShip.ShipID,
								this.prevSelectedSCD.Component.NetID,
								(int)this.prevSelectedSCD.Component.ActualSlotType
							});
							return;
						}
						this.TimedErrorMsg = PLLocalize.Localize("No room for component in destination slot", false);
						return;
					}
					else
					{
						// A locked slot, a missing selection or a null slot2 ends the method with
						// no message.
						this.TimedErrorMsg = PLLocalize.Localize("Can't install/uninstall components without depot or shop", false);
					}
				}
			}
		}
		else
		{
			this.TimedErrorMsg = PLLocalize.Localize("You need to be the Captain to move components", false);
		}
	}

	public void DiscardComponent()
	{
		// Class ID 0 only, and the component must be non-important or contraband; the master
		// client carries out the flush.
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && this.prevSelectedSCD != null && this.prevSelectedSCD.Component != null && (!this.prevSelectedSCD.Component.ImportantItem || this.prevSelectedSCD.Component.Contraband))
		{
			PLServer.Instance.photonView.RPC("CaptainFlushAirlockComponent", PhotonTargets.MasterClient, new object[]
			{
				PLEncounterManager.Instance.PlayerShip.ShipID,
				this.prevSelectedSCD.Component.NetID
			});
		}
	}

	/// <summary>
	/// Groups slot types into five grids with indices 0 to 4. Any other type yields null and -1,
	/// which callers must check.
	/// </summary>
	private Transform GetComponentParent(ESlotType inSlotType, out int transformIndex)
	{
		switch (inSlotType)
		{
		case ESlotType.E_COMP_SHLD:
		case ESlotType.E_COMP_WARP:
		case ESlotType.E_COMP_REACTOR:
		case ESlotType.E_COMP_HULL:
		case ESlotType.E_COMP_O2:
		case ESlotType.E_COMP_HULLPLATING:
		case ESlotType.E_COMP_CAPTAINS_CHAIR:
		case ESlotType.E_COMP_SALVAGE_SYSTEM:
		case ESlotType.E_POWERED_ARMOR:
			transformIndex = 0;
			return this.ShipComponentsGrid_Basics;
		case ESlotType.E_COMP_SENS:
		case ESlotType.E_COMP_CPU:
		case ESlotType.E_COMP_PROGRAM:
		case ESlotType.E_COMP_SENSORDISH:
		case ESlotType.E_COMP_CLOAKING_SYS:
		case ESlotType.E_COMP_POLYTECH_MODULE:
			transformIndex = 1;
			return this.ShipComponentsGrid_Computer;
		case ESlotType.E_COMP_TURRET:
		case ESlotType.E_COMP_MAINTURRET:
		case ESlotType.E_COMP_NUCLEARDEVICE:
		case ESlotType.E_COMP_TRACKERMISSILE:
		case ESlotType.E_COMP_AUTO_TURRET:
			transformIndex = 2;
			return this.ShipComponentsGrid_Weapons;
		case ESlotType.E_COMP_CARGO:
		case ESlotType.E_COMP_HIDDENCARGO:
		case ESlotType.E_COMP_FB_RECIPE:
		case ESlotType.E_COMP_BISCUIT_BOMB:
			transformIndex = 3;
			return this.ShipComponentsGrid_Cargo;
		case ESlotType.E_COMP_THRUSTER:
		case ESlotType.E_COMP_INERTIA_THRUSTER:
		case ESlotType.E_COMP_MANEUVER_THRUSTER:
			transformIndex = 4;
			return this.ShipComponentsGrid_Thrusters;
		}
		transformIndex = -1;
		return null;
	}

	private PLShipComponent GetComponentAtSlotID(PLSlot slot, int slotIndex)
	{
		// Returns the first component whose SortID equals slotIndex, or null when none matches.
		foreach (PLShipComponent plshipComponent in slot)
		{
			if (plshipComponent.SortID == slotIndex)
			{
				return plshipComponent;
			}
		}
		return null;
	}

	private void PointerEnter_SCD(PLTabMenu.ShipComponentDisplay scd)
	{
		// Hover is ignored for the component being dragged. The frame count of the hover is
		// recorded, and the image turns white.
		if (scd.Component != PLDraggedShipCompUI.Instance.DraggedComponent)
		{
			this.HoverSCD = scd;
			this.LastHoverSCDSetTime = Time.frameCount;
			scd.Image.color = Color.white;
		}
	}

	private void PointerExit_SCD(PLTabMenu.ShipComponentDisplay scd)
	{
		// Clears only if this display is the current hover, so an exit that arrives after entering
		// another display does not wipe the new hover.
		if (scd == this.HoverSCD)
		{
			this.HoverSCD = null;
		}
	}
}
