/*
 * Encounter near a star with no planet or asteroids. It sets an orange fog look and fixes the
 * exterior light direction. While the player is present and out of warp, the master client keeps
 * starting fires at random walkable spots inside the player's ship and shaking every pawn's
 * camera. Each frame it also places a seeded random backdrop far ahead of the camera, once the hub
 * ID stored by InitGame is known.
 */
using System;
using Pathfinding;
using UnityEngine;

public class PLTooCloseToStarEncounter : PLPersistantEncounterInstance
{
	public PLTooCloseToStarEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 59;
	}

	protected override void CreatePlanet()
	{
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void SetupExteriorLightRotation(PLRand rand)
	{
		// The rand argument is not used. The light takes this fixed rotation and the fog color
		// moved 20% toward white.
		if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null)
		{
			PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.Lerp(this.m_FogColor, Color.white, 0.2f);
			PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorRotation = Quaternion.Euler(0f, 180f, 0f);
		}
	}

	public override void Update()
	{
		base.Update();
		// A new threshold between 1 and 5 seconds is drawn every frame. After 1 second, each frame
		// has some chance to pass: at 3 seconds elapsed, about half the draws are lower.
		if (PLEncounterManager.Instance.PlayerShip != null && PhotonNetwork.isMasterClient && this.PlayerInEncounter && !PLEncounterManager.Instance.PlayerShip.InWarp && Time.time - this.LastStartFireTime > UnityEngine.Random.Range(1f, 5f))
		{
			this.LastStartFireTime = Time.time;
			// No fire is added while the ship already has 20 or more.
			if (PLEncounterManager.Instance.PlayerShip.CountNonNullFires() < 20)
			{
				PLPathfinderGraphEntity pgeforShip = PLPathfinder.GetInstance().GetPGEforShip(PLEncounterManager.Instance.PlayerShip);
				if (pgeforShip != null)
				{
					this.myPGEConstraint.constrainWalkability = true;
					this.myPGEConstraint.walkable = true;
					this.myPGEConstraint.graphMask = PLBot.GetContraintForPGE(ref this.myPGEConstraint, pgeforShip).graphMask;
					this.myPGEConstraint.area = (int)pgeforShip.LargestAreaIndex;
					this.myPGEConstraint.constrainArea = true;
					// A random point in the graph bounds is snapped to the nearest walkable node.
					// It is accepted only if that node lies in the graph's largest area.
					Vector3 position = new Vector3(UnityEngine.Random.Range(pgeforShip.Graph.forcedBounds.min.x, pgeforShip.Graph.forcedBounds.max.x), UnityEngine.Random.Range(pgeforShip.Graph.forcedBounds.min.y, pgeforShip.Graph.forcedBounds.max.y), UnityEngine.Random.Range(pgeforShip.Graph.forcedBounds.min.z, pgeforShip.Graph.forcedBounds.max.z));
					NNInfoInternal nninfoInternal = ((NavGraph)pgeforShip.Graph).GetNearest(position, this.myPGEConstraint);
					if (nninfoInternal.node != null && nninfoInternal.node.Area == (int)pgeforShip.LargestAreaIndex)
					{
						// Every client creates the fire 0.33 units below the node, using the fire
						// ID counter's value from before the increment.
						PLServer.Instance.photonView.RPC("ClientCreateFireAtLoc", PhotonTargets.All, new object[]
						{
							PLEncounterManager.Instance.PlayerShip.ShipID,
							(Vector3)nninfoInternal.node.position - Vector3.up * 0.33f,
							PLServer.Instance.ServerFireIDCounter++
						});
					}
				}
			}
			foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn != null)
				{
					// The product of three uniform values is usually small. Its mean is 0.125, so
					// shake grows by 0.625 on average and by at most 5 per trigger.
					plpawn.CameraShake += UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * 5f;
				}
			}
		}
		if (this.RandomChildItem == null)
		{
			GameObject gameObject = GameObject.Find("Space");
			if (gameObject != null)
			{
				this.RandomChildItem = gameObject.GetComponent<PLRandomChildItem>();
			}
		}
		// hubID stays -1 until InitGame sets it, so the backdrop is neither generated nor moved
		// before then.
		if (this.RandomChildItem != null && PLCameraSystem.GetACamera() != null && PLNetworkManager.Instance.CurrentGame != null && PLServer.Instance != null && this.hubID != -1)
		{
			if (!this.SetupRCI)
			{
				// Galaxy seed plus hub ID gives each hub a repeatable backdrop. The light then
				// takes the first active renderer's material color, moved 15% toward white.
				this.RandomChildItem.GenerateFromSeed((int)PLServer.Instance.GalaxySeed + this.hubID);
				this.SetupRCI = true;
				MeshRenderer[] componentsInChildren = this.RandomChildItem.GetComponentsInChildren<MeshRenderer>(false);
				if (componentsInChildren.Length != 0)
				{
					PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.Lerp(componentsInChildren[0].material.color, Color.white, 0.15f);
				}
			}
			Vector3 position2 = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
			this.RandomChildItem.transform.position = position2 + new Vector3(0f, 0f, 8000f);
		}
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		this.hubID = inHubID;
		RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[2];
		this.m_FogColor = new Color(0.4f, 0.2f, 0f);
		this.m_FogAmt = 6f;
		this.m_FogMaxAmt = 0.9f;
		this.m_FogMultiplier = 0.1f;
	}

	private float LastStartFireTime;

	private PLRandomChildItem RandomChildItem;

	private bool SetupRCI;

	private NNConstraint myPGEConstraint = new NNConstraint();

	private int hubID = -1;
}
