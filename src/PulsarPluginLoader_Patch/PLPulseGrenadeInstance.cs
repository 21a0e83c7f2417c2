/*
 * Pulse grenade that works out area damage to hostile combat targets and ship systems in its own
 * teleport location; the master client applies that damage when the grenade explodes.
 * CalculateDetonationScore uses the same radius, falloff and thresholds as Explode to score what a
 * detonation right now would hit. Update makes the light blink faster as the grenade ages and
 * refreshes the maximum damage from the launcher.
 */
using UnityEngine;

public class PLPulseGrenadeInstance : PLGrenadeInstance
{
	public override float CalculateDetonationScore()
	{
		float num = 0f;
		PLPlayer playerOwner = base.PlayerOwner;
		if (playerOwner != null)
		{
			foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
			{
				// A target counts as hostile when its friendliness differs from whether the owner
				// is on team 0. A team 0 owner therefore hits unfriendly targets, and any other
				// owner hits friendly ones.
				if (!(plcombatTarget == null) && !plcombatTarget.IsDead && plcombatTarget.GetIsFriendly() != ((int)playerOwner.TeamID == 0) && plcombatTarget.MyCurrentTLI == this.MyTLI)
				{
					float num2 = Vector3.SqrMagnitude(plcombatTarget.transform.position - base.transform.position);
					if (num2 < this.DamageRadius * this.DamageRadius)
					{
						float num3 = Mathf.Sqrt(num2);
						// Falloff is 1 at the centre and 0 at the edge. With radius 7, a target 1
						// unit away has falloff 0.86 and scores 1, a target 4 units away has 0.43
						// and scores 0.5, and a target beyond 5.25 units scores nothing.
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
						// A system scores only when it is inside 60% of the radius, and its score
						// is 1.2 times its falloff.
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

	[PunRPC]
	public override void Explode()
	{
		PLMusic.PostEvent("play_sx_player_item_pulsegrenade_explode", base.gameObject);
		// Damage is worked out only on the master client. Every client plays the sound and runs
		// the base explosion.
		if (PhotonNetwork.isMasterClient)
		{
			PLPlayer playerOwner = base.PlayerOwner;
			if (playerOwner != null)
			{
				foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
				{
					if (!(plcombatTarget == null) && !plcombatTarget.IsDead && plcombatTarget.GetIsFriendly() != ((int)playerOwner.TeamID == 0) && plcombatTarget.MyCurrentTLI == this.MyTLI)
					{
						float num = Vector3.SqrMagnitude(plcombatTarget.transform.position - base.transform.position);
						if (num < this.DamageRadius * this.DamageRadius)
						{
							float num2 = Mathf.Sqrt(num);
							float num3 = 1f - Mathf.Clamp01(num2 / this.DamageRadius);
							int pawnID = -1;
							if (playerOwner.GetPawn() != null)
							{
								pawnID = playerOwner.GetPawn().CombatTargetID;
							}
							// A target with falloff above 0.75 takes full damage. Between 0.25 and
							// 0.75 the damage is scaled by the falloff, so with radius 7 and a
							// maximum of 40, a target at 4 units takes about 17.
							if (num3 > 0.75f)
							{
								plcombatTarget.TakeDamage(this.DamageMax, true, pawnID);
							}
							else if (num3 > 0.25f)
							{
								plcombatTarget.TakeDamage(num3 * this.DamageMax, true, pawnID);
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
									// Systems take 5% of the scaled damage. For example, falloff
									// 0.6 with a maximum of 40 gives 1.2.
									plsystemInstance.MySystem.TakeDamage(num6 * this.DamageMax * 0.05f);
									// Damage notifications are sent only for human owners on team
									// 0.
									if ((int)playerOwner.TeamID == 0 && !playerOwner.IsBot)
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
		// The light's change rate grows with the fraction of lifetime used up: it is zero at spawn
		// and reaches 12 per second at MaxLifetime.
		float num = Mathf.Clamp01(this.Lifetime / this.MaxLifetime);
		// LightAlpha bounces between 0 and 1 by reversing direction at each bound. It can
		// overshoot a bound for a frame, so the intensity clamps it to 0–1 before scaling it to
		// 0–8.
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
			// While a launcher is set, the maximum damage follows the launcher's current power
			// every frame. Without a launcher it stays at 40.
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
	}

	/// <summary>
	/// This override replaces the base Start and only posts the ambient sound.
	/// </summary>
	protected override void Start()
	{
		PLMusic.PostEvent("play_sx_player_item_pulsegrenade_ambient", base.gameObject);
	}

	public UnityEngine.Light MainLight;

	private bool LightGoingUp = true;

	private float LightAlpha;

	public float DamageRadius = 7f;

	private float DamageMax = 40f;
}
