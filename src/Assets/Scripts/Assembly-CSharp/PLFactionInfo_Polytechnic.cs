/*
 * Faction ID 5 with base spread defaults and no starting sectors of its own.
 */
using Pathfinding;
using UnityEngine;

public class PLFactionInfo_Polytechnic : PLFactionInfo
{
	public override void Setup(PLGalaxy inGalaxy)
	{
		base.Setup(inGalaxy);
		FactionID = 5;
	}

	public override void CreateStartingPoints(int inSeed)
	{
	}
}
