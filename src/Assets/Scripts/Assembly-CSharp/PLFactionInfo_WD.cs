/*
 * W.D. faction (ID 2): tuning scales with the WD strength settings, seeds go away from the galaxy
 * centre with a small claimed cluster each, and the base LateSetFactionStartingPoint later passes
 * the densest owned sector to SetupStartingPoint, which marks, names and locks it as the hub.
 */
using Pathfinding;
using UnityEngine;

public class PLFactionInfo_WD : PLFactionInfo
{
	public override void Setup(PLGalaxy inGalaxy)
	{
		base.Setup(inGalaxy);
		m_FactionAI_Initial_GalaxySpreadFactor = 0.0025f * inGalaxy.GenerationSettings.FactionInitialStrengthScalar_WD;
		m_FactionAI_Initial_GalaxySpreadLimit = 0.15f * inGalaxy.GenerationSettings.FactionInitialStrengthScalar_WD;
		FactionAI_Continuous_GalaxySpreadFactor = 0.05f * inGalaxy.GenerationSettings.FactionStrengthScalar_WD;
		m_FactionAI_Continuous_GalaxySpreadLimit = 0.2f * inGalaxy.GenerationSettings.FactionStrengthScalar_WD;
		FactionStrength = inGalaxy.GenerationSettings.FactionStrengthScalar_WD - 1f;
		FactionID = 2;
	}

	public override void CreateStartingPoints(int inSeed)
	{
		// Scale 1 with scalar 1 gives 10 seeds.
		int startCount = Mathf.RoundToInt(10f * m_Galaxy.GenGalaxyScale * m_Galaxy.GenerationSettings.FactionInitialStrengthScalar_WD);
		for (int i = 0; i < startCount; i++)
		{
			for (int j = 0; j < 1250; j++)
			{
				PLSectorInfo randomFreeSectorInfo = GetRandomFreeSectorInfo(inSeed + j);
				if (randomFreeSectorInfo == null)
				{
					continue;
				}
				// Tries 0–1000 need squared distance from the origin above 0.1 × scale; later
				// tries take any free sector.
				if (j <= 1000 && !(Vector2.SqrMagnitude(randomFreeSectorInfo.Position) > 0.1f * m_Galaxy.GenGalaxyScale))
				{
					continue;
				}
				randomFreeSectorInfo.MySPI.Faction = FactionID;
				randomFreeSectorInfo.FactionStrength = 5f * m_Galaxy.GenerationSettings.FactionInitialStrengthScalar_WD;
				StartingPoints.Add(randomFreeSectorInfo);
				{
					// Unowned sectors in range join too; the break ends this seed's search.
					foreach (PLSectorInfo nearbySector in m_Galaxy.GridSearch_FindSectorsWithinRange(randomFreeSectorInfo.Position, 0.0016f, randomFreeSectorInfo))
					{
						if (nearbySector != null && nearbySector.MySPI.Faction == -1)
						{
							nearbySector.MySPI.Faction = FactionID;
						}
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Locking keeps rival spread out of the hub.
	/// </summary>
	public override void SetupStartingPoint(PLSectorInfo inSectorInfo)
	{
		inSectorInfo.LockedToFaction = true;
		inSectorInfo.VisualIndication = ESectorVisualIndication.WD_START;
		inSectorInfo.Name = "W.D. HUB";
		StartingPoints.Add(inSectorInfo);
	}
}
