/*
 * Fades a ProFlare's brightness, and its tint alpha with it, in over FadeInSeconds and then out,
 * from a lifetime counter advanced each frame. Start must run first to derive the fade boundaries
 * and find the flare.
 */
using UnityEngine;

public class PLFadeProFlare : MonoBehaviour
{
	private void Start()
	{
		this.FadeInTime = this.FadeInSeconds;
		this.FadeOutTime = this.FadeInSeconds + this.FadeOutSeconds;
		this.Flare = base.GetComponent<ProFlare>();
	}

	private void Update()
	{
		if(this.Flare == null)
		{
			return;
		}
		if(this.Lifetime < this.FadeInTime && this.FadeInTime != 0f)
		{
			this.Flare.GlobalBrightness = Mathf.Clamp01(this.Lifetime / this.FadeInTime);
		}
		else if(this.Lifetime < this.FadeOutTime)
		{
			// Dividing by FadeOutTime, the in plus out total, means with defaults brightness is
			// about 0.06 at 1.6 s, when the next branch sets it to 0.
			this.Flare.GlobalBrightness = 1f - Mathf.Clamp01((this.Lifetime - this.FadeInTime) / this.FadeOutTime);
		}
		else
		{
			this.Flare.GlobalBrightness = 0f;
		}
		this.Flare.GlobalTintColor.a = this.Flare.GlobalBrightness;
		this.Lifetime += Time.deltaTime;
	}

	public float FadeOutSeconds = 1.5f;

	public float FadeInSeconds = 0.1f;

	private ProFlare Flare;

	private float FadeInTime;

	private float FadeOutTime;

	private float Lifetime;
}
