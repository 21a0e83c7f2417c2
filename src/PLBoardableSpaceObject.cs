/*
 * Shows or hides an interior depending on whether the viewed pawn is at this object's teleport
 * location. Start caches every renderer, light, PLDisableObject and PLDisableLight under
 * InteriorParent, including inactive ones. Update switches all of them together, and only when
 * visibility changes.
 */
using UnityEngine;

public class PLBoardableSpaceObject : PLMonoBehaviour
{
	public GameObject InteriorParent;

	public PLTeleportationLocationInstance MyTLI;

	public PLTeleportationTargetInstance MyTTI;

	public Vector3 FarCameraRotationOffset;

	public bool InteriorIsAttachedToExterior;

	/// <summary>
	/// Starts true, so the first Update with the pawn elsewhere hides everything.
	/// </summary>
	private bool IsVisible = true;

	private Renderer[] MyRenderers;

	private Light[] MyLights;

	private PLDisableLight[] MyDSLs;

	private PLDisableObject[] MyDSOs;

	protected override void Start()
	{
		base.Start();
		this.MyRenderers = this.InteriorParent.GetComponentsInChildren<Renderer>(true);
		this.MyLights = this.InteriorParent.GetComponentsInChildren<Light>(true);
		this.MyDSOs = this.InteriorParent.GetComponentsInChildren<PLDisableObject>(true);
		this.MyDSLs = this.InteriorParent.GetComponentsInChildren<PLDisableLight>(true);
		if (this.MyTLI != null && this.MyTLI.OptionalPathNetwork != null)
		{
			// The location's path network, if it has one, is built once at start.
			this.MyTLI.OptionalPathNetwork.BuildIfNecessary();
		}
	}

	protected override void Update()
	{
		base.Update();
		bool flag = false;
		if (PLNetworkManager.Instance.ViewedPawn != null)
		{
			// With no viewed pawn the flag stays false, so the interior is hidden.
			flag = (PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI == this.MyTLI);
		}
		if (flag != this.IsVisible)
		{
			this.IsVisible = flag;
			Renderer[] myRenderers = this.MyRenderers;
			for (int i = 0; i < myRenderers.Length; i++)
			{
				Renderer renderer = myRenderers[i];
				// The null checks skip components destroyed since Start.
				if (renderer != null)
				{
					renderer.enabled = this.IsVisible;
				}
			}
			PLDisableObject[] myDSOs = this.MyDSOs;
			for (int j = 0; j < myDSOs.Length; j++)
			{
				PLDisableObject pLDisableObject = myDSOs[j];
				if (pLDisableObject != null)
				{
					pLDisableObject.enabled = this.IsVisible;
				}
			}
			PLDisableLight[] myDSLs = this.MyDSLs;
			for (int k = 0; k < myDSLs.Length; k++)
			{
				PLDisableLight pLDisableLight = myDSLs[k];
				if (pLDisableLight != null)
				{
					pLDisableLight.enabled = this.IsVisible;
				}
			}
			Light[] myLights = this.MyLights;
			for (int l = 0; l < myLights.Length; l++)
			{
				Light light = myLights[l];
				if (light != null)
				{
					light.enabled = this.IsVisible;
				}
			}
		}
	}
}
