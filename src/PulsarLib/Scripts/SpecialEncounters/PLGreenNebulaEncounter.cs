/*
 * A nebula encounter for level 68. After the base InitGame runs, it sets a black ambient colour,
 * skybox 2, green fog and a fog multiplier of 4.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLGreenNebulaEncounter : PLNebulaEncounter
{
	public PLGreenNebulaEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 68;
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[2];
		this.m_FogColor = new Color(0.1f, 0.3f, 0.2f);
		this.m_FogAmt = 1f;
		this.m_FogMaxAmt = 0.8f;
		this.m_FogMultiplier = 4f;
	}
}
