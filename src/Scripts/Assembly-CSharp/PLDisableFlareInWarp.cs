/*
 * Turns off the ProFlare on the same object while the player ship is in warp and turns it back on
 * otherwise, writing enabled only when the wanted state differs from the cached one.
 */
using UnityEngine;

public class PLDisableFlareInWarp : MonoBehaviour
{
	private void Start()
	{
		this.flare = base.GetComponent<ProFlare>();
		this.flareIsActiveCached = this.flare.enabled;
	}

	private void Update()
	{
		if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
		{
			this.shouldBeActive = false;
		}
		else
		{
			this.shouldBeActive = true;
		}
		if (this.shouldBeActive != this.flareIsActiveCached)
		{
			this.flareIsActiveCached = this.shouldBeActive;
			this.flare.enabled = this.flareIsActiveCached;
		}
	}

	private bool flareIsActiveCached = true;

	private ProFlare flare;

	private bool shouldBeActive;
}
