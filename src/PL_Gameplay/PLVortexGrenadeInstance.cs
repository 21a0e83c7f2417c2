/*
 * Grenade that sticks where it lands, knocks nearby enemies away once, and on explosion damages
 * enemy combat targets and ship systems within DamageRadius. Only targets on the same TLI as the
 * grenade are affected. Stickiness is decided by the client whose photon view owns the grenade,
 * while explosion damage is applied only on the master client. In each case, closeness is one
 * minus distance over radius, and the result is compared against fixed bands.
 * CalculateDetonationScore applies the same team, distance and band rules as Explode to estimate
 * how worthwhile a detonation here would be. Update refreshes DamageMax from the launcher each
 * frame and pulses the light faster as the grenade ages.
 */
using System.Collections;
using UnityEngine;
public class PLVortexGrenadeInstance : PLGrenadeInstance
{
	public Light MainLight;
	/// <summary>
	/// Outer edge of all effects; targets at or beyond this distance are ignored.
	/// </summary>
	public float DamageRadius = 7f;
	private bool LightGoingUp = true;
	/// <summary>
	/// Overwritten every Update from the launcher when one is set, so 40 only applies without a
	/// launcher.
	/// </summary>
	private float DamageMax = 40f;
	private float LightAlpha;
	/// <summary>
	/// Ensures the knockback in Update is started once per grenade, on the first frame it is stuck.
	/// </summary>
	private bool PushbackCompleted;
	/// <summary>
	/// Scoring bands for enemy targets at radius 7: distance 1 gives closeness 0.857 and adds 1,
	/// distance 4 gives 0.43 and adds 0.5, and distance 6 gives 0.14 and adds nothing.
	/// </summary>
	public override float CalculateDetonationScore()
	{
		float num = 0f;
		PLPlayer playerOwner = this.PlayerOwner;
		if (playerOwner != null)
		{
			foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
			{
				// A target is an enemy when its friendliness differs from whether the owner is on
				// Team0. Targets that report they should not take damage are not scored.
				if (!(plcombatTarget == null) && !plcombatTarget.IsDead && plcombatTarget.GetIsFriendly() != (playerOwner.TeamID == PLEncounterManager.ETeamType.Team0) && !(plcombatTarget.MyCurrentTLI != this.MyTLI) && plcombatTarget.ShouldTakeDamage())
				{
					// Squared distances are compared first so the square root is taken only for
					// targets inside the radius.
					float num2 = Vector3.SqrMagnitude(plcombatTarget.transform.position - base.transform.position);
					if (num2 < this.DamageRadius * this.DamageRadius)
					{
						float num3 = Mathf.Sqrt(num2);
						float num4 = 1f - Mathf.Clamp01(num3 / this.DamageRadius);
						if (num4 > 0.75f)
						{
							num += 1f;
						}
						else if (num4 > 0.25f)
						{
							num += 0.5f;
						}
					}
				}
			}
		}
		// Systems need closeness above 0.4, which is within 4.2 units at radius 7, and add
		// closeness times 1.2. A system 2 units away adds 0.714 × 1.2 ≈ 0.86.
		if (this.MyTLI != null && this.MyTLI.MyShipInfo != null)
		{
			foreach (PLSystemInstance plsystemInstance in this.MyTLI.MyShipInfo.RepairableSystemInstances)
			{
				if (!(plsystemInstance == null) && !(plsystemInstance.MySystem == null))
				{
					float num5 = Vector3.SqrMagnitude(plsystemInstance.transform.position - base.transform.position);
					if (num5 < this.DamageRadius * this.DamageRadius)
					{
						float num6 = Mathf.Sqrt(num5);
						float num7 = 1f - Mathf.Clamp01(num6 / this.DamageRadius);
						if (num7 > 0.4f)
						{
							num += num7 * 1.2f;
						}
					}
				}
			}
		}
		return num;
	}
	protected override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
		// Only the owning client sticks the grenade, and never on layers 13 or 14. Making the body
		// kinematic stops physics from moving it again, and the rotation points it along the first
		// contact's normal.
		if (collision.collider.gameObject.layer != 13 && collision.collider.gameObject.layer != 14 && !this.m_IsStuck && this._photonView != null && this._photonView.isMine)
		{
			this.m_IsStuck = true;
			this._rigidbody.isKinematic = true;
			this._rigidbody.velocity = Vector3.zero;
			this._rigidbody.rotation = Quaternion.LookRotation(collision.contacts[0].normal);
		}
	}
	/// <summary>
	/// Slides a target from startPos toward endPos over 0.45 seconds, stunning it each frame. The
	/// slide stops early if the target is destroyed or dies, or once it has moved more than 1 plus
	/// the launcher level in total. Start time is set 0.001 s back so the first frame already moves
	/// the target.
	/// </summary>
	private IEnumerator MoveCombatTargetOverTime(PLCombatTarget ct, Vector3 startPos, Vector3 endPos)
	{
		float duration = 0.45f;
		float startTime = Time.time - 0.001f;
		float a = 0f;
		float alpha = 0f;
		float distMoved = 0f;
		float maxDistToMove = 1f;
		if (this.MyLauncher != null)
		{
			maxDistToMove += (float)this.MyLauncher.Level;
		}
		while (ct != null && !ct.IsDead && alpha < 1f)
		{
			a = Time.time - startTime;
			alpha = a / duration;
			Vector3 position = ct.transform.position;
			ct.transform.position = Vector3.Lerp(startPos, endPos, alpha);
			// Measures each frame's jump from wherever the target currently is to the new lerp
			// point, so the cap counts the real displacement applied.
			distMoved += Vector3.Distance(ct.transform.position, position);
			if (distMoved > maxDistToMove)
			{
				break;
			}
			ct.StunnedAmount = 1f;
			yield return 0;
		}
		yield break;
	}
	[PunRPC]
	public override void Explode()
	{
		PLMusic.PostEvent("play_sx_player_item_weapon_vortexgrenade_explode", base.gameObject);
		// The sound plays on every client, but only the master client applies damage; base.Explode
		// runs after damage either way.
		if (PhotonNetwork.isMasterClient)
		{
			PLPlayer playerOwner = this.PlayerOwner;
			if (playerOwner != null)
			{
				foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
				{
					if (!(plcombatTarget == null) && !plcombatTarget.IsDead && !(plcombatTarget.MyCurrentTLI != this.MyTLI))
					{
						float num = Vector3.SqrMagnitude(plcombatTarget.transform.position - base.transform.position);
						if (num < this.DamageRadius * this.DamageRadius)
						{
							float num2 = Mathf.Sqrt(num);
							float num3 = 1f - Mathf.Clamp01(num2 / this.DamageRadius);
							if (plcombatTarget.GetIsFriendly() != (playerOwner.TeamID == PLEncounterManager.ETeamType.Team0))
							{
								// Damage is credited to the owner's pawn, or to -1 when the owner
								// has no pawn.
								int mySourceID = -1;
								if (playerOwner.GetPawn() != null)
								{
									mySourceID = playerOwner.GetPawn().CombatTargetID;
								}
								// Beyond 0.75 closeness the full DamageMax applies; between 0.25
								// and 0.75 it scales. With DamageMax 40, closeness 0.5 deals 20,
								// and at most 30 within that band.
								if (num3 > 0.75f)
								{
									plcombatTarget.TakeDamage(this.DamageMax, true, mySourceID);
								}
								else if (num3 > 0.25f)
								{
									plcombatTarget.TakeDamage(num3 * this.DamageMax, true, mySourceID);
								}
							}
						}
					}
				}
				if (this.MyTLI != null && this.MyTLI.MyShipInfo != null)
				{
					foreach (PLSystemInstance plsystemInstance in this.MyTLI.MyShipInfo.RepairableSystemInstances)
					{
						if (!(plsystemInstance == null) && !(plsystemInstance.MySystem == null))
						{
							float num4 = Vector3.SqrMagnitude(plsystemInstance.transform.position - base.transform.position);
							if (num4 < this.DamageRadius * this.DamageRadius)
							{
								float num5 = Mathf.Sqrt(num4);
								float num6 = 1f - Mathf.Clamp01(num5 / this.DamageRadius);
								if (num6 > 0.4f)
								{
									// Systems take 5% of the scaled damage: closeness 0.6 with
									// DamageMax 40 deals 1.2. A notification is sent only when the
									// owner is a human on Team0.
									plsystemInstance.MySystem.TakeDamage(num6 * this.DamageMax * 0.05f);
									if (playerOwner.TeamID == PLEncounterManager.ETeamType.Team0 && !playerOwner.IsBot)
									{
										PLServer.Instance.SendSystemDmgNotification(playerOwner, plsystemInstance.MySystem.SystemID, this.MyTLI.MyShipInfo);
									}
								}
							}
						}
					}
				}
			}
		}
		base.Explode();
	}
	protected override void Update()
	{
		base.Update();
		// The lifetime fraction scales the pulse speed. LightAlpha bounces between 0 and 1 at 12 ×
		// fraction per second, so at half lifetime one rise takes about 1/6 s. The light's
		// intensity runs from 0 to 8.
		float num = Mathf.Clamp01(this.Lifetime / this.MaxLifetime);
		if (this.LightAlpha >= 1f)
		{
			this.LightGoingUp = false;
		}
		else if (this.LightAlpha <= 0f)
		{
			this.LightGoingUp = true;
		}
		if (this.MyLauncher != null)
		{
			this.DamageMax = this.MyLauncher.CalcGrenadePower();
		}
		if (this.LightGoingUp)
		{
			this.LightAlpha += Time.deltaTime * 12f * Mathf.Clamp01(num);
		}
		else
		{
			this.LightAlpha -= Time.deltaTime * 12f * Mathf.Clamp01(num);
		}
		this.MainLight.intensity = Mathf.Clamp01(this.LightAlpha) * 8f;
		PLPlayer playerOwner = this.PlayerOwner;
		// The knockback starts on the first frame the grenade is both owned by a player and stuck;
		// enemies need closeness above 0.25 to be pushed.
		if (playerOwner != null && this.m_IsStuck && !this.PushbackCompleted)
		{
			this.PushbackCompleted = true;
			float num2 = 1f;
			if (this.MyLauncher != null)
			{
				// The push target is 2 × (1 + level × 0.5) units away. Level 2 gives 4 units,
				// which the coroutine then caps at 3 units of actual movement.
				num2 += (float)this.MyLauncher.Level * 0.5f;
			}
			foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
			{
				if (!(plcombatTarget == null) && !plcombatTarget.IsDead && !(plcombatTarget.MyCurrentTLI != this.MyTLI))
				{
					if (plcombatTarget.GetIsFriendly() != (playerOwner.TeamID == PLEncounterManager.ETeamType.Team0))
					{
						float num3 = Vector3.SqrMagnitude(plcombatTarget.transform.position - base.transform.position);
						if (num3 < this.DamageRadius * this.DamageRadius)
						{
							float num4 = Mathf.Sqrt(num3);
							if (1f - Mathf.Clamp01(num4 / this.DamageRadius) > 0.25f)
							{
								// Flattening the direction onto the horizontal plane keeps the
								// push away from the grenade without lifting or sinking the
								// target.
								Vector3 vector = Vector3.ProjectOnPlane((plcombatTarget.transform.position - base.transform.position).normalized, Vector3.up);
								base.StartCoroutine(this.MoveCombatTargetOverTime(plcombatTarget, plcombatTarget.transform.position, plcombatTarget.transform.position + vector * num2 * 2f));
							}
						}
					}
				}
			}
		}
	}
	protected override void Start()
	{
		PLMusic.PostEvent("play_sx_player_item_weapon_vortexgrenade_ambient", base.gameObject);
	}
}
