/*
 * Counts pawn items of one type and subtype held by team-0 players or the local player, across
 * both their personal inventories and their class lockers. The objective completes when that count
 * reaches AmountNeeded or the owning mission is complete. When the mission completes, the master
 * client collects up to AmountNeeded matching item NetIDs. It then removes them on all clients by
 * RPC.
 */
using System;
using System.Collections.Generic;

public class PLMissionObjective_PickupItem : PLMissionObjective
{
	private EPawnItemType ItemTypeToPickup;

	private int SubItemType;

	public PLMissionObjective_PickupItem(EPawnItemType inItemType, int inSubItemType, int inAmountNeeded = 1)
	{
		this.ItemTypeToPickup = inItemType;
		this.SubItemType = inSubItemType;
		this.AmountNeeded = inAmountNeeded;
	}

	public override void OnMissionCompleted()
	{
		base.OnMissionCompleted();
		if (PhotonNetwork.isMasterClient)
		{
			// foundCount is shared across every player, so the total removed is capped at
			// AmountNeeded overall, not per player.
			int foundCount = 0;
			foreach (PLPlayer player in PLServer.Instance.AllPlayers)
			{
				if (player != null && ((int)player.TeamID == 0 || player == PLNetworkManager.Instance.LocalPlayer))
				{
					List<int> inventoryItemIDs = new List<int>();
					List<int> lockerItemIDs = new List<int>();
					// The class ID is range-checked before indexing ClassInfos. A player with an
					// out-of-range class has only their own inventory searched.
					if (player.GetClassID() >= 0 && player.GetClassID() < PLServer.Instance.ClassInfos.Count)
					{
						// Locker items are taken before inventory items. With 2 needed, 1 match in
						// the locker and 3 in the inventory, the locker item and 1 inventory item
						// are removed.
						foreach (PLPawnItem lockerItem in PLServer.Instance.ClassInfos[player.GetClassID()].ClassLockerInventory.AllItems)
						{
							if (foundCount < this.AmountNeeded && lockerItem != null && lockerItem.PawnItemType == this.ItemTypeToPickup && lockerItem.SubType == this.SubItemType)
							{
								lockerItemIDs.Add(lockerItem.NetID);
								foundCount++;
							}
						}
					}
					foreach (PLPawnItem inventoryItem in player.MyInventory.AllItems)
					{
						if (foundCount < this.AmountNeeded && inventoryItem != null && inventoryItem.PawnItemType == this.ItemTypeToPickup && inventoryItem.SubType == this.SubItemType)
						{
							inventoryItemIDs.Add(inventoryItem.NetID);
							foundCount++;
						}
					}
					foreach (int itemID in inventoryItemIDs)
					{
						// Removal goes out as an RPC to PhotonTargets.All, so every client drops
						// the item by its NetID.
						player.MyInventory.photonView.RPC("RemoveItemByNetID", PhotonTargets.All, new object[]
						{
							itemID
						});
					}
					foreach (int lockerItemID in lockerItemIDs)
					{
						PLServer.Instance.ClassInfos[player.GetClassID()].ClassLockerInventory.photonView.RPC("RemoveItemByNetID", PhotonTargets.All, new object[]
						{
							lockerItemID
						});
					}
				}
			}
		}
	}

	private int GetNumItemsCurrent()
	{
		int count = 0;
		if (PLServer.Instance != null)
		{
			foreach (PLPlayer player in PLServer.Instance.AllPlayers)
			{
				// The same player filter as removal is used, so counting and removal consider the
				// same holders.
				if (player != null && ((int)player.TeamID == 0 || player == PLNetworkManager.Instance.LocalPlayer))
				{
					if (player.GetClassID() >= 0 && player.GetClassID() < PLServer.Instance.ClassInfos.Count)
					{
						foreach (PLPawnItem lockerItem in PLServer.Instance.ClassInfos[player.GetClassID()].ClassLockerInventory.AllItems)
						{
							if (lockerItem != null && lockerItem.PawnItemType == this.ItemTypeToPickup && lockerItem.SubType == this.SubItemType)
							{
								count++;
							}
						}
					}
					foreach (PLPawnItem inventoryItem in player.MyInventory.AllItems)
					{
						if (inventoryItem != null && inventoryItem.PawnItemType == this.ItemTypeToPickup && inventoryItem.SubType == this.SubItemType)
						{
							count++;
						}
					}
				}
			}
		}
		return count;
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		this.AmountCompleted = this.GetNumItemsCurrent();
		// While MyMissionIsCompleted is true, the objective stays complete even after
		// OnMissionCompleted has taken the items and the count has fallen.
		this.IsCompleted = (this.AmountCompleted >= this.AmountNeeded || this.MyMissionIsCompleted);
	}
}
