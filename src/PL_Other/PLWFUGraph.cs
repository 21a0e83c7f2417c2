/*
 * A graph rewriting system over integer node IDs, where each relation is an edge between two IDs.
 * The rule names variables in a match pattern (RulesForMatch) and in a replacement (Right).
 * Iterate searches for edges that bind the pattern's variables consistently and removes the
 * matched edges. It then adds the replacement edges, giving variables the match left unbound new
 * IDs above the current maximum. Each Iterate call performs at most one rewrite. Init must run
 * first to set up the rule and the seed edges.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PLWFUGraph
{
	public List<PLWFURelation> Relations = new List<PLWFURelation>();
	public PLWFURule Rule = new PLWFURule();
	public void Init()
	{
		this.Rule.RulesForMatch.Add(new PLWFURelationRule(WFUVariable.X, WFUVariable.Y));
		this.Rule.RulesForMatch.Add(new PLWFURelationRule(WFUVariable.X, WFUVariable.Z));
		this.Rule.Right.Add(new PLWFURelationRule(WFUVariable.X, WFUVariable.Z));
		this.Rule.Right.Add(new PLWFURelationRule(WFUVariable.X, WFUVariable.W));
		this.Rule.Right.Add(new PLWFURelationRule(WFUVariable.Y, WFUVariable.W));
		this.Rule.Right.Add(new PLWFURelationRule(WFUVariable.Z, WFUVariable.W));
		this.Relations.Add(new PLWFURelation(1, 2));
		this.Relations.Add(new PLWFURelation(2, 3));
		this.Relations.Add(new PLWFURelation(3, 4));
		this.Relations.Add(new PLWFURelation(2, 4));
	}
	public int GetNumberOfConnections(int nodeID)
	{
		int num = 0;
		// Counts edges touching the node, looking at no more than the first 200 relations.
		for (int i = 0; i < this.Relations.Count && i < 200; i++)
		{
			PLWFURelation plwfurelation = this.Relations[i];
			if (plwfurelation.Left == nodeID || plwfurelation.Right == nodeID)
			{
				num++;
			}
		}
		return num;
	}
	/// <summary>
	/// Picks the left endpoint with the most connections, keeping the earlier one on ties; returns
	/// -1 when there are no relations.
	/// </summary>
	public int GetNodeID_RootNode()
	{
		int result = -1;
		int num = int.MinValue;
		for (int i = 0; i < this.Relations.Count; i++)
		{
			PLWFURelation plwfurelation = this.Relations[i];
			int numberOfConnections = this.GetNumberOfConnections(plwfurelation.Left);
			if (numberOfConnections > num)
			{
				num = numberOfConnections;
				result = plwfurelation.Left;
			}
		}
		return result;
	}
	/// <summary>
	/// Each slot holds -1 for an unbound variable. The first value seen binds it and returns true,
	/// and later values must equal the binding.
	/// </summary>
	private bool PatternMatchVals(ref int[] vals, int val, WFUVariable varType)
	{
		if (vals[(int)varType] == -1)
		{
			vals[(int)varType] = val;
			return true;
		}
		return vals[(int)varType] == val;
	}
	public void ReplaceWithNewPattern(ref int[] valTypeNumber, ref List<int> matches)
	{
		// New IDs continue from the highest ID in use: with a maximum of 4, the first unbound
		// variable used in Right gets 5 and the next gets 6.
		int num = 1;
		int num2 = 0;
		foreach (PLWFURelation plwfurelation in this.Relations)
		{
			if (plwfurelation.Left > num2)
			{
				num2 = plwfurelation.Left;
			}
			if (plwfurelation.Right > num2)
			{
				num2 = plwfurelation.Right;
			}
		}
		for (int i = 0; i < 4; i++)
		{
			if (valTypeNumber[i] == -1 && this.Rule.GetNumberOfVariableInRight((WFUVariable)i) > 0)
			{
				valTypeNumber[i] = num2 + num++;
			}
		}
		// The matched relations are collected by index before any removal, because removing shifts
		// the indices. Removal then goes by reference, so another edge with the same two IDs is
		// kept.
		List<PLWFURelation> list = new List<PLWFURelation>();
		foreach (int index in matches)
		{
			list.Add(this.Relations[index]);
		}
		foreach (PLWFURelation item in list)
		{
			this.Relations.Remove(item);
		}
		foreach (PLWFURelationRule plwfurelationRule in this.Rule.Right)
		{
			this.Relations.Add(new PLWFURelation(valTypeNumber[(int)plwfurelationRule.Left], valTypeNumber[(int)plwfurelationRule.Right]));
		}
	}
	public void OutputRelationsToLog(string preString = "")
	{
		StringBuilder stringBuilder = new StringBuilder(preString);
		foreach (PLWFURelation plwfurelation in this.Relations)
		{
			// Each edge is written as "{left, right} " after the optional prefix, all on one log
			// line.
			stringBuilder.Append("{" + plwfurelation.Left.ToString() + ", " + plwfurelation.Right.ToString() + "} ");
		}
		Debug.Log(stringBuilder.ToString());
	}
	/// <summary>
	/// Matches the rule at matchIndex against relations not already used in this match and recurses
	/// to the next rule. A completed match rewrites the graph and returns false, which unwinds
	/// every level at once; true means no completion was found from here.
	/// </summary>
	public bool RecursiveIteratePart(int[] vals, int matchIndex, ref List<int> matches)
	{
		if (matchIndex >= this.Rule.RulesForMatch.Count)
		{
			this.ReplaceWithNewPattern(ref vals, ref matches);
			return false;
		}
		PLWFURelationRule plwfurelationRule = this.Rule.RulesForMatch[matchIndex];
		for (int i = 0; i < this.Relations.Count; i++)
		{
			if (this.PatternMatchVals(ref vals, this.Relations[i].Left, plwfurelationRule.Left) && this.PatternMatchVals(ref vals, this.Relations[i].Right, plwfurelationRule.Right) && !matches.Contains(i))
			{
				matches.Add(i);
				if (!this.RecursiveIteratePart(vals, matchIndex + 1, ref matches))
				{
					return false;
				}
			}
		}
		return true;
	}
	public void Iterate()
	{
		// Each candidate starting edge gets a fresh, fully unbound variable array, and the loop
		// stops at the first completed rewrite.
		PLWFURelationRule plwfurelationRule = this.Rule.RulesForMatch[0];
		for (int i = 0; i < this.Relations.Count; i++)
		{
			int[] array = new int[4];
			for (int j = 0; j < 4; j++)
			{
				array[j] = -1;
			}
			if (this.PatternMatchVals(ref array, this.Relations[i].Left, plwfurelationRule.Left) && this.PatternMatchVals(ref array, this.Relations[i].Right, plwfurelationRule.Right))
			{
				List<int> list = new List<int>();
				list.Add(i);
				if (!this.RecursiveIteratePart(array, 1, ref list))
				{
					break;
				}
			}
		}
	}
}
