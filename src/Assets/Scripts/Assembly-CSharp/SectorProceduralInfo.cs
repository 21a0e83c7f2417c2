/*
 * Creates procedural data for a sector from the galaxy seed plus a per-sector seed, and names the
 * sector after that seed. The static year counter is shared across all calls and is never reset
 * here, so discovery years depend on call order.
 */
using UnityEngine;

public class SectorProceduralInfo
{
	public int Faction;

	public int FactionYearDiscovered;

	public int YearDiscovered;

	public bool HasPlanet;

	private static int DiscoveryYearCounter = 3127;

	public static SectorProceduralInfo Create(PLGalaxy inGalaxy, ref PLSectorInfo inSectorInfo, int inSeed)
	{
		PLRand rand = new PLRand(inGalaxy.Seed + inSeed);
		SectorProceduralInfo sectorProceduralInfo = new SectorProceduralInfo();
		sectorProceduralInfo.Faction = -1;
		float roll = (float)rand.NextDouble();
		// The squared roll is rounded. For a roll between 0 and 1 the counter advances by 0 or 1;
		// for example, 0.8 squared is 0.64, which rounds to 1.
		DiscoveryYearCounter += Mathf.RoundToInt(roll * roll);
		sectorProceduralInfo.YearDiscovered = DiscoveryYearCounter;
		inSectorInfo.Name = inSeed.ToString();
		return sectorProceduralInfo;
	}
}
