/*
 * Comet encounter at level 130 that keeps the base setup and then applies sky and fog slot 0 with
 * the fog turned down. When an exterior light exists, its colour is set to black. No asteroids are
 * created and the default flare is disabled.
 */
using UnityEngine;
using Photon;

public class PLCometEncounter : PLPersistantEncounterInstance
{
	public PLCometEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 130;
	}
	protected override void CreateAsteroids(int inHubID)
	{
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[0];
		m_FogColor = PLGlobal.Instance.SkyboxColors[0];
		m_FogAmt = 1f;
		m_FogMaxAmt = 0f;
		m_FogMultiplier = 1f;
		if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null)
		{
			PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.black;
		}
	}

	public override bool ShouldSpawnDefaultFlare()
	{
		return false;
	}
}
