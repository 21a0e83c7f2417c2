/*
 * Provides a beam pistol that reuses the phase pistol's input, aiming and raycast path and changes
 * only the hooks. It has its own bolt and gun prefabs, a steeper damage curve and 60 rounds of
 * ammo. Its FireShot refuses to fire while sprinting, adds more heat and feedback, and picks bolt
 * layers by whether the player is on a planet.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class PLPawnItem_PierceLaserPistol : PLPawnItem_PhasePistol
{
	/// <summary>
	/// The base constructor runs first, so these values replace the phase pistol's. A delay of 0.38
	/// s shows as about 2.6 shots per second, and Accuracy 1.2 shows as 12.
	/// </summary>
	public PLPawnItem_PierceLaserPistol()
	{
		this.GunFireEvent = "play_sx_player_item_piercingbeampistol_shoot";
		this.PawnItemType = EPawnItemType.E_PIERCING_BEAM_PISTOL;
		this.Desc = "Fires a powerful beam capable of piercing targets.";
		this.MinAutoFireDelay = 0.38f;
		this.Accuracy = 1.2f;
		this.UsesAmmo = true;
		this.AmmoMax = 60;
		this.AmmoCurrent = 60;
		this.m_MarketPrice = 1000;
	}

	protected override GameObject CreateBoltGO()
	{
		return UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.PiercingLaserPistolBoltPrefab, this.GetBoltSpawnPos(), Quaternion.identity);
	}

	public override void FireShot(Vector3 aimAtPoint, Vector3 destNormal, int newBoltID, Collider hitCollider)
	{
		// Ammo is required here even when UsesAmmo is off.
		if (this.MySetupPawn != null && !this.MySetupPawn.IsSprinting && this.AmmoCurrent > 0)
		{
			GameObject gameObject = this.CreateBoltGO();
			PLBolt component = gameObject.GetComponent<PLBolt>();
			component.DamageDone = this.CalcDamageDone();
			component.Setup(this.MyGunInstance.ProjSpawn.position, aimAtPoint, destNormal, Vector3.zero, null, this.MySetupPawn, newBoltID, hitCollider);
			if (this.MySetupPawn.GetPlayer() != null)
			{
				this.SetupNewBoltDamage(component);
			}
			this.MySetupPawn.MyIK.ShotFeedbackAmt += 0.07f;
			this.MySetupPawn.CurrentAccuracyRating += 1f;
			// At 0.2 heat per shot with no cooling, the sixth shot (1.2) passes the 1.15 overheat
			// point.
			this.Heat += 0.2f;
			foreach (Transform transform in gameObject.GetComponentsInChildren<Transform>())
			{
				// Sets layer 10 on a planet and 11 otherwise, instead of asking the bolt for a
				// layer.
				if (this.MySetupPawn != null && this.MySetupPawn.GetPlayer() != null && this.MySetupPawn.GetPlayer().OnPlanet)
				{
					transform.gameObject.layer = 10;
				}
				else
				{
					transform.gameObject.layer = 11;
				}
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
		PLRand rand = new PLRand(inSeed);
		return new PLPawnItem_PierceLaserPistol
		{
			Level = Mathf.RoundToInt(Mathf.Pow((float)rand.NextDouble(), inRarity) * 3f)
		};
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Beam Pistol", skipLocalization) + this.GetItemEnd();
	}

	protected override GameObject GetGunPrefab()
	{
		return PLGlobal.Instance.PiercingBeamPistolPrefab;
	}

	/// <summary>
	/// Level 0 deals 20 damage and level 3 deals 44.
	/// </summary>
	protected override float CalcDamageDone()
	{
		return 20f + 8f * (float)this.Level;
	}
}
