/*
 * Runs a networked ice spike burst that slows and damages targets, weakens fires and cools the
 * reactor near it. On its first Update with instantiation data it reads the layer, the sub-hub and
 * the owning item's network ID from that data. For the next 12 seconds it applies effects four
 * times per second at most. Once it is inactive and every child particle system is empty, the
 * master client destroys it across the network. FullyActive and PlayerOwnerID come from the owner
 * through OnPhotonSerializeView.
 */
using UnityEngine;

public class PLIceSpikesInstance : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
		this.SpikesPSEmm = this.SpikesPS.emission;
		this.DustPSEmm = this.DustPS.emission;
		this.MyPSs = base.GetComponentsInChildren<ParticleSystem>();
		PLMusic.PostEvent("play_sx_player_item_weapon_spiker_crystal", base.gameObject);
	}

	protected override void Update()
	{
		base.Update();
		this.Lifetime += Time.deltaTime;
		if (this.photonView != null && !this.initDataCompleted && this.photonView.instantiationData != null)
		{
			this.initDataCompleted = true;
			// The instantiation data order is layer, sub-hub ID, then owning item network ID; the
			// casts require exactly these types.
			int layer = (int)this.photonView.instantiationData[0];
			int subHubID = (int)this.photonView.instantiationData[1];
			this.OwningItem_NetID = (int)this.photonView.instantiationData[2];
			base.gameObject.layer = layer;
			// Enumerating a Transform yields only its direct children, so deeper descendants keep
			// their own layer.
			foreach (object child in base.transform)
			{
				((Transform)child).gameObject.layer = layer;
			}
			this.MyTLI = PLTeleportationLocationInstance.GetTLIWIthSubHubID(subHubID);
		}
		int particleTotal = 0;
		ParticleSystem[] myPSs = this.MyPSs;
		for (int i = 0; i < myPSs.Length; i++)
		{
			particleTotal += myPSs[i].particleCount;
		}
		this.DustPSEmm.enabled = this.FullyActive;
		if (this.FullyActive)
		{
			if (this.Lifetime < 12f)
			{
				this.UpdateDamageAndSlowEffects();
			}
			else
			{
				this.FullyActive = false;
			}
		}
		// Waiting for a particle count of zero lets the spikes and dust finish fading before the
		// object is removed.
		if (PhotonNetwork.isMasterClient && !this.FullyActive && particleTotal == 0)
		{
			PhotonNetwork.Destroy(this.photonView);
		}
	}

	private void UpdateDamageAndSlowEffects()
	{
		// Limits effects to about four ticks per second, and skips them until the instantiation
		// data gives the location used for filtering.
		if (Time.time - this.LastEffectsUpdateTime <= 0.25f)
		{
			return;
		}
		if (!this.initDataCompleted)
		{
			return;
		}
		this.LastEffectsUpdateTime = Time.time;
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(this.PlayerOwnerID);
		if (playerFromPlayerID == null)
		{
			return;
		}
		PLPawnItem_IceSpikes plpawnItem_IceSpikes = playerFromPlayerID.MyInventory.GetItemAtNetID(this.OwningItem_NetID) as PLPawnItem_IceSpikes;
		float power = 1f;
		if (plpawnItem_IceSpikes != null)
		{
			// Power is 1 plus half the item level, so level 2 gives 2, and the first successful
			// tick multiplies it by ten to 20.
			power += (float)plpawnItem_IceSpikes.Level * 0.5f;
		}
		if (this.firstDmgUpdate)
		{
			power *= 10f;
		}
		foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
		{
			if (!(plcombatTarget == null) && !plcombatTarget.IsDead)
			{
				// An owner on team 0 hits targets that are not friendly; an owner on any other
				// team hits friendly ones.
				if (plcombatTarget.GetIsFriendly() != (playerFromPlayerID.TeamID == 0))
				{
					if (!(plcombatTarget.MyCurrentTLI != this.MyTLI))
					{
						if (plcombatTarget.ShouldTakeDamage())
						{
							float distSq = Vector3.SqrMagnitude(plcombatTarget.transform.position - base.transform.position);
							if (distSq < this.DamageRadius * this.DamageRadius)
							{
								float dist = Mathf.Sqrt(distSq);
								// Falloff drops linearly from 1 at the center to 0 at the 5 unit
								// radius, and only values above 0.25 apply, which means distances
								// under 3.75; at distance 2 with power 2 this adds 0.36 slow and
								// deals 6 damage.
								float falloff = 1f - Mathf.Clamp01(dist / this.DamageRadius);
								int attackerID = -1;
								if (playerFromPlayerID.GetPawn() != null)
								{
									attackerID = playerFromPlayerID.GetPawn().CombatTargetID;
								}
								if (falloff > 0.25f)
								{
									plcombatTarget.SlowedAmount += falloff * 0.3f * power;
									plcombatTarget.TakeDamage(falloff * 5f * power, true, attackerID);
								}
							}
						}
					}
				}
			}
		}
		if (this.MyTLI != null && this.MyTLI.MyShipInfo != null)
		{
			foreach (PLFire plfire in this.MyTLI.MyShipInfo.AllFires.Values)
			{
				float sqrMagnitude = (plfire.transform.position - base.transform.position).sqrMagnitude;
				// A squared distance of 18 is about 4.24 units and 64 is 8 units, so closer fires
				// lose twice as much intensity.
				if (sqrMagnitude < 18f)
				{
					plfire.Intensity -= power * 0.05f;
				}
				else if (sqrMagnitude < 64f)
				{
					plfire.Intensity -= power * 0.025f;
				}
			}
			if (this.MyTLI.MyShipInfo.ReactorInstance != null && (this.MyTLI.MyShipInfo.ReactorInstance.transform.position - base.transform.position).sqrMagnitude < 18f)
			{
				this.MyTLI.MyShipInfo.MyStats.ReactorTempCurrent -= power;
			}
		}
		// An early return above leaves this flag set, so the tenfold first hit waits for the first
		// tick that gets this far.
		this.firstDmgUpdate = false;
	}

	protected void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The reads must match the write order: FullyActive first, then PlayerOwnerID.
		if (stream.isWriting)
		{
			stream.SendNext(this.FullyActive);
			stream.SendNext(this.PlayerOwnerID);
			return;
		}
		this.FullyActive = (bool)stream.ReceiveNext();
		this.PlayerOwnerID = (int)stream.ReceiveNext();
	}

	public int PlayerOwnerID;

	private bool FullyActive = true;

	private float Lifetime;

	private float DamageRadius = 5f;

	private bool initDataCompleted;

	public PLTeleportationLocationInstance MyTLI;

	public ParticleSystem SpikesPS;

	private ParticleSystem.EmissionModule SpikesPSEmm;

	public ParticleSystem DustPS;

	private ParticleSystem.EmissionModule DustPSEmm;

	private ParticleSystem[] MyPSs;

	private bool firstDmgUpdate = true;

	private int OwningItem_NetID = -1;

	private float LastEffectsUpdateTime;
}
