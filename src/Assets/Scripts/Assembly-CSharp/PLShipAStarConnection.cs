/*
 * Like the planet connection, loads a ship's navigation graphs into the shared PLPathfinder under
 * the ship's TLI and renews their IDs every frame. After loading, whenever the object's position
 * differs from NavmeshLoc, each graph's forced bounds centre shifts by the difference. Its nodes
 * are also moved from the old translation matrix to the new one, with rotation ignored. Tracking
 * starts from SavedLoc, so a ship that sits away from SavedLoc at load time has its graphs shifted
 * by that offset on the next frame.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLShipAStarConnection : MonoBehaviour
{
	private void Start()
	{
		this.NavmeshLoc = this.SavedLoc;
		this.oldMat = Matrix4x4.TRS(this.SavedLoc, Quaternion.identity, Vector3.one);
		PLPathfinder.GetInstance();
	}

	private void Update()
	{
		this.Lifetime += Time.deltaTime;
		foreach (uint inID in this.navGraphIDs)
		{
			PLPathfinder.GetInstance().KeepGraphOfID(inID);
		}
		// Only the master client sets HasBeenSetup, so only it loads and relocates graphs.
		if (this.Lifetime > 3f && !this.HasBeenSetup && PhotonNetwork.isMasterClient)
		{
			this.HasBeenSetup = true;
			this.Load();
		}
		if (this.HasBeenSetup && this.gameObject.transform.position != this.NavmeshLoc)
		{
			this.newMat = Matrix4x4.TRS(this.gameObject.transform.position, Quaternion.identity, Vector3.one);
			foreach (uint inID2 in this.navGraphIDs)
			{
				RecastGraph graph = PLPathfinder.GetInstance().GetPGEFromID(inID2).Graph;
				graph.forcedBoundsCenter += this.gameObject.transform.position - this.NavmeshLoc;
				graph.RelocateNodes(this.oldMat, this.newMat);
			}
			this.NavmeshLoc = this.gameObject.transform.position;
			this.oldMat = this.newMat;
		}
	}

	public void Load()
	{
		// Drops the first 17 and last 6 characters of DataPath; fewer than 23 characters makes
		// Substring throw.
		string targetPath = this.DataPath.Substring(17, this.DataPath.Length - 23);
		PLPathfinder.GetInstance().LoadGraph(targetPath, ref this.navGraphIDs, this.ShipInfo.MyTLI, -1);
	}

	public AstarPath Pathfinder;

	public PLShipInfo ShipInfo;

	[HideInInspector]
	public Vector3 SavedLoc;

	[HideInInspector]
	public int lateAutoSetupCounter = -1;

	private float Lifetime;

	private bool HasBeenSetup;

	public string DataPath;

	private Matrix4x4 oldMat;

	private Matrix4x4 newMat;

	private Vector3 NavmeshLoc;

	private List<uint> navGraphIDs = new List<uint>();
}
