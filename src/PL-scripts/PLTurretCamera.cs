/*
 * Reapplies the saved options to the turret camera on every LateUpdate, so option changes take
 * effect at once: the field of view, spherical layer culling, and bloom and sun shafts, each
 * turned on only when its option equals 1.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PLTurretCamera : MonoBehaviour
{
	public Bloom PostProcessBloom;

	public SunShafts PostProcessSunShafts;

	private void LateUpdate()
	{
		base.GetComponent<Camera>().fieldOfView = (float)PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("FieldOfView");
		base.GetComponent<Camera>().layerCullSpherical = true;
		this.PostProcessBloom.enabled = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessBloom") == 1);
		this.PostProcessSunShafts.enabled = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PostProcessSunShafts") == 1);
	}
}
