/*
 * Sets up a race encounter on level 107 with boarding hazards turned on and stronger opponents:
 * base component level 3 plus a random bonus of 0 to 2. InitGame then applies a dim look: low
 * white ambient light, black sky ambient, skybox material 2 and purple fog. If the current game
 * has an exterior directional light, that light is tinted 20% of the way from the fog colour to
 * white.
 */
using UnityEngine;

public class PLRace3Encounter : PLRaceEncounterBase
{
	public PLRace3Encounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
		LevelID = 107;
		ShouldEndWarpWithVelocity = false;
		ShouldSpawnBoardingBots = true;
		BaseRacerCompLevel = 3;
		AdditionalRandomRacerCompLevelAdditionMax = 3;
	}

	public override void InitGameCustomLoadFunction(int data0, int data1)
	{
		base.InitGameCustomLoadFunction(data0, data1);
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		m_AmbientColor = Color.white * 0.15f;
		RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
		m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[2];
		m_FogAmt = 2f;
		m_FogMaxAmt = 0.5f;
		m_FogMultiplier = 1f;
		m_FogColor = new Color(0.2f, 0.1f, 0.3f);
		if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null)
		{
			PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.Lerp(m_FogColor, Color.white, 0.2f);
		}
	}

	public override void Update()
	{
		base.Update();
	}
}
