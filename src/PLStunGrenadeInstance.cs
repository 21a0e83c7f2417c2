/*
 * Stun grenade that scores how many enemies a blast would catch, and on detonation damages and
 * stuns them and damages nearby ship systems. A target counts only if it is alive, on the side
 * opposite the owner's team, and in the same interior location as the grenade. Damage is applied
 * only on the master client, while the explosion sound plays for everyone before the base Explode
 * runs. Each frame, Update refreshes DamageMax from the launcher and pulses the light.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PLStunGrenadeInstance : PLGrenadeInstance
{
	public Light MainLight;

	public float DamageRadius = 7f;

	private float DamageMax = 40f;

	private float LightAlpha;

	private bool LightGoingUp = true;

	public GameObject TargetShocked;

	/// <summary>
	/// Adds 1 per target in the inner quarter of the radius and 0.5 per target between a quarter
	/// and three quarters out; with radius 7, targets under 1.75 units score 1 and those from 1.75
	/// to 5.25 units score 0.5.
	/// </summary>
	public override float CalculateDetonationScore()
	{
		float num = 0f;
		PLPlayer owner = this.PlayerOwner;
		if (owner != null)
		{
			List<PLCombatTarget> allCombatTargets = PLGameStatic.Instance.AllCombatTargets;
			foreach (PLCombatTarget plcombatTarget in allCombatTargets)
			{
				if (plcombatTarget != null && !plcombatTarget.IsDead && plcombatTarget.GetIsFriendly() != (owner.TeamID == FTeamID.E_ALLY) && plcombatTarget.MyCurrentTLI == this.MyTLI)
				{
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
		return num;
	}

	[PunRPC]
	public override void Explode()
	{
		PLMusic.PostEvent("play_sx_player_item_weapon_stungrenade_explode", base.gameObject);
		if (PhotonNetwork.isMasterClient)
		{
			PLPlayer owner = this.PlayerOwner;
			if (owner != null)
			{
				List<PLCombatTarget> allCombatTargets = PLGameStatic.Instance.AllCombatTargets;
				foreach (PLCombatTarget plcombatTarget in allCombatTargets)
				{
					if (plcombatTarget != null && !plcombatTarget.IsDead && plcombatTarget.GetIsFriendly() != (owner.TeamID == FTeamID.E_ALLY) && plcombatTarget.MyCurrentTLI == this.MyTLI)
					{
						float num = PLGlobal.DamageAlphaBasedOnCombatTargetAsPosition(plcombatTarget, base.transform.position, this.DamageRadius);
						if (num > 0f)
						{
							int attackerID = -1;
							if (owner.GetPawn() != null)
							{
								attackerID = owner.GetPawn().CombatTargetID;
							}
							// Above 0.5 a target takes the full DamageMax; between 0.25 and 0.5
							// damage scales, so with DamageMax 40 and alpha 0.4 it takes 16 damage
							// and 64 stun. Stun is four times the damage in both cases.
							if (num > 0.5f)
							{
								plcombatTarget.TakeDamage(this.DamageMax, true, attackerID);
								plcombatTarget.StunnedAmount += this.DamageMax * 4f;
							}
							else if (num > 0.25f)
							{
								plcombatTarget.TakeDamage(num * this.DamageMax, true, attackerID);
								plcombatTarget.StunnedAmount += num * this.DamageMax * 4f;
							}
							if (num > 0.25f && plcombatTarget.MyCollisionSpheres.Length != 0)
							{
								// The shock effect is parented to the target and reset to its
								// local origin so it follows the target.
								GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.TargetShocked, plcombatTarget.transform);
								gameObject.transform.localPosition = Vector3.zero;
								gameObject.transform.localRotation = Quaternion.identity;
								gameObject.transform.localScale = Vector3.one;
								gameObject.SetActive(true);
							}
						}
					}
				}
				if (this.MyTLI != null && this.MyTLI.MyShipInfo != null)
				{
					foreach (PLSystemInstance plsystemInstance in this.MyTLI.MyShipInfo.RepairableSystemInstances)
					{
						if (plsystemInstance != null && plsystemInstance.MySystem != null)
						{
							float num2 = Vector3.SqrMagnitude(plsystemInstance.transform.position - base.transform.position);
							if (num2 < this.DamageRadius * this.DamageRadius)
							{
								float num3 = Mathf.Sqrt(num2);
								float num4 = 1f - Mathf.Clamp01(num3 / this.DamageRadius);
								// Systems must lie within 60 percent of the radius; with closeness
								// 0.5 and DamageMax 40 a system takes 1 damage.
								if (num4 > 0.4f)
								{
									plsystemInstance.MySystem.TakeDamage(num4 * this.DamageMax * 0.05f);
									if (owner.TeamID == FTeamID.E_ALLY && !owner.IsBot)
									{
										PLServer.Instance.SendSystemDmgNotification(owner, plsystemInstance.MySystem.SystemID, this.MyTLI.MyShipInfo);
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
			// DamageMax follows the launcher each frame, so Explode uses the last value read here.
			this.DamageMax = this.MyLauncher.CalcGrenadePower();
		}
		if (this.LightGoingUp)
		{
			// The light alpha bounces between 0 and 1, stepping faster as Lifetime nears
			// MaxLifetime; intensity peaks at 8.
			this.LightAlpha += Time.deltaTime * 12f * Mathf.Clamp01(num);
		}
		else
		{
			this.LightAlpha -= Time.deltaTime * 12f * Mathf.Clamp01(num);
		}
		this.MainLight.intensity = Mathf.Clamp01(this.LightAlpha) * 8f;
	}

	protected override void Start()
	{
		PLMusic.PostEvent("play_sx_player_item_weapon_stungrenade_timer", base.gameObject);
	}
}
