/*
 * Adds a per-physics-step spin and a forward push along the projectile's own facing, so the
 * projectile follows a curved path.
 */
using UnityEngine;

public class PLCurvedProjectile : PLProjectile
{
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		// Torque is the AngVel axis scaled by AngForce and the step length, so the turn rate grows
		// over time until other forces balance it.
		base.MyRigidbody.AddTorque(this.AngVel * this.AngForce * Time.fixedDeltaTime);
		// The force is relative to the body, so as the torque rotates the projectile its thrust
		// rotates with it; with a 0.02 s step each push is 40 * 0.02 = 0.8.
		base.MyRigidbody.AddRelativeForce(Vector3.forward * this.ForwardForce * Time.fixedDeltaTime);
	}

	public float ForwardForce = 40f;

	public float AngForce = 2f;

	public Vector3 AngVel;
}
