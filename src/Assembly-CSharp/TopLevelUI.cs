using UnityEngine;

// Desc: The top-level UI canvas (above the in-game UI); in VR (world-space canvas) it is placed in front of the
// UI attach point each frame, as PLInGameUI and PLBasicUICanvasSwitcher place theirs.
public class TopLevelUI : MonoBehaviour
{
	public static TopLevelUI Instance;

	private Canvas MyCanvas;

	private void Awake()
	{
		Instance = this;
		MyCanvas = GetComponent<Canvas>();
	}

	public void LastMinuteVRPositioning()
	{
		if (MyCanvas == null || MyCanvas.renderMode != RenderMode.WorldSpace || PLInGameUI.Instance == null || PLInGameUI.Instance.UIAttach == null)
		{
			return;
		}
		Transform attach = PLInGameUI.Instance.UIAttach;
		base.transform.position = attach.position + attach.forward * PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VRUIDepth") * 0.5f;
		base.transform.rotation = attach.rotation;
	}
}
