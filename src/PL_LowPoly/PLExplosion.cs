using UnityEngine;

// Token: 0x02000525 RID: 1317
public class PLExplosion : MonoBehaviour
{
	// Token: 0x0600280D RID: 10253 RVA: 0x0013A77F File Offset: 0x0013897F
	private void Start()
	{
		this.MyLensFlare = base.GetComponent<LensFlare>();
		this.MyLight = base.GetComponent<Light>();
		if (this.SFXName != "")
		{
			// The object is registered with the external-space listener before the event is posted
			// on it.
			PLMusic.RegisterAkGameObjForExternalSpaceListener(base.gameObject);
			PLMusic.PostEvent(this.SFXName, base.gameObject);
		}
	}

	// Token: 0x0600280E RID: 10254 RVA: 0x0013A7BC File Offset: 0x001389BC
	private void Update()
	{
		this.Lifetime += Time.deltaTime;
		if (this.MyLensFlare != null)
		{
			// Brightness and intensity drop FadeSpeed per second. For example, intensity 2 at
			// speed 1 reaches 0 after 2 s.
			this.MyLensFlare.brightness -= Time.deltaTime * this.FadeSpeed;
		}

		if (this.MyLight != null)
		{
			this.MyLight.intensity -= Time.deltaTime * this.FadeSpeed;
		}

		// The object is removed after MaxLifetime whether or not the fade has finished.
		if (this.Lifetime > this.MaxLifetime)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	// Token: 0x04002CD7 RID: 11479
	public float MaxLifetime = 3f;

	// Token: 0x04002CD8 RID: 11480
	public float FadeSpeed = 1f;

	// Token: 0x04002CD9 RID: 11481
	private float Lifetime;

	// Token: 0x04002CDA RID: 11482
	public string SFXName;

	// Token: 0x04002CDB RID: 11483
	private LensFlare MyLensFlare;

	// Token: 0x04002CDC RID: 11484
	private Light MyLight;
}
