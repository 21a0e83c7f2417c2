/*
 * Registers the factory as a named sensor object in the current encounter, and handles a networked
 * request that gives the player's ship a biscuit bomb. Start sets unreliable Photon sync and
 * builds three fixed sensor descriptions. Update adds the sensor object to the encounter's list if
 * it is absent, and overwrites its name, signature and strings every frame.
 */
using System;
using System.Linq;
using UnityEngine;

public class PLFluffyFactory : PLMonoBehaviour
{
	private void Start()
	{
		base.Start();
		this.photonView.synchronization = ViewSynchronization.Unreliable;
		this.SensorStrings = new PLSensorObjectString[3];
		this.SensorStrings[0] = new PLSensorObjectString("is broadcasting on a trading/commerce channel.", 1f);
		this.SensorStrings[1] = new PLSensorObjectString("does not appear to be hostile.", 0f);
		this.SensorStrings[2] = new PLSensorObjectString("is equipped with powerful laser-based components.", 2f);
	}

	private void Update()
	{
		if(PLEncounterManager.Instance.GetCPEI() != null && this.MySensorObject != null)
		{
			// The Contains check stops the object being added again on every frame.
			if(!PLEncounterManager.Instance.GetCPEI().MySensorObjects.Contains(this.MySensorObject))
			{
				PLEncounterManager.Instance.GetCPEI().MySensorObjects.Add(this.MySensorObject);
			}
			this.MySensorObject.ManualName = "Fluffy Factory";
			this.MySensorObject.ManualEMSignature = 1f;
			this.MySensorObject.ManualSensorStrings = this.SensorStrings;
		}
	}

	[PunRPC]
	private void GiveBiscuitBombToPlayerShip()
	{
		PLFluffyShipInfo plfluffyShipInfo = PLEncounterManager.Instance.PlayerShip as PLFluffyShipInfo;
		// The grant needs a fluffy player ship, a server with the bomb flag set and an empty bomb
		// slot. Clearing the flag before adding means a repeated call gives nothing.
		if(plfluffyShipInfo != null && PLServer.Instance != null && (bool)PLServer.Instance.BiscuitBombAvailable && PLHailTarget_FBFactory.DoesPlayerShipHaveBBSlotEmpty())
		{
			PLServer.Instance.BiscuitBombAvailable = false;
			plfluffyShipInfo.MyStats.AddShipComponent(new PLBiscuitBombComponent(BiscuitBombType.NORMAL, 0), -1, ESlotType.E_COMP_NONE);
		}
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}

	public PLRepairDepot MyRepairDepot;

	public PLSensorObject MySensorObject;

	private PLSensorObjectString[] SensorStrings;
}
