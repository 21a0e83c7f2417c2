/*
 * Animates a crystal pawn that pulses in colour until armed, then flashes red and detonates after
 * 5 seconds of being armed or on any collision while armed. About once a second it casts a ray
 * down up to 50 units through a layer mask and stores the hit point plus 5 units up in zk. Start
 * records each light's base intensity, which Update scales by the current emissive colour.
 * Detonation spawns the explosion, shrinks the crystal and destroys it a second later.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class PLCrystalEntity : PLPawnBase
{
	protected override void Update()
	{
		base.Update();
		if (!this.Detonated)
		{
			if (Time.time - this.LastTargetPosUpdate > UnityEngine.Random.Range(0.9f, 1f))
			{
				this.LastTargetPosUpdate = Time.time;
				RaycastHit raycastHit = default(RaycastHit);
				// The ray interval is redrawn each frame between 0.9 and 1 second.
				if (Physics.Raycast(new Ray(this.BottomRaycasterTransform.position, -Vector3.up), out raycastHit, 50f, -2147482624))
				{
					this.zk = raycastHit.point + Vector3.up * 5f;
				}
			}
			if (this.IsArmed)
			{
				this.ArmedTime += Time.deltaTime;
				if (this.ArmedTime > 5f)
				{
					this.Detonate();
				}
			}
			if (this.MyRenderer != null)
			{
				Color targetMainColor;
				Color targetEmissiveColor;
				if (this.IsArmed)
				{
					targetMainColor = Color.black;
					targetEmissiveColor = Color.Lerp(Color.red * 0.66f, Color.red, 0.5f + 0.5f * Mathf.Sin(Time.time * 28f));
				}
				else
				{
					targetMainColor = Color.Lerp(this.DarkColor, this.BrightColor, 0.5f + Mathf.Sin(Time.time * 0.67f) * 0.5f);
					targetEmissiveColor = Color.Lerp(this.DarkEmissionColor, this.BrightEmissionColor, 0.5f + Mathf.Sin(Time.time * 0.67f) * 0.5f);
				}
				this.LerpedMainColor = Color.Lerp(this.LerpedMainColor, targetMainColor, Time.deltaTime * 3f);
				this.LerpedEmissiveColor = Color.Lerp(this.LerpedEmissiveColor, targetEmissiveColor, Time.deltaTime * 3f);
				this.MyRenderer.material.SetColor("_Color", this.LerpedMainColor);
				// The emissive colour is scaled by its own alpha and by 4, so a transparent
				// emissive colour turns the glow off.
				this.MyRenderer.material.SetColor("_EmissionColor", this.LerpedEmissiveColor * this.LerpedEmissiveColor.a * 4f);
			}
			int lightIndex = 0;
			foreach (Light light in this.MyLights)
			{
				light.color = this.LerpedEmissiveColor * this.LerpedEmissiveColor.a * 4f;
				// Each light's brightness is its base intensity × grayscale × alpha × 3. It relies
				// on Start having filled LightIntensitysOriginal in the same order as MyLights.
				light.intensity = this.LightIntensitysOriginal[lightIndex] * this.LerpedEmissiveColor.grayscale * this.LerpedEmissiveColor.a * 3f;
				lightIndex++;
			}
			return;
		}
		// After detonation the factor is at least 0.05 × 12 = 0.6 per frame, so the crystal
		// shrinks to almost nothing within a few frames.
		this._transform.localScale = Vector3.Lerp(this._transform.localScale, Vector3.zero, Mathf.Max(0.05f, Time.deltaTime) * 12f);
	}

	private void Detonate()
	{
		// The guard keeps the timer and collisions from making a second explosion.
		if (!this.Detonated)
		{
			this.Detonated = true;
			base.StartCoroutine(this.AnimateAndDestroy());
			UnityEngine.Object.Instantiate<GameObject>(this.ExplosionPrefab, this._transform.position, this._transform.rotation);
		}
	}

	private IEnumerator AnimateAndDestroy()
	{
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (this.IsArmed)
		{
			this.Detonate();
		}
	}

	private void FixedUpdate()
	{
	}

	protected override void Start()
	{
		base.Start();
		this.zk = this._transform.position;
		this.LightIntensitysOriginal = new float[this.MyLights.Length];
		int lightIndex = 0;
		foreach (Light light in this.MyLights)
		{
			this.LightIntensitysOriginal[lightIndex] = light.intensity;
			lightIndex++;
		}
		this.MyRenderer = base.GetComponent<Renderer>();
	}

	public Color DarkColor;

	public Color BrightColor;

	public Color DarkEmissionColor;

	public Color BrightEmissionColor;

	public Light[] MyLights;

	public Transform BottomRaycasterTransform;

	public GameObject ExplosionPrefab;

	private PLPawn TargetPawn;

	private float LastTargetPosUpdate = float.MinValue;

	private float[] LightIntensitysOriginal;

	private Renderer MyRenderer;

	private bool IsArmed;

	private Color LerpedMainColor;

	private Color LerpedEmissiveColor;

	private float ArmedTime;

	private bool Detonated;
}
