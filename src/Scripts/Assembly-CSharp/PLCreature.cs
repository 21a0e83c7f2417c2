/*
 * Keeps the creature in PLGameStatic.AllCreatures from Start until OnDestroy. Update posts idleSFX
 * once while the creature is alive. On the client owning the photonView, it network-destroys the
 * body once timeDead exceeds DestroyWhenDead_Seconds; a negative value keeps the body.
 * OnMeleeAttackFrame plays AttackSFX even when dead. If the creature is alive, it then damages
 * living pawns owned by this client that share its MyCurrentTLI.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PLCreature : PLPawnBase
{
	public Transform MeleeDamageLoc;

	public float MeleeRange = 4f;

	public float MeleeMinAngle = 0.5f;

	public float MeleeDamage = 10f;

	public float MeleeAttackDelay = 1f;

	public float Alertness;

	public float DestroyWhenDead_Seconds = 10f;

	public string DeathSFX = "";

	public bool PlayedDeathSFX;

	public string AttackSFX = "";

	public string idleSFX = "";

	private bool PlayedIdleSFX;

	private bool DestroyRequested;

	public PlayableDirector CurrentControllingDirector;

	public Transform CurrentControllingDirector_Transform;

	protected override void Start()
	{
		base.Start();
		PLGameStatic.Instance.AllCreatures.Add(this);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		PLGameStatic.Instance.AllCreatures.Remove(this);
	}

	protected override void Update()
	{
		base.Update();
		if (!PlayedIdleSFX && !IsDead && idleSFX != "")
		{
			PlayedIdleSFX = true;
			PLMusic.PostEvent(idleSFX, base.gameObject);
		}
		if (IsDead && !DestroyRequested && DestroyWhenDead_Seconds >= 0f && timeDead > DestroyWhenDead_Seconds && photonView != null && photonView.isMine)
		{
			DestroyRequested = true;
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	public void OnMeleeAttackFrame()
	{
		if (AttackSFX != "")
		{
			PLMusic.PostEvent(AttackSFX, base.gameObject);
		}
		if (IsDead)
		{
			return;
		}
		foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
		{
			if (pawn != null && !pawn.IsDead && pawn.photonView != null && pawn.photonView.isMine && pawn.MyCurrentTLI == MyCurrentTLI)
			{
				Vector3 toPawn = pawn.transform.position - MeleeDamageLoc.position;
				// The squared distance is compared with MeleeRange itself, so a range of 4 reaches
				// 2 units. A dot above 0.5 puts the pawn within about 60° of the creature's
				// facing.
				if (Vector3.SqrMagnitude(toPawn) < MeleeRange && Vector3.Dot(toPawn.normalized, base.transform.forward) > MeleeMinAngle)
				{
					pawn.TakeDamage(MeleeDamage, true, CombatTargetID);
				}
			}
		}
	}
}
