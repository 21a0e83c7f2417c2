/*
 * Each frame, the attached Light is on only when SpaceLight differs from the viewed player's
 * OnPlanet flag (XOR), so SpaceLight lights show off-planet; with no viewed player or pawn, the
 * light is off.
 */
using UnityEngine;

public class PLSpecialLight : MonoBehaviour
{
	private void Update()
	{
		if (this.MyLight == null)
		{
			this.MyLight = base.GetComponent<Light>();
		}
		if (this.MyLight != null)
		{
			if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
			{
				this.MyLight.enabled = (this.SpaceLight ^ PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet);
				return;
			}
			this.MyLight.enabled = false;
		}
	}

	public bool SpaceLight;

	private Light MyLight;
}
