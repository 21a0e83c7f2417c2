/*
 * A nuclear missile with its own health and fuel. It tracks while fuel lasts. Each frame it
 * registers as its owner's active nuke and copies turn rate, damage and range from the loaded
 * device. Its blast pushes ship and asteroid rigidbodies on every client, but only the master
 * applies the distance-scaled damage.
 */
using UnityEngine;
public class PLNuke : PLMissle
{
	public float Range = 3500f;
	public float Fuel = 1f;
	public float FuelBurnRate = 1f;
	public float Health = 200f;
	public float SlowHealth = 200f;
	public float MaxHealth = 200f;
	public string nukeExplosionSFX;
	protected override void Start()
	{
		base.Start();
		// Slower acceleration and doubled drag compared with the base missile.
		AccelerationFactor = 0.01f;
		PLMusic.SetSwitch("location", "external", base.gameObject);
		MyRigidbody.drag *= 2f;
		MyRigidbody.angularDrag *= 2f;
	}
	public override void TakeDamage(float dmg, Vector3 pos, Vector3 normal, PLPlayer instigator)
	{
		// On a non-master client, damage from the local player is forwarded to the master. Only
		// dropping below zero explodes it: at 200 health, a hit of 250 clamps to 0 and explodes,
		// while a hit of exactly 200 leaves it at 0.
		Health -= dmg;
		if (instigator == PLNetworkManager.Instance.LocalPlayer && !PhotonNetwork.isMasterClient)
		{
			PLServer.Instance.photonView.RPC("ServerNukeSetHealth", PhotonTargets.MasterClient, ProjID, Health);
		}
		if (Health < 0f)
		{
			Health = 0f;
			base.TakeDamage(dmg, pos, normal, instigator);
		}
	}
	protected virtual void DamageFunction(Vector3 pos)
	{
		foreach (PLShipInfoBase value in PLEncounterManager.Instance.AllShips.Values)
		{
			if (!(value != null) || !(value.ExteriorRigidbody != null))
			{
				continue;
			}
			value.ExteriorRigidbody.AddExplosionForce(12000f, pos, 20000f);
			if (PhotonNetwork.isMasterClient)
			{
				Vector3 vector = value.ExteriorRigidbody.position - pos;
				// Distance counts five times against Range. With Range 3500, a ship 350 units away
				// takes 1 - 1750/3500, which is half of MaxDamage; from 700 units on, it takes
				// none.
				float num = vector.magnitude * 5f;
				float t = 1f - Mathf.Clamp01(num / Range);
				value.TakeDamage(MaxDamage * t, false, EDamageType.E_PHYSICAL, Random.Range(0f, 1f), -1, OwnerShip, -1);
				// Damageable objects that belong to this ship take only 30% of the scaled damage,
				// or 8% for the warp guardian.
				float num2 = 0.3f;
				if (PLWarpGuardian.Instance == value)
				{
					num2 = 0.08f;
				}
				foreach (PLDamageableSpaceObject item in PLDamageableSpaceObject.All)
				{
					if (item != null && item.Damageable && item.Ship == value)
					{
						vector = item.transform.position - pos;
						float num3 = vector.magnitude * 5f;
						float t2 = 1f - Mathf.Clamp01(num3 / Range);
						item.TakeDamage(MaxDamage * t2 * num2);
					}
				}
			}
		}
		if (PhotonNetwork.isMasterClient)
		{
			foreach (PLDamageableSpaceObject item2 in PLDamageableSpaceObject.All)
			{
				// Damageable objects with no ship take the full distance-scaled damage.
				if (item2 != null && item2.Damageable && item2.Ship == null)
				{
					Vector3 vector = item2.transform.position - pos;
					float num4 = vector.magnitude * 5f;
					float t3 = 1f - Mathf.Clamp01(num4 / Range);
					item2.TakeDamage(MaxDamage * t3);
				}
			}
		}
		GameObject[] array = GameObject.FindGameObjectsWithTag("Asteroid");
		foreach (GameObject gameObject in array)
		{
			if (gameObject != null)
			{
				Rigidbody component = gameObject.GetComponent<Rigidbody>();
				if (component != null)
				{
					component.AddExplosionForce(10000f, pos, 5000f);
				}
			}
		}
	}
	public override void Explode(PLSpaceTarget target, Vector3 pos, Vector3 norm)
	{
		// Ignores contact with its own ship during its first 8 seconds.
		if (!(OwnerShip != target as PLShipInfoBase) && Lifetime <= 8f)
		{
			return;
		}
		if (!Exploded)
		{
			if (PhotonNetwork.isMasterClient)
			{
				// The master announces the blast to all clients. DamageFunction still runs here,
				// but applies damage only on the master.
				PLServer.Instance.photonView.RPC("Nuclear_Explosion", PhotonTargets.All, pos, nukeExplosionSFX);
			}
			DamageFunction(pos);
			if (OwnerShip != null)
			{
				OwnerShip.ActiveNuke = null;
				OwnerShip.NuclearLaunchStage = 0;
				if (OwnerShip.LoadedNuclearDevice != null)
				{
					PLShipComponent componentFromNetID = OwnerShip.MyStats.GetComponentFromNetID(OwnerShip.LoadedNuclearDevice.NetID);
					if (componentFromNetID != null)
					{
						OwnerShip.MyStats.RemoveShipComponent(componentFromNetID);
					}
					OwnerShip.LoadedNuclearDevice = null;
				}
			}
			// The owner of the photon view destroys it across the network. Other clients ask the
			// rest to explode with ship ID -1. Exploded stops a second run.
			if (photonView.isMine)
			{
				PhotonNetwork.Destroy(base.gameObject);
			}
			else
			{
				photonView.RPC("NetworkExplode", PhotonTargets.Others, -1, pos, norm);
			}
			Exploded = true;
		}
	}
	[PunRPC]
	private void NetworkExplode(int ShipID, Vector3 pos, Vector3 norm)
	{
		PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(ShipID);
		Explode(shipFromID, pos, norm);
	}
	public override void Update()
	{
		if (Fuel > 0f)
		{
			ShouldLerpSpeed = true;
			// Fuel 1 at burn rate 1 lasts 100 seconds. When the fuel is gone, speed lerping, smoke
			// and tracking stop.
			Fuel -= Time.deltaTime * 0.01f * FuelBurnRate;
			SmokeSys_Emm.enabled = true;
		}
		else
		{
			ShouldLerpSpeed = false;
			Fuel = 0f;
			SmokeSys_Emm.enabled = false;
		}
		SlowHealth = Mathf.Lerp(SlowHealth, Health - 1f, Time.deltaTime * 2f);
		base.Update();
		if (OwnerShip != null && !Exploded)
		{
			if (OwnerShip.ActiveNuke != this)
			{
				OwnerShip.ActiveNuke = this;
				OwnerShip.LastFireNukeTime = Time.time;
			}
			if (OwnerShip.LoadedNuclearDevice != null)
			{
				// Device values, scaled by their level multipliers, replace the field defaults
				// every frame.
				TurnFactor = OwnerShip.LoadedNuclearDevice.TurnRate * 1.5f * OwnerShip.LoadedNuclearDevice.LevelMultiplier(0.2f);
				MaxDamage = OwnerShip.LoadedNuclearDevice.MaxDamage * OwnerShip.LoadedNuclearDevice.LevelMultiplier(0.15f);
				Range = OwnerShip.LoadedNuclearDevice.Range * OwnerShip.LoadedNuclearDevice.LevelMultiplier(0.2f);
				FuelBurnRate = OwnerShip.LoadedNuclearDevice.FuelBurnRate;
			}
		}
	}
	public override bool ShouldExplodeOnContact(Collision collision)
	{
		if (OwnerShip != null)
		{
			return base.ShouldExplodeOnContact(collision);
		}
		return false;
	}
	protected override bool TrackingEnabled()
	{
		return Fuel > 0f;
	}
	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		// Health and MaxHealth follow the base class's fields, and they must be read in the same
		// order they are written.
		if (stream.isWriting)
		{
			stream.SendNext(Health);
			stream.SendNext(MaxHealth);
		}
		else
		{
			Health = (float)stream.ReceiveNext();
			MaxHealth = (float)stream.ReceiveNext();
		}
	}
}
