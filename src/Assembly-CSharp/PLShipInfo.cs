/*
 * Runs the in-world upgrade and salvage panels of a ship and syncs player-dropped items over the
 * network. Each frame, the three Update…UI methods pick a component or item, build before and
 * after preview copies from its hash, and fill labels, icons and buttons. Most label writes are
 * guarded by cached values so that text is rewritten only on change. RPC handlers move a pawn item
 * into and out of a weapons locker, where it is held only as a hash. AttemptWeapItemUpgrade spends
 * upgrade materials and swaps that hash for the preview's, which the weapons panel then detects
 * and rebuilds from. The dropped-item list is replayed to each newly connected player one entry at
 * a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PLShipInfo : PLShipInfoBase
{
	/// <summary>
	/// Returns a shared list that is rebuilt at most once per second and is otherwise handed back
	/// unchanged, so callers get the same instance every time and must not keep edits to it. The
	/// reactor and shield generator come first, followed by every warp, CPU, hull, turret, main
	/// turret, thruster, inertia thruster, maneuver thruster and sensor component, in that order.
	/// Indexes such as UpgradeComp_ID point into this order.
	/// </summary>
	private List<PLShipComponent> GetUpgradableComponents()
	{
		// Unity's overloaded equality makes `this == null` true for a destroyed component, so a
		// destroyed ship or one with no stats yields null rather than throwing.
		bool flag = this == null || this.MyStats == null;
		List<PLShipComponent> result;
		if (flag)
		{
			result = null;
		}
		else
		{
			bool flag2 = Time.time - this.m_lastCachedUpgradableComponentsTime > 1f;
			if (flag2)
			{
				this.m_lastCachedUpgradableComponentsTime = Time.time;
				// The list is cleared and refilled in place, so every earlier caller still holding
				// it sees the new contents.
				this.m_CachedUpgradableComponents.Clear();
				this.m_CachedUpgradableComponents.Add(this.MyStats.GetShipComponent<PLReactor>(ESlotType.E_COMP_REACTOR, false));
				this.m_CachedUpgradableComponents.Add(this.MyStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_WARP, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_HULL, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_TURRET, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_MAINTURRET, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_THRUSTER, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_INERTIA_THRUSTER, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_MANEUVER_THRUSTER, false));
				this.m_CachedUpgradableComponents.AddRange(this.MyStats.GetComponentsOfType(ESlotType.E_COMP_SENS, false));
				// The two single-slot lookups can return null when a slot is empty, so nulls are
				// stripped to keep every entry usable by index.
				this.m_CachedUpgradableComponents.RemoveAll((PLShipComponent item) => item == null);
			}
			result = this.m_CachedUpgradableComponents;
		}
		return result;
	}

	/// <summary>
	/// Material cost grows slightly faster than linearly with market price. Worked example: price
	/// 5500 gives 5500/5500 = 1, 1^1.1 = 1, rounded 1, plus 2 = 3. Price 22000 gives 4^1.1 ≈ 4.59,
	/// rounded 5, plus 2 = 7. A price of 0 still costs the base 2.
	/// </summary>
	private int GetMatCostForComp(PLShipComponent shipComp)
	{
		int num = 2 + Mathf.RoundToInt(Mathf.Pow(shipComp.GetScaledMarketPrice(false) / 5500f, 1.1f));
		return num;
	}

	/// <summary>
	/// Same curve as for ship components, with a smaller base and divisor. Price 1300 gives 1 + 1 =
	/// 2. Price 13000 gives 10^1.1 ≈ 12.59, rounded 13, plus 1 = 14.
	/// </summary>
	private int GetMatCostForItem(PLPawnItem shipComp)
	{
		int num = 1 + Mathf.RoundToInt(Mathf.Pow(shipComp.GetScaledMarketPrice(false) / 1300f, 1.1f));
		return num;
	}

	/// <summary>
	/// The cap starts at 4 and each installed CPU adds its own boost. For example, two CPUs with
	/// boosts 1 and 2 give 7. Empty CPU slots add nothing.
	/// </summary>
	private int GetMaxItemUpgradeLevel()
	{
		int num = 4;
		foreach (PLShipComponent plshipComponent in this.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false))
		{
			bool flag = plshipComponent != null;
			if (flag)
			{
				num += (plshipComponent as PLCPU).MaxPawnItemUpgradeLevelBoost;
			}
		}
		return num;
	}

	/// <summary>
	/// Same summing rule as the item cap, starting from 8 and adding each CPU's component-level
	/// boost.
	/// </summary>
	private int GetMaxCompUpgradeLevel()
	{
		int num = 8;
		foreach (PLShipComponent plshipComponent in this.MyStats.GetComponentsOfType(ESlotType.E_COMP_CPU, false))
		{
			bool flag = plshipComponent != null;
			if (flag)
			{
				num += (plshipComponent as PLCPU).MaxCompUpgradeLevelBoost;
			}
		}
		return num;
	}

	/// <summary>
	/// Uses the viewed pawn when one exists, so spectating a pawn counts as being aboard that
	/// pawn's ship. It matches either the pawn's current interior or its CurrentShip. With no
	/// viewed pawn, only the local player's current interior is compared.
	/// </summary>
	public bool LocalPlayerOnboard()
	{
		bool flag = PLNetworkManager.Instance.ViewedPawn != null;
		bool result;
		if (flag)
		{
			result = (PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI == this.MyTLI || PLNetworkManager.Instance.ViewedPawn.CurrentShip == this);
		}
		else
		{
			bool flag2 = PLNetworkManager.Instance.LocalPlayer != null;
			result = (flag2 && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI == this.MyTLI);
		}
		return result;
	}

	/// <summary>
	/// Drives the engineer's component upgrade panel. The panel shows only when the camera is in
	/// "LocalPawn" mode and switchboard status 0 is on; otherwise the method returns without
	/// touching any widget.
	/// </summary>
	private void UpdateEngineerUpgradeUI()
	{
		bool flag = this.EngUpgradeUIWorldRoot == null;
		if (!flag)
		{
			List<PLShipComponent> upgradableComponents = this.GetUpgradableComponents();
			// A nearby repair depot, known from the flight AI's cached list, is required for the
			// upgrade button to be shown in the active colour.
			bool flag2 = this.MyFlightAI != null && this.MyFlightAI.cachedRepairDepotList.Count > 0;
			bool flag3 = PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn";
			if (!flag3)
			{
				bool flag4 = this.StartupSwitchBoard == null || !this.StartupSwitchBoard.GetLateStatus(0);
				if (!flag4)
				{
					PLShipComponent plshipComponent = null;
					bool flag5 = upgradableComponents != null;
					if (flag5)
					{
						// UpgradeComp_ID wraps in both directions. With 5 components, -1 becomes 4
						// and 5 becomes 0. With an empty list, -1 stays -1 and no component is
						// selected.
						bool flag6 = this.UpgradeComp_ID < 0;
						if (flag6)
						{
							this.UpgradeComp_ID = upgradableComponents.Count - 1;
						}
						bool flag7 = this.UpgradeComp_ID >= upgradableComponents.Count;
						if (flag7)
						{
							this.UpgradeComp_ID = 0;
						}
						bool flag8 = this.UpgradeComp_ID >= 0 && upgradableComponents.Count > this.UpgradeComp_ID;
						if (flag8)
						{
							plshipComponent = upgradableComponents[this.UpgradeComp_ID];
						}
						else
						{
							plshipComponent = null;
						}
						bool flag9 = upgradableComponents == null;
						if (flag9)
						{
							this.UpgradeComp_ID = -1;
						}
						// Catches the case where wrapping left the ID at -1 but components exist
						// again, and falls back to the first one.
						bool flag10 = this.UpgradeComp_ID == -1 && upgradableComponents.Count > 0;
						if (flag10)
						{
							this.UpgradeComp_ID = 0;
							plshipComponent = upgradableComponents[this.UpgradeComp_ID];
						}
					}
					int maxCompUpgradeLevel = this.GetMaxCompUpgradeLevel();
					bool flag11 = false;
					// The details are hidden for 0.5 seconds after a local upgrade attempt and
					// whenever nothing is selected.
					bool flag12 = this.UpgradeComp_ID != -1 && plshipComponent != null && Time.time - this.LastLocalCompUpgradeAttemptTime > 0.5f;
					if (flag12)
					{
						// The preview is rebuilt only when the selected component's hash differs
						// from the one last previewed, so the work below, including the cost and
						// button colour, does not run every frame.
						bool flag13 = this.EngUpgrade_PreviewStatsComp == null || this.EngUpgrade_PreviewStatsComp_BaseCompHash != plshipComponent.getHash();
						if (flag13)
						{
							this.EngUpgrade_PreviewStatsComp_BaseCompHash = plshipComponent.getHash();
							this.EngUpgrade_PreviewStatsComp = null;
							this.EngUpgrade_PreviewStatsCompBefore = null;
							// Two fresh copies are built from the same hash: this one gets Level+1
							// to show the after-upgrade stats. Both are attached to this ship's
							// stats and ticked and updated once so their stat lines are computed
							// before being read.
							this.EngUpgrade_PreviewStatsComp = (PLWare.CreateFromHash(1, (int)plshipComponent.getHash()) as PLShipComponent);
							this.EngUpgrade_PreviewStatsComp.Level++;
							this.EngUpgrade_PreviewStatsComp.ShipStats = this.MyStats;
							this.EngUpgrade_PreviewStatsComp.Tick();
							this.EngUpgrade_PreviewStatsComp.Update();
							this.EngUpgrade_PreviewStatsCompBefore = (PLWare.CreateFromHash(1, (int)plshipComponent.getHash()) as PLShipComponent);
							this.EngUpgrade_PreviewStatsCompBefore.ShipStats = this.MyStats;
							this.EngUpgrade_PreviewStatsCompBefore.Tick();
							this.EngUpgrade_PreviewStatsCompBefore.Update();
							int num = 0;
							bool flag14 = PLServer.Instance != null && this.EngUpgrade_PreviewStatsComp != null;
							if (flag14)
							{
								num = this.GetMatCostForComp(plshipComponent);
							}
							PLGlobal.SafeLabelSetText(this.EngUpgrade_ShipCompName, PLLocalize.Localize(this.EngUpgrade_PreviewStatsCompBefore.Name, false));
							PLGlobal.SafeLabelSetText(this.EngUpgrade_CostLabel, num.ToString());
							PLGlobal.SafeLabelSetText(this.EngUpgrade_ShipCompStatType, this.EngUpgrade_PreviewStatsCompBefore.GetExtraLineLeft() + "\n" + this.EngUpgrade_PreviewStatsCompBefore.GetStatLineLeft());
							PLGlobal.SafeLabelSetText(this.EngUpgrade_ShipCompStatBefore, this.EngUpgrade_PreviewStatsCompBefore.GetExtraLineRight() + "\n" + this.EngUpgrade_PreviewStatsCompBefore.GetStatLineRight());
							PLGlobal.SafeLabelSetText(this.EngUpgrade_ShipCompStatAfter, this.EngUpgrade_PreviewStatsComp.GetExtraLineRight() + "\n" + this.EngUpgrade_PreviewStatsComp.GetStatLineRight());
							// The button is coloured as usable only if a repair depot is present,
							// enough materials are held, and the component is still below the
							// level cap.
							bool flag15 = PLServer.Instance != null && flag2 && num <= (int)PLServer.Instance.CurrentUpgradeMats && plshipComponent.Level < maxCompUpgradeLevel;
							if (flag15)
							{
								this.EngUpgradeBtnImage.color = PLGlobal.Instance.ClassColors[4];
							}
							else
							{
								this.EngUpgradeBtnImage.color = Color.grey;
							}
							// The texture is compared first so it is reassigned only when it
							// changes.
							bool flag16 = this.EngUpgrade_CompIconImage.texture != plshipComponent.IconTexture();
							if (flag16)
							{
								this.EngUpgrade_CompIconImage.texture = plshipComponent.IconTexture();
							}
						}
						bool flag17 = PLServer.Instance != null;
						if (flag17)
						{
							// The material count is refreshed every frame while a component is
							// shown, unlike the cached labels above.
							PLGlobal.SafeLabelSetText(this.EngUpgrade_CurrentUpgradeMatsLabel, PLServer.Instance.CurrentUpgradeMats.ToString());
						}
						flag11 = true;
					}
					this.EngUpgrade_ShipCompName.enabled = flag11;
					this.EngUpgrade_CostLabel.enabled = flag11;
					this.EngUpgrade_ShipCompStatType.enabled = flag11;
					this.EngUpgrade_ShipCompStatBefore.enabled = flag11;
					// The after column stays visible while the preview level is at most cap+1,
					// meaning the current level is at most the cap. With a cap of 8, a level-8
					// part shows its level-9 preview, but a level-9 part hides it.
					this.EngUpgrade_ShipCompStatAfter.enabled = (flag11 && this.EngUpgrade_PreviewStatsComp != null && this.EngUpgrade_PreviewStatsComp.Level <= maxCompUpgradeLevel + 1);
					this.EngUpgrade_CompIconImage.enabled = flag11;
					this.EngUpgrade_CostLabelImage.enabled = flag11;
					bool flag18 = this.EngUpgradeBtnImage != null;
					if (flag18)
					{
						PLGlobal.SafeGameObjectSetActive(this.EngUpgradeBtnImage.gameObject, flag11);
					}
				}
			}
		}
	}

	/// <summary>
	/// Drives the weapons item-upgrade panel. It requires the local player aboard, the "LocalPawn"
	/// camera mode and switchboard status 0. Preview rebuilding is keyed on the locker hash
	/// changing, while the cost, material count and message labels are written only when their
	/// cached values differ.
	/// </summary>
	private void UpdateWeaponsUpgradeUI()
	{
		bool flag = this.WeapUpgradeUIWorldRoot == null;
		if (!flag)
		{
			bool flag2 = !this.LocalPlayerOnboard();
			if (!flag2)
			{
				bool flag3 = PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn";
				if (!flag3)
				{
					bool flag4 = this.StartupSwitchBoard == null || !this.StartupSwitchBoard.GetLateStatus(0);
					if (!flag4)
					{
						// The Internal copy records the hash the preview was last built for. Any
						// change to the locker hash, whether placing, taking or upgrading an item,
						// triggers one rebuild.
						bool flag5 = this.m_WeapUpgrade_PawnItemInLockerHash != this.WeapUpgrade_PawnItemInLockerHash_Internal;
						if (flag5)
						{
							this.WeapUpgrade_PawnItemInLockerHash_Internal = this.m_WeapUpgrade_PawnItemInLockerHash;
							this.m_WeapUpgrade_PreviewItem = null;
							this.WeapUpgrade_BaseItem = null;
							bool flag6 = this.m_WeapUpgrade_VisualPreviewObject != null;
							if (flag6)
							{
								// The old 3D model is destroyed before a new one may be spawned,
								// so at most one preview object exists at a time.
								UnityEngine.Object.Destroy(this.m_WeapUpgrade_VisualPreviewObject);
							}
							// A hash of 0 means the locker is empty. Both items then stay null and
							// the detail widgets below are hidden.
							bool flag7 = this.m_WeapUpgrade_PawnItemInLockerHash > 0U;
							if (flag7)
							{
								this.m_WeapUpgrade_PreviewItem = (PLWare.CreateFromHash(0, (int)this.m_WeapUpgrade_PawnItemInLockerHash) as PLPawnItem);
								this.WeapUpgrade_BaseItem = (PLWare.CreateFromHash(0, (int)this.m_WeapUpgrade_PawnItemInLockerHash) as PLPawnItem);
								bool flag8 = this.m_WeapUpgrade_PreviewItem != null;
								if (flag8)
								{
									this.m_WeapUpgrade_PreviewItem.Level++;
								}
								bool flag9 = this.WeapUpgrade_BaseItem != null;
								if (flag9)
								{
									// The model is parented to the panel root at a fixed local
									// offset and a scale of 500. Every child transform gets layer
									// 11 so the whole hierarchy renders the same way.
									this.m_WeapUpgrade_VisualPreviewObject = UnityEngine.Object.Instantiate<GameObject>(this.WeapUpgrade_BaseItem.GetVisualPrefab(), this.WeapUpgradeUIWorldRoot.transform);
									bool flag10 = this.m_WeapUpgrade_VisualPreviewObject != null;
									if (flag10)
									{
										this.m_WeapUpgrade_VisualPreviewObject.transform.localPosition = new Vector3(0f, -250f, -150f);
										this.m_WeapUpgrade_VisualPreviewObject.transform.localRotation = Quaternion.identity;
										this.m_WeapUpgrade_VisualPreviewObject.transform.localScale = Vector3.one * 500f;
										Transform[] componentsInChildren = this.m_WeapUpgrade_VisualPreviewObject.GetComponentsInChildren<Transform>();
										foreach (Transform transform in componentsInChildren)
										{
											transform.gameObject.layer = 11;
										}
									}
								}
								bool flag11 = this.WeapUpgrade_BaseItem != null && this.m_WeapUpgrade_PreviewItem != null;
								if (flag11)
								{
									PLGlobal.SafeLabelSetText(this.WeapUpgrade_ShipCompStatType, this.WeapUpgrade_BaseItem.GetExtraLineLeft() + "\n" + this.WeapUpgrade_BaseItem.GetStatLineLeft());
									PLGlobal.SafeLabelSetText(this.WeapUpgrade_ShipCompStatBefore, this.WeapUpgrade_BaseItem.GetExtraLineRight() + "\n" + this.WeapUpgrade_BaseItem.GetStatLineRight());
									PLGlobal.SafeLabelSetText(this.WeapUpgrade_ShipCompStatAfter, this.m_WeapUpgrade_PreviewItem.GetExtraLineRight() + "\n" + this.m_WeapUpgrade_PreviewItem.GetStatLineRight());
								}
								bool flag12 = this.WeapUpgrade_BaseItem != null && this.m_WeapUpgrade_PreviewItem != null;
								if (flag12)
								{
									bool flag13 = this.WeapUpgrade_PreviewItem != null && this.WeapUpgrade_PreviewItem.Level <= this.GetMaxItemUpgradeLevel() + 1;
									if (flag13)
									{
										PLGlobal.SafeLabelSetText(this.WeapUpgrade_ItemName, this.WeapUpgrade_BaseItem.GetItemName(false) + "   ->   " + this.m_WeapUpgrade_PreviewItem.GetItemName(false));
									}
									else
									{
										PLGlobal.SafeLabelSetText(this.WeapUpgrade_ItemName, this.WeapUpgrade_BaseItem.GetItemName(false));
									}
								}
								else
								{
									PLGlobal.SafeLabelSetText(this.WeapUpgrade_ItemName, PLLocalize.Localize("No Item", false));
								}
							}
						}
						// The cost is recomputed every frame, but the label is written only when
						// the value differs from the last one displayed.
						int num2 = 0;
						bool flag14 = PLServer.Instance != null && this.WeapUpgrade_BaseItem != null;
						if (flag14)
						{
							num2 = this.GetMatCostForItem(this.WeapUpgrade_BaseItem);
						}
						bool flag15 = this.m_WeapUpgrade_VisualPreviewObject != null;
						if (flag15)
						{
							// Spins the preview model at 10 degrees per second about its local Y
							// axis.
							this.m_WeapUpgrade_VisualPreviewObject.transform.Rotate(0f, Time.deltaTime * 10f, 0f, Space.Self);
						}
						bool flag16 = this.lastDisplayedCostInMats != num2;
						if (flag16)
						{
							this.lastDisplayedCostInMats = num2;
							PLGlobal.SafeLabelSetText(this.WeapUpgrade_CostLabel, num2.ToString());
						}
						bool flag17 = PLServer.Instance != null && this.lastCurrentUpgradeMats != (int)PLServer.Instance.CurrentUpgradeMats;
						if (flag17)
						{
							this.lastCurrentUpgradeMats = (int)PLServer.Instance.CurrentUpgradeMats;
							PLGlobal.SafeLabelSetText(this.WeapUpgrade_CurrentUpgradeMatsLabel, PLServer.Instance.CurrentUpgradeMats.ToString());
						}
						bool flag18 = this.WeapUpgradeBtnImage != null;
						if (flag18)
						{
							// The button looks usable only when materials cover the cost and the
							// base item's level is at or below the item cap.
							bool flag19 = PLServer.Instance != null && this.WeapUpgrade_BaseItem != null && num2 <= (int)PLServer.Instance.CurrentUpgradeMats && this.WeapUpgrade_BaseItem.Level <= this.GetMaxItemUpgradeLevel();
							if (flag19)
							{
								this.WeapUpgradeBtnImage.color = PLGlobal.Instance.ClassColors[3];
							}
							else
							{
								this.WeapUpgradeBtnImage.color = Color.grey;
							}
						}
						bool flag20 = this.WeapUpgrade_ItemName == null;
						if (!flag20)
						{
							bool flag21 = this.WeapUpgrade_BaseItem != null;
							this.WeapUpgrade_ItemName.enabled = flag21;
							this.WeapUpgrade_ShipCompStatType.enabled = flag21;
							this.WeapUpgrade_ShipCompStatBefore.enabled = flag21;
							// Same cap+1 rule as the engineer panel. For example, with an item cap
							// of 4, a level-4 item still shows its level-5 after stats and its
							// button, while a level-5 item hides both.
							this.WeapUpgrade_ShipCompStatAfter.enabled = (flag21 && this.WeapUpgrade_PreviewItem != null && this.WeapUpgrade_PreviewItem.Level <= this.GetMaxItemUpgradeLevel() + 1);
							this.WeapUpgrade_CostLabel.enabled = flag21;
							this.WeapUpgrade_CostLabelImage.enabled = flag21;
							bool flag22 = this.WeapUpgradeBtnImage != null;
							if (flag22)
							{
								PLGlobal.SafeGameObjectSetActive(this.WeapUpgradeBtnImage.gameObject, flag21 && this.WeapUpgrade_PreviewItem != null && this.WeapUpgrade_PreviewItem.Level <= this.GetMaxItemUpgradeLevel() + 1);
							}
							bool flag23 = PLServer.Instance == null || (int)PLServer.Instance.CurrentUpgradeMats == 0;
							// The hint text depends only on two booleans, so it is rewritten only
							// when either one flips. That gives three states: no materials, empty
							// locker, or blank while an item is shown.
							bool flag24 = this.cachedWeapUpgradeMessage_displayCompInfo != flag21 || this.cachedWeapUpgradeMessage_HasNoUpgradeMats != flag23;
							if (flag24)
							{
								this.cachedWeapUpgradeMessage_displayCompInfo = flag21;
								this.cachedWeapUpgradeMessage_HasNoUpgradeMats = flag23;
								bool flag25 = !flag21;
								if (flag25)
								{
									bool flag26 = flag23;
									if (flag26)
									{
										PLGlobal.SafeLabelSetText(this.WeapUpgrade_Message, PLLocalize.Localize("Process scrap to upgrade items!", false));
									}
									else
									{
										PLGlobal.SafeLabelSetText(this.WeapUpgrade_Message, PLLocalize.Localize("Place an Item here to Upgrade it!", false));
									}
								}
								else
								{
									PLGlobal.SafeLabelSetText(this.WeapUpgrade_Message, "");
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves an inventory item into the locker. The request is ignored while the locker already
	/// holds something (hash above 0) or when there is no server.
	/// </summary>
	[PunRPC]
	public void Request_WeapUpgrade_PlaceItem(int playerID, int netID)
	{
		bool flag = PLServer.Instance == null || this.m_WeapUpgrade_PawnItemInLockerHash > 0U;
		if (!flag)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(playerID);
			bool flag2 = playerFromPlayerID != null;
			if (flag2)
			{
				PLPawnItem plpawnItem = null;
				// The loop does not stop at the first match, so if several items share the NetID,
				// the last one found is used.
				foreach (PLPawnItem plpawnItem2 in playerFromPlayerID.MyInventory.AllItems)
				{
					bool flag3 = plpawnItem2 != null;
					if (flag3)
					{
						bool flag4 = plpawnItem2.NetID == netID;
						if (flag4)
						{
							plpawnItem = plpawnItem2;
						}
					}
				}
				bool flag5 = plpawnItem != null;
				if (flag5)
				{
					// Only the hash and the original equip slot are kept, then the item is removed
					// from the owner's inventory on all clients. From here on, the item exists
					// only as this hash.
					this.m_WeapUpgrade_PawnItemInLockerHash = plpawnItem.getHash();
					this.m_WeapUpgrade_EquipID = plpawnItem.EquipID;
					playerFromPlayerID.MyInventory.photonView.RPC("RemoveItemByNetID", PhotonTargets.All, new object[]
					{
						netID
					});
				}
			}
		}
	}

	/// <summary>
	/// Returns the locker item to the given player. The request is ignored when the locker is empty
	/// (hash 0) or the player is unknown.
	/// </summary>
	[PunRPC]
	public void Request_WeapUpgrade_TakeItem(int playerID)
	{
		bool flag = PLServer.Instance == null || this.m_WeapUpgrade_PawnItemInLockerHash < 1U;
		if (!flag)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(playerID);
			bool flag2 = playerFromPlayerID != null;
			if (flag2)
			{
				// The item is rebuilt from the stored hash, so any level gained by upgrades while
				// it sat in the locker is carried back.
				PLPawnItem plpawnItem = PLWare.CreateFromHash(0, (int)this.m_WeapUpgrade_PawnItemInLockerHash) as PLPawnItem;
				bool flag3 = plpawnItem != null;
				if (flag3)
				{
					// Clearing the hash before giving the item back means a repeated request finds
					// the locker empty and does nothing.
					this.m_WeapUpgrade_PawnItemInLockerHash = 0U;
					bool flag4 = playerFromPlayerID.MyInventory.GetItemAtEquipID(this.m_WeapUpgrade_EquipID) == null;
					if (flag4)
					{
						// Each return takes a new inventory ID from the server counter, which the
						// post-increment advances. The item goes back to its original equip slot
						// if that slot is free, and otherwise to slot -1.
						playerFromPlayerID.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)plpawnItem.PawnItemType, plpawnItem.SubType, (int)plpawnItem.Level, this.m_WeapUpgrade_EquipID);
					}
					else
					{
						playerFromPlayerID.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)plpawnItem.PawnItemType, plpawnItem.SubType, (int)plpawnItem.Level, -1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Drives the salvage panel for the currently targeted ship. It requires all three UI roots and
	/// the local player aboard. Both roots are hidden outside "LocalPawn" mode or while switchboard
	/// status 0 is off.
	/// </summary>
	private void UpdateSalvageUI()
	{
		bool flag = this.SalvageOpUIWorldRoot == null;
		if (!flag)
		{
			bool flag2 = this.SalvageUIRoot == null;
			if (!flag2)
			{
				bool flag3 = this.SalvageShipUIRoot == null;
				if (!flag3)
				{
					bool flag4 = !this.LocalPlayerOnboard();
					if (!flag4)
					{
						// With a 0.5% chance per call, the cached component and ship are forgotten
						// so that their labels are rewritten even when the selection has not
						// changed.
						bool flag5 = UnityEngine.Random.value < 0.005f;
						if (flag5)
						{
							this.lastDisplayedComp_SalvageUI = null;
							this.lastDisplayedSelectedShip_SalvageUI = null;
						}
						bool flag6 = PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn";
						if (flag6)
						{
							PLGlobal.SafeGameObjectSetActive(this.SalvageUIRoot, false);
							PLGlobal.SafeGameObjectSetActive(this.SalvageShipUIRoot, false);
						}
						else
						{
							bool flag7 = this.StartupSwitchBoard == null || !this.StartupSwitchBoard.GetLateStatus(0);
							if (flag7)
							{
								PLGlobal.SafeGameObjectSetActive(this.SalvageUIRoot, false);
								PLGlobal.SafeGameObjectSetActive(this.SalvageShipUIRoot, false);
							}
							else
							{
								PLGlobal.SafeGameObjectSetActive(this.SalvageUIRoot, true);
								PLGlobal.SafeGameObjectSetActive(this.SalvageShipUIRoot, true);
								PLShipComponent plshipComponent = null;
								PLShipInfoBase targetSalvageShip = this.GetTargetSalvageShip();
								List<PLShipComponent> salvageableComponents = this.GetSalvageableComponents();
								int num = 0;
								bool flag8 = salvageableComponents != null;
								if (flag8)
								{
									// SalvageComp_ID wraps like UpgradeComp_ID. With 3 components,
									// -1 becomes 2 and 3 becomes 0. An empty list leaves it at -1.
									bool flag9 = this.SalvageComp_ID < 0;
									if (flag9)
									{
										this.SalvageComp_ID = salvageableComponents.Count - 1;
									}
									bool flag10 = this.SalvageComp_ID >= salvageableComponents.Count;
									if (flag10)
									{
										this.SalvageComp_ID = 0;
									}
									bool flag11 = this.SalvageComp_ID >= 0 && salvageableComponents.Count > this.SalvageComp_ID;
									if (flag11)
									{
										plshipComponent = salvageableComponents[this.SalvageComp_ID];
									}
									else
									{
										plshipComponent = null;
									}
									bool flag12 = plshipComponent == null;
									if (flag12)
									{
										this.SalvageComp_ID = -1;
									}
									bool flag13 = this.SalvageComp_ID == -1 && salvageableComponents.Count > 0;
									if (flag13)
									{
										this.SalvageComp_ID = 0;
										plshipComponent = salvageableComponents[this.SalvageComp_ID];
									}
									num = salvageableComponents.Count;
								}
								bool flag14 = false;
								bool flag15 = this.SalvageComp_ID != -1;
								if (flag15)
								{
									// Details stay hidden for 2 seconds after a local extraction
									// attempt.
									bool flag16 = plshipComponent != null && Time.time - this.LastLocalExtractionAttemptTime > 2f;
									if (flag16)
									{
										flag14 = true;
									}
									// Labels are rewritten when the selected component changes, or
									// on a random 0.1% of frames as a refresh.
									bool flag17 = this.lastDisplayedComp_SalvageUI != plshipComponent || UnityEngine.Random.value < 0.001f;
									if (flag17)
									{
										this.lastDisplayedComp_SalvageUI = plshipComponent;
										bool flag18 = flag14;
										if (flag18)
										{
											PLGlobal.SafeLabelSetText(this.Salvage_ShipCompName, PLLocalize.Localize(plshipComponent.Name, false));
											PLGlobal.SafeLabelSetText(this.Salvage_ShipCompDesc, PLLocalize.Localize(plshipComponent.Desc, false));
											// The success rate is treated as a fraction. For
											// example, 0.734 times 100 formatted with "0" shows
											// "73%". The same fraction blends the label colour
											// from red at 0 to green at 1.
											PLGlobal.SafeLabelSetText(this.Salvage_PercentLabel, (plshipComponent.GetSalvageSuccessRate(this.MyStats.SalvageStabilityPercent) * 100f).ToString("0") + "%");
											PLGlobal.SafeLabelSetText(this.Salvage_ShipCompStatLeft, plshipComponent.GetExtraLineLeft() + "\n" + plshipComponent.GetStatLineLeft());
											PLGlobal.SafeLabelSetText(this.Salvage_ShipCompStatRight, plshipComponent.GetExtraLineRight() + "\n" + plshipComponent.GetStatLineRight());
											this.Salvage_PercentLabel.color = Color.Lerp(Color.red, Color.green, plshipComponent.GetSalvageSuccessRate(this.MyStats.SalvageStabilityPercent));
											bool flag19 = this.Salvage_CompIconImage.texture != plshipComponent.IconTexture();
											if (flag19)
											{
												this.Salvage_CompIconImage.texture = plshipComponent.IconTexture();
											}
										}
									}
									bool flag20 = this.lastDisplayedSelectedShip_SalvageUI != targetSalvageShip || UnityEngine.Random.value < 0.001f;
									if (flag20)
									{
										this.lastDisplayedSelectedShip_SalvageUI = targetSalvageShip;
										bool flag21 = targetSalvageShip != null;
										if (flag21)
										{
											// The target ship's name passes through the
											// readable-string formatter rather than being shown
											// raw.
											PLGlobal.SafeLabelSetText(this.Salvage_ShipName, PLReadableStringManager.Instance.GetFormattedResultFromInputString(targetSalvageShip.ShipNameValue));
										}
										else
										{
											PLGlobal.SafeLabelSetText(this.Salvage_ShipName, PLLocalize.Localize("NONE", false));
										}
									}
								}
								// The extractor name follows the same change-or-random-refresh
								// rule and shows a fallback text when no extractor is installed.
								PLExtractor shipComponent = this.MyStats.GetShipComponent<PLExtractor>(ESlotType.E_COMP_SALVAGE_SYSTEM, false);
								bool flag22 = this.lastDisplayedExtractor != shipComponent || UnityEngine.Random.value < 0.001f;
								if (flag22)
								{
									this.lastDisplayedExtractor = shipComponent;
									bool flag23 = shipComponent != null;
									if (flag23)
									{
										PLGlobal.SafeLabelSetText(this.Salvage_ExtractorName, PLLocalize.Localize(shipComponent.Name, false));
									}
									else
									{
										PLGlobal.SafeLabelSetText(this.Salvage_ExtractorName, PLLocalize.Localize("No extractor installed", false));
									}
								}
								this.Salvage_ShipCompName.enabled = flag14;
								this.Salvage_ShipCompDesc.enabled = flag14;
								this.Salvage_ShipCompStatLeft.enabled = flag14;
								this.Salvage_ShipCompStatRight.enabled = flag14;
								this.Salvage_CompIconImage.enabled = flag14;
								this.Salvage_PercentLabel.enabled = flag14;
								PLGlobal.SafeGameObjectSetActive(this.ExtractBtnImage.gameObject, flag14);
								// The left and right browse buttons appear only when there is more
								// than one component to cycle through.
								PLGlobal.SafeGameObjectSetActive(this.Salvage_CompLeftBtn.gameObject, flag14 && num > 1);
								PLGlobal.SafeGameObjectSetActive(this.Salvage_CompRightBtn.gameObject, flag14 && num > 1);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each newly connected player receives the current dropped-item list through a coroutine, so
	/// the sends are spread over time.
	/// </summary>
	public virtual void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		base.StartCoroutine(this.UpdatePlayerOnDroppedItems(player));
	}

	/// <summary>
	/// Waits 1 second, then sends one RPC per dropped item to that player alone, 0.5 seconds apart.
	/// A list of 10 items therefore takes about 6 seconds.
	/// </summary>
	private IEnumerator UpdatePlayerOnDroppedItems(PhotonPlayer player)
	{
		yield return new WaitForSeconds(1f);
		// The list is copied first because other RPCs can add or remove items during the yields,
		// and enumerating a List that has been changed would throw.
		List<PLPlayerDroppedItem> pLPlayerDroppedItemList = new List<PLPlayerDroppedItem>(this.AllPlayerDroppedItems);
		foreach (PLPlayerDroppedItem plplayerDroppedItem in pLPlayerDroppedItemList)
		{
			// Each value is decrypted before sending, and the hash is cast to int for the RPC;
			// NewDroppedItem casts it back to uint.
			this.photonView.RPC("NewDroppedItem", player, new object[]
			{
				plplayerDroppedItem.DroppedItemID.GetDecrypted(),
				plplayerDroppedItem.Position.GetDecrypted(),
				(int)plplayerDroppedItem.ItemHash.GetDecrypted()
			});
			yield return new WaitForSeconds(0.5f);
		}
		yield break;
	}

	/// <summary>
	/// Appends without looking for an existing entry, so receiving the same ID twice leaves two
	/// entries.
	/// </summary>
	[PunRPC]
	public virtual void NewDroppedItem(int droppedItemID, Vector3 pos, int hash)
	{
		this.AllPlayerDroppedItems.Add(new PLPlayerDroppedItem((uint)hash, pos, droppedItemID));
	}

	[PunRPC]
	public virtual void RemoveDroppedItem(int droppedItemID)
	{
		base.StartCoroutine(this.SafeRemoveDroppedItem(droppedItemID));
	}

	/// <summary>
	/// The removal runs before the first yield, so it happens within the StartCoroutine call
	/// itself. Only the first entry with a matching ID is removed, and an unknown ID removes
	/// nothing.
	/// </summary>
	private IEnumerator SafeRemoveDroppedItem(int droppedItemID)
	{
		bool flag = false;
		if (!flag)
		{
			for (int i = 0; i < this.AllPlayerDroppedItems.Count; i++)
			{
				bool flag2 = (int)this.AllPlayerDroppedItems[i].DroppedItemID == droppedItemID;
				if (flag2)
				{
					this.AllPlayerDroppedItems.RemoveAt(i);
					flag = true;
					break;
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
		yield break;
	}

	/// <summary>
	/// Performs a weapons item upgrade for the RPC sender. Repeat requests within 1 second of the
	/// last upgrade are ignored.
	/// </summary>
	[PunRPC]
	public virtual void AttemptWeapItemUpgrade(PhotonMessageInfo pmi)
	{
		bool flag = Time.time - this.LastTime_WeapItemUpgrade_Performed < 1f;
		if (!flag)
		{
			bool flag2 = PLServer.Instance == null;
			if (!flag2)
			{
				PLPlayer plplayer = null;
				// The sender is matched to a player by Photon player, and the first match is used.
				// A sender with no matching player is ignored.
				foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
				{
					bool flag3 = plplayer2 != null && plplayer2.GetPhotonPlayer() == pmi.sender;
					if (flag3)
					{
						plplayer = plplayer2;
						break;
					}
				}
				bool flag4 = plplayer == null;
				if (!flag4)
				{
					bool flag5 = this.WeapUpgrade_BaseItem != null;
					if (flag5)
					{
						int num = this.GetMatCostForItem(this.WeapUpgrade_BaseItem);
						// The upgrade goes ahead only if the server's materials cover the cost of
						// the base item.
						bool flag6 = (int)PLServer.Instance.CurrentUpgradeMats >= num;
						if (flag6)
						{
							PLServer.Instance.AddToShipLog_ThreeString_LocalizeStringOne("UPG", "[[STR0]] upgraded by [STR1] to Level [STR2]", Color.white, false, this.WeapUpgrade_BaseItem.Name, plplayer.GetPlayerName(false), (this.WeapUpgrade_BaseItem.Level + 2).ToString(), null, null, -1, 0);
							bool flag7 = PLServer.Instance != null && PhotonNetwork.isMasterClient && this.GetIsPlayerShip();
							if (flag7)
							{
								PLPlayer playerForPhotonPlayer = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
								// Only the master client on a player ship sends this notice, and
								// only for a human sender on team 0. It goes to the cached
								// friendly player of class 0, unless that player is the sender.
								// The notice lasts until 6000 ms past the estimated server time.
								bool flag8 = playerForPhotonPlayer != null && (int)playerForPhotonPlayer.TeamID == 0 && !playerForPhotonPlayer.IsBot;
								if (flag8)
								{
									PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
									bool flag9 = cachedFriendlyPlayerOfClass != null && playerForPhotonPlayer != cachedFriendlyPlayerOfClass;
									if (flag9)
									{
										PLServer.Instance.photonView.RPC("AddNotification_OneString_LocalizedString", cachedFriendlyPlayerOfClass.GetPhotonPlayer(), new object[]
										{
											"[PL] has upgraded an item: [STR0]",
											playerForPhotonPlayer.GetPlayerID(),
											PLServer.Instance.GetEstimatedServerMs() + 6000,
											true,
											this.WeapUpgrade_BaseItem.Name
										});
									}
								}
							}
							PLServer plserver = PLServer.Instance;
							// Materials are deducted on the server instance, and the cast back to
							// int happens before subtracting.
							plserver.CurrentUpgradeMats = (int)plserver.CurrentUpgradeMats - num;
							// Swapping the locker hash for the preview's Level+1 hash is the
							// upgrade itself. UpdateWeaponsUpgradeUI then sees the changed hash
							// and builds a new preview one level higher.
							this.m_WeapUpgrade_PawnItemInLockerHash = this.m_WeapUpgrade_PreviewItem.getHash();
							this.LastTime_WeapItemUpgrade_Performed = Time.time;
						}
					}
				}
			}
		}
	}
}
