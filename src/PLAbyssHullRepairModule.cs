/*
 * Each frame, after the base heal-switch update, shows UIRoot while the viewed pawn is aboard this
 * ship in the local-pawn camera, with the starmap closed and exterior view off. Otherwise it hides
 * UIRoot.
 */
using UnityEngine;

public class PLAbyssHullRepairModule : PLHullHealSwitch
{
	protected override void Update()
	{
		base.Update();
		if (this.UIRoot != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this.OptionalShipInfo && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && !PLStarmap.Instance.IsActive && !PLNetworkManager.Instance.ViewedPawn.ExteriorViewActive())
			{
				if (!this.UIRoot.gameObject.activeSelf)
				{
					this.UIRoot.gameObject.SetActive(true);
					return;
				}
			}
			else if (this.UIRoot.gameObject.activeSelf)
			{
				this.UIRoot.gameObject.SetActive(false);
			}
		}
	}

	public GameObject UIRoot;
}
