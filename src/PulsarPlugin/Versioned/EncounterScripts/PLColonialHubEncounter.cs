/*
 * Configures the colonial hub at level 3 with sky and fog from slot 18, no asteroids or planet, a
 * fixed far plane, and the exterior light kept at its scene rotation. InitGame does not call the
 * base; it finds the WastedWingVisualRoot object. Each frame, Update places that object 10000
 * units from the player ship along the galaxy direction to the sector marked WASTEDWING, so it
 * appears far off in that sector's direction.
 */
using System;
using UnityEngine;

public class PLColonialHubEncounter : PLPersistantPlanetEncounterInstance
{
	/// <summary>
	/// Filled on the first qualifying Update by casting the current game; it stays null when that
	/// game is not a PLGamePlanet.
	/// </summary>
	private PLGamePlanet MyGamePlanet;

	private GameObject WastedWingVisualRoot;
	public PLColonialHubEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		base.LevelID = 3;
		m_PlanetAmbienceSFXEvent = "sx_station_hub_ambience_generic";
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	public override void InitGame(int inHubID)
	{
		this.GameInitWithHubID = true;
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[18];
		this.m_FogColor = PLGlobal.Instance.SkyboxColors[18];
		this.m_FogAmt = 2f;
		this.m_FogMaxAmt = 0.15f;
		this.SetupExteriorLightRotation(null);
		this.WastedWingVisualRoot = GameObject.Find("WastedWingVisualRoot");
	}
	protected override void CreatePlanet()
	{
	}

	/// <summary>
	/// Copies the exterior light's existing scene rotation; it logs an error and returns when the
	/// game or the light is missing.
	/// </summary>
	protected override void SetupExteriorLightRotation(PLRand rand)
	{
		if (PLNetworkManager.Instance.CurrentGame == null)
		{
			Debug.LogError("PLNetworkManager.Instance.CurrentGame == null");
			return;
		}
		if (PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior == null)
		{
			Debug.LogError("PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior == null");
			return;
		}
		PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorRotation = PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.transform.rotation;
	}
	public override void GetMainCameraLayerClipRanges(out float outNearPlane, out float outFarPlane)
	{
		base.GetMainCameraLayerClipRanges(out outNearPlane, out outFarPlane);
		// Replaces the base far plane outright, which keeps the marker placed 10000 units out
		// within view distance.
		outFarPlane = 20000f;
	}

	public override void Update()
	{
		base.Update();
		// All four checks are needed because the body dereferences each of them.
		if (PlayerInEncounter && PLGlobal.Instance.Galaxy != null && PLEncounterManager.Instance.PlayerShip != null && PLServer.GetCurrentSector() != null)
		{
            if (MyGamePlanet == null)
            {
                MyGamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
            }
            Vector3 position = PLServer.GetCurrentSector().Position;
			PLSectorInfo sectorOfVisualIndication = PLGlobal.Instance.Galaxy.GetSectorOfVisualIndication(ESectorVisualIndication.WASTEDWING);
			if (sectorOfVisualIndication != null)
			{
				// The relative position between the marked sector and the current sector, reduced
				// to a direction; for example (3,0,4) becomes (0.6,0,0.8), putting the object 6000
				// and 8000 units out.
				Vector3 vector = PLGlobal.GetRelPos_PlayerToPosition(sectorOfVisualIndication, position);
				vector.Normalize();
				if (this.WastedWingVisualRoot != null)
				{
					this.WastedWingVisualRoot.transform.position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position + vector * 10000f;
				}
			}
		}
	}

}
