/*
 * Shows the owning ship's crate supply as "current / max" text on the ship's world UI canvas.
 * Start finds the ship from a parent ship info or, failing that, from a parent ship connection;
 * without a ship, Update does nothing. Update hides the UI root unless the local player is in the
 * pawn camera with the starmap closed, startup switch 0 on and no exterior view. Otherwise it
 * builds the root and label the first time they are needed and refreshes the text every frame.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class PLFluffyCrateSupplyUI : MonoBehaviour
{
	private void Start()
	{
		this.MyShipInfo = base.GetComponentInParent<PLShipInfo>();
		if(this.MyShipInfo == null)
		{
			PLShipConnection component = base.GetComponentInParent<PLShipConnection>();
			if(component != null)
			{
				this.MyShipInfo = component.MyShip;
			}
		}
	}

	private void Update()
	{
		if(this.MyShipInfo == null)
		{
			return;
		}
		// Any single failing condition here hides the label, including a ship with no startup
		// switchboard.
		if(PLStarmap.Instance.IsActive || PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn" || !(this.MyShipInfo.StartupSwitchBoard != null) || !this.MyShipInfo.StartupSwitchBoard.GetLateStatus(0) || !(PLNetworkManager.Instance.MyLocalPawn != null) || PLNetworkManager.Instance.MyLocalPawn.ExteriorViewActive())
		{
			PLGlobal.SafeGameObjectSetActive(this.MyShipUIRootTransform, false);
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(this.MyShipUIRootTransform, true);
			if(this.MyShipUIRootTransform == null)
			{
				// The root is created lazily under the ship's world canvas at this object's world
				// position, scaled to 0.1 so the 80-point text stays small in world units.
				this.MyShipUIRootTransform = new GameObject("PLFluffyCrateSupplyUIRoot", new Type[]
				{
					typeof(RectTransform)
				});
				this.MyShipUIRootTransform.transform.SetParent(this.MyShipInfo.worldUiCanvas.transform);
				this.MyShipUIRootTransform.transform.position = base.transform.position;
				this.MyShipUIRootTransform.transform.localRotation = Quaternion.identity;
				this.MyShipUIRootTransform.transform.localScale = Vector3.one * 0.1f;
				// Copying the local position into the anchored position keeps the RectTransform at
				// the placement just set.
				this.MyShipUIRootTransform.GetComponent<RectTransform>().anchoredPosition3D = this.MyShipUIRootTransform.transform.localPosition;
			}
			if(this.SupplyLabel == null)
			{
				this.SupplyLabel = new GameObject("SupplyLabel", new Type[]
				{
					typeof(Text)
				}).GetComponent<Text>();
				this.SupplyLabel.transform.SetParent(this.MyShipUIRootTransform.transform);
				this.SupplyLabel.transform.localPosition = Vector3.zero;
				this.SupplyLabel.transform.localRotation = Quaternion.identity;
				this.SupplyLabel.transform.localScale = Vector3.one;
				this.SupplyLabel.rectTransform.anchoredPosition3D = this.SupplyLabel.transform.localPosition;
				// A 600 by 120 box, centered, leaves room for both numbers at font size 80.
				this.SupplyLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 600f);
				this.SupplyLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120f);
				this.SupplyLabel.font = PLGlobal.Instance.MainFontBold;
				this.SupplyLabel.fontSize = 80;
				this.SupplyLabel.alignment = TextAnchor.MiddleCenter;
			}
			this.SupplyLabel.text = this.MyShipInfo.FBCrateSupply.ToString() + " / " + this.MyShipInfo.FBCrateSupplyMax.ToString();
		}
	}

	private PLShipInfo MyShipInfo;

	public GameObject MyShipUIRootTransform;

	private Text SupplyLabel;
}
