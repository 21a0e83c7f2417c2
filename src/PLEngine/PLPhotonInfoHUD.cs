/*
 * Writes the Photon connection status into the sibling UILabel each frame, checking offline mode,
 * then connected, then connecting, so the first match wins; when options are loaded, the connected
 * text shows the region option and the ping.
 */
using UnityEngine;
public class PLPhotonInfoHUD : MonoBehaviour
{
	private void Start()
	{
		this.m_Label = base.GetComponent<UILabel>();
	}
	private void Update()
	{
		if (this.m_Label != null)
		{
			if (PhotonNetwork.offlineMode)
			{
				this.m_Label.text = "Offline mode enabled";
			}
			else if (PhotonNetwork.connected)
			{
				if (PLXMLOptionsIO.Instance != null && PLXMLOptionsIO.Instance.CurrentOptions != null)
				{
					this.m_Label.text = string.Concat(new string[]
					{
						"Connected to region: ",
						PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion"),
						" - ",
						PhotonNetwork.GetPing().ToString(),
						" ms"
					});
				}
				else
				{
					this.m_Label.text = "Connected";
				}
			}
			else if (PhotonNetwork.connecting)
			{
				this.m_Label.text = "Connecting - state " + PhotonNetwork.connectionState.ToString();
			}
			else
			{
				this.m_Label.text = "Not connected to Photon";
			}
		}
	}
	private UILabel m_Label;
}
