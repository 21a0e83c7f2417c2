using UnityEngine;

// Token: 0x02000526 RID: 1318
public class PLExplosionPart : MonoBehaviour
{
	// Token: 0x04002CDD RID: 11485
	public GameObject Center;

	// Token: 0x04002CDE RID: 11486
	public float Dist = 300f;

	// Token: 0x04002CDF RID: 11487
	public float Force;

	// Token: 0x04002CE0 RID: 11488
	public bool UseGravity;

	// Token: 0x04002CE1 RID: 11489
	private Rigidbody MyRigidbody;

	// Token: 0x06002817 RID: 10263
	private void Start()
	{
		this.MyRigidbody = base.GetComponent<Rigidbody>();
		// This is a one-off impulse at spawn. Force falls off with distance from Center, out to
		// Dist.
		this.MyRigidbody.AddExplosionForce(this.Force, this.Center.transform.position, this.Dist);
	}

	// Token: 0x06002818 RID: 10264 RVA: 0x0013ACDD File Offset: 0x00138EDD
	private void FixedUpdate()
	{
		if (this.UseGravity)
		{
			// This extra downward pull runs per physics step, so its strength does not depend on
			// frame rate.
			this.MyRigidbody.AddForce(Vector3.up * -9f);
		}
	}
}
