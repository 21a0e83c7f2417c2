/*
 * A spherical fog zone that lists itself in the static All while enabled.
 * CalculateStrengthAtPosition returns 1 inside Radius_Min, 0 beyond Radius_Max and a linear fade
 * between.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLAbyssFogVolume : MonoBehaviour
{
	private void OnEnable()
	{
		PLAbyssFogVolume.All.Add(this);
	}

	private void OnDisable()
	{
		PLAbyssFogVolume.All.Remove(this);
	}

	public float CalculateStrengthAtPosition(Vector3 position)
	{
		float magnitude = (base.transform.position - position).magnitude;
		if (magnitude > this.Radius_Max)
		{
			return 0f;
		}
		if (magnitude < this.Radius_Min)
		{
			return 1f;
		}
		float num = this.Radius_Max - this.Radius_Min;
		float value = magnitude - this.Radius_Min;
		// With the 300 and 600 defaults, a point 450 away gives 150/300 = 0.5, so the strength is
		// 0.5.
		float num2 = Mathf.Clamp(value, 0f, num) / num;
		return 1f - num2;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = this.TopColor;
		Gizmos.DrawWireSphere(base.transform.position, this.Radius_Min);
		Gizmos.DrawWireSphere(base.transform.position, this.Radius_Max);
		Gizmos.color = Color.white;
	}

	public float Radius_Min = 300f;

	public float Radius_Max = 600f;

	public float Density_Boost;

	public float Temp_Boost;

	public float Toxic_Boost;

	public Color TopColor;

	public Color BottomColor;

	public static List<PLAbyssFogVolume> All = new List<PLAbyssFogVolume>();
}
