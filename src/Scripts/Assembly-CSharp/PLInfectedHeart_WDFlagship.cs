/*
 * Runs a heart pawn tied to the boss. While the boss lives, the heart heals 400 health per second
 * up to its maximum. Once the boss has had a target, the fight is marked active, which shows the
 * boss, and after its death the heart, in the boss bar, and starts looping music. FightActivated
 * is synced through the Photon stream. Hits speed up the heart's animation, the heart's death
 * starts the flagship countdown, and while dead it keeps spewing hit effects.
 */
using UnityEngine;

public class PLInfectedHeart_WDFlagship : PLPawnBase
{
	public PLInfectedBoss_WDFlagship BossSpider;

	public ParticleSystem HitPS;

	private float LastHitPSPlayTime;

	private float LastDeadPSPlayTime;

	private float Speed = 1f;

	private bool FightActivated;

	public override string GetName()
	{
		return "Heart of the Ship";
	}

	protected override void Start()
	{
		base.Start();
		PawnType = EPawnType.INFECTED_HEART;
	}

	protected override void OnDeath()
	{
		base.OnDeath();
		if ((bool)PLForsakenFlagshipCountdown.Instance)
		{
			PLForsakenFlagshipCountdown.Instance.StartCountdown();
		}
	}

	protected override void Update()
	{
		base.Update();
		if ((bool)MyAnim)
		{
			// For 0.3 s after damage the animation speeds toward 6×, then eases back to 1×.
			if (Time.time - LastDamageTakenTime < 0.3f)
			{
				Speed = Mathf.Lerp(Speed, 6f, Mathf.Clamp01(Time.deltaTime * 8f));
			}
			else
			{
				Speed = Mathf.Lerp(Speed, 1f, Mathf.Clamp01(Time.deltaTime * 4f));
			}
			MyAnim.SetFloat("SpeedMultiplier", Speed);
		}
		if ((bool)BossSpider && !BossSpider.IsDead)
		{
			if (BossSpider.GetTargetPawn() != null)
			{
				PLInGameUI.Instance.BossUI_Target = BossSpider;
				FightActivated = true;
			}
			// Healing 400 per second while the boss lives means only large bursts can lower the
			// heart before the boss dies.
			Health = (float)Health + Time.deltaTime * 400f;
			Health = Mathf.Clamp((float)Health, 0f, MaxHealth);
		}
		else if (FightActivated && !IsDead)
		{
			PLInGameUI.Instance.BossUI_Target = this;
		}
		else if (PLInGameUI.Instance.BossUI_Target == this)
		{
			PLInGameUI.Instance.BossUI_Target = null;
		}
		// Starts the music only when it is not already the current event, so it is not restarted
		// every frame.
		if (FightActivated && !IsDead && PLMusic.Instance.CurrentPlayingMusicEventString != "mx_WDCommander_lp")
		{
			PLMusic.Instance.PlayMusic("mx_WDCommander_lp", true, true, true, false);
		}
		// While dead, every 0.2 s it sprays either in a random direction (80%) or from the last
		// bolt hit.
		if (IsDead && Time.time - LastDeadPSPlayTime > 0.2f)
		{
			LastDeadPSPlayTime = Time.time;
			if (Random.value < 0.8f)
			{
				PlayHitPS(Random.onUnitSphere);
			}
			else
			{
				PlayHitPS((LastBoltHit_Pos - base.transform.position).normalized);
			}
			AkSoundEngine.PostEvent("play_sx_env_infectedheart_deathspew", base.gameObject);
		}
	}

	private void PlayHitPS(Vector3 hitPos_Dir)
	{
		HitPS.transform.position = base.transform.position + hitPos_Dir * 3.5f;
		HitPS.transform.rotation = Quaternion.LookRotation(hitPos_Dir);
		HitPS.Play();
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext(FightActivated);
		}
		else
		{
			FightActivated = (bool)stream.ReceiveNext();
		}
	}

	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		base.TakeDamage(inDmg, combat, attackerCombatTargetID);
		AkSoundEngine.PostEvent("play_sx_env_infectedheart_damaged", base.gameObject);
		// Plays the hit effect only when 0.25 s have passed since the last one, a recent bolt hit
		// (within 0.5 s) exists, and a random roll over 50 succeeds. The roll scales with damage:
		// at 100 damage the range is 0–140, giving about a 64% chance.
		if (Time.time - LastHitPSPlayTime <= 0.25f || !(Random.Range(0f, 100f + inDmg * 0.4f) > 50f) || !(Time.time - LastBoltHit_Time < 0.5f))
		{
			return;
		}
		LastHitPSPlayTime = Time.time;
		Vector3 vector = (LastBoltHit_Pos - base.transform.position).normalized;
		HitPS.transform.position = base.transform.position + vector * 3.5f;
		HitPS.transform.rotation = Quaternion.LookRotation(vector);
		HitPS.Play();
	}
}
