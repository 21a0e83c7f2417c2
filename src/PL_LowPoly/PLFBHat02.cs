using UnityEngine;

// Token: 0x02000528 RID: 1320
public class PLFBHat02 : MonoBehaviour
{
	// Token: 0x06002821 RID: 10273 RVA: 0x0013AF20 File Offset: 0x00139120
	private void Start()
	{
		this.MyOwner = base.GetComponentInParent<PLPawn>();
		this.MyRenderer = base.GetComponent<Renderer>();
		if (base.transform.parent != null)
		{
			this.MyParentRenderer = base.transform.parent.GetComponent<Renderer>();
		}

		// EmissionModule is a handle struct. Setting enabled on this stored copy still drives the
		// particle system.
		this.MyPS_Emm = this.MyPS.emission;
	}

	// Token: 0x06002822 RID: 10274 RVA: 0x0013AF7C File Offset: 0x0013917C
	private void Update()
	{
		if (this.MyOwner != null)
		{
			// Trail particles emit only while the owner sprints and moves faster than about 0.32
			// (0.1 squared).
			this.MyPS_Emm.enabled = (this.MyOwner.IsSprinting && this.MyOwner.DeltaPositionSmoothFast.sqrMagnitude > 0.1f);
			if (base.transform.parent != null)
			{
				// Layers follow the parent every frame, so first-person culling hides the hat with
				// the head.
				base.gameObject.layer = base.transform.parent.gameObject.layer;
				this.MyPS.gameObject.layer = base.transform.parent.gameObject.layer;
				this.MyPassivePS.gameObject.layer = base.transform.parent.gameObject.layer;
			}

			if (this.MyParentRenderer != null && this.MyRenderer != null)
			{
				// The shadow mode mirrors the parent, so the hat also becomes shadows-only when
				// the head does.
				this.MyRenderer.shadowCastingMode = this.MyParentRenderer.shadowCastingMode;
			}
		}
	}

	// Token: 0x04002CEB RID: 11499
	private PLPawn MyOwner;

	// Token: 0x04002CEC RID: 11500
	public ParticleSystem MyPS;

	// Token: 0x04002CED RID: 11501
	public ParticleSystem MyPassivePS;

	// Token: 0x04002CEE RID: 11502
	private ParticleSystem.EmissionModule MyPS_Emm;

	// Token: 0x04002CEF RID: 11503
	private Renderer MyRenderer;

	// Token: 0x04002CF0 RID: 11504
	private Renderer MyParentRenderer;
}
