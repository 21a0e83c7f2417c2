using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;

// Token: 0x02000554 RID: 1364
public partial class PLTabMenu : MonoBehaviour
{
	public PLTabMenu()
	{
	}

	private void UpdateOrderGrid()
	{
		// GetButton reports a held button, so the grid stays open only while the order button is
		// held. It is suppressed while chat input is active.
		bool shouldDisplay = PLNetworkManager.Instance.LocalPlayer != null && PLInput.Instance.GetButton(PLInputBase.EInputActionName.open_order_menu) && !PLNetworkManager.Instance.IsTyping;
		// Activation and focus run only when visibility changes, so OnToggleTabMenu and the
		// selection happen once per opening rather than every frame.
		if (OrderDisplayRoot.gameObject.activeSelf != shouldDisplay)
		{
			OrderDisplayRoot.gameObject.SetActive(shouldDisplay);
			// Reading element 0 requires the equipment button array to be non-empty.
			if (shouldDisplay && OrderDisplay_EquipmentButtons[0] != null)
			{
				OnToggleTabMenu();
				PLInput.Instance.SetSelectedGameObject(OrderDisplay_EquipmentButtons[0].gameObject, 5f);
			}
		}
		if (OrderDisplayRoot.gameObject.activeInHierarchy)
		{
			// Position is recomputed every frame while visible so the grid follows camera FOV
			// changes.
			OrderDisplayRoot.transform.localPosition = OffsetForCameraFOV();
			VRSubMenuOrderDisplayRoot.gameObject.SetActive(PLSteamVR_AllPlatforms.XRSettingsenabled);
			// The personal cloak button appears only in XR, for a local player whose RaceID is 1.
			PersonalCloakButtonRoot.gameObject.SetActive(PLSteamVR_AllPlatforms.XRSettingsenabled && PLNetworkManager.Instance.LocalPlayer != null && (int)PLNetworkManager.Instance.LocalPlayer.RaceID == 1);
		}
		// The open sound plays only on the frame the menu goes from hidden to shown. This relies
		// on the cached flag being updated right after.
		if (!cachedIsDisplayingOrderMenu && shouldDisplay)
		{
			PLMusic.PostEvent("play_sx_playermenu_open", base.gameObject);
		}
		cachedIsDisplayingOrderMenu = shouldDisplay;
		if (shouldDisplay)
		{
			for (int i = 0; i < CaptainOrderGridButtons.Length; i++)
			{
				Color color = Color.grey;
				// The button whose index equals the current captain's order ID is drawn white; all
				// others are grey. With no server, every button is grey.
				if (PLServer.Instance != null && (int)PLServer.Instance.CaptainsOrdersID == i)
				{
					color = Color.white;
				}
				// ColorBlock is a struct, so editing the cached copy has no effect until it is
				// assigned back to the button. Assigning only on change avoids rewriting the
				// button every frame.
				if (color != CaptainOrderGridButtons_CBs[i].normalColor)
				{
					CaptainOrderGridButtons_CBs[i].normalColor = color;
					CaptainOrderGridButtons[i].colors = CaptainOrderGridButtons_CBs[i];
				}
				PLGlobal.SafeLabelSetText(CaptainOrderGridLabels[i], PLInGameUI.Instance.GetTextOfCaptainOrderID(i));
			}
		}
		// The alert grid updates every frame even while the order menu is hidden. The button at
		// the ship's current alert level gets multiplier 1, the others 0.5, and all get 0.5 when
		// there is no player ship.
		for (int i = 0; i < CaptainAlertGridButtons.Length; i++)
		{
			float multiplier = 0.5f;
			if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.AlertLevel == i)
			{
				multiplier = 1f;
			}
			if (multiplier != CaptainAlertGridButtons_CBs[i].colorMultiplier)
			{
				CaptainAlertGridButtons_CBs[i].colorMultiplier = multiplier;
				CaptainAlertGridButtons[i].colors = CaptainAlertGridButtons_CBs[i];
			}
		}
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			PLPawnInventory inventory = PLNetworkManager.Instance.LocalPlayer.MyInventory;
			if (inventory != null)
			{
				for (int i = 0; i < OrderDisplay_EquipmentButtons.Length; i++)
				{
					// The label and last-shown arrays are created lazily, sized to the button
					// count, and each label is looked up once and then reused.
					if (OrderDisplay_EquipmentLabels == null)
					{
						OrderDisplay_EquipmentLabels = new Text[OrderDisplay_EquipmentButtons.Length];
						LastDisplayedItem_EquipmentLabels = new PLPawnItem[OrderDisplay_EquipmentButtons.Length];
					}
					if (OrderDisplay_EquipmentLabels[i] == null)
					{
						OrderDisplay_EquipmentLabels[i] = OrderDisplay_EquipmentButtons[i].GetComponentInChildren<Text>();
					}
					PLPawnItem item = inventory.GetItemAtEquipID(i);
					// Besides refreshing when the slot's item reference changes, roughly one frame
					// in a thousand refreshes the slot anyway. This lets a label catch up when the
					// same item object has changed its name. At 60 frames per second that averages
					// about one forced refresh every 17 seconds per slot.
					if (LastDisplayedItem_EquipmentLabels[i] != item || UnityEngine.Random.value < 0.001f)
					{
						LastDisplayedItem_EquipmentLabels[i] = item;
						// Empty equipment slots are disabled so they cannot be chosen.
						OrderDisplay_EquipmentButtons[i].interactable = item != null;
						if (item != null)
						{
							OrderDisplay_EquipmentLabels[i].text = item.GetItemName(false);
						}
						else
						{
							OrderDisplay_EquipmentLabels[i].text = string.Empty;
						}
					}
				}
				// The food list is rebuilt at most once every 3 seconds of unscaled time, so
				// changes to time scale never stall it. The buttons and SelectFoodFromOrderMenu
				// both index this list, so between rebuilds they can reflect an inventory up to 3
				// seconds old.
				if (Time.unscaledTime - LastSetupTime_sortedFoodFromLocalPlayer > 3f)
				{
					LastSetupTime_sortedFoodFromLocalPlayer = Time.unscaledTime;
					sortedFoodFromLocalPlayer.Clear();
					foreach (PLPawnItem pawnItem in inventory.AllItems)
					{
						if (pawnItem != null && pawnItem.PawnItemType == EPawnItemType.E_FOOD)
						{
							sortedFoodFromLocalPlayer.Add(pawnItem);
						}
					}
					sortedFoodFromLocalPlayer.Sort(SortFoodByHealAmt);
				}
				for (int i = 0; i < OrderDisplay_FoodButtons.Length; i++)
				{
					// Same lazy setup as the equipment labels, sized to the food button count.
					if (OrderDisplay_FoodLabels == null)
					{
						OrderDisplay_FoodLabels = new Text[OrderDisplay_FoodButtons.Length];
						LastDisplayedFood_OrderDisplay_FoodButtons = new PLPawnItem_Food[OrderDisplay_FoodButtons.Length];
					}
					if (OrderDisplay_FoodLabels[i] == null)
					{
						OrderDisplay_FoodLabels[i] = OrderDisplay_FoodButtons[i].GetComponentInChildren<Text>();
					}
					PLPawnItem_Food food = null;
					if (sortedFoodFromLocalPlayer.Count > i)
					{
						// An item flagged E_FOOD that is not a PLPawnItem_Food yields null here,
						// so its button is shown empty and disabled.
						food = sortedFoodFromLocalPlayer[i] as PLPawnItem_Food;
					}
					// Same change check as the equipment slots, including the one-in-a-thousand
					// forced refresh that keeps the name and heal text current when the food
					// reference is unchanged.
					if (LastDisplayedFood_OrderDisplay_FoodButtons[i] != food || UnityEngine.Random.value < 0.001f)
					{
						LastDisplayedFood_OrderDisplay_FoodButtons[i] = food;
						OrderDisplay_FoodButtons[i].interactable = food != null;
						if (food != null)
						{
							OrderDisplay_FoodLabels[i].text = food.GetItemName(false);
							// The "0" format rounds the heal amount to a whole number, so 12.6 is
							// shown as 13.
							OrderDisplay_FoodButtons_HealAmtLabel[i].text = food.HealAmt.ToString("0");
						}
						else
						{
							OrderDisplay_FoodLabels[i].text = string.Empty;
							OrderDisplay_FoodButtons_HealAmtLabel[i].text = string.Empty;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Comparer used to order the food list for the order menu.
	/// </summary>
	public int SortFoodByHealAmt(PLPawnItem a, PLPawnItem b)
	{
		PLPawnItem_Food foodA = a as PLPawnItem_Food;
		PLPawnItem_Food foodB = b as PLPawnItem_Food;
		if (foodA != null && foodB != null)
		{
			// Arguments are compared in reverse, so food sorts by HealAmt descending: heal amounts
			// 20, 50, 35 are shown as 50, 35, 20. When either item is not a PLPawnItem_Food, the
			// order falls back to NetID ascending. Nulls never reach here because the list
			// excludes them.
			return foodB.HealAmt.CompareTo(foodA.HealAmt);
		}
		return a.NetID.CompareTo(b.NetID);
	}

	public void SelectEquipmentFromOrderMenu(int inEquipID)
	{
		if (PLNetworkManager.Instance.LocalPlayer != null)
		{
			// If no item carries inEquipID, nothing changes and no RPC is sent.
			foreach (PLPawnItem item in PLNetworkManager.Instance.LocalPlayer.MyInventory.AllItems)
			{
				if (item != null && item.EquipID == inEquipID)
				{
					PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItemEquipID = inEquipID;
					PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItem = item;
					// The master client only changes the active item locally. Other clients also
					// report the change to the master, sending the player ID and equip ID. Either
					// way the search stops at the first item whose EquipID matches.
					if (PhotonNetwork.isMasterClient)
					{
						break;
					}
					PLServer.Instance.photonView.RPC("PlayerChangeActivePawnItem", PhotonTargets.MasterClient, new object[]
					{
						PLNetworkManager.Instance.LocalPlayer.GetPlayerID(),
						PLNetworkManager.Instance.LocalPlayer.MyInventory.ActiveItemEquipID
					});
					return;
				}
			}
		}
	}

	public void SelectFoodFromOrderMenu(int inID)
	{
		// inID is a button index into the same sorted list the food buttons were labelled from. An
		// index past the list's end is ignored. The first available action is the one sent to all
		// clients.
		if (PLNetworkManager.Instance.LocalPlayer != null && sortedFoodFromLocalPlayer.Count > inID)
		{
			PLPawnItem item = sortedFoodFromLocalPlayer[inID];
			if (item != null && item.AvailableActions.Count > 0)
			{
				PLNetworkManager.Instance.LocalPlayer.MyInventory.photonView.RPC("ItemOnAction", PhotonTargets.All, new object[]
				{
					item.NetID,
					item.AvailableActions[0]
				});
				// Zeroing the timestamp makes the elapsed-time check pass on the next frame, so
				// the list is rebuilt right after eating instead of up to 3 seconds later.
				LastSetupTime_sortedFoodFromLocalPlayer = 0f;
			}
		}
	}

	public int CurrentFramerate()
	{
		return m_CurrentFPS;
	}

	public void BotInvResetClicked()
	{
		// This restores the local player's own inventory as the target. If there is no local
		// player, the target becomes null.
		TargetPlayerInventory = PLNetworkManager.Instance.LocalPlayer;
	}

	public void BotInvClicked(int id)
	{
		// Only a local player with class ID 0 may switch inventories. The index must fall inside
		// playerForBotBtnID, which holds 4 entries, and that entry must be set.
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 && PLServer.Instance != null && playerForBotBtnID.Length > id && id >= 0 && playerForBotBtnID[id] != null)
		{
			// The target changes only if that player is still in AllPlayers. Otherwise the current
			// target is kept.
			foreach (PLPlayer player in PLServer.Instance.AllPlayers)
			{
				if (player != null && player == playerForBotBtnID[id])
				{
					TargetPlayerInventory = player;
				}
			}
		}
	}

	// Token: 0x040034B5 RID: 13493
	public float StarmapInvScaleScalar = 1f;

	// Token: 0x040034B7 RID: 13495
	private float LastTabIndexChangeTime = float.MinValue;

	// Token: 0x040034B8 RID: 13496
	private float m_LastFPSCheckTime = float.MinValue;

	// Token: 0x040034B9 RID: 13497
	[NonSerialized]
	public List<PLTabMenu.ShipComponentDisplay> allSCDs = new List<PLTabMenu.ShipComponentDisplay>();

	// Token: 0x040034B9 RID: 13497
	[NonSerialized]
	private List<PLTabMenu.ShipSlotTitleDisplay> allSSTDs = new List<PLTabMenu.ShipSlotTitleDisplay>();

	// Token: 0x040034BA RID: 13498
	[NonSerialized]
	private List<PLTabMenu.PawnItemDisplay> allPIDs = new List<PLTabMenu.PawnItemDisplay>();

	// Token: 0x040034BB RID: 13499
	[NonSerialized]
	private List<PLTabMenu.TalentDisplay> allTDs = new List<PLTabMenu.TalentDisplay>();

	// Token: 0x040034BC RID: 13500
	[NonSerialized]
	private List<PLTabMenu.MissionDisplay> allMDs = new List<PLTabMenu.MissionDisplay>();

	// Token: 0x040034BD RID: 13501
	[NonSerialized]
	private List<PLTabMenu.PrioritiesDisplay> allPDs = new List<PLTabMenu.PrioritiesDisplay>();

	// Token: 0x040034BE RID: 13502
	[NonSerialized]
	private List<PLTabMenu.MetadataDisplay> allMetaDs = new List<PLTabMenu.MetadataDisplay>();

	// Token: 0x040034BF RID: 13503
	public List<PLTabMenu.PawnItemDisplay> DisplayedPIDS_Container = new List<PLTabMenu.PawnItemDisplay>();

	// Token: 0x040034C0 RID: 13504
	public List<PLTabMenu.PawnItemDisplay> DisplayedPIDS_MyInventory = new List<PLTabMenu.PawnItemDisplay>();

	// Token: 0x040034C1 RID: 13505
	private string m_TimedErrorMsg = "";

	// Token: 0x040034C2 RID: 13506
	private float m_LastTimedErrorMsgEditTime = float.MinValue;

	// Token: 0x040034D3 RID: 13523
	private bool labelInStarmapMode = true;

	// Token: 0x040034D5 RID: 13525
	private bool[] subTabActiveStates = new bool[5];

	// Token: 0x040034D6 RID: 13526
	private int LastSelectedSCDSetTime = int.MinValue;

	// Token: 0x040034D7 RID: 13527
	private int LastSelectedPIDSetTime = int.MinValue;

	// Token: 0x040034D8 RID: 13528
	public List<PLTabMenu.ProgramMetadataDisplay> ProgramMetaDataDisplays = new List<PLTabMenu.ProgramMetadataDisplay>();

	// Token: 0x040034D9 RID: 13529
	public List<PLTabMenu.ProgramMetadataDisplay> ProcessedMetaDataDisplays = new List<PLTabMenu.ProgramMetadataDisplay>();

	// Token: 0x040034DA RID: 13530
	public List<PLTabMenu.ProgramMetadataDisplay> ToDeleteMetaDataDisplays = new List<PLTabMenu.ProgramMetadataDisplay>();

	// Token: 0x040034DB RID: 13531
	private List<Button> CustomEventOverrideBtns = new List<Button>();

	// Token: 0x040034DC RID: 13532
	private int LastSelectedMDSetTime = int.MinValue;

	// Token: 0x040034DD RID: 13533
	public List<DisplayOrder> Overview_AllDisplayedOrders = new List<DisplayOrder>();

	// Token: 0x040034DE RID: 13534
	public bool ShouldRecreateLocalInventory = true;

	// Token: 0x040034DF RID: 13535
	private List<Text> Inv_LocalPlayerInvLines = new List<Text>();

	// Token: 0x040034E0 RID: 13536
	private List<DisplayInvLine> Inv_TargetInvLines = new List<DisplayInvLine>();

	// Token: 0x040034E1 RID: 13537
	private List<PLItemActionBtn> Inv_ItemActionBtns = new List<PLItemActionBtn>();

	// Token: 0x040034E2 RID: 13538
	private List<PLPlayer> SendPlayerTargets = new List<PLPlayer>();

	// Token: 0x040034E3 RID: 13539
	private List<PLTabMenu.ShipComponentDisplay> processedSCDs = new List<PLTabMenu.ShipComponentDisplay>();

	// Token: 0x040034E4 RID: 13540
	private PLPlayer[] playerForBotBtnID = new PLPlayer[4];

	// Token: 0x040034E5 RID: 13541
	private List<PLTabMenu.PrioritiesDisplay> SortedPDs = new List<PLTabMenu.PrioritiesDisplay>();

	// Token: 0x040034E6 RID: 13542
	private bool Starmap_ShowShops = true;

	// Token: 0x040034E7 RID: 13543
	private bool Starmap_ShowCommanders = true;

	// Token: 0x040034E8 RID: 13544
	private bool Starmap_ShowMissions = true;

	// Token: 0x040034E9 RID: 13545
	private bool Starmap_ShowWarpNetwork = true;

	// Token: 0x040034EA RID: 13546
	public List<DisplayStarmapPoint> AllDSPs = new List<DisplayStarmapPoint>();

	// Token: 0x040034EB RID: 13547
	private float Starmap_ZoomLevel = 1f;

	// Token: 0x040034EC RID: 13548
	public List<DisplayStarmapPoint> m_DSPsInView = new List<DisplayStarmapPoint>();

	// Token: 0x040034ED RID: 13549
	public List<PLSectorInfo> m_SectorsInView = new List<PLSectorInfo>();

	// Token: 0x040034EE RID: 13550
	private List<UISprite> m_AllLineSpritesForCurrentShipPath = new List<UISprite>();

	// Token: 0x040034EF RID: 13551
	private List<UISprite> m_AllLineSpritesForLongRangeWarpNetwork = new List<UISprite>();

	// Token: 0x040034F0 RID: 13552
	private List<UISprite> m_AllBGLineSpritesForLongRangeWarpNetwork = new List<UISprite>();

	// Token: 0x040034F1 RID: 13553
	public float Starmap_LastClickStartTime = float.MinValue;

	// Token: 0x040034F2 RID: 13554
	public float Starmap_LastRightClickStartTime = float.MinValue;

	// Token: 0x040034F3 RID: 13555
	private float Starmap_LastUpdateDSPInViewList = float.MinValue;

	// Token: 0x040034F4 RID: 13556
	private int OrdersListSelectedPlayerID = -1;

	// Token: 0x040034F5 RID: 13557
	private int OrdersListCreatedForClassID = -1;

	// Token: 0x040034F6 RID: 13558
	private int TalentsListCreatedForClassID = -1;

	// Token: 0x040034F7 RID: 13559
	public float galaxyUIScalar = 1024f;

	// Token: 0x040034F8 RID: 13560
	public float warpRangeUIScalar = 20f;

	// Token: 0x040034F9 RID: 13561
	private int Starmap_DepthCounter = 7000;

	// Token: 0x040034FA RID: 13562
	private List<PLTabMenu.AIFileDisplay> displayedAIFileDisplays = new List<PLTabMenu.AIFileDisplay>();

	// Token: 0x040034FB RID: 13563
	private List<PLTabMenu.AIFileDisplay> processedAIFileDisplays = new List<PLTabMenu.AIFileDisplay>();

	// Token: 0x040034FC RID: 13564
	private List<PLTabMenu.AIFileDisplay> toDeleteAIFileDisplays = new List<PLTabMenu.AIFileDisplay>();

	// Token: 0x040034FD RID: 13565
	private List<PLTabMenu.PriorityOverrideDisplay> allPDOverrideDisplays = new List<PLTabMenu.PriorityOverrideDisplay>();

	// Token: 0x040034FE RID: 13566
	private List<PLTabMenu.PriorityOverrideDisplay> processedPDOverrides = new List<PLTabMenu.PriorityOverrideDisplay>();

	// Token: 0x040034FF RID: 13567
	private List<PLTabMenu.PriorityOverrideDisplay> PDOverridesToDelete = new List<PLTabMenu.PriorityOverrideDisplay>();

	// Token: 0x04003500 RID: 13568
	private int AIPageIndex = 5;

	// Token: 0x04003501 RID: 13569
	private float LastXAxisNavigationChangeTime = float.MinValue;

	// Token: 0x04003502 RID: 13570
	private PLCachedFormatString<char, string> cTargetedShipText = new PLCachedFormatString<char, string>("", '\0', "");

	// Token: 0x04003503 RID: 13571
	private PLCachedFormatString<int, int> cCrew_AllowanceText = new PLCachedFormatString<int, int>("", int.MinValue, int.MinValue);

	// Token: 0x04003504 RID: 13572
	private PLCachedFormatString<int> cCrew_CreditsCount = new PLCachedFormatString<int>("{0}", int.MinValue);

	// Token: 0x04003505 RID: 13573
	private PLCachedFormatString<int> cCrew_CrewLevel = new PLCachedFormatString<int>("{0}", int.MinValue);

	// Token: 0x04003506 RID: 13574
	private PLCachedFormatString<int, int> cCrew_CrewXP = new PLCachedFormatString<int, int>("{0} / {1}", int.MinValue, int.MinValue);

	// Token: 0x04003507 RID: 13575
	private PLCachedFormatString<float> cCrew_Chaos = new PLCachedFormatString<float>("{0:F1}", float.MinValue);

	// Token: 0x04003508 RID: 13576
	private PLCachedFormatString<float, float, string> cMyInvWeight = new PLCachedFormatString<float, float, string>("{2}:  {0:F1} / {1:F1}", float.MinValue, float.MinValue, "WEIGHT");

	// Token: 0x04003509 RID: 13577
	public bool TEMP_RunSubupdates = true;

	// Token: 0x0400350A RID: 13578
	public Vector3 DefaultShipCompGridLocalPosition = new Vector3(-275f, 300f, 0f);

	// Token: 0x0400350B RID: 13579
	private List<Image> FragmentBGCirles = new List<Image>();

	// Token: 0x0400350C RID: 13580
	private List<Image> FragmentBGCirlesInner = new List<Image>();

	// Token: 0x0400350D RID: 13581
	private List<PLTabMenu.FragmentVisual> FragmentVisuals = new List<PLTabMenu.FragmentVisual>();

	// Token: 0x0400350F RID: 13583
	private int m_cachedSelectedPriority = -1;

	// Token: 0x04003510 RID: 13584
	private int m_cachedSelectedPriority_Type = -1;

	// Token: 0x04003511 RID: 13585
	private bool firstFrameCategory = true;

	// Token: 0x04003512 RID: 13586
	private bool firstFrameTabs = true;

	// Token: 0x04003513 RID: 13587
	private bool firstFrameMissions = true;

	// Token: 0x04003515 RID: 13589
	private List<PLTabMenu.MetadataDisplay> processedMetaDs = new List<PLTabMenu.MetadataDisplay>();

	// Token: 0x04003516 RID: 13590
	private List<PLTabMenu.MetadataDisplay> toDeleteMetaDs = new List<PLTabMenu.MetadataDisplay>();

	// Token: 0x04003517 RID: 13591
	private List<PLPawnItem> sortedFoodFromLocalPlayer = new List<PLPawnItem>();

	// Token: 0x02000555 RID: 1365
	public class ShipComponentDisplay
	{
		// Token: 0x06004B02 RID: 19202 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public ShipComponentDisplay()
		{
		}

		// Token: 0x04003519 RID: 13593
		public PLSlot Slot;

		// Token: 0x0400351A RID: 13594
		public int SlotIndex;

		// Token: 0x0400351B RID: 13595
		public PLShipComponent Component;

		// Token: 0x0400351C RID: 13596
		public Image Image;

		// Token: 0x0400351D RID: 13597
		public Button Button;
	}

	// Token: 0x02000556 RID: 1366
	public class ShipSlotTitleDisplay
	{
		// Token: 0x06004B03 RID: 19203 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public ShipSlotTitleDisplay()
		{
		}

		// Token: 0x0400351E RID: 13598
		public bool Processed;

		// Token: 0x0400351F RID: 13599
		public PLSlot Slot;

		// Token: 0x04003520 RID: 13600
		public Text Title;

		// Token: 0x04003521 RID: 13601
		public Image LockedIcon;
	}

	// Token: 0x02000557 RID: 1367
	public class PawnItemDisplay
	{
		// Token: 0x06004B04 RID: 19204 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public PawnItemDisplay()
		{
		}

		// Token: 0x04003522 RID: 13602
		public PLPawnItem Item;

		// Token: 0x04003523 RID: 13603
		public Image Image;

		// Token: 0x04003524 RID: 13604
		public Button Button;

		// Token: 0x04003525 RID: 13605
		public Text Name;
	}

	// Token: 0x02000558 RID: 1368
	public class TalentDisplay
	{
		// Token: 0x06004B05 RID: 19205 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public TalentDisplay()
		{
		}

		// Token: 0x04003526 RID: 13606
		public PLPlayer Player;

		// Token: 0x04003527 RID: 13607
		public ETalents MyType;

		// Token: 0x04003528 RID: 13608
		public Text Name;

		// Token: 0x04003529 RID: 13609
		public Text Desc;

		// Token: 0x0400352A RID: 13610
		public Image BG;

		// Token: 0x0400352B RID: 13611
		public Image[] Ranks;

		// Token: 0x0400352C RID: 13612
		public bool Available;
	}

	// Token: 0x02000559 RID: 1369
	public class MissionDisplay
	{
		// Token: 0x06004B06 RID: 19206 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public MissionDisplay()
		{
		}

		// Token: 0x0400352D RID: 13613
		public PLMissionBase Mission;

		// Token: 0x0400352E RID: 13614
		public Image BG;

		// Token: 0x0400352F RID: 13615
		public Text Name;

		// Token: 0x04003530 RID: 13616
		public Text Desc;

		// Token: 0x04003531 RID: 13617
		public Text Difficulty;
	}

	// Token: 0x0200055A RID: 1370
	public class PrioritiesDisplay
	{
		// Token: 0x06004B07 RID: 19207 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public PrioritiesDisplay()
		{
		}

		// Token: 0x04003532 RID: 13618
		public PLPlayer Player;

		// Token: 0x04003533 RID: 13619
		public AIPriority AIPriority;

		// Token: 0x04003534 RID: 13620
		public int PriorityType;

		// Token: 0x04003535 RID: 13621
		public Text Name;

		// Token: 0x04003536 RID: 13622
		public Text Priority;

		// Token: 0x04003537 RID: 13623
		public Text ClassSpecific;

		// Token: 0x04003538 RID: 13624
		public Image BG;

		// Token: 0x04003539 RID: 13625
		public int RenderedBeforeCount;

		// Token: 0x0400353A RID: 13626
		public int Depth;
	}

	// Token: 0x0200055B RID: 1371
	public class ProgramMetadataDisplay
	{
		// Token: 0x06004B08 RID: 19208 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public ProgramMetadataDisplay()
		{
		}

		// Token: 0x0400353B RID: 13627
		public GameObject Root;

		// Token: 0x0400353C RID: 13628
		public Text Name;

		// Token: 0x0400353D RID: 13629
		public Button[] PriorityBtns;

		// Token: 0x0400353E RID: 13630
		public Image[] PriorityImages;

		// Token: 0x0400353F RID: 13631
		public byte Program;
	}

	// Token: 0x0200055C RID: 1372
	public class MetadataDisplay
	{
		// Token: 0x06004B09 RID: 19209 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public MetadataDisplay()
		{
		}

		// Token: 0x04003540 RID: 13632
		public PLPriorityMetadata Data;

		// Token: 0x04003541 RID: 13633
		public RectTransform Root;

		// Token: 0x04003542 RID: 13634
		public Text Name;

		// Token: 0x04003543 RID: 13635
		public Text DataText;

		// Token: 0x04003544 RID: 13636
		public Image ToggleImage;
	}

	// Token: 0x0200055D RID: 1373
	public class AIFileDisplay
	{
		// Token: 0x06004B0A RID: 19210 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public AIFileDisplay()
		{
		}

		// Token: 0x04003545 RID: 13637
		public string FileName;

		// Token: 0x04003546 RID: 13638
		public Transform Root;

		// Token: 0x04003547 RID: 13639
		public DateTime SavedTime;

		// Token: 0x04003548 RID: 13640
		public Text NameLabel;

		// Token: 0x04003549 RID: 13641
		public Text TimeLabel;

		// Token: 0x0400354A RID: 13642
		public Button DeleteBtn;
	}

	// Token: 0x0200055E RID: 1374
	public class PriorityOverrideDisplay
	{
		// Token: 0x06004B0B RID: 19211 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public PriorityOverrideDisplay()
		{
		}

		// Token: 0x0400354B RID: 13643
		public PLAIPriorityOverride Override;

		// Token: 0x0400354C RID: 13644
		public int PriorityIndex;

		// Token: 0x0400354D RID: 13645
		public GameObject Root;

		// Token: 0x0400354E RID: 13646
		public Text OverrideName;

		// Token: 0x0400354F RID: 13647
		public Image[] PriorityImages;

		// Token: 0x04003550 RID: 13648
		public Button Up;

		// Token: 0x04003551 RID: 13649
		public Button Down;

		// Token: 0x04003552 RID: 13650
		public Button Delete;

		// Token: 0x04003553 RID: 13651
		public Button EditX;

		// Token: 0x04003554 RID: 13652
		public Button Invert;

		// Token: 0x04003555 RID: 13653
		public InputField InputField;

		// Token: 0x04003556 RID: 13654
		public bool Extended;
	}

	// Token: 0x02000583 RID: 1411
	private class FragmentVisual
	{
		// Token: 0x06004BB6 RID: 19382 RVA: 0x0003CEAB File Offset: 0x0003B0AB
		public FragmentVisual()
		{
		}

		// Token: 0x040035EB RID: 13803
		public GameObject Root;

		// Token: 0x040035EC RID: 13804
		public RectTransform PSBG;

		// Token: 0x040035ED RID: 13805
		public Material PSBGMaterial;

		// Token: 0x040035EE RID: 13806
		public Color PSBGDefColor;

		// Token: 0x040035EF RID: 13807
		public Text Desc;

		// Token: 0x040035F0 RID: 13808
		public Text Title;

		// Token: 0x040035F1 RID: 13809
		public Image TitleShadow;

		// Token: 0x040035F2 RID: 13810
		public int FragmentID;
	}
}
