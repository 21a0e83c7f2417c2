/*
 * Drives the graph rewriting and draws the result with line renderers. Start seeds the graph, then
 * logs and rewrites it five times. Every 2 seconds Update logs and applies one more rewrite. It
 * then walks the graph from the most connected node, placing each newly reached node at a position
 * offset from its parent. Lines are keyed by (left, right) pairs: new pairs get a line, pairs
 * already drawn keep their original positions, and pairs not reached on a pass are destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PLWFUVisualPS : MonoBehaviour
{
	private PLWFUGraph Graph = new PLWFUGraph();
	/// <summary>
	/// System.Tuple compares by value, so a freshly built key with the same two IDs finds the
	/// existing line.
	/// </summary>
	private Dictionary<Tuple<int, int>, GameObject> Lines = new Dictionary<Tuple<int, int>, GameObject>();
	private float LastIterateTime;
	private void Start()
	{
		this.Graph.Init();
		this.Graph.OutputRelationsToLog("");
		this.Graph.Iterate();
		this.Graph.OutputRelationsToLog("");
		this.Graph.Iterate();
		this.Graph.OutputRelationsToLog("");
		this.Graph.Iterate();
		this.Graph.OutputRelationsToLog("");
		this.Graph.Iterate();
		this.Graph.OutputRelationsToLog("");
		this.Graph.Iterate();
	}
	/// <summary>
	/// Even child indices go left and odd ones right, turning 0.1 radians per index at a length of
	/// 25 times the multiplier. Index 0 lands 25 units left, and index 1 lands at about (24.9,
	/// 2.5). A multiplier of -1 mirrors the offset on both axes.
	/// </summary>
	private Vector3 WorldPosForNodeID(Vector3 parentWorldPos, int childIndex, float multiplier = 1f)
	{
		float num = (childIndex % 2 == 0) ? -1f : 1f;
		return parentWorldPos + new Vector3(Mathf.Cos((float)childIndex * 0.1f) * num, Mathf.Sin((float)childIndex * 0.1f), 0f) * 25f * multiplier;
	}
	private void CreateLine(Tuple<int, int> key, int depth, Vector3 leftPos, Vector3 rightPos)
	{
		// An edge that already has a line is left as it is, so its drawn endpoints are never
		// updated.
		if (!this.Lines.ContainsKey(key))
		{
			GameObject gameObject = new GameObject("Line", new Type[]{
				typeof(LineRenderer)
			});
			gameObject.GetComponent<LineRenderer>().SetPositions(new Vector3[]{
				leftPos,
				rightPos
			});
			this.Lines.Add(key, gameObject);
		}
	}
	/// <summary>
	/// Outgoing edges continue this downward walk from the child, while incoming edges switch to
	/// the upstream walk. Recording each edge in processedKeys stops cycles from recursing forever,
	/// and num spreads the children placed around this node.
	/// </summary>
	private void RecursiveVisual(ref List<Tuple<int, int>> processedKeys, int parentNodeID, int depth, Vector3 worldPosParentNode)
	{
		int num = 0;
		for (int i = 0; i < this.Graph.Relations.Count; i++)
		{
			if (this.Graph.Relations[i].Left == parentNodeID)
			{
				Tuple<int, int> tuple = new Tuple<int, int>(parentNodeID, this.Graph.Relations[i].Right);
				if (!processedKeys.Contains(tuple))
				{
					processedKeys.Add(tuple);
					Vector3 vector = this.WorldPosForNodeID(worldPosParentNode, num++, 1f);
					this.CreateLine(tuple, depth, worldPosParentNode, vector);
					this.RecursiveVisual(ref processedKeys, this.Graph.Relations[i].Right, depth + 1, vector);
				}
			}
			else if (this.Graph.Relations[i].Right == parentNodeID)
			{
				Tuple<int, int> tuple2 = new Tuple<int, int>(this.Graph.Relations[i].Left, parentNodeID);
				if (!processedKeys.Contains(tuple2))
				{
					processedKeys.Add(tuple2);
					Vector3 vector2 = this.WorldPosForNodeID(worldPosParentNode, num++, 1f);
					this.CreateLine(tuple2, depth, worldPosParentNode, vector2);
					this.RecursiveVisual_Upstream(ref processedKeys, this.Graph.Relations[i].Left, depth + 1, vector2);
				}
			}
		}
	}
	/// <summary>
	/// Follows only incoming edges, placing parents on the mirrored side with multiplier -1. The
	/// slot counter advances even for edges already processed.
	/// </summary>
	private void RecursiveVisual_Upstream(ref List<Tuple<int, int>> processedKeys, int parentNodeID, int depth, Vector3 worldPosParentNode)
	{
		int num = 0;
		for (int i = 0; i < this.Graph.Relations.Count; i++)
		{
			if (this.Graph.Relations[i].Right == parentNodeID)
			{
				Tuple<int, int> tuple = new Tuple<int, int>(this.Graph.Relations[i].Left, parentNodeID);
				Vector3 vector = this.WorldPosForNodeID(worldPosParentNode, num++, -1f);
				if (!processedKeys.Contains(tuple))
				{
					processedKeys.Add(tuple);
					this.CreateLine(tuple, depth, vector, worldPosParentNode);
					this.RecursiveVisual_Upstream(ref processedKeys, this.Graph.Relations[i].Left, depth - 1, vector);
				}
			}
		}
	}
	private void Update()
	{
		if (Time.time - this.LastIterateTime > 2f)
		{
			this.LastIterateTime = Time.time;
			this.Graph.OutputRelationsToLog("");
			this.Graph.Iterate();
			// The first list gathers the edges reached this pass. The stale keys go into the
			// second list before destruction, because removing from the dictionary while
			// enumerating its keys would throw.
			List<Tuple<int, int>> list = new List<Tuple<int, int>>();
			List<Tuple<int, int>> list2 = new List<Tuple<int, int>>();
			this.RecursiveVisual(ref list, this.Graph.GetNodeID_RootNode(), 0, Vector3.zero);
			foreach (Tuple<int, int> tuple in this.Lines.Keys)
			{
				if (!list.Contains(tuple))
				{
					list2.Add(tuple);
				}
			}
			foreach (Tuple<int, int> key in list2)
			{
				UnityEngine.Object.Destroy(this.Lines[key]);
				this.Lines.Remove(key);
			}
		}
	}
}
