using System;
using UnityEngine;

// Token: 0x02000A75 RID: 2677
public class PLEnergySphereExplosion : MonoBehaviour
{
	// Token: 0x0600474D RID: 18253 RVA: 0x001B352B File Offset: 0x001B172B
	public void Init(float inChargeLevel, float inMaxRange)
	{
		this.ChargeLevel = inChargeLevel;
		this.MaxRange = inMaxRange;
		// Particle size scales with charge. For example, a charge of 0.5 gives a size of 200.
		this.Billboard.GetComponent<ParticleSystem>().startSize = 400f * this.ChargeLevel;
		this.Billboard.GetComponent<ParticleSystem>().Play();
		this.Flash.GetComponent<ParticleSystem>().startSize = 400f * this.ChargeLevel;
		this.Flash.GetComponent<ParticleSystem>().Play();
	}

	// Token: 0x0600474E RID: 18254 RVA: 0x001B356C File Offset: 0x001B176C
	private void Update()
	{
		this.Lifetime += Time.deltaTime;
		float maxScale = this.ChargeLevel * this.MaxRange;
		// Lifetime doubles as 0..1 progress, so the effect lasts one second. Scale grows from 0.1
		// to ChargeLevel*MaxRange; for example, 0.5*100 ends at 50.
		float progress = Mathf.Clamp01(this.Lifetime);
		float scale = Mathf.Lerp(0.1f, maxScale, progress);
		this.Mesh.transform.localScale = new Vector3(scale, scale, scale);
		if (this.Lifetime > 1f)
		{
			// Destroy takes effect after this frame's updates, so the colour is still applied
			// below.
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// The tint stays blue while alpha fades from 1 to 0 over the same second.
		this.ExplosionMeshColor = Color.Lerp(new Color(0f, 0f, 1f, 1f), new Color(0f, 0f, 1f, 0f), progress);
		this.Mesh.GetComponent<Renderer>().material.SetColor("_TintColor", this.ExplosionMeshColor);
	}

	// Token: 0x0400661B RID: 26139
	public GameObject Billboard;

	// Token: 0x0400661C RID: 26140
	public GameObject Flash;

	// Token: 0x0400661D RID: 26141
	public GameObject Mesh;

	// Token: 0x0400661E RID: 26142
	private Color ExplosionMeshColor;

	// Token: 0x0400661F RID: 26143
	public float ChargeLevel;

	// Token: 0x04006620 RID: 26144
	public float MaxRange;

	// Token: 0x04006621 RID: 26145
	private float Lifetime;
}
