/*
 * A button for one captain's order. It is highlighted while the server's current order ID equals
 * its target ID. On release, a local captain sets the order locally and also sends it to the
 * master client.
 */
using UnityEngine;

public class PLOverview_CaptainsOrderButton : MonoBehaviour
{
	public UILabel MyLabel;

	public UITexture MyTexture;

	public int CaptainsOrderIDTarget;

	private void Start()
	{
		OnHoverOut();
	}

	public void OnHoverOver()
	{
		if (MyLabel != null)
		{
			MyLabel.alpha = 1f;
		}
	}

	public void OnHoverOut()
	{
		if (MyLabel != null)
		{
			MyLabel.alpha = 0.8f;
		}
	}

	private void Update()
	{
		// Assigning a colour also overwrites alpha, so the hover alpha is saved here and restored
		// after the colour is set.
		float alpha = MyLabel.alpha;
		if (PLServer.Instance != null && CaptainsOrderIDTarget == (int)PLServer.Instance.CaptainsOrdersID)
		{
			MyTexture.color = Color.white;
			MyLabel.color = Color.black;
		}
		else
		{
			MyTexture.color = Color.gray * 0.15f;
			MyLabel.color = Color.gray;
		}
		MyLabel.alpha = alpha;
	}

	public void OnRelease()
	{
		// Acts only when no menu is open and the local player is the captain (class 0).
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PLServer.Instance != null && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			// Records when the order was set locally, then applies it at once before sending the
			// RPC.
			PLServer.Instance.LastCaptainOrderLocalSetTime = Time.time;
			PLServer.Instance.CaptainSetOrderID(CaptainsOrderIDTarget);
			PLServer.Instance.photonView.RPC("CaptainSetOrderID", PhotonTargets.MasterClient, CaptainsOrderIDTarget);
		}
	}
}
