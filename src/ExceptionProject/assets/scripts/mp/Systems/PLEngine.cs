/*
 * Stores an engine's output target and reports current output as the current output level times
 * the engine rating.
 */
using UnityEngine;

public class PLEngine : MonoBehaviour
{
	public float GetCurrentOutput()
	{
		// With both fields at zero by default, this returns 0 until something sets them.
		return this.OutputCurrent * this.EngineRating;
	}

	public void SetOutputTarget(float inTarget)
	{
		this.OutputTarget = inTarget;
	}

	private float OutputTarget;

	private float OutputCurrent;

	private float EngineRating;

	private float OutputSoftLimit = 0.5f;

	private float OutputHardLimit = 1f;

	private float PowerEfficiency;

	private float BaseEfficiency;
}
