/*
 * Colonial Union faction (ID 0): spread tuning scales with the CU strength settings, and seeds go
 * near the galaxy centre, each with a small claimed cluster. LateSetFactionStartingPoint is
 * emptied, so no CU start is picked or locked later.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class PLFactionInfo_ColonialUnion : PLFactionInfo
{
	public override void Setup(PLGalaxy inGalaxy)
	{
		base.Setup(inGalaxy);
		m_FactionAI_Initial_GalaxySpreadFactor = 0.0025f * inGalaxy.GenerationSettings.FactionInitialStrengthScalar_CU;
		m_FactionAI_Initial_GalaxySpreadLimit = 0.2f * inGalaxy.GenerationSettings.FactionInitialStrengthScalar_CU;
		FactionAI_Continuous_GalaxySpreadFactor = 0.025f * inGalaxy.GenerationSettings.FactionStrengthScalar_CU;
		m_FactionAI_Continuous_GalaxySpreadLimit = 0.2f * inGalaxy.GenerationSettings.FactionStrengthScalar_CU;
		// Scalar 1 gives no extra strength.
		FactionStrength = inGalaxy.GenerationSettings.FactionStrengthScalar_CU - 1f;
		FactionID = 0;
	}

	public override IEnumerator LateSetFactionStartingPoint()
	{
		yield break;
	}

	public override void CreateStartingPoints(int inSeed)
	{
		// Scale 1.5 with scalar 1.2 gives 18 seeds.
		int startCount = Mathf.RoundToInt(10f * m_Galaxy.GenGalaxyScale * m_Galaxy.GenerationSettings.FactionInitialStrengthScalar_CU);
		for (int i = 0; i < startCount; i++)
		{
			for (int j = 0; j < 600; j++)
			{
				PLSectorInfo randomFreeSectorInfo = GetRandomFreeSectorInfo(inSeed + j);
				if (randomFreeSectorInfo == null)
				{
					continue;
				}
				// Tries 0–500 accept only squared distance from the origin under 0.2 × scale;
				// later tries take any free sector.
				if (j <= 500 && Vector2.SqrMagnitude(randomFreeSectorInfo.Position) >= 0.2f * m_Galaxy.GenGalaxyScale)
				{
					continue;
				}
				randomFreeSectorInfo.MySPI.Faction = FactionID;
				randomFreeSectorInfo.FactionStrength = 5f * m_Galaxy.GenerationSettings.FactionInitialStrengthScalar_CU;
				StartingPoints.Add(randomFreeSectorInfo);
				{
					// Unowned sectors in range join too; the break ends the search for this seed.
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
}
