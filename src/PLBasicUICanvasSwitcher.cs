/*
 * Switches its canvas between screen-space overlay and world space depending on whether XR is
 * enabled. In world space it turns off the scaler and shrinks the canvas. A static registry lets
 * every world-space canvas be placed just in front of the UI attach point in one call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PLBasicUICanvasSwitcher : MonoBehaviour
{
	public static List<PLBasicUICanvasSwitcher> AllBUICS = new List<PLBasicUICanvasSwitcher>();

	private Canvas NonScaledUIRoot;

	private CanvasScaler NonScaledUIRootScaler;

	public float WorldSpace_SpaceModifier = 1f;

	public bool StaticPositioning;

	private bool FirstPositioning;

	private void Start()
	{
		AllBUICS.Add(this);
		NonScaledUIRoot = GetComponent<Canvas>();
		NonScaledUIRootScaler = GetComponent<CanvasScaler>();
	}

	private void OnDestroy()
	{
		AllBUICS.Remove(this);
	}

	public static void Static_All_LastMinuteVRPositioning()
	{
		foreach (PLBasicUICanvasSwitcher canvasSwitcher in AllBUICS)
		{
			if (canvasSwitcher != null)
			{
				canvasSwitcher.LastMinuteVRPositioning();
			}
		}
	}

	public void LastMinuteVRPositioning()
	{
		if (NonScaledUIRoot.renderMode != RenderMode.WorldSpace)
		{
			return;
		}
		// The target point lies half the VRUIDepth option ahead of UIAttach.
		Vector3 vector = PLInGameUI.Instance.UIAttach.position + PLInGameUI.Instance.UIAttach.forward * PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRUIDepth") * 0.5f;
		// Non-static canvases follow every call. Static ones move only once the target point is
		// more than about 2.83 units away (squared distance 8).
		bool reposition = FirstPositioning || (StaticPositioning && Vector3.SqrMagnitude(base.transform.position - vector) > 8f) || !StaticPositioning;
		if (reposition)
		{
			FirstPositioning = false;
			base.transform.position = vector;
			base.transform.rotation = PLInGameUI.Instance.UIAttach.rotation;
		}
	}

	private void Update()
	{
		if (NonScaledUIRoot == null || NonScaledUIRootScaler == null)
		{
			return;
		}
		bool xRSettingsenabled = PLSteamVR_AllPlatforms.XRSettingsenabled;
		// Changes render mode and scaler only when XR state and render mode disagree.
		if (xRSettingsenabled != (NonScaledUIRoot.renderMode == RenderMode.WorldSpace))
		{
			if (xRSettingsenabled)
			{
				NonScaledUIRoot.renderMode = RenderMode.WorldSpace;
				NonScaledUIRootScaler.enabled = false;
			}
			else
			{
				NonScaledUIRoot.renderMode = RenderMode.ScreenSpaceOverlay;
				NonScaledUIRootScaler.enabled = true;
			}
		}
		if (xRSettingsenabled)
		{
			// Shrinks world-space UI to 0.0014 units per canvas unit times the modifier, reapplied
			// every frame.
			NonScaledUIRoot.transform.localScale = Vector3.one * 0.0014f * WorldSpace_SpaceModifier;
		}
	}
}
