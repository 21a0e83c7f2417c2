/*
 * A short-range ammo gun built on the phase pistol. Each trigger pull spends one round, fires four
 * single shots and then kicks the view upward.
 */
using UnityEngine;

public class PLPawnItem_HandShotgun : PLPawnItem_PhasePistol
{
	public PLPawnItem_HandShotgun()
	{
		GunFireEvent = "play_sx_player_item_handcannon_shoot";
		Desc = "Fires a devastating shot at short range. A deadly weapon during ship boarding.";
		m_MarketPrice = 5000;
		MinAutoFireDelay = 1f;
		PawnWalkSpeed = 3.5f;
		PawnItemType = EPawnItemType.E_HAND_SHOTGUN;
		Accuracy = 1f;
		AnimName_Fire = "FireHeavyShot";
		UsesAmmo = true;
		AmmoMax = 40;
		AmmoCurrent = AmmoMax;
		m_AnimID = 4;
		invCameraFOVMultipler = 1.6f;
	}

	protected override float CalcDamageDone()
	{
		// Damage is per single shot: level 2 gives 48, or 192 if all four shots land.
		return 32f + 8f * (float)Level;
	}

	protected override GameObject CreateBoltGO()
	{
		return Object.Instantiate(PLGlobal.Instance.ShotgunPistolBoltPrefab, GetBoltSpawnPos(), Quaternion.identity);
	}

	protected override void InternalFireShot()
	{
		float currentAccuracyRating = MySetupPawn.CurrentAccuracyRating;
		if (base.AmmoCurrent > 0)
		{
			// One round pays for all four shots; with no ammo, nothing fires.
			base.AmmoCurrent--;
			MySetupPawn.Cloaked = false;
			InternalFireSingleShot();
			InternalFireSingleShot();
			InternalFireSingleShot();
			InternalFireSingleShot();
			// Adds 7 to the pawn's vertical look offset, which is applied over time.
			MySetupPawn.VerticalMouseLook.RotationY_AddOverTime += 7f;
		}
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("SplitShot", skipLocalization) + GetItemEnd();
	}

	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		PLRand pLRand = new PLRand(inSeed);
		// Level is a seeded random value raised to the power inRarity, times 3, rounded. For
		// example, 0.5 with rarity 2 gives 0.75, which rounds to level 1.
		return new PLPawnItem_HandShotgun
		{
			Level = Mathf.RoundToInt(Mathf.Pow((float)pLRand.NextDouble(), inRarity) * 3f)
		};
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.ShotgunPrefab;
	}
}
