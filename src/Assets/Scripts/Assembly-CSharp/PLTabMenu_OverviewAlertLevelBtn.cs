/*
 * Drives one alert-level button per AlertIndex. It shows AlertColor when the player ship's alert
 * level matches and grey otherwise. Only a local player with class ID 0 and a ship gets the hover
 * highlight and can ask the master client to set the level.
 */
using UnityEngine;

public class PLTabMenu_OverviewAlertLevelBtn : MonoBehaviour
{
	public UILabel AlertLabel;

	public UISprite AlertBG;

	public int AlertIndex;

	public Color AlertColor;

	private void Start()
	{
		OnHoverOut();
	}

	public void OnHoverOver()
	{
		if (AlertBG != null && IsCaptain())
		{
			AlertBG.alpha = 1f;
		}
	}

	public void OnHoverOut()
	{
		if (AlertBG != null)
		{
			// 0.85 at rest, raised to 1 on hover.
			AlertBG.alpha = 0.85f;
		}
	}

	public void OnPress()
	{
		if (IsCaptain())
		{
			PLServer.Instance.photonView.RPC("MasterClientShipSetAlertLevel", PhotonTargets.MasterClient, PLEncounterManager.Instance.PlayerShip.ShipID, AlertIndex);
		}
	}

	private bool IsCaptain()
	{
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			return PLEncounterManager.Instance.PlayerShip != null;
		}
		return false;
	}

	public void Update()
	{
		// Alpha is saved and restored since assigning color would overwrite the hover alpha.
		float alpha = AlertBG.alpha;
		if (PLEncounterManager.Instance != null)
		{
			if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.AlertLevel == AlertIndex)
			{
				AlertBG.color = AlertColor;
				AlertLabel.color = AlertColor;
			}
			else
			{
				AlertBG.color = Color.grey;
				AlertLabel.color = Color.grey;
			}
			AlertBG.alpha = alpha;
		}
	}
}
