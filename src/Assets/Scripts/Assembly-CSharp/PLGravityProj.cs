/*
 * Applies a custom downward acceleration of Gravity units per second squared to a rigidbody on
 * every physics step.
 */
using UnityEngine;

public class PLGravityProj : MonoBehaviour
{
	public float Gravity = 55f;

	private Rigidbody rb;

	private void Start()
	{
		rb = GetComponent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		// Applies a VelocityChange of Gravity × fixedDeltaTime each step, which makes a constant
		// acceleration. At 55 with a 0.02 s step, each step subtracts 1.1 from vertical velocity.
		rb.AddForce(Vector3.up * (0f - Gravity) * Time.fixedDeltaTime, ForceMode.VelocityChange);
	}
}
