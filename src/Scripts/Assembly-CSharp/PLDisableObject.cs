/*
 * After the first frame ends plus half a second, adds this object's Renderer, quality threshold
 * and ship flag to PLGameStatic.Instance.AllDOI, then destroys this component. Until MyRenderer is
 * assigned, Update does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class PLDisableObject : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(this.DelayedStart());
	}

	private IEnumerator DelayedStart()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.5f);
		this.MyRenderer = base.GetComponent<Renderer>();
		PLGameStatic.Instance.AllDOI.Add(new DisableObjectInfo
		{
			myRenderer = this.MyRenderer,
			minQualityLevel = this.MinQualityLevel,
			isOnShip = this.IsOnShip
		});
		UnityEngine.Object.Destroy(this);
		yield break;
	}

	private void Update()
	{
		if (this.MyRenderer != null && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
		{
			// XOR: the renderer can show when the viewed player is on a planet and IsOnShip is
			// false, or off a planet and IsOnShip is true; the QualityLevel option must also
			// exceed MinQualityLevel.
			bool flag = PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet ^ this.IsOnShip;
			this.MyRenderer.enabled = (flag && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") > this.MinQualityLevel);
		}
	}

	public int MinQualityLevel;

	private Renderer MyRenderer;

	public bool IsOnShip;

	private static int SavedQualityLevel = -1;
}
