/*
 * Writes an Image fill amount or an Image or Text color only when the value differs, checks
 * whether a space target already appears in the right-side ship info list, and lets a local player
 * of class ID 0 change the player ship's targeted space target, sending the new ID to the master
 * client.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class PLInGameUI : MonoBehaviour
{
	public static void SafeSetImageFillAmount(Image i, float f)
	{
		// Comparing first skips the assignment when the value is unchanged.
		if (i.fillAmount != f)
		{
			i.fillAmount = f;
		}
	}

	public static void SafeSetImageColor(Image i, Color c)
	{
		if (i.color != c)
		{
			i.color = c;
		}
	}

	public static void SafeSetImageColor(Text i, Color c)
	{
		if (i.color != c)
		{
			i.color = c;
		}
	}

	private bool IsDisplayingSpaceTarget(PLSpaceTarget inTarget)
	{
		int count = this.AllDisplayRightShipRightInfos.Count;
		for (int i = 0; i < count; i++)
		{
			PLInGameUI.DisplayShipRightInfo displayShipRightInfo = this.AllDisplayRightShipRightInfos[i];
			// A match is either the same target object or any target on the same GameObject.
			if (displayShipRightInfo != null && (displayShipRightInfo.SpaceTarget == inTarget || (displayShipRightInfo.SpaceTarget != null && displayShipRightInfo.SpaceTarget.gameObject == inTarget.gameObject)))
			{
				return true;
			}
		}
		return false;
	}

	public static void SetShipAsTarget(PLSpaceTarget target)
	{
		if (PLEncounterManager.Instance.PlayerShip != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			int captainTargetedSpaceTargetID = PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID;
			PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID = target.SpaceTargetID;
			// Only an actual change stamps the time and sends the RPC, so selecting the current
			// target again sends nothing.
			if (captainTargetedSpaceTargetID != PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID)
			{
				PLEncounterManager.Instance.PlayerShip.LastCaptainTargetedShipIDLocallyChangedTime = Time.time;
				PLEncounterManager.Instance.PlayerShip.photonView.RPC("Captain_SetTargetShip", PhotonTargets.MasterClient, new object[]
				{
					PLEncounterManager.Instance.PlayerShip.CaptainTargetedSpaceTargetID
				});
			}
		}
	}
}
