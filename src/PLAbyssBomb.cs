/*
 * Drives a mine tied to a lava boss. It homes on a ship set as its target, explodes when close or
 * after lingering in range, and otherwise flies back to its spawn point on the boss's exterior.
 * FixedUpdate steers it with torque and thrust and decides when to call Explode. Explode then
 * schedules area damage on every nearby space target through OptionalDelayedDamage. The writing
 * side of the stream sends the target ID and a predicted position; readers store them in
 * CurrentTarget and TargetPos, and non-master clients add a pull toward that position. A destroyed
 * bomb returns at full health ten seconds after it blew up.
 */
using System.Collections;
using UnityEngine;

public class PLAbyssBomb : PLDamageableSpaceObject
{
	protected override void Start()
	{
		base.Start();
		this.BaseShip = base.GetComponentInParent<PLAbyssLavaBoss>();
		this.m_Collider = base.GetComponent<Collider>();
		this.AmbientSFX = base.gameObject.AddComponent<PLSpaceSimpleFXControl>();
		this.AmbientSFX.Event = "ship_generic_external_weapon_spaceturret_projectile";
		// Stored in the boss exterior's local space so the home point moves with the boss;
		// FixedUpdate converts it back to world space each step.
		this.StartingLocalPositionToShip = this.BaseShip.Exterior.transform.InverseTransformPoint(base.transform.position);
	}

	protected override void OnDestroyed()
	{
		base.OnDestroyed();
		// Explode runs only if Destroyed is still false once the base handler has returned.
		if (!this.Destroyed)
		{
			this.Explode();
		}
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			if (this.CurrentTarget != null)
			{
				// Field order must match the reading branch below: target ID first, then the
				// predicted position. -1 stands for no target.
				stream.SendNext(this.CurrentTarget.ShipID);
			}
			else
			{
				stream.SendNext(-1);
			}
			// The forward direction is turned by 0.3 of the angular velocity, converted from
			// radians to degrees, so the prediction leans into the turn.
			Vector3 vector = Quaternion.Euler(this._rigidbody.angularVelocity * 57.29578f * 0.3f) * this._rigidbody.transform.forward;
			// Predicts half a second ahead, plus the turn lean. E.g. at the origin with no spin,
			// facing and moving along X at 10, the result is (5,0,0) + (3,0,0) = (8,0,0).
			Vector3 vector2 = this._rigidbody.position + this._rigidbody.velocity * 0.5f;
			vector2 += vector * this._rigidbody.velocity.magnitude * 0.3f;
			stream.SendNext(vector2);
			return;
		}
		this.CurrentTarget = PLEncounterManager.Instance.GetShipFromID((int)stream.ReceiveNext());
		this.TargetPos = (Vector3)stream.ReceiveNext();
	}

	public void Explode()
	{
		this.Health = 0f;
		// Starts the ten-second respawn timer that FixedUpdate checks.
		this.LastDestroyedTime = Time.time;
		this.CurrentTarget = null;
		this.TimeInRange = 0f;
		this.ExplosionPS.Play();
		foreach (PLSpaceTarget spaceTarget in PLEncounterManager.Instance.AllSpaceTargets.Values)
		{
			if (spaceTarget != null)
			{
				PLAbyssBomb plAbyssBomb = spaceTarget as PLAbyssBomb;
				// Squared distance from the target's bounds, so the bands are within 1, 10 and 20
				// units for 500, 250 and 125 damage; nothing beyond 20.
				float num = Vector3.SqrMagnitude(spaceTarget.ClosestPointOnBounds(base.transform.position) - base.transform.position);
				if (num < 1f)
				{
					// Other bombs take their damage 0.2 s later; every other target takes it
					// immediately.
					base.StartCoroutine(this.OptionalDelayedDamage(spaceTarget, 500f, plAbyssBomb == null));
				}
				else if (num < 100f)
				{
					base.StartCoroutine(this.OptionalDelayedDamage(spaceTarget, 250f, plAbyssBomb == null));
				}
				else if (num < 400f)
				{
					base.StartCoroutine(this.OptionalDelayedDamage(spaceTarget, 125f, plAbyssBomb == null));
				}
			}
		}
	}

	private IEnumerator OptionalDelayedDamage(PLSpaceTarget spaceTarget, float dmg, bool applyDmgNow)
	{
		if (!applyDmgNow)
		{
			yield return new WaitForSeconds(0.2f);
		}
		// Ships take armour-piercing damage credited to the boss, and a lava boss takes five times
		// as much, so 2500 at point-blank range. Other targets use the plain TakeDamage overload.
		PLShipInfoBase shipInfo = spaceTarget as PLShipInfoBase;
		if (shipInfo != null)
		{
			if (shipInfo.ShipTypeID == EShipType.E_ABYSS_LAVA_BOSS)
			{
				dmg *= 5f;
			}
			shipInfo.TakeDamage(dmg, false, EDamageType.E_ARMOR_PIERCE_PHYS, 0f, -1, this.BaseShip, -1);
		}
		else
		{
			spaceTarget.TakeDamage(dmg);
		}
		yield break;
	}

	private void FixedUpdate()
	{
		// Without an activator volume, or before it has been triggered, the bomb neither moves nor
		// counts time.
		if (this.BaseShip.MyActivatorVolume != null)
		{
			this.VisibleToPlayers = this.BaseShip.MyActivatorVolume.GetHasBeenTriggered();
		}
		else
		{
			this.VisibleToPlayers = false;
		}
		this.m_VisibleToPlayersInUI = this.VisibleToPlayers;
		if (!this.VisibleToPlayers)
		{
			return;
		}
		float num = 2f;
		Vector3 vector;
		if (this.CurrentTarget != null && !this.Destroyed)
		{
			this.AmbientSFX.SFXEnabled = true;
			this.TimeWithTarget += Time.fixedDeltaTime;
			vector = this.CurrentTarget.ClosestPointOnBounds(base.transform.position) - base.transform.position;
			float sqrMagnitude = vector.sqrMagnitude;
			// Explodes within 5 units (25 squared) or once it has lingered over a second inside 50
			// units (2500 squared). Leaving 50 units resets the linger timer.
			if (sqrMagnitude < 25f || this.TimeInRange > 1f)
			{
				this.Explode();
			}
			else if (sqrMagnitude < 2500f)
			{
				this.TimeInRange += Time.fixedDeltaTime;
			}
			else
			{
				this.TimeInRange = 0f;
			}
		}
		else
		{
			this.AmbientSFX.SFXEnabled = false;
			this.TimeWithTarget = 0f;
			// Flying home uses thrust factor 3 instead of the chase value of 2.
			num = 3f;
			vector = this.BaseShip.Exterior.transform.TransformPoint(this.StartingLocalPositionToShip) - base.transform.position;
			// Ten seconds after Explode stamped LastDestroyedTime, Destroyed clears and health is
			// restored.
			if (this.Destroyed && Time.time - this.LastDestroyedTime > 10f)
			{
				this.Destroyed = false;
				this.Health = this.MaxHealth;
			}
		}
		// The collider stays a trigger for the first second of a chase, and whenever there is no
		// target, since TimeWithTarget is then zero.
		this.m_Collider.isTrigger = (this.TimeWithTarget < 1f);
		// Overrides the activator-based value; the UI flag set above keeps that earlier value.
		this.VisibleToPlayers = (this.TimeWithTarget > 0f);
		if (vector != Vector3.zero)
		{
			PLGlobal.RotateRigidbodyWithTorque(this._rigidbody, Quaternion.LookRotation(vector), 2000f * Time.fixedDeltaTime);
			// Thrust scales with the squared alignment clamped to 0..1, so nothing pushes while
			// the bomb faces away. Distance adds a factor that reaches its cap of 8 at 80 units.
			// E.g. aligned and chasing 100 units away: 1*8*3*2*400*dt.
			float num2 = Mathf.Clamp01(Vector3.Dot(base.transform.forward, vector.normalized));
			this._rigidbody.AddForce(base.transform.forward * num2 * num2 * Mathf.Clamp(vector.magnitude * 0.1f, 0f, 8f) * 3f * num * 400f * Time.fixedDeltaTime);
		}
		if (!PhotonNetwork.isMasterClient)
		{
			// Clients other than the master add a pull toward the last received predicted
			// position, capped at 8.
			Vector3 vector2 = this.TargetPos - this._rigidbody.position;
			this._rigidbody.AddForce(vector2.normalized * Mathf.Clamp(vector2.magnitude, 0f, 8f));
		}
	}

	/// <summary>
	/// The ship being chased; set from the serialized ship ID on readers and cleared by Explode.
	/// </summary>
	public PLShipInfoBase CurrentTarget;

	private Collider m_Collider;

	private PLAbyssLavaBoss BaseShip;

	private Vector3 StartingLocalPositionToShip;

	private PLSpaceSimpleFXControl AmbientSFX;

	public ParticleSystem ExplosionPS;

	private float LastDestroyedTime;

	/// <summary>
	/// Seconds spent chasing the current target; reset to zero whenever there is none.
	/// </summary>
	private float TimeWithTarget;

	/// <summary>
	/// Seconds spent within 50 units of the target; exceeding 1 triggers Explode.
	/// </summary>
	private float TimeInRange;

	/// <summary>
	/// Position read from the stream; FixedUpdate uses it only on non-master clients.
	/// </summary>
	private Vector3 TargetPos;

	private Vector3 TargetPos_1sec;
}
