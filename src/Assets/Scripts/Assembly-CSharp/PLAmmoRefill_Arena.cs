/*
 * Ammo refill that draws on a linked refill's supply pool. Update links to the first entry in
 * m_AmmoRefills whose location belongs to PLEncounterManager's PlayerShip, then every 2 seconds
 * runs the base top-up for players in this object's MyTLI and within Range of this object. Supply
 * is charged to the linked refill, whose index is reported to the master. Base Update is not
 * called, so no clip visual is made here.
 */
using System;
using UnityEngine;
public class PLAmmoRefill_Arena : PLAmmoRefill {
	private PLAmmoRefill MyRefill;
	/// <summary>
	/// Reports the linked refill's supply, or 0 until a link is found.
	/// </summary>
	public override float GetSupplyAmount () {
		if (this.MyRefill != null) {
			return this.MyRefill.SupplyAmount;
		}
		return 0f;
	}
	public override void Update () {
		// The search repeats each frame until a refill is found; once set, the link is kept.
		if (this.MyRefill == null) {
			foreach (PLAmmoRefill refill in PLGameStatic.Instance.m_AmmoRefills) {
				if (refill != null && refill.MyTLI != null && refill.MyTLI.MyShipInfo == PLEncounterManager.Instance.PlayerShip) {
					this.MyRefill = refill;
					break;
				}
			}
		}
		if (Time.time - this.LastAmmoCheckTime > 2f && PLServer.Instance != null && this.MyRefill != null) {
			this.LastAmmoCheckTime = Time.time;
			foreach (PLPlayer player in PLServer.Instance.AllPlayers) {
				if (player != null && player.GetPawn() != null) {
					if (player == PLNetworkManager.Instance.LocalPlayer || (player.IsBot && PhotonNetwork.isMasterClient)) {
						// Location and distance are checked against this object, while supply and
						// the RPC index come from MyRefill.
						if (player.MyCurrentTLI == this.MyTLI) {
							if (player.GetClassID() != -1) {
								if (Vector3.SqrMagnitude(player.GetPawn().transform.position - base.transform.position) < this.Range * this.Range) {
									PLPawnItem[] allItems = player.MyInventory.AllItems.ToArray();
									for (int i = 0; i < allItems.Length; i++) {
										PLPawnItem item = allItems[i];
										if (this.MyRefill.SupplyAmount > 0f && item != null && item.UsesAmmo) {
											int refillAmount = Mathf.CeilToInt((float)item.AmmoMax * 0.2f);
											if (refillAmount == 0) {
												refillAmount = 1;
											}
											if (item.AmmoCurrent < item.AmmoMax) {
												int ammoCurrent = item.AmmoCurrent;
												PLMusic.PostEvent("play_sx_player_item_grenadelauncher_ammorefill", base.gameObject);
												item.AmmoCurrent += refillAmount;
												item.AmmoCurrent = Mathf.Min(item.AmmoCurrent, item.AmmoMax);
												float supplyUsed = Mathf.Abs((float)(item.AmmoCurrent - ammoCurrent)) * (0.1f / (float)item.AmmoMax);
												if (!PhotonNetwork.isMasterClient) {
													this.MyRefill.SupplyAmount -= supplyUsed;
												}
												if (supplyUsed != 0f && this.MyRefill.MyTLI != null && this.MyRefill.MyTLI.MyShipInfo != null) {
													int refillIndex = -1;
													for (int j = 0; j < this.MyRefill.MyTLI.MyShipInfo.MyAmmoRefills.Length; j++) {
														// The index is found in the linked refill's own ship
														// array, not this object's.
														if (this.MyRefill.MyTLI.MyShipInfo.MyAmmoRefills[j] == this.MyRefill) {
															refillIndex = j;
															break;
														}
													}
													if (refillIndex != -1) {
														PLServer.Instance.photonView.RPC("RemoveAmmoSupply", PhotonTargets.MasterClient, new object[]
														{
															this.MyRefill.MyTLI.MyShipInfo.ShipID,
															refillIndex,
															supplyUsed,
															PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
														});
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
