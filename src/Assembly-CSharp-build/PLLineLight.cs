/*
 * Moves a light repeatedly along its forward axis from its start position, fading its brightness
 * in and out on each pass.
 */
using UnityEngine;

public class PLLineLight : MonoBehaviour
{
    public bool VisualsEnabled = false;
	public float Distance = 1f;

	public float PlayTime = 1f;

	Light MyLight;

	float MyLightIntensity;

	Vector3 StartPos;

	void Start ()
	{
		StartPos = transform.position;

		MyLight = GetComponent<Light>();

		MyLightIntensity = MyLight.intensity;
	}

	Vector3 GetEndPos()
	{
		return StartPos + transform.forward * Distance;
	}

	void Update ()
	{
		float Pct = (Time.time % PlayTime) / PlayTime;

		transform.position = Vector3.Lerp(StartPos, GetEndPos(), Pct);

		// Triangle fade: intensity is full at Pct 0.5, half at 0.25, and zero at both ends.
		float p = 1.0f - Mathf.Clamp01( Mathf.Abs(Pct - 0.5f) * 2.0f  );

		MyLight.intensity = MyLightIntensity * p;
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * Distance);
	}
}
