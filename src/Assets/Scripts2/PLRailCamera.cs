/*
 * Moves the camera from its Start pose to Target's position over Duration seconds, turning its
 * Euler angles toward EndRot at the same time.
 */
using UnityEngine;

public class PLRailCamera : MonoBehaviour
{
	public Transform Target;

	public float Duration;

	public Vector3 EndRot;

	private Vector3 StartPosition;

	private Vector3 StartRot;

	private float Lifetime;

	private void Start()
	{
		Lifetime = 0f;
		StartPosition = transform.position;
		StartRot = transform.eulerAngles;
	}

	private void Update()
	{
		Lifetime += Time.deltaTime;
		float num = Mathf.Clamp01(Lifetime / Duration);
		// Vector3.Slerp interpolates direction and length about the world origin, so the path is
		// an arc rather than a straight line.
		transform.position = Vector3.Slerp(StartPosition, Target.position, num);
		// LerpAngle takes the shortest way round each axis. For example, going from 350 to 10
		// passes through 0 rather than 180.
		transform.rotation = Quaternion.Euler(new Vector3(Mathf.LerpAngle(StartRot.x, EndRot.x, num), Mathf.LerpAngle(StartRot.y, EndRot.y, num), Mathf.LerpAngle(StartRot.z, EndRot.z, num)));
	}
}
