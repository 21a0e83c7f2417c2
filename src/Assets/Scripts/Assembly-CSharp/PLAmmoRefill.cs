/*
 * Refills ammo for nearby players from a supply pool and shows a glowing clip model while
 * ClipAvailable. Start registers the refill in PLGameStatic's m_AmmoRefills and sets fixed clip
 * offsets. Every 2 seconds Update spawns the clip visual if needed and tops up ammo items for the
 * local player and master-controlled bots that share this MyTLI and stand within Range. Non-master
 * clients subtract the used supply locally and report it to the master via RemoveAmmoSupply, using
 * this refill's index in the ship's MyAmmoRefills.
 */
using System;
using UnityEngine;
public class PLAmmoRefill : MonoBehaviour {
	public bool ClipAvailable;
	public PLTeleportationLocationInstance MyTLI;
	public float Range = 3f;
	public float SupplyAmount = 1f;
	protected float LastAmmoCheckTime;
	[HideInInspector]
	public GameObject ClipVisual;
	private Light ClipVisual_Light;
	public Vector3 ClipOffset_Pos;
	public Vector3 ClipOffset_Rot;
	public float ClipOffset_Scale;
	public Vector3 GetAmmoRefillClip_WorldPos () {
		return base.transform.TransformPoint(this.ClipOffset_Pos);
	}
	protected virtual void Start () {
		PLGameStatic.Instance.m_AmmoRefills.Add(this);
		// These values replace whatever the inspector set.
		this.ClipOffset_Pos = new Vector3(-0.17f, 0.53f, -0.22f);
		this.ClipOffset_Rot = new Vector3(-0.44f, 90.9f, 79f);
		this.ClipOffset_Scale = 1.5f;
	}
	public virtual float GetSupplyAmount () {
		return this.SupplyAmount;
	}
	public virtual void Update () {
		// Without a ship-backed location no clip is offered.
		if (this.MyTLI == null || this.MyTLI.MyShipInfo == null) {
			this.ClipAvailable = false;
		}
		if (Time.time - this.LastAmmoCheckTime > 2f && PLServer.Instance != null) {
			this.LastAmmoCheckTime = Time.time;
			if (this.ClipAvailable && this.ClipVisual == null) {
				// The visual is built once and parented here, with a child point light of range
				// 0.7.
				this.ClipVisual = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.AmmoClipPrefab, base.transform);
				this.ClipVisual.layer = base.gameObject.layer;
				GameObject gameObject = new GameObject("Light");
				gameObject.transform.parent = this.ClipVisual.transform;
				gameObject.transform.localPosition = new Vector3(0.04f, 0.0427f, 0f);
				this.ClipVisual_Light = gameObject.AddComponent<Light>();
				this.ClipVisual_Light.range = 0.7f;
			}
			foreach (PLPlayer player in PLServer.Instance.AllPlayers) {
				if (player != null && player.GetPawn() != null) {
					if (player == PLNetworkManager.Instance.LocalPlayer || (player.IsBot && PhotonNetwork.isMasterClient)) {
						if (player.MyCurrentTLI == this.MyTLI) {
							if (player.GetClassID() != -1) {
								// Squared distances are compared, so Range 3 means within 3 units
								// (9 squared).
								if (Vector3.SqrMagnitude(player.GetPawn().transform.position - base.transform.position) < this.Range * this.Range) {
									PLPawnItem[] allItems = player.MyInventory.AllItems.ToArray();
									for (int i = 0; i < allItems.Length; i++) {
										PLPawnItem item = allItems[i];
										if (this.SupplyAmount > 0f && item != null && item.UsesAmmo) {
											// The refill is 20% of capacity rounded up, at least
											// 1: AmmoMax 12 gives ceil(2.4) = 3, and AmmoMax 0
											// gives 1.
											int refillAmount = Mathf.CeilToInt((float)item.AmmoMax * 0.2f);
											if (refillAmount == 0) {
												refillAmount = 1;
											}
											if (item.AmmoCurrent < item.AmmoMax) {
												int ammoCurrent = item.AmmoCurrent;
												PLMusic.PostEvent("play_sx_player_item_grenadelauncher_ammorefill", base.gameObject);
												item.AmmoCurrent += refillAmount;
												item.AmmoCurrent = Mathf.Min(item.AmmoCurrent, item.AmmoMax);
												// A full magazine costs 0.1 supply, prorated by the
												// rounds actually added after clamping: AmmoMax 12
												// at 11 adds 1 round and costs 0.1 / 12 ≈ 0.0083.
												float supplyUsed = Mathf.Abs((float)(item.AmmoCurrent - ammoCurrent)) * (0.1f / (float)item.AmmoMax);
												if (!PhotonNetwork.isMasterClient) {
													this.SupplyAmount -= supplyUsed;
												}
												if (supplyUsed != 0f && this.MyTLI != null && this.MyTLI.MyShipInfo != null) {
													// The RPC needs this refill's position in the ship's
													// array; if it is absent, nothing is reported.
													int refillIndex = -1;
													for (int j = 0; j < this.MyTLI.MyShipInfo.MyAmmoRefills.Length; j++) {
														if (this.MyTLI.MyShipInfo.MyAmmoRefills[j] == this) {
															refillIndex = j;
															break;
														}
													}
													if (refillIndex != -1) {
														PLServer.Instance.photonView.RPC("RemoveAmmoSupply", PhotonTargets.MasterClient, new object[]
														{
															this.MyTLI.MyShipInfo.ShipID,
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
		// Shown or hidden every frame with the light pulsing between 2 and 4, and its pose
		// reapplied from the clip offsets.
		if (this.ClipVisual != null) {
			this.ClipVisual.SetActive(this.ClipAvailable);
			if (this.ClipAvailable) {
				this.ClipVisual_Light.intensity = 3f + Mathf.Sin(Time.time * 3f);
				this.ClipVisual.transform.position = this.GetAmmoRefillClip_WorldPos();
				this.ClipVisual.transform.localScale = Vector3.one * this.ClipOffset_Scale;
				this.ClipVisual.transform.localRotation = Quaternion.Euler(this.ClipOffset_Rot);
			}
		}
	}
}
