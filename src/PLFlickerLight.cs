/*
 * Each frame either jitters the light's intensity by up to FlickerAmount around the value read at
 * start, or restores that value.
 */
using System;
using UnityEngine;

public class PLFlickerLight : MonoBehaviour
{
	private void Start()
	{
		this.OriginalIntensity = base.GetComponent<Light>().intensity;
	}

	private void Update()
	{
		// The chance of a jitter equals FlickerSpeed: 0.3 gives about 30%, and 1 or more always
		// jitters.
		if(UnityEngine.Random.Range(-1f, 0f) + this.FlickerSpeed > 0f)
		{
			base.GetComponent<Light>().intensity = this.OriginalIntensity + UnityEngine.Random.Range(-this.FlickerAmount, this.FlickerAmount);
		}
		else
		{
			base.GetComponent<Light>().intensity = this.OriginalIntensity;
		}
	}

	public float FlickerAmount = 1f;

	public float FlickerSpeed = 1f;

	private float OriginalIntensity;

	private float NextFlickerTime;
}
