/*
 * A slime creature built on the spider behaviour that swaps in its own speed and sounds after base
 * setup. It plays a movement sound at most once a second and lifts its controller center while
 * dead. The master client may spawn a small slime each time it takes damage.
 */
using System;
using UnityEngine;

public class PLSlime : PLSpider
{
	protected override void Start()
	{
		EPawnType pawnType = this.PawnType;
		base.Start();
		this.moveSpeed = 1f;
		this.PawnType = EPawnType.E_SLIME;
		this.AttackSFX = "play_sx_creature_lava_slime_attack";
		this.DeathSFX = "play_sx_enemy_slimeBoss_minion_death";
	}

	public override string GetName()
	{
		return "Slime";
	}

	protected override void Update()
	{
		base.Update();
		if (this.moveVecLastFrame.magnitude > 0.2f && Time.time - this.LastMovementPlayTime > 1f)
		{
			this.LastMovementPlayTime = Time.time;
			PLMusic.PostEvent("play_sx_enemy_slimeboss_minion_move", base.gameObject);
		}
		if (this.IsDead)
		{
			// While dead, the controller center rises by 0.2 units per second, and SimpleMove with
			// zero velocity still applies gravity.
			this.MyCharacterController.center += Vector3.up * Time.deltaTime * 0.2f;
			this.MyCharacterController.SimpleMove(Vector3.zero);
		}
	}

	[PunRPC]
	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		base.TakeDamage(inDmg, combat, attackerCombatTargetID);
		// With ShouldSpawnOnDamage set, each damage event on the master client has a 13-in-180
		// (about 7.2%) chance to spawn a small slime. The new slime takes this slime's pose and
		// parent.
		if (this.ShouldSpawnOnDamage && PhotonNetwork.isMasterClient && UnityEngine.Random.Range(0, 180) < 13)
		{
			GameObject spawnedSlime = PhotonNetwork.Instantiate("NetworkPrefabs/SmallSlime", base.transform.position, base.transform.rotation, 0);
			spawnedSlime.transform.parent = base.transform.parent;
			spawnedSlime.transform.position = base.transform.position;
			spawnedSlime.transform.rotation = base.transform.rotation;
			PLSpawner.SetupTarget(spawnedSlime, base.transform, null, this.MyCurrentTLI, null, null);
		}
	}

	[PunRPC]
	public override void MeleeAttack()
	{
		base.MeleeAttack();
		this.OnMeleeAttackFrame();
	}

	private float LastMovementPlayTime;

	public bool ShouldSpawnOnDamage;
}
