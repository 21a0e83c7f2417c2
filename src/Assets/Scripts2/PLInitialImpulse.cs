/*
 * Sets the attached Rigidbody's linear and angular velocity once at Start from inspector values. A
 * Rigidbody is required.
 */
using UnityEngine;

public class PLInitialImpulse : MonoBehaviour
{
	public Vector3 initialAngularVelocity;

	public Vector3 initialVelocity;

	private void Start()
	{
		GetComponent<Rigidbody>().velocity = initialVelocity;
		GetComponent<Rigidbody>().angularVelocity = initialAngularVelocity;
	}

	private void Update()
	{
	}
}
