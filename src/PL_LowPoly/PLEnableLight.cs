using UnityEngine;

// Token: 0x020007E7 RID: 2023
public class PLEnableLight : MonoBehaviour
{
	// Token: 0x06003A8D RID: 14989 RVA: 0x00179250 File Offset: 0x00177450
	public void LateUpdate()
	{
		if (this.MyLight == null)
		{
			this.MyLight = base.GetComponent<Light>();
		}

		// The light is on only while the QualityLevel option is at or below MaxQualityLevel. This
		// is rechecked every frame, so option changes apply at once.
		if (this.MyLight != null && PLXMLOptionsIO.Instance.CurrentOptions != null)
		{
			if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") > this.MaxQualityLevel)
			{
				this.MyLight.enabled = false;
				return;
			}
			this.MyLight.enabled = true;
		}
	}

	// Token: 0x040054AB RID: 21675
	public int MaxQualityLevel;

	// Token: 0x040054AC RID: 21676
	private Light MyLight;
}
