/*
 * Light flash whose intensity fades from 120 × max(0.2, Intensity) to zero while its range widens,
 * then destroys its GameObject.
 */
using System;
using UnityEngine;

public class PLShieldEffectLight : MonoBehaviour
{
	[HideInInspector]
	public float Lifetime = 1.5f;

	public float Intensity;

	private float CurrentIntensity;

	private float TimeAlive;

	private Light MyLight;

	private void Start()
	{
		// A stronger flash lasts longer; for example, Intensity 1 gives a lifetime of 2 seconds.
		Lifetime += Intensity * 0.5f;
		MyLight = GetComponent<Light>();
	}

	private void Update()
	{
		TimeAlive += Time.deltaTime;
		float progress = Mathf.Clamp01(TimeAlive / Lifetime);
		CurrentIntensity = Mathf.Lerp(120f * Mathf.Max(0.2f, Intensity), 0f, progress);
		MyLight.intensity = CurrentIntensity;
		// The range eases from 4 to 6 along the square of progress, scaled by (0.5 + Intensity) ×
		// 0.66.
		MyLight.range = Mathf.Lerp(4f, 6f, progress * progress) * (0.5f + Intensity) * 0.66f;
		if (TimeAlive >= Lifetime)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
