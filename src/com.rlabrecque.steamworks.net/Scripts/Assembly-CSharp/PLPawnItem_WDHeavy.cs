/*
 * Heavy piercing beam gun built on the pierce laser pistol, with 18 shots, a 0.8 s minimum fire
 * delay and its own bolt prefab. FireShot does nothing while the pawn sprints. Otherwise it spawns
 * a bolt with damage based on the level and applies recoil, an accuracy penalty, camera shake and
 * heat. It also breaks cloak, then plays the sound and the muzzle flash. CreateRandom rolls the
 * level from a seed and a rarity.
 */
using System;
using System.Runtime;
using UnityEngine;

public class PLPawnItem_WDHeavy : PLPawnItem_PierceLaserPistol
{
	public PLPawnItem_WDHeavy()
	{
		this.GunFireEvent = "play_sx_player_item_weapon_wdheavy_fire";
		this.PawnItemType = EPawnItemType.E_WD_HEAVY;
		this.Desc = "Fires a concentrated beam capable of piercing targets. It deals a significant amount of damage but also generates a lot of heat.";
		this.MinAutoFireDelay = 0.8f;
		this.Accuracy = 1.2f;
		this.UsesAmmo = true;
		this.AmmoMax = 18;
		this.AmmoCurrent = this.AmmoMax;
		this.m_MarketPrice = 3000;
		this.m_AnimID = 4;
		this.AIEffectiveRange = 40f;
		this.Unstable = true;
		this.invCameraFOVMultipler = 1.6f;
	}

	protected override GameObject CreateBoltGO()
	{
		return global::UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.WDHeavyBoltPrefab, this.GetBoltSpawnPos(), Quaternion.identity);
	}

	public override void FireShot(Vector3 aimAtPoint, Vector3 destNormal, int newBoltID, Collider hitCollider)
	{
		if (this.MySetupPawn != null && !this.MySetupPawn.IsSprinting)
		{
			GameObject gameObject = this.CreateBoltGO();
			PLBolt component = gameObject.GetComponent<PLBolt>();
			component.DamageDone = this.CalcDamageDone();
			// The bolt starts at the gun's projectile spawn point, not at GetBoltSpawnPos.
			component.Setup(this.MyGunInstance.ProjSpawn.position, aimAtPoint, destNormal, Vector3.zero, null, this.MySetupPawn, newBoltID, hitCollider);
			if (this.MySetupPawn.GetPlayer() != null)
			{
				// Player-specific bolt damage is applied only when the pawn has a player, on top
				// of the damage set above.
				this.SetupNewBoltDamage(component);
			}
			this.MySetupPawn.MyIK.ShotFeedbackAmt += 0.3f;
			this.MySetupPawn.CurrentAccuracyRating += 4f;
			this.MySetupPawn.CameraShake++;
			this.MySetupPawn.VerticalMouseLook.RotationY_AddOverTime += 6f;
			this.MySetupPawn.VerticalMouseLook.RotationY += 0.5f;
			this.MySetupPawn.Cloaked = false;
			this.Heat += 0.6f;
			foreach (Transform transform in gameObject.GetComponentsInChildren<Transform>())
			{
				transform.gameObject.layer = component.GetLayerFromCombatTarget(this.MySetupPawn);
			}
			this.LastFireTime = Time.time;
			PLMusic.PostEvent(this.GunFireEvent, this.MySetupPawn.gameObject);
			if (this.MyGunInstance.MuzzleFlash != null)
			{
				this.MyGunInstance.MuzzleFlash.Emit(15);
			}
		}
	}

	public static PLWare CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		return new PLPawnItem_WDHeavy
		{
			Level = Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 3f)
		};
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("W.D. Heavy", skipLocalization) + base.GetItemEnd();
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.WDHeavyPrefab;
	}

	protected override float CalcDamageDone()
	{
		// 50 plus 40 per level, so level 3 deals 170.
		return 50f + 40f * (float)this.Level;
	}
}
