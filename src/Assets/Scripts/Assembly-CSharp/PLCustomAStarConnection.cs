/*
 * Loads a saved recast navmesh for this object once on the master client, 3 seconds after start,
 * and keeps the resulting graphs registered every frame. When the object's position or scale
 * differs from what the graphs were last placed for, each graph's bounds are shifted and its nodes
 * relocated from the old transform matrix to the new one.
 */
using Pathfinding;
using UnityEngine;

public class PLCustomAStarConnection : MonoBehaviour
{
	[HideInInspector]
	public int lateAutoSetupCounter = -1;

	private float Lifetime;

	public AstarPath Pathfinder;

	public GameObject CustomRoot;

	public PLTeleportationLocationInstance TLI;

	public string DataPath;

	public Vector3 SavedLoc;

	public Quaternion SavedRot;

	public Vector3 SavedScale;

	private bool HasBeenSetup;

	private Matrix4x4 oldMat;

	private Matrix4x4 newMat;

	private Vector3 NavmeshLoc;

	private Quaternion NavmeshRot;

	private Vector3 NavmeshScale;

	public Vector3 AppliedOffset;

	/// <summary>
	/// Filled by LoadGraph through the ref argument, so it stays empty and Update moves nothing
	/// until Load runs.
	/// </summary>
	private System.Collections.Generic.List<uint> navGraphIDs = new System.Collections.Generic.List<uint>();

	private void Start()
	{
		NavmeshLoc = SavedLoc;
		NavmeshScale = SavedScale;
		// Built as translate, then scale, then rotate, the same order as newMat in Update, so
		// RelocateNodes maps between matching transforms.
		oldMat = Matrix4x4.TRS(SavedLoc, Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, SavedScale) * Matrix4x4.TRS(Vector3.zero, SavedRot, Vector3.one);
		PLPathfinder.GetInstance();
		if ((Object)TLI == (Object)null)
		{
			PLGame pLGame = Object.FindObjectOfType<PLGame>();
			if ((Object)pLGame != (Object)null)
			{
				TLI = (pLGame as Component).GetComponent<PLTeleportationLocationInstance>();
			}
		}
	}

	private void Update()
	{
		Lifetime += Time.deltaTime;
		foreach (uint navGraphID in navGraphIDs)
		{
			PLPathfinder.GetInstance().KeepGraphOfID(navGraphID);
		}
		if (Lifetime > 3f && !HasBeenSetup && PhotonNetwork.isMasterClient)
		{
			HasBeenSetup = true;
			Load();
		}
		// Only position or scale changes trigger relocation; rotation is recorded but not
		// compared.
		if (HasBeenSetup && (base.transform.position != NavmeshLoc || base.transform.lossyScale != NavmeshScale))
		{
			newMat = Matrix4x4.TRS(base.transform.position, Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, base.transform.lossyScale) * Matrix4x4.TRS(Vector3.zero, base.transform.rotation, Vector3.one);
			foreach (uint navGraphID in navGraphIDs)
			{
				RecastGraph graph = PLPathfinder.GetInstance().GetPGEFromID(navGraphID).Graph;
				AppliedOffset = base.transform.position - NavmeshLoc;
				graph.forcedBoundsCenter += AppliedOffset;
				graph.RelocateNodes(oldMat, newMat);
			}
			NavmeshLoc = base.transform.position;
			NavmeshScale = base.transform.lossyScale;
			NavmeshRot = base.transform.rotation;
			oldMat = newMat;
		}
	}

	public void Load()
	{
		// Drops the first 17 and last 6 characters: a 30-character path yields the 7 characters
		// from index 17.
		string dataPath = DataPath.Substring(17, DataPath.Length-(17+6));
		PLPathfinder.GetInstance().LoadGraph(dataPath, ref navGraphIDs, TLI, -1);
	}
}
