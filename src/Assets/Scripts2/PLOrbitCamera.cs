/*
 * Moves the camera around Target over Duration seconds, changing distance and angles from start to
 * end values while always facing Target.
 */
using UnityEngine;

public class PLOrbitCamera : MonoBehaviour
{
	public Transform Target;

	public float Duration;

	public float Distance;

	public float EndDistance;

	public Vector3 StartRot;

	public Vector3 EndRot;

	private float Lifetime;

	private void Start()
	{
		Lifetime = 0f;
	}

	private void Update()
	{
		Lifetime += Time.deltaTime;
		// t is not clamped here, but Mathf.Lerp and Vector3.Slerp clamp it to 0..1, so the camera
		// stays at the end pose once Duration has passed.
		float t = Lifetime / Duration;
		float num = Mathf.Lerp(Distance, EndDistance, t);
		Vector3 val = Vector3.Slerp(StartRot, EndRot, t);
		// Rotates a point num units behind the origin by the Euler angles, then offsets it to
		// Target's position.
		transform.position = Quaternion.Euler(val) * new Vector3(0f, 0f, 0f - num) + Target.position;
		transform.rotation = Quaternion.LookRotation(Vector3.Normalize(Target.position - transform.position));
	}
}
