/*
 * After the first frame ends plus half a second, passes this object's Light, its quality threshold
 * and its ship flag to PLGameStatic.Instance.AddDLI, then removes this component.
 */
using System;
using System.Collections;
using UnityEngine;

public class PLDisableLight : MonoBehaviour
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
		PLGameStatic.Instance.AddDLI(new DisableLightInfo
		{
			light = this.MyLight,
			minQualityLevel = this.MinQualityLevel,
			isOnShip = this.IsOnShip
		});
		UnityEngine.Object.Destroy(this);
		yield break;
	}

	public int MinQualityLevel;

	private Light MyLight;

	public bool IsOnShip;

	private static int SavedQualityLevel = -1;
}
