/*
 * Piloting HUD built on the outside HUD. After the base pass, it activates the outside-world UI
 * and its piloting layer while the local player sits in the captain's chair or the camera is in
 * "Pilot" mode. This happens only when the tab menu exists and is closed, the starmap is inactive
 * and the item shop has no trader open. Unlike the base, it is not limited to repaint events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PLPilotingHUD : PLOutsideHUD
{
	protected override void OnGUI()
	{
		base.OnGUI();
		// A hidden UI stops everything after the base pass, including resetting GUI.color.
		if (PLInGameUI.Instance.UIIsHidden)
		{
			return;
		}
		GUI.color = Color.white;
		if ((PLNetworkManager.Instance.LocalPlayer.IsSittingInCaptainsChair() || PLCameraSystem.Instance.GetModeString() == "Pilot") && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive && PLTabMenu.Instance.ItemShopMenu != null && PLTabMenu.Instance.ItemShopMenu.GetTraderInfo() == null)
		{
			PLUIOutsideWorldUI.Instance.Activate();
			PLUIOutsideWorldUI.Instance.ActivatePilotingHUD();
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	protected Dictionary<int, float> TimeSinceProjRenderBegin = new Dictionary<int, float>();

	private float LastSpaceScrapListTime = float.MinValue;

	private List<PLSpaceScrap> cachedSpaceScrapList = new List<PLSpaceScrap>();
}
