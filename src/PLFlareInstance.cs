/*
 * Pushes the object forward with a constant relative force until its first collision freezes it in
 * place, and destroys it after 30 seconds either way.
 */
using System;
using UnityEngine;

public class PLFlareInstance : MonoBehaviour
{
	private void Start()
	{
		this.MyRigidbody = base.GetComponent<Rigidbody>();
	}

	private void Update()
	{
		if(!this.MyRigidbody.isKinematic)
		{
			this.MyRigidbody.AddRelativeForce(Vector3.forward * 14f);
		}
		this.lifetime += Time.deltaTime;
		if(this.lifetime > 30f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Once kinematic with collisions off, it ignores physics and Update stops applying thrust.
		this.MyRigidbody.isKinematic = true;
		this.MyRigidbody.useGravity = false;
		this.MyRigidbody.velocity = Vector3.zero;
		this.MyRigidbody.detectCollisions = false;
	}

	private Rigidbody MyRigidbody;

	private float lifetime;
}
