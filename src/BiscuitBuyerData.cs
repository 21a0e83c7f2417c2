/*
 * Tracks one buyer's appetite for biscuits and resolves each sales pitch against it.
 * GetScaledBiscuitDesireCount raises the stored desire for each LUCKY effect on the seller's pawn
 * and lowers it by how many biscuits the current sector has already sold. HardSell, SoftSell and
 * SellCrate roll against that scaled value. On success they record the sale, call the UI success
 * hook and report the sale to the master client by RPC. On failure they use up one of the local
 * player's sell attempts. Every action, BackOff included, advances StepID.
 */
using System;
using UnityEngine;

public class BiscuitBuyerData
{
	public int GetScaledBiscuitDesireCount(PLPlayer seller)
	{
		// Example: one LUCKY effect of strength 1 gives 1.4, and a sector counter of 100
		// multiplies that by 0.8, giving 1.12; a stored desire of 20 then scales to
		// RoundToInt(22.4) = 22.
		float num = 1f;
		if (seller != null && seller.GetPawn() != null)
		{
			foreach (PawnStatusEffect pawnStatusEffect in seller.GetPawn().MyStatusEffects)
			{
				if (pawnStatusEffect != null && pawnStatusEffect.Type == EPawnStatusEffectType.LUCKY)
				{
					num += 0.4f * pawnStatusEffect.Strength;
				}
			}
		}
		if (PLServer.GetCurrentSector() != null)
		{
			// Each biscuit sold in the sector removes 0.2% of demand, down to a floor of 10% once
			// the counter reaches 450.
			num *= Mathf.Clamp(1f - (float)PLServer.GetCurrentSector().BiscuitsSoldCounter * 0.002f, 0.1f, 1f);
		}
		return Mathf.RoundToInt((float)this.BiscuitDesireCount * num);
	}

	public void HardSell(PLUIInsideWorldUI ui, PLPlayer seller)
	{
		int scaledBiscuitDesireCount = this.GetScaledBiscuitDesireCount(seller);
		// The integer Range excludes its upper bound, so a pass needs a roll of at least 11 and is
		// impossible below a scaled desire of 12. Above 22 the sale always succeeds. A success
		// sells 25 and zeroes desire.
		if ((float)UnityEngine.Random.Range(0, scaledBiscuitDesireCount) * 0.01f > 0.1f || scaledBiscuitDesireCount > 22)
		{
			this.LatestSaleCount = 25;
			this.BiscuitsBought += 25;
			this.BiscuitDesireCount = 0;
			ui.OnFBSellSuccess();
			this.LastSaleTime = Time.time;
			if (PLServer.Instance != null)
			{
				PLServer.Instance.photonView.RpcSecure("ClientSoldBiscuits", PhotonTargets.MasterClient, true, new object[]
				{
					(int)PLNetworkManager.Instance.LocalPlayerID,
					25
				});
				if (PLNetworkManager.Instance.LocalPlayer == seller)
				{
					PLGameProgressManager.Instance.OnBiscuitsSold(25);
				}
			}
		}
		else
		{
			ui.OnFBSellFailure();
			this.LastNoSaleTime = Time.time;
			PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft--;
		}
		// A hard sell moves the dialogue two steps; the other actions move it one.
		this.StepID += 2;
	}

	public void SoftSell(PLUIInsideWorldUI ui, PLPlayer seller)
	{
		int scaledBiscuitDesireCount = this.GetScaledBiscuitDesireCount(seller);
		// A pass needs a roll of at least 5, which requires a desire above 4 anyway, so in effect
		// the sale succeeds exactly when the scaled desire exceeds 4.
		if ((float)UnityEngine.Random.Range(0, scaledBiscuitDesireCount) * 0.01f > 0.04f || scaledBiscuitDesireCount > 4)
		{
			// A sale takes a fifth of the scaled desire: 10 sells 2. The stored, unscaled desire
			// drops by that amount.
			int num = Mathf.RoundToInt((float)scaledBiscuitDesireCount * 0.2f);
			this.LatestSaleCount = num;
			this.BiscuitDesireCount -= num;
			this.BiscuitsBought += num;
			ui.OnFBSellSuccess();
			this.LastSaleTime = Time.time;
			if (PLServer.Instance != null)
			{
				PLServer.Instance.photonView.RpcSecure("ClientSoldBiscuits", PhotonTargets.MasterClient, true, new object[]
				{
					(int)PLNetworkManager.Instance.LocalPlayerID,
					num
				});
				if (PLNetworkManager.Instance.LocalPlayer == seller)
				{
					PLGameProgressManager.Instance.OnBiscuitsSold(num);
				}
			}
		}
		else
		{
			ui.OnFBSellFailure();
			this.LastNoSaleTime = Time.time;
			PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft--;
		}
		this.StepID++;
	}

	public void BackOff(PLUIInsideWorldUI ui, PLPlayer seller)
	{
		this.BiscuitDesireCount = 0;
		this.StepID++;
	}

	public void SellCrate(PLUIInsideWorldUI ui, PLPlayer seller)
	{
		// The scaled desire is read as a percentage chance: 30 gives a 30% chance.
		float num = (float)this.GetScaledBiscuitDesireCount(seller) * 0.01f;
		// Each buyer takes at most one crate, because BoughtCrate blocks later successes.
		if (UnityEngine.Random.value < num && !this.BoughtCrate)
		{
			this.BoughtCrate = true;
			this.LatestSaleCount = 100;
			this.BiscuitsBought += 100;
			ui.OnFBSellSuccess();
			this.LastSaleTime = Time.time;
			if (PLServer.Instance != null)
			{
				// A crate sale sends two RPCs, one for the crate and one for its 100 biscuits.
				PLServer.Instance.photonView.RpcSecure("ClientSoldCrate", PhotonTargets.MasterClient, true, new object[]
				{
					(int)PLNetworkManager.Instance.LocalPlayerID,
					1
				});
				PLServer.Instance.photonView.RpcSecure("ClientSoldBiscuits", PhotonTargets.MasterClient, true, new object[]
				{
					(int)PLNetworkManager.Instance.LocalPlayerID,
					100
				});
				if (PLNetworkManager.Instance.LocalPlayer == seller)
				{
					PLGameProgressManager.Instance.OnBiscuitsSold(100);
				}
			}
		}
		else
		{
			ui.OnFBSellFailure();
			this.LastNoSaleTime = Time.time;
			PLNetworkManager.Instance.LocalPlayer.FBSellAttemptsLeft--;
		}
		this.StepID++;
	}

	public int BiscuitsBought;

	/// <summary>
	/// Unscaled base desire; the sell methods always read it through GetScaledBiscuitDesireCount.
	/// </summary>
	public int BiscuitDesireCount;

	public bool BoughtCrate;

	public int LatestSaleCount;

	public int StepID;

	public float LastSaleTime;

	public float LastNoSaleTime;
}
