/*
 * Turns the phase pistol into a three-round burst. Each trigger fires one shot at once and
 * schedules two more through a coroutine on the owning pawn. Damage, view kick, bolt prefab and
 * gun model are all swapped for the burst variant.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLPawnItem_BurstPistol : PLPawnItem_PhasePistol
{
	public PLPawnItem_BurstPistol()
	{
		this.GunFireEvent = "play_sx_player_item_burstpistol_shoot";
		this.Desc = "Fires an accurate burst of three shots that deals significant damage.";
		this.m_MarketPrice = 3000;
		this.MinAutoFireDelay = 0.4f;
		this.PawnWalkSpeed = 3.5f;
		this.PawnItemType = EPawnItemType.E_BURST_PISTOL;
		this.Accuracy = 1.8f;
		this.AnimName_Fire = "";
		this.m_AnimID = 4;
		this.UsesAmmo = true;
		this.AmmoMax = 198;
		this.AmmoCurrent = this.AmmoMax;
		this.invCameraFOVMultipler = 1.6f;
	}

	/// <summary>
	/// Each loop waits inDelay seconds and then for the end of the frame before firing. With 0.075,
	/// the follow-ups come about 0.075 and 0.15 seconds after the first shot.
	/// </summary>
	private IEnumerator BurstShot(int numberOfShots, float inDelay)
	{
		for (int loops = 0; loops < numberOfShots; loops++)
		{
			yield return new WaitForSeconds(inDelay);
			yield return new WaitForEndOfFrame();
			// This calls the parent's shot directly, because going through this class's override
			// would start a new burst from every follow-up shot.
			base.InternalFireShot();
		}
		yield break;
	}

	public override void FireShot(Vector3 aimAtPoint, Vector3 destNormal, int newBoltID, Collider hitCollider)
	{
		base.FireShot(aimAtPoint, destNormal, newBoltID, hitCollider);
		this.MySetupPawn.VerticalMouseLook.RotationY_AddOverTime += 1.25f;
		this.MySetupPawn.VerticalMouseLook.RotationY += 0.5f;
	}

	protected override GameObject CreateBoltGO()
	{
		return UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.HeavyPistolBoltPrefab, this.GetBoltSpawnPos(), Quaternion.identity);
	}

	protected override float CalcDamageDone()
	{
		// Each level adds 5 damage per shot: level 0 does 12 and level 3 does 27.
		return 12f + 5f * (float)this.Level;
	}

	protected override void InternalFireShot()
	{
		base.InternalFireShot();
		this.MySetupPawn.StartCoroutine(this.BurstShot(2, 0.075f));
	}

	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		// The seeded roll is raised to inRarity, scaled by 3 and rounded. A roll of 0.5 with
		// inRarity 2 gives 0.25 × 3 = 0.75, which rounds to level 1.
		return new PLPawnItem_BurstPistol
		{
			Level = Mathf.RoundToInt(Mathf.Pow((float)new PLRand(inSeed).NextDouble(), inRarity) * 3f)
		};
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Burst Rifle", skipLocalization) + this.GetItemEnd();
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.BurstRiflePrefab;
	}
}
