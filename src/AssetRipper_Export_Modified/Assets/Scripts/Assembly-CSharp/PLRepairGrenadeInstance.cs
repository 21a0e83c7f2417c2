/*
 * A repair grenade that heals everything within 5 units: repairable ship systems on its TLI's
 * ship, pawns in the same TLI whose player has RaceID 2, and repairable planet objects. Update
 * heals a little every frame and pulses the light, and Explode heals in one burst before the base
 * explosion runs. CalculateDetonationScore counts the targets in range after 5 seconds of life. On
 * the owning client, the first hit on any layer other than 13 or 14 freezes the grenade in place.
 */
using UnityEngine;

public class PLRepairGrenadeInstance : PLGrenadeInstance
{
	protected override void Start()
	{
		base.Start();
		PLMusic.PostEvent("play_sx_player_item_repairgrenade_ambient", base.gameObject);
		// This 10 second lifetime is also the divisor for the light pulse ramp in Update.
		this.MaxLifetime = 10f;
	}

	public override float CalculateDetonationScore()
	{
		// The score is 0 for the first 5 seconds.
		if (this.Lifetime < 5f)
		{
			return 0f;
		}
		// The score is a plain count of targets. For example, two systems and one hurt pawn in
		// range give 3. Systems count even at full health, but pawns and planet objects count only
		// when damaged.
		float num = 0f;
		if (this.MyTLI != null && this.MyTLI.MyShipInfo != null)
		{
			foreach (PLSystemInstance plsystemInstance in this.MyTLI.MyShipInfo.RepairableSystemInstances)
			{
				// A squared distance under 25 means within 5 units.
				if (plsystemInstance != null && plsystemInstance.MySystem != null && Vector3.SqrMagnitude(plsystemInstance.transform.position - base.transform.position) < 25f)
				{
					num += 1f;
				}
			}
		}
		foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
		{
			if (plpawn != null && plpawn.MyCurrentTLI == this.MyTLI && !plpawn.IsDead && !plpawn.PreviewPawn && plpawn.GetPlayer() != null && plpawn.GetPlayer().RaceID == 2 && plpawn.Health < plpawn.MaxHealth && Vector3.SqrMagnitude(plpawn._transform.position - base.transform.position) < 25f)
			{
				num += 1f;
			}
		}
		foreach (PLDamageablePlanetObject pldamageablePlanetObject in PLDamageablePlanetObject.All)
		{
			if (pldamageablePlanetObject != null && pldamageablePlanetObject.Repairable && !pldamageablePlanetObject.IsDead && pldamageablePlanetObject.Health < pldamageablePlanetObject.MaxHealth && Vector3.SqrMagnitude(pldamageablePlanetObject._transform.position - base.transform.position) < 25f)
			{
				num += 1f;
			}
		}
		return num;
	}

	[PunRPC]
	public override void Explode()
	{
		// The burst needs the launcher for its power and the TLI for target matching. Without
		// them, only the base explosion and the sound happen.
		if (this.MyLauncher != null && this.MyTLI != null)
		{
			if (this.MyTLI.MyShipInfo != null)
			{
				foreach (PLSystemInstance plsystemInstance in this.MyTLI.MyShipInfo.RepairableSystemInstances)
				{
					if (plsystemInstance != null && plsystemInstance.MySystem != null && Vector3.SqrMagnitude(plsystemInstance.transform.position - base.transform.position) < 25f)
					{
						// Systems receive half the grenade power, capped at MaxHealth. For
						// example, a power of 40 gives +20.
						plsystemInstance.MySystem.Health += (this.MyLauncher.CalcGrenadePower() * 0.5f);
						plsystemInstance.MySystem.Health = Mathf.Min(plsystemInstance.MySystem.Health, (float)plsystemInstance.MySystem.MaxHealth);
						plsystemInstance.LastRepairActiveTime = Time.time;
					}
				}
			}
			foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn != null && plpawn.MyCurrentTLI == this.MyTLI && !plpawn.IsDead && !plpawn.PreviewPawn && plpawn.GetPlayer() != null && plpawn.GetPlayer().RaceID == 2 && plpawn.Health < plpawn.MaxHealth && Vector3.SqrMagnitude(plpawn._transform.position - base.transform.position) < 25f)
				{
					// Pawns receive 2.5 times the power, so a power of 40 gives +100, clamped to
					// MaxHealth.
					plpawn.Health += (this.MyLauncher.CalcGrenadePower() * 2.5f);
					plpawn.Health = Mathf.Clamp(plpawn.Health, 0f, plpawn.MaxHealth);
					plpawn.LastRepairActiveTime = Time.time;
				}
			}
			foreach (PLDamageablePlanetObject pldamageablePlanetObject in PLDamageablePlanetObject.All)
			{
				if (pldamageablePlanetObject != null && pldamageablePlanetObject.Repairable && !pldamageablePlanetObject.IsDead && pldamageablePlanetObject.Health < pldamageablePlanetObject.MaxHealth && Vector3.SqrMagnitude(pldamageablePlanetObject._transform.position - base.transform.position) < 25f)
				{
					pldamageablePlanetObject.Health += (this.MyLauncher.CalcGrenadePower() * 2.5f);
					pldamageablePlanetObject.Health = Mathf.Clamp(pldamageablePlanetObject.Health, 0f, pldamageablePlanetObject.MaxHealth);
				}
			}
		}
		base.Explode();
		PLMusic.PostEvent("play_sx_player_item_repairgrenade_explode", base.gameObject);
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
		// Only the client that owns the photon view sticks the grenade, and only on its first
		// qualifying collision.
		if (collision.collider.gameObject.layer != 13 && collision.collider.gameObject.layer != 14 && !this.m_IsStuck && this._photonView != null && this._photonView.isMine)
		{
			this.m_IsStuck = true;
			this._rigidbody.isKinematic = true;
			this._rigidbody.velocity = Vector3.zero;
			// The grenade is turned to face along the normal of the first contact point.
			this._rigidbody.rotation = Quaternion.LookRotation(collision.contacts[0].normal);
		}
	}

	protected override void Update()
	{
		base.Update();
		// The pulse speed scales with the fraction of life elapsed. At 5 of 10 seconds, the alpha
		// moves 6 per second, so the flicker quickens as the grenade ages.
		float t = Mathf.Clamp01(this.Lifetime / this.MaxLifetime);
		// The alpha bounces between 0 and 1, reversing direction when it reaches either bound.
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
			this.LightAlpha += Time.deltaTime * 12f * Mathf.Clamp01(t);
		}
		else
		{
			this.LightAlpha -= Time.deltaTime * 12f * Mathf.Clamp01(t);
		}
		// The intensity stays between 4 and 6.
		this.MainLight.intensity = (4f + Mathf.Clamp01(this.LightAlpha) * 2f);
		if (this.MyTLI != null && this.MyLauncher != null)
		{
			if (this.MyTLI.MyShipInfo != null)
			{
				foreach (PLSystemInstance plsystemInstance in this.MyTLI.MyShipInfo.RepairableSystemInstances)
				{
					if (plsystemInstance != null && plsystemInstance.MySystem != null && Vector3.SqrMagnitude(plsystemInstance.transform.position - base.transform.position) < 25f)
					{
						// The per-second rates are 0.1 × power for systems and planet objects and
						// 0.5 × power for pawns. For example, a power of 40 gives 4 and 20 per
						// second.
						plsystemInstance.MySystem.Health += (this.MyLauncher.CalcGrenadePower() * Time.deltaTime * 0.1f);
						plsystemInstance.MySystem.Health = Mathf.Min(plsystemInstance.MySystem.Health, (float)plsystemInstance.MySystem.MaxHealth);
					}
				}
			}
			foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn != null && plpawn.MyCurrentTLI == this.MyTLI && !plpawn.IsDead && !plpawn.PreviewPawn && plpawn.GetPlayer() != null && plpawn.GetPlayer().RaceID == 2 && plpawn.Health < plpawn.MaxHealth && Vector3.SqrMagnitude(plpawn._transform.position - base.transform.position) < 25f)
				{
					plpawn.Health += (this.MyLauncher.CalcGrenadePower() * Time.deltaTime * 0.5f);
					plpawn.Health = Mathf.Clamp(plpawn.Health, 0f, plpawn.MaxHealth);
					plpawn.LastRepairActiveTime = Time.time;
				}
			}
			foreach (PLDamageablePlanetObject pldamageablePlanetObject in PLDamageablePlanetObject.All)
			{
				if (pldamageablePlanetObject != null && pldamageablePlanetObject.Repairable && !pldamageablePlanetObject.IsDead && pldamageablePlanetObject.Health < pldamageablePlanetObject.MaxHealth && Vector3.SqrMagnitude(pldamageablePlanetObject._transform.position - base.transform.position) < 25f)
				{
					pldamageablePlanetObject.Health += (this.MyLauncher.CalcGrenadePower() * Time.deltaTime * 0.1f);
					pldamageablePlanetObject.Health = Mathf.Clamp(pldamageablePlanetObject.Health, 0f, pldamageablePlanetObject.MaxHealth);
				}
			}
		}
	}

	public Light MainLight;

	public float DamageRadius = 7f;

	public float DamageMax = 40f;

	private bool LightGoingUp = true;

	private float LightAlpha;
}
