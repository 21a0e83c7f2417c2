/*
 * Controls a small melee creature that chases the nearest pawn, keeps away from other creatures,
 * and flashes its rim shader and light when it strikes. Start caches the material and its default
 * rim values; the MeleeAttack RPC pushes them up, and Update eases them back each frame on every
 * client. Movement and target choice run only on the owning client, which starts attacks through
 * the MeleeAttack RPC.
 */
using UnityEngine;

public class PLBrainCreature : PLCreature
{
	private float yVel;

	protected Vector3 AddedVel = Vector3.zero;

	private float LastAttackTime = float.MinValue;

	private Material RendererMat;

	private Color DefaultMatColor;

	/// <summary>
	/// The current rim color, eased toward DefaultMatColor each frame and pushed to both the
	/// material and the light.
	/// </summary>
	private Color MatColor;

	private float DefaultRimPower;

	private float RimPower;

	private Light light;

	protected override void Start()
	{
		base.Start();
		MaxHealth = 85f;
		Health = MaxHealth;
		MeleeRange = 6f;
		MeleeDamage = 10f;
		MeleeMinAngle = -0.5f;
		DisplayTextHeight = 3f;
		RendererMat = MySkinnedMeshRenderer.material;
		DefaultMatColor = RendererMat.GetColor("_RimColor");
		MatColor = DefaultMatColor;
		DefaultRimPower = RendererMat.GetFloat("_RimPower");
		RimPower = DefaultRimPower;
		DeathSFX = "play_sx_creature_braincreature_death";
		light = GetComponentInChildren<Light>();
		PLMusic.PostEvent("play_sx_creature_braincreature_idle", base.gameObject);
	}

	[PunRPC]
	public void MeleeAttack()
	{
		OnMeleeAttackFrame();
		// Sets a bright red rim and double rim power; Update fades both back at a rate of 3 per
		// second.
		MatColor = Color.red * 3f;
		RimPower = DefaultRimPower * 2f;
		PLMusic.PostEvent("play_sx_creature_braincreature_attack", base.gameObject);
	}

	public override string GetName()
	{
		return "???";
	}

	protected override void Update()
	{
		base.Update();
		PLPawn closestPawn = null;
		// With Alertness 0 the search radius is sqrt(700), about 26.5 units.
		float closestDistSqr = 700f + Alertness * 3600f;
		Vector3 moveVec = AddedVel;
		if (!IsDead)
		{
			MatColor = Color.Lerp(MatColor, DefaultMatColor, Mathf.Clamp01(3f * Time.deltaTime));
			RimPower = Mathf.Lerp(RimPower, DefaultRimPower, Mathf.Clamp01(3f * Time.deltaTime));
		}
		else
		{
			// After death the rim fades to black and the light follows it, because the light takes
			// MatColor.
			MatColor = Color.Lerp(MatColor, Color.black * 0f, Mathf.Clamp01(2f * Time.deltaTime));
			RimPower = Mathf.Lerp(RimPower, 0f, Mathf.Clamp01(2f * Time.deltaTime));
			PLMusic.PostEvent("stop_sx_creature_braincreature_idle", base.gameObject);
		}
		if (RendererMat != null)
		{
			RendererMat.SetColor("_RimColor", MatColor);
			RendererMat.SetFloat("_RimPower", RimPower);
			if (light != null)
			{
				light.color = MatColor;
				// The light is on only when the local player is in the same location as this
				// creature.
				light.enabled = PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI == MyCurrentTLI;
			}
		}
		if (!(Lifetime > 1f) || !photonView.isMine || IsDead)
		{
			return;
		}
		foreach (PLCreature allCreature in PLGameStatic.Instance.AllCreatures)
		{
			if (allCreature != null && !allCreature.IsDead)
			{
				float distSqr = Vector3.SqrMagnitude(base.transform.position - allCreature.transform.position);
				if (distSqr < 4f)
				{
					// Pushes away from creatures closer than 2 units, harder when nearer: at
					// distance 1 (squared 1) the push is 7 × 3 = 21. Its own entry has zero
					// offset, which normalizes to zero, so it adds nothing.
					moveVec += Vector3.ProjectOnPlane(base.transform.position - allCreature.transform.position, Vector3.up).normalized * 7f * Mathf.Clamp(4f - distSqr, 0f, 4f);
				}
			}
		}
		foreach (PLPawn allPawn in PLGameStatic.Instance.AllPawns)
		{
			if (!(allPawn != null) || allPawn.IsDead || allPawn.PreviewPawn || allPawn.Cloaked)
			{
				continue;
			}
			float pawnDistSqr = Vector3.SqrMagnitude(base.transform.position - allPawn.transform.position);
			if (HadRecentLOSSuccessToTarget(allPawn))
			{
				pawnDistSqr *= 0.1f;
			}
			if (pawnDistSqr < closestDistSqr)
			{
				closestDistSqr = pawnDistSqr;
				closestPawn = allPawn;
			}
		}
		if (closestPawn != null)
		{
			Vector3 dirToTarget = (closestPawn.transform.position - MeleeDamageLoc.position).normalized;
			Quaternion lookRot = PLGlobal.SafeLookRotation(dirToTarget, Vector3.up);
			float meleeDistSqr = Vector3.SqrMagnitude(MeleeDamageLoc.position - closestPawn.transform.position);
			// This compares a squared distance with a scaled range: with MeleeRange 6, the squared
			// distance must be under 5.4. A MeleeMinAngle of -0.5 allows targets within about 120
			// degrees of forward.
			if (meleeDistSqr < MeleeRange * 0.9f && Time.time - LastDamageTakenTime > 0.1f && Vector3.Dot(dirToTarget, base.transform.forward) > Mathf.Clamp(MeleeMinAngle, -1f, 0.93f))
			{
				if (Time.time - LastAttackTime > 1f && !IsWeaponStunned())
				{
					LastAttackTime = Time.time;
					photonView.RPC("MeleeAttack", PhotonTargets.All);
				}
				base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRot.eulerAngles.y, 0f)), Time.deltaTime);
			}
			else if (meleeDistSqr > MeleeRange * 0.3f)
			{
				moveVec += Vector3.ProjectOnPlane(dirToTarget, Vector3.up) * 10f;
				base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRot.eulerAngles.y, 0f)), Time.deltaTime * 4f);
			}
			else
			{
				base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.Euler(new Vector3(0f, lookRot.eulerAngles.y, 0f)), Time.deltaTime);
			}
		}
		// Clamping the frame time to 0.05 s limits how much gravity one long frame can add.
		yVel -= 16f * Mathf.Clamp(Time.deltaTime, 0f, 0.05f);
		moveVec.y += yVel;
		MyCharacterController.Move(moveVec * Time.deltaTime);
		if (MyCharacterController.isGrounded)
		{
			// A small downward speed on the ground keeps the controller's grounded check true.
			yVel = -1f;
		}
		AddedVel = Vector3.Lerp(AddedVel, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 4f));
	}
}
