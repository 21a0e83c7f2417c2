/*
 * Serializable talent definition: name, description, max rank, class and talent IDs, research
 * costs, warps needed and minimum level; ExtendsTalent defaults to ETalents.MAX.
 */
using System;

[Serializable]
public class TalentInfo
{
	public string Name;

	public string Desc;

	public int MaxRank;

	public int ClassID;

	public int TalentID;

	public int[] ResearchCost;

	public ETalents ExtendsTalent = ETalents.MAX;

	public int WarpsToResearch;

	public int MinLevel;
}
