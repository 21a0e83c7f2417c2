/*
 * Runs a contraband station at level 75. Once the player ship has been in the encounter for more
 * than five seconds and is out of warp, the master client spawns one investigator drone at the
 * ship. For the first five seconds, and whenever any drone exists in the scene, the player ship's
 * drag-lock frame is stamped every frame. spawnedInvestigator keeps the spawn to once per
 * encounter instance.
 */
using System;
using UnityEngine;

public class PLCUContrabandStationEncounter : PLPersistantEncounterInstance
{
	/// <summary>
	/// Set by the master client when the drone is spawned, and never cleared in this class.
	/// </summary>
	private bool spawnedInvestigator;

	private bool investigatorExists = true;
	public PLCUContrabandStationEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 75;
	}
	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}

	public override void Update()
	{
		base.Update();
		if (PlayerInEncounter)
		{
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				
				// FindObjectOfType scans the scene every frame. The stamp is the current frame
				// number, so the lock holds only while it is re-stamped each frame.
				if(UnityEngine.Object.FindObjectOfType<PLCUInvestigatorDrone>() != null || TimePlayerInEncounter < 5f)
				{
					PLEncounterManager.Instance.PlayerShip.LastFrameDragLockedTime = Time.frameCount;
				}
			}
		}
		if (PhotonNetwork.isMasterClient)
		{
			if (!spawnedInvestigator)
			{
				if (TimePlayerInEncounter > 5f && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
				{
					spawnedInvestigator = true;
					// Spawns at the first entry of the ship's AllTTIs, so that list must not be
					// empty.
					PLCUInvestigatorDrone component = PhotonNetwork.Instantiate("NetworkPrefabs/Investigator", PLEncounterManager.Instance.PlayerShip.MyTLI.AllTTIs[0].transform.position, PLEncounterManager.Instance.PlayerShip.MyTLI.AllTTIs[0].transform.rotation, 0).GetComponent<PLCUInvestigatorDrone>();
					if (component != null)
					{
						component.MyCurrentTLI = PLEncounterManager.Instance.PlayerShip.MyTLI;
						component.CurrentShip = PLEncounterManager.Instance.PlayerShip;
						return;
					}
				}
			}
			else if (UnityEngine.Random.Range(0, 30) == 0 && UnityEngine.Object.FindObjectOfType<PLCUInvestigatorDrone>() == null)
			{
				investigatorExists = false;
			}
		}
	}
}
