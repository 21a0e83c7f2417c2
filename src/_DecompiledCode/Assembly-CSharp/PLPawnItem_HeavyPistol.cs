/*
 * A high-damage ammo pistol built on the phase pistol. Each hit deals 55 plus 8 per level, and
 * each shot adds extra kick.
 */
using UnityEngine;

public class PLPawnItem_HeavyPistol : PLPawnItem_PhasePistol
{
	public PLPawnItem_HeavyPistol()
	{
		GunFireEvent = "play_sx_player_item_heavypistol_shoot";
		PawnItemType = EPawnItemType.E_HEAVY_PISTOL;
		Desc = "Fires projectiles that deal considerable damage.";
		m_MarketPrice = 2300;
		MinAutoFireDelay = 0.8f;
		Accuracy = 0.7f;
		AnimName_Fire = "FireHeavyShot";
		UsesAmmo = true;
		AmmoMax = 60;
		AmmoCurrent = AmmoMax;
	}

	protected override float CalcDamageDone()
	{
		// Level 3 gives 79 damage per hit.
		return 55f + 8f * (float)Level;
	}

	protected override GameObject CreateBoltGO()
	{
		return Object.Instantiate(PLGlobal.Instance.HeavyPistolBoltPrefab, GetBoltSpawnPos(), Quaternion.identity);
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Heavy Pistol", skipLocalization) + GetItemEnd();
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.HeavyPistolPrefab;
	}

	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		// Uses the same level roll as the shotgun: a seeded value raised to the power inRarity,
		// times 3, rounded.
		PLRand pLRand = new PLRand(inSeed);
		return new PLPawnItem_HeavyPistol
		{
			Level = Mathf.RoundToInt(Mathf.Pow((float)pLRand.NextDouble(), inRarity) * 3f)
		};
	}

	public override void FireShot(Vector3 aimAtPoint, Vector3 destNormal, int newBoltID, Collider hitCollider)
	{
		base.FireShot(aimAtPoint, destNormal, newBoltID, hitCollider);
		// When the pawn is not sprinting, each shot adds arm kick, 8 accuracy rating, 0.2 heat and
		// 0.5 of upward view offset. A sprinting pawn gets only the base shot.
		if (MySetupPawn != null && !MySetupPawn.IsSprinting)
		{
			MySetupPawn.MyIK.ShotFeedbackAmt += 0.1f;
			MySetupPawn.CurrentAccuracyRating += 8f;
			base.Heat += 0.2f;
			MySetupPawn.VerticalMouseLook.RotationY_AddOverTime += 0.5f;
		}
	}
}
