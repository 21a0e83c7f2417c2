/*
 * Puts a planet's navigation graph into the shared PLPathfinder and keeps it alive. Each frame it
 * renews every graph ID it owns. On the master client, once more than 3 seconds have passed, it
 * loads the graph a single time, tagged with its TLI and optional terrain graph index.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLPlanetAStarConnection : MonoBehaviour
{
	private void Start()
	{
		PLPathfinder.GetInstance();
	}

	public List<uint> NavGraphIDs()
	{
		return this.navGraphIDs;
	}

	private void Update()
	{
		this.Lifetime += Time.deltaTime;
		foreach (uint inID in this.navGraphIDs)
		{
			PLPathfinder.GetInstance().KeepGraphOfID(inID);
		}
		if (this.Lifetime > 3f && !this.HasBeenSetup && PhotonNetwork.isMasterClient)
		{
			this.HasBeenSetup = true;
			this.Load();
		}
	}

	public void Load()
	{
		// Drops the first 17 and last 6 characters of DataPath. A DataPath shorter than 23
		// characters makes Substring throw.
		string targetPath = this.DataPath.Substring(17, this.DataPath.Length - 23);
		PLPathfinder.GetInstance().LoadGraph(targetPath, ref this.navGraphIDs, this.TLI, this.OptionalTerrainGraphID);
	}

	public AstarPath Pathfinder;

	public PLTeleportationLocationInstance TLI;

	[HideInInspector]
	public Vector3 SavedLoc;

	private float Lifetime;

	private bool HasBeenSetup;

	[HideInInspector]
	public int lateAutoSetupCounter = -1;

	public string DataPath;

	public int OptionalTerrainGraphID = -1;

	private List<uint> navGraphIDs = new List<uint>();
}
