/*
 * A planet encounter for level 108. After the base initialisation runs, it replaces the ambient
 * colour, skybox, fog colour and fog amounts with its own values.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PLGreyHuntsmanHQEncounter : PLPersistantPlanetEncounterInstance
{
	public PLGreyHuntsmanHQEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 108;
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		this.m_AmbientColor = new Color(0.4f, 0.5f, 0.5f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[10];
		this.m_FogColor = new Color(0.2f, 0.3f, 0.5f);
		this.m_FogAmt = 2f;
		this.m_FogMaxAmt = 0.3f;
		this.m_FogMultiplier = 0.15f;
	}
}
