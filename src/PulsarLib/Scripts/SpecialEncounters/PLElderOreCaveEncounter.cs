/*
 * A space cave encounter for level 38 that creates no asteroids and no planet. After the base
 * InitGame runs, it sets a blue ambient colour, skybox 13 and dense cyan fog.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLElderOreCaveEncounter : PLSpaceCaveEncounter
{
	public PLElderOreCaveEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 38;
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	public override void InitGame(int inHubID)
	{
		// The base initialisation runs first, so the lighting and fog values below take effect
		// over the inherited ones.
		base.InitGame(inHubID);
		this.m_AmbientColor = new Color(0f, 0f, 0.5f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[13];
		this.m_FogColor = new Color(0f, 1f, 1f);
		this.m_FogAmt = 25.01f;
		this.m_FogMaxAmt = 0.93f;
		this.m_FogMultiplier = 8.3f;
	}

	protected override void CreatePlanet()
	{
	}
}
