/*
 * Keeps the single, scene-persistent pathfinding host and the list of navigation graph entities
 * loaded into its AstarPath. Graphs come in additively through LoadGraph, which wraps each new
 * recast graph in an entity with a fresh ID. Owners must call KeepGraphOfID at least every 60
 * frames, or Update unloads the graph. The lookup methods match entities by TLI and by distance
 * from a position to the graph's nearest point. Update also queues fire-based node penalties about
 * once a second. It refreshes one entity's largest-area index now and then.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pathfinding;
using Pathfinding.Util;
using UnityEngine;

public class PLPathfinder : MonoBehaviour
{
	private void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	/// <summary>
	/// Built on first use from the "Pathfinder" prefab in Resources; Start then keeps that object
	/// across scene loads. A destroyed instance compares equal to null, so the next call builds a
	/// new one.
	/// </summary>
	public static PLPathfinder GetInstance()
	{
		if (PLPathfinder.Instance == null)
		{
			PLPathfinder.Instance = (UnityEngine.Object.Instantiate(Resources.Load("Pathfinder", typeof(GameObject))) as GameObject).GetComponent<PLPathfinder>();
		}
		return PLPathfinder.Instance;
	}

	public static void OnWillSave()
	{
	}

	/// <summary>
	/// Stamps the current frame so Update's 60-frame sweep keeps this graph. Unknown IDs are
	/// ignored.
	/// </summary>
	public void KeepGraphOfID(uint inID)
	{
		PLPathfinderGraphEntity pgeFromID = this.GetPGEFromID(inID);
		if (pgeFromID != null)
		{
			pgeFromID.LastUsedFrame = Time.frameCount;
		}
	}

	/// <summary>
	/// Linear search; returns null when no entity has the ID.
	/// </summary>
	public PLPathfinderGraphEntity GetPGEFromID(uint inID)
	{
		foreach (PLPathfinderGraphEntity plpathfinderGraphEntity in this.AllPGEs)
		{
			if (plpathfinderGraphEntity != null && plpathfinderGraphEntity.ID == inID)
			{
				return plpathfinderGraphEntity;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first entity whose TLI is the ship's MyTLI, or null.
	/// </summary>
	public PLPathfinderGraphEntity GetPGEforShip(PLShipInfo ship)
	{
		new List<PLPathfinderGraphEntity>();
		foreach (PLPathfinderGraphEntity plpathfinderGraphEntity in this.AllPGEs)
		{
			if (plpathfinderGraphEntity.TLI == ship.MyTLI)
			{
				return plpathfinderGraphEntity;
			}
		}
		return null;
	}

	/// <summary>
	/// The graph list is copied before deserializing, so graphs that were not in that copy
	/// afterwards are the ones just added. A missing asset or failed load adds no entity and no ID.
	/// Only new RecastGraphs get entities. The counter counts only those, so optionalTerrainGraphID
	/// 1 marks the second new recast graph as TerrainMode. New IDs are appended to the caller's
	/// list.
	/// </summary>
	public void LoadGraph(string targetPath, ref List<uint> graphIDs, PLTeleportationLocationInstance tli = null, int optionalTerrainGraphID = -1)
	{
		TextAsset textAsset = Resources.Load(targetPath) as TextAsset;
		List<NavGraph> list = new List<NavGraph>(this.AStarPath.astarData.graphs);
		if (textAsset != null)
		{
			byte[] bytes = textAsset.bytes;
			if (bytes != null)
			{
				try
				{
					this.AStarPath.astarData.DeserializeGraphsAdditive(bytes);
				}
				catch (Exception ex)
				{
					Debug.LogError("error DeserializeGraphsAdditive: " + targetPath + "    " + ex.Message);
				}
			}
		}
		int num = 0;
		foreach (NavGraph navGraph in this.AStarPath.astarData.graphs)
		{
			RecastGraph recastGraph = navGraph as RecastGraph;
			if (recastGraph != null && !list.Contains(navGraph))
			{
				// IDs start at 1 and only go up, so each loaded graph gets a distinct ID.
				uint pge_IDCounter = this.PGE_IDCounter;
				this.PGE_IDCounter += 1U;
				PLPathfinderGraphEntity plpathfinderGraphEntity = new PLPathfinderGraphEntity();
				plpathfinderGraphEntity.ID = pge_IDCounter;
				plpathfinderGraphEntity.LastUsedFrame = Time.frameCount;
				plpathfinderGraphEntity.Graph = recastGraph;
				plpathfinderGraphEntity.TLI = tli;
				plpathfinderGraphEntity.TerrainMode = (num == optionalTerrainGraphID);
				plpathfinderGraphEntity.GraphBounds = recastGraph.forcedBounds;
				plpathfinderGraphEntity.Handler = new TileHandler(plpathfinderGraphEntity.Graph);
				plpathfinderGraphEntity.Handler.CreateTileTypesFromGraph();
				this.AllPGEs.Add(plpathfinderGraphEntity);
				plpathfinderGraphEntity.LargestAreaIndex = this.GetLargestAreaIndex(navGraph);
				graphIDs.Add(pge_IDCounter);
				num++;
			}
		}
	}

	/// <summary>
	/// Counts nodes per area into the shared areaIDCounts scratch dictionary, then returns the area
	/// with the most nodes. A tie keeps the area enumerated first. A graph with no nodes returns 0.
	/// </summary>
	public uint GetLargestAreaIndex(NavGraph navGraph)
	{
		this.areaIDCounts.Clear();
		navGraph.GetNodes(delegate(GraphNode node)
		{
			if (this.areaIDCounts.ContainsKey(node.Area))
			{
				this.areaIDCounts[node.Area] += 1;
			}
			else
			{
				this.areaIDCounts.Add(node.Area, 1);
			}
			return true;
		});
		uint result = 0U;
		int num = 0;
		foreach (uint key in this.areaIDCounts.Keys)
		{
			if (this.areaIDCounts[key] > num)
			{
				num = (int)this.areaIDCounts[key];
				result = key;
			}
		}
		return result;
	}

	/// <summary>
	/// A null transform yields null without searching.
	/// </summary>
	public PLPathfinderGraphEntity GetPGEforTLIAndTransform(PLTeleportationLocationInstance tli, Transform pawnTransform)
	{
		if (pawnTransform != null)
		{
			return this.GetPGEforTLIAndPosition(tli, pawnTransform.position);
		}
		return null;
	}

	/// <summary>
	/// If exactly one entity exists at all, it is returned even when its TLI differs. Otherwise the
	/// result is the entity of this TLI whose nearest clamped point is closest to pos, or null if
	/// none has this TLI.
	/// </summary>
	public PLPathfinderGraphEntity GetPGEforTLIAndPosition(PLTeleportationLocationInstance tli, Vector3 pos)
	{
		List<PLPathfinderGraphEntity> list = new List<PLPathfinderGraphEntity>();
		foreach (PLPathfinderGraphEntity plpathfinderGraphEntity in this.AllPGEs)
		{
			if (plpathfinderGraphEntity.TLI == tli)
			{
				list.Add(plpathfinderGraphEntity);
			}
		}
		if (this.AllPGEs.Count == 1)
		{
			return this.AllPGEs[0];
		}
		PLPathfinderGraphEntity result = null;
		float num = float.MaxValue;
		foreach (PLPathfinderGraphEntity plpathfinderGraphEntity2 in list)
		{
			float num2 = Vector3.SqrMagnitude(plpathfinderGraphEntity2.Graph.GetNearest(pos, null).clampedPosition - pos);
			if (num2 < num)
			{
				result = plpathfinderGraphEntity2;
				num = num2;
			}
		}
		return result;
	}

	/// <summary>
	/// The result is cached in inPlayer.MyPGE. It is recomputed when the cache is empty, when
	/// disableCache is set, or on about one call in nine, because Range(0, 9) yields 0 to 8. A
	/// player without a pawn gets the cache cleared to null.
	/// </summary>
	public PLPathfinderGraphEntity GetPGEforPlayer(PLPlayer inPlayer, bool disableCache = false)
	{
		if (inPlayer == null)
		{
			return null;
		}
		if ((inPlayer.MyPGE == null || UnityEngine.Random.Range(0, 9) == 1) || disableCache)
		{
			List<PLPathfinderGraphEntity> list = new List<PLPathfinderGraphEntity>();
			foreach (PLPathfinderGraphEntity plpathfinderGraphEntity in this.AllPGEs)
			{
				if (plpathfinderGraphEntity.TLI == inPlayer.MyCurrentTLI)
				{
					list.Add(plpathfinderGraphEntity);
				}
			}
			if (inPlayer.GetPawn() != null)
			{
				if (this.AllPGEs.Count == 1)
				{
					inPlayer.MyPGE = this.AllPGEs[0];
				}
				else
				{
					PLPathfinderGraphEntity myPGE = null;
					float num = float.MaxValue;
					// Graphs whose bounds contain the pawn are preferred, and the closest nearest
					// point wins among them.
					foreach (PLPathfinderGraphEntity plpathfinderGraphEntity2 in list)
					{
						if (plpathfinderGraphEntity2.GraphBounds.Contains(inPlayer.GetPawn().transform.position))
						{
							float num2 = Vector3.SqrMagnitude(plpathfinderGraphEntity2.Graph.GetNearest(inPlayer.GetPawn().transform.position, null).clampedPosition - inPlayer.GetPawn().transform.position);
							if (num2 < num)
							{
								myPGE = plpathfinderGraphEntity2;
								num = num2;
							}
						}
					}
					if (myPGE != null)
					{
						inPlayer.MyPGE = myPGE;
					}
					else
					{
						// Reached only when no bounds contained the pawn, so num is still
						// float.MaxValue. Here every graph of the TLI competes on distance.
						foreach (PLPathfinderGraphEntity plpathfinderGraphEntity3 in list)
						{
							float num3 = Vector3.SqrMagnitude(plpathfinderGraphEntity3.Graph.GetNearest(inPlayer.GetPawn().transform.position, null).clampedPosition - inPlayer.GetPawn().transform.position);
							if (num3 < num)
							{
								myPGE = plpathfinderGraphEntity3;
								num = num3;
							}
						}
						inPlayer.MyPGE = myPGE;
					}
				}
			}
			else
			{
				inPlayer.MyPGE = null;
			}
		}
		return inPlayer.MyPGE;
	}

	private int GetIndexOfPGE(PLPathfinderGraphEntity pge)
	{
		for (int i = 0; i < this.AllPGEs.Count; i++)
		{
			if (this.AllPGEs[i] == pge)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The work runs as an AstarWorkItem, so penalties change only when AstarPath processes its
	/// work items. The update delegate returns true, so it finishes in one call. Ship graphs get
	/// penalty 4000 on nodes near fire and 0 elsewhere. Other graphs are passed to the current
	/// CPEI. Clearing m_GraphUpdateInProgress at the end lets Update queue the next pass.
	/// </summary>
	private void UpdateGraphPenalties()
	{
		AstarPath.active.AddWorkItem(new AstarWorkItem(delegate()
		{
		}, delegate(bool force)
		{
			foreach (PLPathfinderGraphEntity plpathfinderGraphEntity in this.AllPGEs)
			{
				if (plpathfinderGraphEntity != null && !(plpathfinderGraphEntity.TLI == null))
				{
					if (plpathfinderGraphEntity.TLI.MyShipInfo != null)
					{
						plpathfinderGraphEntity.Graph.GetNodes(delegate(GraphNode node)
						{
							if (this.IsFireWithinDistance(node, plpathfinderGraphEntity.TLI, 3f))
							{
								node.Penalty = 4000U;
							}
							else
							{
								node.Penalty = 0U;
							}
							return true;
						});
					}
					else if (PLEncounterManager.Instance.GetCPEI() != null)
					{
						PLEncounterManager.Instance.GetCPEI().UpdatePlanetPGEPenalties(plpathfinderGraphEntity);
					}
				}
			}
			this.m_GraphUpdateInProgress = false;
			return true;
		}));
	}

	/// <summary>
	/// Only about a quarter of calls scan the fires, when Range(0, 100) is below 25. The rest
	/// return whether the node already has a penalty, so a node's fire state carries over and is
	/// rechecked about once every four passes. The check compares squared distances: dist 3 means
	/// under 9.
	/// </summary>
	private bool IsFireWithinDistance(GraphNode node, PLTeleportationLocationInstance tli, float dist)
	{
		if (tli.MyShipInfo != null)
		{
			if (UnityEngine.Random.Range(0, 100) < 25)
			{
				foreach (PLFire plfire in tli.MyShipInfo.AllFires.Values)
				{
					if (plfire != null && Vector3.SqrMagnitude((Vector3)node.position - plfire.transform.position) < dist * dist)
					{
						return true;
					}
				}
			}
			else
			{
				return node.Penalty != 0U;
			}
		}
		return false;
	}

	/// <summary>
	/// A node counts as lit only when some point light of the current planet game reaches it.
	/// Outside a planet game, or with no light list, every node is dark.
	/// </summary>
	public bool IsNodeInDarkness(GraphNode node, PLTeleportationLocationInstance tli)
	{
		PLGamePlanet plgamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
		if (plgamePlanet != null && plgamePlanet.GetPlanetLights() != null)
		{
			foreach (Light light in plgamePlanet.GetPlanetLights())
			{
				if (!(light == null) && light.type == LightType.Point && this.PointLightWithinRangeOfNode(light, node as TriangleMeshNode))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Tests four points: the node centre pushed 50 units along +z, -z, +x and -x, each clamped
	/// back onto the node. Reach is range * (0.3 + clamp(intensity * 0.055, 0, 0.7)). For range 10
	/// and intensity 4 that is 10 * 0.52 = 5.2, compared squared as 27.04.
	/// </summary>
	private bool PointLightWithinRangeOfNode(Light light, TriangleMeshNode node)
	{
		foreach (Vector3 b in this.randOffsets_LightNodeCheck)
		{
			Vector3 vector = node.ClosestPointOnNode((Vector3)node.position + b * 50f);
			if (Vector3.SqrMagnitude(light.transform.position - vector) < Mathf.Pow(light.range * (0.3f + Mathf.Clamp(light.intensity * 0.055f, 0f, 0.7f)), 2f))
			{
				return true;
			}
		}
		return false;
	}

	private void Update()
	{
		// Queues at most one penalty pass at a time, with more than a second between passes.
		if (Time.time - this.LastUpdateGraphPenaltiesTime > 1f && !this.m_GraphUpdateInProgress)
		{
			this.LastUpdateGraphPenaltiesTime = Time.time;
			this.m_GraphUpdateInProgress = true;
			this.UpdateGraphPenalties();
		}
		if (PLNetworkManager.Instance.IsInternalBuild && Input.GetKeyUp(KeyCode.F6))
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("--PLPathfinder Debug Output--\n");
			foreach (PLPathfinderGraphEntity plpathfinderGraphEntity in this.AllPGEs)
			{
				stringBuilder.Append("PGE --   ID: ");
				stringBuilder.Append(plpathfinderGraphEntity.ID);
				stringBuilder.Append("    LargestAreaIndex: ");
				stringBuilder.Append(plpathfinderGraphEntity.LargestAreaIndex);
				stringBuilder.Append("\n");
			}
			stringBuilder.Append("--END PLPathfinder Debug Output--");
			Debug.Log(stringBuilder.ToString());
		}
		if (Mathf.Abs(Time.frameCount - this.lastFrameRanCheck) >= 60)
		{
			this.lastFrameRanCheck = Time.frameCount;
			// Stale entities are collected first and removed afterwards, so AllPGEs is not changed
			// while it is being enumerated. An entity counts as stale when it has gone more than
			// 60 frames without KeepGraphOfID.
			List<PLPathfinderGraphEntity> list = new List<PLPathfinderGraphEntity>();
			foreach (PLPathfinderGraphEntity plpathfinderGraphEntity2 in this.AllPGEs)
			{
				if (plpathfinderGraphEntity2 != null && Time.frameCount - plpathfinderGraphEntity2.LastUsedFrame > 60)
				{
					list.Add(plpathfinderGraphEntity2);
				}
			}
			foreach (PLPathfinderGraphEntity plpathfinderGraphEntity3 in list)
			{
				try
				{
					if (plpathfinderGraphEntity3.Graph != null)
					{
						this.AStarPath.data.RemoveGraph(plpathfinderGraphEntity3.Graph);
					}
				}
				catch (IndexOutOfRangeException ex)
				{
					Debug.Log(ex);
				}
				// The entity is dropped from the list even when RemoveGraph threw.
				this.AllPGEs.Remove(plpathfinderGraphEntity3);
				plpathfinderGraphEntity3.Graph = null;
			}
		}
		// On about 2% of frames, one entity's largest area is recounted in round-robin order. The
		// modulo keeps the index valid after removals shrink the list.
		if (this.AllPGEs.Count > 0 && UnityEngine.Random.value < 0.02f)
		{
			this.pgeUpdateIndex %= this.AllPGEs.Count;
			this.AllPGEs[this.pgeUpdateIndex].LargestAreaIndex = this.GetLargestAreaIndex(this.AllPGEs[this.pgeUpdateIndex].Graph);
			this.pgeUpdateIndex++;
		}
	}

	private uint PGE_IDCounter = 1U;

	private List<PLPathfinderGraphEntity> AllPGEs = new List<PLPathfinderGraphEntity>();

	private static PLPathfinder Instance;

	public AstarPath AStarPath;

	public TileHandlerHelper TileHandlerHelper;

	private int lastFrameRanCheck;

	private int pgeUpdateIndex;

	/// <summary>
	/// Never read in this class; counting uses areaIDCounts instead.
	/// </summary>
	private short[] areaIDCounts_cached = new short[1024];

	/// <summary>
	/// Scratch space shared by every GetLargestAreaIndex call and cleared at the start of each.
	/// </summary>
	private Dictionary<uint, short> areaIDCounts = new Dictionary<uint, short>();

	private Vector3[] randOffsets_LightNodeCheck = new Vector3[]
	{
		new Vector3(0f, 0f, 1f),
		new Vector3(0f, 0f, -1f),
		new Vector3(1f, 0f, 0f),
		new Vector3(-1f, 0f, 0f)
	};

	private float LastUpdateGraphPenaltiesTime;

	private bool m_GraphUpdateInProgress;
}
