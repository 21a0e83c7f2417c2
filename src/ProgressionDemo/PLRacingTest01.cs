/*
 * Race encounter on level 104 that, after the shared race setup, sets the ambient colour to 20%
 * white.
 */
using UnityEngine;

public class PLRacingTestEncounter : PLRaceEncounterBase
{
	public PLRacingTestEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 104;
		ShouldEndWarpWithVelocity = false;
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		m_AmbientColor = Color.white * 0.2f;
	}
}
