/*
 * A healing grenade that sticks to the first surface it hits. Each frame it heals friendly pawns
 * within HealRadius, and it heals them again in one burst when it explodes. Healing uses closeness
 * = 1 - distance/radius. Above 0.75 a pawn gets the full rate, between 0.25 and 0.75 the rate
 * times closeness, and at or below 0.25 nothing. HealRate is refreshed each frame from the
 * launcher's grenade power.
 */
using UnityEngine;

public class PLHealGrenadeInstance : PLGrenadeInstance
{
	/// <summary>
	/// Scores a detonation by counting friendly, living targets in the grenade's TLI. Friendly here
	/// means a target's friendliness matches whether the owner is on team 0. With radius 7, a
	/// target at 1 m (closeness 0.857) adds 1, at 3.5 m (0.5) adds 0.5, and at 6 m (0.143) adds
	/// nothing.
	/// </summary>
	public override float CalculateDetonationScore()
	{
		float result = 0f;
		PLPlayer playerOwner = this.PlayerOwner;
		if (playerOwner != null)
		{
			foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
			{
				if (plcombatTarget != null && !plcombatTarget.IsDead && plcombatTarget.GetIsFriendly() == (playerOwner.TeamID == 0) && plcombatTarget.MyCurrentTLI == this.MyTLI)
				{
					float sqrMagnitude = (plcombatTarget.transform.position - base.transform.position).sqrMagnitude;
					if (sqrMagnitude < this.HealRadius * this.HealRadius)
					{
						float num = Mathf.Sqrt(sqrMagnitude);
						float num2 = 1f - Mathf.Clamp01(num / this.HealRadius);
						if (num2 > 0.75f)
						{
							result += 1f;
						}
						else if (num2 > 0.25f)
						{
							result += 0.5f;
						}
					}
				}
			}
		}
		return result;
	}

	[PunRPC]
	public override void Explode()
	{
		PLMusic.PostEvent("play_sx_player_item_healgrenade_explode", base.gameObject);
		PLPlayer playerOwner = this.PlayerOwner;
		if (playerOwner != null)
		{
			foreach (PLPawnBase plpawnBase in PLGameStatic.Instance.AllPawnBases)
			{
				if (!(plpawnBase == null) && !plpawnBase.IsDead && plpawnBase.GetIsFriendly() == (playerOwner.TeamID == 0))
				{
					float sqrMagnitude = (plpawnBase.transform.position - base.transform.position).sqrMagnitude;
					if (sqrMagnitude < this.HealRadius * this.HealRadius)
					{
						float num = Mathf.Sqrt(sqrMagnitude);
						float num2 = 1f - Mathf.Clamp01(num / this.HealRadius);
						float num3 = 0f;
						if (num2 > 0.75f)
						{
							num3 += this.HealRate;
						}
						else if (num2 > 0.25f)
						{
							num3 += num2 * this.HealRate;
						}
						plpawnBase.Health += num3;
						if (num3 > 0f && playerOwner == PLNetworkManager.Instance.LocalPlayer && plpawnBase != PLNetworkManager.Instance.MyLocalPawn)
						{
							PLGameProgressManager.Instance.OnPawnHealed(num3);
						}
						plpawnBase.Health = Mathf.Min(plpawnBase.Health, plpawnBase.MaxHealth);
					}
				}
			}
		}
		base.Explode();
	}

	protected override void Start()
	{
		base.Start();
		this.MaxLifetime = 15f;
		PLMusic.PostEvent("play_sx_player_item_healgrenade_ambient", base.gameObject);
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
		// The grenade sticks on the first collision with a layer other than 13 or 14, and only on
		// the owning peer. It freezes and faces along the first contact's normal.
		if (collision.collider.gameObject.layer != 13 && collision.collider.gameObject.layer != 14 && !this.m_IsStuck && this._photonView != null && this._photonView.isMine)
		{
			this.m_IsStuck = true;
			this._rigidbody.isKinematic = true;
			this._rigidbody.velocity = Vector3.zero;
			this._rigidbody.rotation = Quaternion.LookRotation(collision.contacts[0].normal);
		}
	}

	protected override void Update()
	{
		base.Update();
		// num is the fraction of MaxLifetime (15 s, set in Start) used so far. The light's pulse
		// speed is 12 per second times that fraction, so the flashing speeds up with age.
		// Intensity stays between 4 and 7.
		float num = Mathf.Clamp01(this.Lifetime / this.MaxLifetime);
		if (this.MyLauncher != null)
		{
			this.HealRate = this.MyLauncher.CalcGrenadePower();
		}
		if (this.LightAlpha >= 1f)
		{
			this.LightGoingUp = false;
		}
		else if (this.LightAlpha <= 0f)
		{
			this.LightGoingUp = true;
		}
		if (this.LightGoingUp)
		{
			this.LightAlpha += Time.deltaTime * 12f * Mathf.Clamp01(num);
		}
		else
		{
			this.LightAlpha -= Time.deltaTime * 12f * Mathf.Clamp01(num);
		}
		this.MainLight.intensity = 4f + Mathf.Clamp01(this.LightAlpha) * 3f;
		PLPlayer playerOwner = this.PlayerOwner;
		if (playerOwner != null)
		{
			foreach (PLPawnBase plpawnBase in PLGameStatic.Instance.AllPawnBases)
			{
				if (!(plpawnBase == null) && !plpawnBase.IsDead && plpawnBase.GetIsFriendly() == (playerOwner.TeamID == 0))
				{
					float sqrMagnitude = (plpawnBase.transform.position - base.transform.position).sqrMagnitude;
					if (sqrMagnitude < this.HealRadius * this.HealRadius)
					{
						float num2 = Mathf.Sqrt(sqrMagnitude);
						float num3 = 1f - Mathf.Clamp01(num2 / this.HealRadius);
						float num4 = 0f;
						if (num3 > 0.75f)
						{
							// Per-frame healing is 10% of the rate per second. At rate 40 and full
							// closeness that is 4 health per second.
							num4 = this.HealRate * Time.deltaTime * 0.1f;
						}
						else if (num3 > 0.25f)
						{
							num4 = num3 * this.HealRate * Time.deltaTime * 0.1f;
						}
						if (num4 > 0f && playerOwner == PLNetworkManager.Instance.LocalPlayer && plpawnBase != PLNetworkManager.Instance.MyLocalPawn)
						{
							PLGameProgressManager.Instance.OnPawnHealed(num4);
						}
						plpawnBase.Health += num4;
						plpawnBase.Health = Mathf.Min(plpawnBase.Health, plpawnBase.MaxHealth);
					}
				}
			}
		}
	}

	public Light MainLight;

	public float HealRadius = 7f;

	private bool LightGoingUp = true;

	private float LightAlpha;

	private float HealRate = 40f;
}
