/*
 * Keeps each instance in a public static list from Start until destruction, exposing its range and
 * intensity, and draws its range as a wire sphere in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLShockSphere : MonoBehaviour
{
	public static List<PLShockSphere> All = new List<PLShockSphere>();

	public float Range = 400f;

	public float Intensity = 1f;

	private void Start()
	{
		All.Add(this);
	}

	private void OnDestroy()
	{
		All.Remove(this);
	}

	private void Update()
	{
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(base.transform.position, Range);
	}
}
