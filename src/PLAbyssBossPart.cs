/*
 * Animates one hinged segment of a boss. Each physics step drives the hinge motor with a sine wave
 * offset by the segment's index, which makes a wave travel along the body. The first Update sets a
 * spring target that also depends on the index. On the master client, a fast collision with
 * another ship is reported to the owning boss.
 */
using UnityEngine;

public class PLAbyssBossPart : MonoBehaviour
{
	private void Start()
	{
		this.MyRigidbody = base.GetComponent<Rigidbody>();
		this.FireSFX = base.gameObject.AddComponent<PLSpaceSimpleFXControl>();
		this.Joint = base.GetComponent<HingeJoint>();
		this.FireSFX.Event = "fire_effect_abyssboss";
		this.FireSFX.SFXEnabled = false;
	}

	private void FixedUpdate()
	{
		if (this.MyBoss == null)
		{
			return;
		}
		if (this.Joint != null)
		{
			JointMotor motor = this.Joint.motor;
			// Motor force rises with the segment's speed and falls as the index approaches 20.
			motor.force = 2f + this.MyRigidbody.velocity.magnitude * 5.55e+06f * (20f - (float)this.MyBossPartIndex);
			// Each index shifts the phase by -0.9 radians.
			motor.targetVelocity = Mathf.Sin(2f * Time.time + (float)this.MyBossPartIndex * -0.9f) * 70f;
			this.Joint.motor = motor;
		}
	}

	private void Update()
	{
		if (!this.JointSetupCompleted)
		{
			this.JointSetupCompleted = true;
			if (this.Joint != null)
			{
				JointSpring spring = this.Joint.spring;
				spring.targetPosition = Mathf.Sin((float)this.MyBossPartIndex * 0.5f) * 20f;
				this.Joint.spring = spring;
			}
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		ContactPoint contactPoint = collision.contacts[0];
		// Only collisions faster than 3 units per second, with a boss assigned, are reported.
		if (collision.relativeVelocity.magnitude > 3f && PhotonNetwork.isMasterClient && this.MyBoss != null)
		{
			PLShipInfoBase componentInParent = collision.collider.GetComponentInParent<PLShipInfoBase>();
			if (componentInParent != null)
			{
				this.MyBoss.OnCollisionWithAnotherShip(componentInParent);
			}
		}
	}

	private Vector3 LimitVectorMagnitude(Vector3 vector, float maxMagnitude)
	{
		// Scales the vector down to maxMagnitude when it is longer, otherwise returns it
		// unchanged.
		if (vector.sqrMagnitude > maxMagnitude * maxMagnitude)
		{
			return vector.normalized * Mathf.Clamp(vector.magnitude, 0f, maxMagnitude);
		}
		return vector;
	}

	private Vector3 TargetPos;

	private Quaternion TargetRot;

	public PLAbyssBoss MyBoss;

	public int MyBossPartIndex;

	private HingeJoint Joint;

	public PLSpaceSimpleFXControl FireSFX;

	private Rigidbody MyRigidbody;

	private bool JointSetupCompleted;
}
