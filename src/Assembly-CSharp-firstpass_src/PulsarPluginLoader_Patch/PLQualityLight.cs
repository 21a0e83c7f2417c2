/*
 * Adds this object's light, its original shadow setting and a minimum shadow level to a shared
 * global list, then removes only this component. Registration waits until the end of the first
 * frame and then half a second more.
 */
using System;
using System.Collections;
using UnityEngine;

public class PLQualityLight : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(this.DelayedStart());
	}

	private IEnumerator DelayedStart()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.5f);
		this.MyLight = base.GetComponent<Light>();
		if (this.MyLight != null)
		{
			this.OriginalShadows = this.MyLight.shadows;
		}
		PLGameStatic.Instance.AllQLI.Add(new QualityLightInfo
		{
			light = this.MyLight,
			originalShadows = this.OriginalShadows,
			shadowMinLevel = this.ShadowMinLevel
		});
		// Only this component is destroyed. The light and its GameObject stay in place and are
		// still referenced by the registered entry.
		UnityEngine.Object.Destroy(this);
		yield break;
	}

	public int ShadowMinLevel = 2;

	private LightShadows OriginalShadows;

	private Light MyLight;
}
