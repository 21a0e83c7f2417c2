using UnityEngine;

public class PLCorneliaStationHubEncounter : PLPersistantPlanetEncounterInstance
{
    /// <summary>
    /// Found in InitGame; Update moves it only while it is not null.
    /// </summary>
    private GameObject SpecialFog;

    public PLCorneliaStationHubEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 27;
		m_PlanetAmbienceSFXEvent = "sx_station_hub_ambience_generic";
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}
    /// <summary>
    /// Sets blue ambient light, sky slot 13 and dense teal fog without calling the base, then
    /// stores the light rotation and finds the fog object.
    /// </summary>
    public override void InitGame(int inHubID)
	{
		GameInitWithHubID = true;
		m_AmbientColor = new Color(0f, 0f, 0.5f);
		m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[13];
		m_FogColor = new Color(0f, 0.27f, 0.54f);
		m_FogAmt = 4.91f;
		m_FogMaxAmt = 1f;
		m_FogMultiplier = 0.23f;
		SetupExteriorLightRotation(null);
        SpecialFog = GameObject.Find("SpecialFog");
	}
    public override void Update()
    {
        base.Update();
        if (SpecialFog != null && PlayerInEncounter)
        {
            PLShipInfoBase shipInfoBase = null;
            // Follows the viewed pawn's ship when there is one, otherwise the local player ship.
            if (PLNetworkManager.Instance.ViewedPawn == null)
            {
                shipInfoBase = PLEncounterManager.Instance.PlayerShip;
            }
            else { shipInfoBase = PLNetworkManager.Instance.ViewedPawn.CurrentShip; }
        if (shipInfoBase != null && shipInfoBase.Exterior != null)
        {
            // shift the fog with the player's position
            SpecialFog.transform.position = shipInfoBase.Exterior.transform.position;
        }
        }
    }
	/// <summary>
	/// Reads the current game and its exterior light directly, so both must exist when InitGame
	/// runs.
	/// </summary>
	protected override void SetupExteriorLightRotation(PLRand rand)
	{
		PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorRotation = PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.transform.rotation;
	}
	protected override void CreatePlanet()
	{
	}
}
