/*
 * Builds a particle-based backdrop of the galaxy around the player: stars, landmark icons,
 * infected stars, nebulae, dark dust, an ion storm, clusters, the galactic core and a comet, all
 * placed by each sector's offset from the current sector. Start instantiates the prefab and finds
 * its named child systems. Update runs UpdateVisuals every frame, which moves the root with the
 * camera and sets render layers. The costly rebuild fills per-bucket particle lists and pushes
 * them into the systems only when the sector, sector count, space/planet mode or comet state
 * changes, and at most once per second. Member and local lists are cleared or rebuilt on each
 * rebuild, so nothing from an earlier rebuild carries over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One instance drives the whole backdrop. Most particle kinds come in four systems, one per
/// distance bucket from GetSortingLayer, so nearer and farther sectors can use different sorting
/// layers.
/// </summary>
public class PLGalaxySpaceVisual : MonoBehaviour
{
	/// <summary>
	/// Publishes this component through the static Instance field. Each Awake overwrites it, so the
	/// most recently awoken copy wins.
	/// </summary>
	private void Awake()
	{
		PLGalaxySpaceVisual.Instance = this;
	}

	private void Start()
	{
		// The clone is parented under this object. Every child lookup below and every later
		// reposition works on this clone, never on the prefab asset.
		this.VisualRoot = UnityEngine.Object.Instantiate<GameObject>(this.Prefab, base.transform);
		// Enumerating a Transform yields only its direct children. Nested objects are reached only
		// through the Core and Comet branches, so each named system must sit one level below the
		// prefab root. Names must match exactly. A missing child leaves its field null.
		foreach (object obj in this.VisualRoot.transform)
		{
			Transform transform = (Transform)obj;
			if (transform.gameObject.name == "SmallStarPS")
			{
				this.SmallStarPS = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "SmallStarPS2")
			{
				this.SmallStarPS2 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "SmallStarPS3")
			{
				this.SmallStarPS3 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "SmallStarPS4")
			{
				this.SmallStarPS4 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "ClusterPS")
			{
				this.ClusterPS = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "ClusterPS2")
			{
				this.ClusterPS2 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "ClusterPS3")
			{
				this.ClusterPS3 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "ClusterPS4")
			{
				this.ClusterPS4 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "DustPS")
			{
				this.DustPS = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "DustPS_2")
			{
				this.DustPS2 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "DustPS_3")
			{
				this.DustPS3 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "DustPS_4")
			{
				this.DustPS4 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "Infected")
			{
				this.Infected = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "Infected2")
			{
				this.Infected2 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "Infected3")
			{
				this.Infected3 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "Infected4")
			{
				this.Infected4 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "IonStorm")
			{
				this.IonStorm = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "Core")
			{
				// GetComponentsInChildren also returns the Core object's own ParticleSystem, so it
				// becomes the first entry of CorePSs.
				this.Core = transform.GetComponent<ParticleSystem>();
				foreach (ParticleSystem particleSystem in this.Core.GetComponentsInChildren<ParticleSystem>())
				{
					this.CorePSs.Add(particleSystem);
					// Each start colour is captured once, at the same index as its system in
					// CorePSs. The rebuild always lerps from this stored value, so repeated
					// rebuilds do not compound the tint.
					this.CorePSs_DefaultColor.Add(particleSystem.main.startColor.color);
					if (particleSystem.gameObject.name == "CoreDustPS_Behind")
					{
						this.CoreDustPS_Behind = particleSystem;
					}
				}
			}
			else if (transform.gameObject.name == "DarkDustPS")
			{
				this.DarkDustPS = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "CoreDustPS")
			{
				this.CoreDustPS = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "DarkDustPS2")
			{
				this.DarkDustPS2 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "DarkDustPS3")
			{
				this.DarkDustPS3 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "DarkDustPS4")
			{
				this.DarkDustPS4 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "LandmarkNebulas1")
			{
				this.LandmarkNebulas1 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "LandmarkNebulas2")
			{
				this.LandmarkNebulas2 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "LandmarkNebulas3")
			{
				this.LandmarkNebulas3 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "LandmarkNebulas4")
			{
				this.LandmarkNebulas4 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "LandmarkGlobs")
			{
				this.LandmarkGlobs = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "LandmarkGlobs2")
			{
				this.LandmarkGlobs2 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "LandmarkGlobs3")
			{
				this.LandmarkGlobs3 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "LandmarkGlobs4")
			{
				this.LandmarkGlobs4 = transform.GetComponent<ParticleSystem>();
			}
			else if (transform.gameObject.name == "GalaxySpaceLight")
			{
				this.GalaxySpaceLight = transform.GetComponent<Light>();
			}
			else if (transform.gameObject.name == "Comet")
			{
				// The comet is kept as a GameObject rather than a particle system. It is shown,
				// hidden, moved and scaled as a whole, and its child renderers get sorting layers
				// during the rebuild.
				this.CometObj = transform.gameObject;
			}
		}
	}

	private void Update()
	{
		// Runs every frame. The cheap layer and position work always happens, and the full
		// particle rebuild is gated inside UpdateVisuals.
		this.UpdateVisuals();
	}

	/// <summary>
	/// Makes a softer companion particle at the same spot and lifetime as basedOnParticle and
	/// appends it to whichever dust list matches originalPS's name. It draws extra numbers from the
	/// caller's rand for tint, size, spin and custom data. The dust lists it writes are the same
	/// member lists the rebuild clears before filling, so it must only be called after that
	/// clearing.
	/// </summary>
	private void CreateBuddyParticle(ParticleSystem.Particle basedOnParticle, ParticleSystem originalPS, PLRand rand, float alpha)
	{
		// With no target system there is no dust list to choose, so nothing is added.
		if (originalPS == null)
		{
			return;
		}
		ParticleSystem.Particle item = default(ParticleSystem.Particle);
		Vector4 zero = Vector4.zero;
		// The lerp factor of 0.8–1.2 can overshoot the base colour. For example, 1.2 pushes the
		// colour 20% beyond basedOnParticle.color, away from white. The result is then scaled by
		// alpha: 1 for infected buddies, 0.6 for nebula buddies.
		item.color = Color.Lerp(Color.white, basedOnParticle.color, rand.Next(0.8f, 1.2f)) * alpha;
		item.position = basedOnParticle.position;
		// Keeps the base particle's facing and adds a random spin about its local forward axis, so
		// the buddy does not line up with its source.
		item.rotation3D = (Quaternion.Euler(basedOnParticle.rotation3D) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
		item.size = basedOnParticle.size * rand.Next(0.8f, 1.2f);
		item.remainingLifetime = basedOnParticle.remainingLifetime;
		// Splits an index into a 2-by-2 cell pair: 0→(0,0), 1→(1,0), 2→(0,1), 3→(1,1). The same
		// pattern is used for the nebula, dark dust and core cloud custom data.
		int num = rand.Next(0, 4);
		float num2 = (float)(num % 2);
		float num3 = (float)(num / 2);
		zero = new Vector4(num2, num3, rand.Next(-1f, 1f), rand.Next(-1f, 1f));
		// Routing goes by the target system's GameObject name, not by the field reference. A
		// system renamed in the prefab no longer matches here, and its buddies are silently
		// dropped.
		string name = originalPS.name;
		if (name != null)
		{
			if (!(name == "DustPS"))
			{
				if (!(name == "DustPS_2"))
				{
					if (name == "DustPS_3")
					{
						this.dustParticles3.Add(item);
						this.customData_dustParticles3.Add(zero);
						return;
					}
					if (name == "DustPS_4")
					{
						this.dustParticles4.Add(item);
						this.customData_dustParticles4.Add(zero);
					}
				}
				else
				{
					this.dustParticles2.Add(item);
					this.customData_dustParticles2.Add(zero);
				}
			}
			else
			{
				this.dustParticles.Add(item);
				this.customData_dustParticles.Add(zero);
			}
		}
	}

	/// <summary>
	/// Maps distance from the current sector to one of five sorting-layer names using upper bounds
	/// 0.1, 0.18, 0.27 and 0.36. For example, magnitude 0.2 gives GalaxyPS3 and 0.4 gives
	/// GalaxyPS5. Callers send PS4 and PS5 alike to their fourth system, because their switch
	/// statements fall through to it.
	/// </summary>
	private string GetSortingLayer(Vector3 relPos)
	{
		float magnitude = relPos.magnitude;
		if (magnitude < 0.1f)
		{
			return "GalaxyPS1";
		}
		if (magnitude < 0.18f)
		{
			return "GalaxyPS2";
		}
		if (magnitude < 0.27f)
		{
			return "GalaxyPS3";
		}
		if (magnitude < 0.36f)
		{
			return "GalaxyPS4";
		}
		// Everything at magnitude 0.36 or more lands here, including sectors beyond the 0.42 range
		// that callers such as the landmark loop do not filter out.
		return "GalaxyPS5";
	}

	/// <summary>
	/// Runs every frame. It first sets layers and follows the camera, then picks the sector to view
	/// from, then, if a rebuild is due, regenerates every particle system. The rebuild repositions
	/// the Core before generating core clouds, because cloud sizes and positions read the Core's
	/// transform.
	/// </summary>
	private void UpdateVisuals()
	{
		// With no local player, the space view is assumed.
		bool showInSpace = PLNetworkManager.Instance.LocalPlayer == null || !PLNetworkManager.Instance.LocalPlayer.OnPlanet;
		foreach (object obj in this.VisualRoot.transform)
		{
			Transform transform = (Transform)obj;
			// On a planet, every top-level visual moves to layer 31 instead of 0. Only Core and
			// Comet have their direct children moved too, because other children are single
			// systems without nested renderers that need it.
			transform.gameObject.layer = (showInSpace ? 0 : 31);
			if (transform.name == "Core")
			{
				foreach (object coreChild in transform.transform)
				{
					((Transform)coreChild).gameObject.layer = (showInSpace ? 0 : 31);
				}
			}
			else if (transform.name == "Comet")
			{
				foreach (object cometChild in transform.transform)
				{
					((Transform)cometChild).gameObject.layer = (showInSpace ? 0 : 31);
				}
			}
		}
		if (showInSpace)
		{
			// In space the root sits on the main camera with world-aligned rotation. Particle
			// offsets are therefore directions from the viewer, and the sky does not move as the
			// camera translates.
			this.VisualRoot.transform.rotation = Quaternion.identity;
			this.VisualRoot.transform.position = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
			// ABYSS sectors always turn the galaxy light off. Elsewhere it is on only above
			// quality level 2, with a player ship present that is not warping.
			if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ABYSS)
			{
				this.GalaxySpaceLight.enabled = false;
			}
			else
			{
				this.GalaxySpaceLight.enabled = (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") > 2 && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp);
			}
		}
		else
		{
			// On a planet the root follows the pawn camera and is pitched 90° about X, which tilts
			// the whole galaxy backdrop relative to the space view.
			this.VisualRoot.transform.position = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.position;
			this.VisualRoot.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			this.GalaxySpaceLight.enabled = false;
		}
		PLSectorInfo currentSector = PLServer.GetCurrentSector();
		// While warping to a known target, the backdrop is built as seen from the destination, so
		// it can change when the warp starts rather than on arrival.
		if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.WarpTargetID != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(PLEncounterManager.Instance.PlayerShip.WarpTargetID))
		{
			currentSector = PLGlobal.Instance.Galaxy.AllSectorInfos[PLEncounterManager.Instance.PlayerShip.WarpTargetID];
		}
		// Falls back to sector 0 when no current sector exists, so the sky still has a reference
		// point. If sector 0 is absent too, currentSector stays null and no rebuild happens.
		if (currentSector == null && PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 0 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(0))
		{
			currentSector = PLGlobal.Instance.Galaxy.AllSectorInfos[0];
		}
		// Everything beyond this offset length is left out of the distance-filtered passes.
		// Comparing squared magnitudes against 0.1764 avoids a square root per sector.
		float maxDistance = 0.42f;
		float maxDistanceSqr = maxDistance * maxDistance;
		if (this.SmallStarPS != null && currentSector != null)
		{
			// Each trigger compares live state with the value stored at the last rebuild. Because
			// those stored values change only when a rebuild runs, a trigger stays set on later
			// frames until the one-second gate lets the rebuild through.
			bool needsSetup = PLGlobal.Instance.Galaxy.AllSectorInfos.Count != this.GalaxyPS_LastSetupSectorCount;
			needsSetup |= this.GalaxyPS_LastSectorID != currentSector.ID;
			needsSetup |= this.cached_spaceVisual != showInSpace;
			needsSetup |= this.cached_firstSetup;
			// The comet lookup is sampled on about 1% of frames, so the appearance or
			// disappearance of a comet is noticed with a random delay instead of being checked
			// every frame.
			if (PLGlobal.Instance.Galaxy != null && UnityEngine.Random.value < 0.01f)
			{
				needsSetup |= (this.cached_hasComet != (PLGlobal.Instance.Galaxy.GetSectorOfVisualIndication(ESectorVisualIndication.COMET) != null));
			}
			// Rebuilds at most once per second, and never before the galaxy has a seed other than
			// -1.
			if (Time.time - this.GalaxyPS_LastSetupTime > 1f && PLGlobal.Instance.Galaxy != null && PLGlobal.Instance.Galaxy.Seed != -1 && needsSetup)
			{
				// State is recorded before building, so the next frames compare against this
				// rebuild even though the rebuild reads the same values.
				this.GalaxyPS_LastSetupTime = Time.time;
				this.GalaxyPS_LastSectorID = currentSector.ID;
				this.GalaxyPS_LastSetupSectorCount = PLGlobal.Instance.Galaxy.AllSectorInfos.Count;
				this.cached_hasComet = (PLGlobal.Instance.Galaxy.GetSectorOfVisualIndication(ESectorVisualIndication.COMET) != null);
				this.cached_spaceVisual = showInSpace;
				this.cached_firstSetup = false;
				// Scales almost every generated colour. In space it stays at 1. On a planet it is
				// 0.08 by day and 0.65 at night, and values at or below 0.4 also skip the landmark
				// and later passes and hide the core dust renderers.
				float brightness = 1f;
				bool showGalaxy = true;
				if (!showInSpace && PLNetworkManager.Instance.CurrentGame != null)
				{
					PLGamePlanet planetGame = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
					if (planetGame != null)
					{
						if (!planetGame.IsNighttime)
						{
							brightness = 0.08f;
						}
						else
						{
							brightness = 0.65f;
						}
						// A planet can suppress the galaxy entirely. The rebuild still runs, and
						// leaves every system empty and the Core and comet inactive.
						if (!planetGame.EnableGalaxyVisualsOnSurface || !planetGame.IsUsingMoonCompatibleSkybox())
						{
							showGalaxy = false;
						}
					}
				}
				PLSectorInfo cometSector = null;
				if (showGalaxy)
				{
					// The core position comes from PLServer for this sector. Its offset is placed
					// in root-local space, so the Core moves with the root while keeping its
					// direction from the viewer.
					Vector3 coreRelPos = PLGlobal.GetRelPos_PlayerToPosition(PLServer.GetGalaxyCorePos(currentSector), currentSector.Position);
					this.Core.transform.localPosition = PLGlobal.GetRelPosOffset_PlayerToSector(coreRelPos);
					this.Core.transform.rotation = this.VisualRoot.transform.rotation * Quaternion.LookRotation(coreRelPos.normalized);
					// The core shrinks with distance: magnitude 0.5 gives 1500/2000 = 0.75, and
					// anything at or below 0.375 clamps to 1. A zero magnitude gives an infinite
					// quotient, which also clamps to 1.
					float coreScale = 1500f / (coreRelPos.magnitude * 4000f);
					coreScale = Mathf.Clamp(coreScale, 0f, 1f);
					this.Core.transform.localScale = Vector3.one * coreScale;
					// The light points opposite to the Core's forward axis, which looks from the
					// viewer toward the core. Its intensity is half the core scale, so a distant
					// core also dims the lighting.
					this.GalaxySpaceLight.transform.rotation = Quaternion.LookRotation(-this.Core.transform.forward);
					this.GalaxySpaceLight.intensity = coreScale * 0.5f;
					// Both core dust renderers are enabled only when brightness exceeds 0.4, which
					// means in space or at night on a planet.
					this.CoreDustPS_Behind.GetComponent<ParticleSystemRenderer>().enabled = (brightness > 0.4f);
					this.CoreDustPS.GetComponent<ParticleSystemRenderer>().enabled = (brightness > 0.4f);
					// Every renderer under Core, including CoreDustPS_Behind, shares one sorting
					// layer chosen by the core's distance.
					foreach (ParticleSystemRenderer coreRenderer in this.Core.gameObject.GetComponentsInChildren<ParticleSystemRenderer>())
					{
						coreRenderer.sortingLayerName = this.GetSortingLayer(coreRelPos);
					}
					this.CoreDustPS.gameObject.GetComponent<ParticleSystemRenderer>().sortingLayerName = this.GetSortingLayer(coreRelPos);
					// colorIndex walks CorePSs and CorePSs_DefaultColor in step. The two lists are
					// filled together in Start and must stay the same length.
					int colorIndex = 0;
					foreach (ParticleSystem corePS in this.CorePSs)
					{
						corePS.gameObject.layer = this.Core.gameObject.layer;
						ParticleSystem.MainModule main = corePS.main;
						// Fades nearer to the faint colour as distance grows. For example,
						// magnitude 0.5 gives a factor of 0.6, so in space the start colour is 60%
						// of the way from the faint variant to the stored default.
						float distanceFactor = Mathf.Clamp(1.1f - coreRelPos.magnitude, 0.4f, 1f);
						// The faint end is built from the stored default with a tenth of its
						// alpha.
						main.startColor = Color.Lerp(PLInGameUI.FromAlpha(this.CorePSs_DefaultColor[colorIndex], this.CorePSs_DefaultColor[colorIndex].a * 0.1f), this.CorePSs_DefaultColor[colorIndex], brightness * distanceFactor);
						colorIndex++;
					}
					cometSector = PLGlobal.Instance.Galaxy.GetSectorOfVisualIndication(ESectorVisualIndication.COMET);
					// A comet in the player's own sector is not drawn from a distance.
					if (currentSector == cometSector)
					{
						cometSector = null;
					}
					if (cometSector != null)
					{
						Vector3 cometRelPos = PLGlobal.GetRelPos_PlayerToPosition(cometSector.Position, currentSector.Position);
						this.CometObj.transform.localPosition = PLGlobal.GetRelPosOffset_PlayerToSector(cometRelPos);
						this.CometObj.transform.rotation = this.VisualRoot.transform.rotation * Quaternion.LookRotation(cometRelPos.normalized);
						// Applies an extra 90° yaw after the comet faces along its direction from
						// the viewer.
						this.CometObj.transform.localRotation *= Quaternion.Euler(0f, 90f, 0f);
						// For example, magnitude 0.05 gives 200/400 = 0.5 before the extra 0.42
						// factor.
						float cometScale = 200f / (cometRelPos.magnitude * 8000f);
						cometScale = Mathf.Clamp(cometScale, 0f, 1f);
						this.CometObj.transform.localScale = Vector3.one * cometScale * 0.42f;
						if (cometScale < 0.02f)
						{
							cometSector = null;
						}
						else
						{
							foreach (ParticleSystemRenderer cometRenderer in this.CometObj.GetComponentsInChildren<ParticleSystemRenderer>())
							{
								cometRenderer.sortingLayerName = this.GetSortingLayer(cometRelPos);
							}
						}
					}
				}
				PLGlobal.SafeGameObjectSetActive(this.Core.gameObject, showGalaxy);
				// Active only if a comet sector exists, it is not the current sector, and it was
				// large enough.
				PLGlobal.SafeGameObjectSetActive(this.CometObj, cometSector != null);
				// Per-rebuild buckets for the systems whose data is built fresh here. Star and
				// dust lists are members instead, because CreateBuddyParticle also appends to the
				// dust lists.
				List<ParticleSystem.Particle> darkDust1 = new List<ParticleSystem.Particle>();
				List<Vector4> darkDustData1 = new List<Vector4>();
				List<ParticleSystem.Particle> darkDust2 = new List<ParticleSystem.Particle>();
				List<Vector4> darkDustData2 = new List<Vector4>();
				List<ParticleSystem.Particle> darkDust3 = new List<ParticleSystem.Particle>();
				List<Vector4> darkDustData3 = new List<Vector4>();
				List<ParticleSystem.Particle> darkDust4 = new List<ParticleSystem.Particle>();
				List<Vector4> darkDustData4 = new List<Vector4>();
				List<ParticleSystem.Particle> coreDust = new List<ParticleSystem.Particle>();
				List<Vector4> coreDustData = new List<Vector4>();
				List<ParticleSystem.Particle> globs1 = new List<ParticleSystem.Particle>();
				List<ParticleSystem.Particle> globs2 = new List<ParticleSystem.Particle>();
				List<ParticleSystem.Particle> globs3 = new List<ParticleSystem.Particle>();
				List<ParticleSystem.Particle> globs4 = new List<ParticleSystem.Particle>();
				List<ParticleSystem.Particle> nebulas1 = new List<ParticleSystem.Particle>();
				List<Vector4> nebulasData1 = new List<Vector4>();
				List<ParticleSystem.Particle> nebulas2 = new List<ParticleSystem.Particle>();
				List<Vector4> nebulasData2 = new List<Vector4>();
				List<ParticleSystem.Particle> nebulas3 = new List<ParticleSystem.Particle>();
				List<Vector4> nebulasData3 = new List<Vector4>();
				List<ParticleSystem.Particle> nebulas4 = new List<ParticleSystem.Particle>();
				List<Vector4> nebulasData4 = new List<Vector4>();
				List<ParticleSystem.Particle> infected1 = new List<ParticleSystem.Particle>();
				List<Vector4> infectedData1 = new List<Vector4>();
				List<ParticleSystem.Particle> infected2 = new List<ParticleSystem.Particle>();
				List<Vector4> infectedData2 = new List<Vector4>();
				List<ParticleSystem.Particle> infected3 = new List<ParticleSystem.Particle>();
				List<Vector4> infectedData3 = new List<Vector4>();
				List<ParticleSystem.Particle> infected4 = new List<ParticleSystem.Particle>();
				List<Vector4> infectedData4 = new List<Vector4>();
				List<ParticleSystem.Particle> ionStorm = new List<ParticleSystem.Particle>();
				List<Vector4> ionStormData = new List<Vector4>();
				List<ParticleSystem.Particle> clusters1 = new List<ParticleSystem.Particle>();
				List<Vector4> clusterData1 = new List<Vector4>();
				List<ParticleSystem.Particle> clusters2 = new List<ParticleSystem.Particle>();
				List<Vector4> clusterData2 = new List<Vector4>();
				List<ParticleSystem.Particle> clusters3 = new List<ParticleSystem.Particle>();
				List<Vector4> clusterData3 = new List<Vector4>();
				List<ParticleSystem.Particle> clusters4 = new List<ParticleSystem.Particle>();
				List<Vector4> clusterData4 = new List<Vector4>();
				// Member lists are emptied before any pass fills them. When showGalaxy is false
				// they stay empty, so the SetParticles calls below clear the stars and dust.
				this.starParticles.Clear();
				this.starParticlesData.Clear();
				this.starParticles2.Clear();
				this.starParticlesData2.Clear();
				this.starParticles3.Clear();
				this.starParticlesData3.Clear();
				this.starParticles4.Clear();
				this.starParticlesData4.Clear();
				this.dustParticles.Clear();
				this.customData_dustParticles.Clear();
				this.dustParticles2.Clear();
				this.customData_dustParticles2.Clear();
				this.dustParticles3.Clear();
				this.customData_dustParticles3.Clear();
				this.dustParticles4.Clear();
				this.customData_dustParticles4.Clear();
				if (showGalaxy)
				{
					float maxParticleSize = 8000f;
					// Stars: one particle per sector within range, excluding the current sector
					// and black hole, wasted wing and comet sectors.
					foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
					{
						if (sector != null && sector != currentSector && sector.VisualIndication != ESectorVisualIndication.BLACKHOLE && sector.VisualIndication != ESectorVisualIndication.WASTEDWING && sector.VisualIndication != ESectorVisualIndication.COMET)
						{
							Vector3 relPos = PLGlobal.GetRelPos_PlayerToSector(sector, currentSector);
							if (relPos.sqrMagnitude < maxDistanceSqr)
							{
								// The generator is built from sector ID plus galaxy seed, and
								// every pass below builds it the same way for its sector.
								PLRand rand = new PLRand(sector.ID + PLGlobal.Instance.Galaxy.Seed);
								ParticleSystem.Particle star = default(ParticleSystem.Particle);
								star.color = Color.Lerp(PLGlobal.GetStarColor(sector.ID, PLGlobal.Instance.Galaxy.Seed), Color.white, rand.Next(0.4f, 0.6f)) * brightness;
								// Star size is not clamped, unlike the other kinds. With the size
								// constant 180000, it is 45/magnitude, for example 150 at
								// magnitude 0.3.
								star.size = this.GalaxyPS_Size / (relPos.magnitude * 4000f);
								// StarScalePos stretches the offset per axis. It is applied to all
								// distance-placed particle kinds but not to the core clouds.
								star.position = Vector3.Scale(this.StarScalePos, PLGlobal.GetRelPosOffset_PlayerToSector(relPos));
								star.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(relPos.normalized) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
								star.remainingLifetime = 10f;
								// Bucketed by distance. The default path after the switch takes
								// both GalaxyPS4 and GalaxyPS5, as do the other passes.
								switch (this.GetSortingLayer(relPos))
								{
								case "GalaxyPS1":
									this.starParticles.Add(star);
									this.starParticlesData.Add(rand.OnUnitSphere());
									continue;
								case "GalaxyPS2":
									this.starParticles2.Add(star);
									this.starParticlesData2.Add(rand.OnUnitSphere());
									continue;
								case "GalaxyPS3":
									this.starParticles3.Add(star);
									this.starParticlesData3.Add(rand.OnUnitSphere());
									continue;
								}
								this.starParticles4.Add(star);
								this.starParticlesData4.Add(rand.OnUnitSphere());
							}
						}
					}
					// All remaining passes, including core clouds and clusters, run only when
					// brightness is above 0.4.
					if (brightness > 0.4f)
					{
						// Landmarks: only sector kinds listed in the switch get an icon. Unlike
						// the star pass, this pass neither skips the current sector nor filters by
						// distance.
						foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
						{
							if (sector != null)
							{
								int iconIndex = -1;
								bool isExotic = false;
								switch (sector.VisualIndication)
								{
								case ESectorVisualIndication.DESERT_HUB:
									iconIndex = 2;
									break;
								case ESectorVisualIndication.THE_HARBOR:
									iconIndex = 1;
									break;
								case ESectorVisualIndication.COLONIAL_HUB:
									iconIndex = 0;
									break;
								case ESectorVisualIndication.CORNELIA_HUB:
									iconIndex = 3;
									break;
								case ESectorVisualIndication.CYPHER_LAB:
									iconIndex = 5;
									break;
								case ESectorVisualIndication.GREY_HUNTSMAN_HQ:
									iconIndex = 6;
									break;
								case ESectorVisualIndication.WD_START:
									iconIndex = 7;
									break;
								case ESectorVisualIndication.GENTLEMEN_START:
									iconIndex = 4;
									break;
								case ESectorVisualIndication.EXOTIC1:
								case ESectorVisualIndication.EXOTIC2:
								case ESectorVisualIndication.EXOTIC3:
								case ESectorVisualIndication.EXOTIC4:
								case ESectorVisualIndication.EXOTIC5:
								case ESectorVisualIndication.EXOTIC6:
								case ESectorVisualIndication.EXOTIC7:
									isExotic = true;
									break;
								// Any other visual indication gets no landmark.
								default:
									continue;
								}
								PLRand rand = new PLRand(sector.ID + PLGlobal.Instance.Galaxy.Seed);
								// Nudges the landmark by a fixed length of 0.005 in a random
								// direction, squashed along Z before normalising, so icons drift
								// mostly sideways.
								Vector3 jitter = Vector3.Scale(new Vector3(1f, 1f, 0.2f), rand.OnUnitSphere()).normalized * 0.005f;
								Vector3 relPos = PLGlobal.GetRelPos_PlayerToPosition(sector.Position + jitter, currentSector.Position);
								ParticleSystem.Particle landmark = default(ParticleSystem.Particle);
								landmark.color = Color.white * brightness;
								// Size is 45 × k / magnitude for k in 5–7, capped at 8000. For
								// example, k = 6 at magnitude 0.1 gives 2700.
								landmark.size = this.GalaxyPS_Size * rand.Next(5f, 7f) / (relPos.magnitude * 4000f);
								landmark.size = Mathf.Clamp(landmark.size, 0f, maxParticleSize);
								landmark.position = Vector3.Scale(this.StarScalePos, PLGlobal.GetRelPosOffset_PlayerToSector(relPos));
								landmark.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(relPos.normalized) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
								string sortingLayer = this.GetSortingLayer(relPos);
								// Exotic sectors go to the glob systems without custom data. The
								// hub kinds go to the nebula icon systems, with their icon index
								// encoded below.
								if (isExotic)
								{
									switch (sortingLayer)
									{
									case "GalaxyPS1":
										globs1.Add(landmark);
										continue;
									case "GalaxyPS2":
										globs2.Add(landmark);
										continue;
									case "GalaxyPS3":
										globs3.Add(landmark);
										continue;
									}
									globs4.Add(landmark);
								}
								else
								{
									// Turns iconIndex into a two-column cell pair: index 5 gives
									// (1, 2) and index 7 gives (1, 3).
									float iconX = (float)(iconIndex % 2);
									float iconY = (float)(iconIndex / 2);
									switch (sortingLayer)
									{
									case "GalaxyPS1":
										nebulas1.Add(landmark);
										nebulasData1.Add(new Vector4(iconX, iconY, rand.Next(-1f, 1f), rand.Next(-1f, 1f)));
										continue;
									case "GalaxyPS2":
										nebulas2.Add(landmark);
										nebulasData2.Add(new Vector4(iconX, iconY, rand.Next(-1f, 1f), rand.Next(-1f, 1f)));
										continue;
									case "GalaxyPS3":
										nebulas3.Add(landmark);
										nebulasData3.Add(new Vector4(iconX, iconY, rand.Next(-1f, 1f), rand.Next(-1f, 1f)));
										continue;
									}
									nebulas4.Add(landmark);
									nebulasData4.Add(new Vector4(iconX, iconY, rand.Next(-1f, 1f), rand.Next(-1f, 1f)));
								}
							}
						}
						foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
						{
							// Infected stars are sectors whose MySPI.Faction equals 4 and are
							// within range. Each gets a white core particle in an Infected system
							// plus a yellow-to-red buddy in the dust system of the same bucket.
							if (sector != null && sector != currentSector && sector.MySPI.Faction == 4)
							{
								Vector3 relPos = PLGlobal.GetRelPos_PlayerToSector(sector, currentSector);
								if (relPos.sqrMagnitude < maxDistanceSqr)
								{
									PLRand rand = new PLRand(sector.ID + PLGlobal.Instance.Galaxy.Seed);
									ParticleSystem.Particle infectedStar = default(ParticleSystem.Particle);
									ParticleSystem.Particle buddy = default(ParticleSystem.Particle);
									infectedStar.color = Color.white * brightness;
									// The buddy colour lies 40–80% of the way from yellow to red,
									// scaled to 70% and by brightness.
									buddy.color = Color.Lerp(Color.yellow, Color.red, 0.4f + rand.NextFloat() * 0.4f) * 0.7f * brightness;
									// The buddy size range (8–20) is larger than the star's
									// (5–15), so the tinted glow usually surrounds the white
									// point.
									infectedStar.size = this.GalaxyPS_Size * rand.Next(5f, 15f) / (relPos.magnitude * 4000f);
									buddy.size = this.GalaxyPS_Size * rand.Next(8f, 20f) / (relPos.magnitude * 4000f);
									infectedStar.size = Mathf.Clamp(infectedStar.size, 0f, maxParticleSize);
									buddy.size = Mathf.Clamp(buddy.size, 0f, maxParticleSize);
									infectedStar.position = Vector3.Scale(this.StarScalePos, PLGlobal.GetRelPosOffset_PlayerToSector(relPos));
									infectedStar.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(relPos.normalized) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
									buddy.position = Vector3.Scale(this.StarScalePos, PLGlobal.GetRelPosOffset_PlayerToSector(relPos));
									buddy.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(relPos.normalized) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
									infectedStar.remainingLifetime = 10f;
									buddy.remainingLifetime = 10f;
									switch (this.GetSortingLayer(relPos))
									{
									case "GalaxyPS1":
										infected1.Add(infectedStar);
										infectedData1.Add(rand.OnUnitSphere());
										// A full-alpha buddy goes into the bucket's dust list.
										this.CreateBuddyParticle(buddy, this.DustPS, rand, 1f);
										continue;
									case "GalaxyPS2":
										infected2.Add(infectedStar);
										infectedData2.Add(rand.OnUnitSphere());
										this.CreateBuddyParticle(buddy, this.DustPS2, rand, 1f);
										continue;
									case "GalaxyPS3":
										infected3.Add(infectedStar);
										infectedData3.Add(rand.OnUnitSphere());
										this.CreateBuddyParticle(buddy, this.DustPS3, rand, 1f);
										continue;
									}
									infected4.Add(infectedStar);
									infectedData4.Add(rand.OnUnitSphere());
									this.CreateBuddyParticle(buddy, this.DustPS4, rand, 1f);
								}
							}
						}
						// Nebulae: only odd sector IDs of the NEBULA or GREEN_NEBULA kinds within
						// range. Each becomes one dust particle plus a buddy at 60% alpha.
						foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
						{
							if (sector != null && sector != currentSector && sector.ID % 2 == 1)
							{
								if (sector.VisualIndication == ESectorVisualIndication.NEBULA || sector.VisualIndication == ESectorVisualIndication.GREEN_NEBULA)
								{
									Vector3 relPos = PLGlobal.GetRelPos_PlayerToSector(sector, currentSector);
									if (relPos.sqrMagnitude < maxDistanceSqr)
									{
										ParticleSystem.Particle nebula = default(ParticleSystem.Particle);
										PLRand rand = new PLRand(sector.ID + PLGlobal.Instance.Galaxy.Seed);
										// The colour starts between blue and cyan, gains up to
										// half white, then leans toward magenta for NEBULA or
										// green for GREEN_NEBULA.
										Color color = Color.Lerp(Color.blue, Color.cyan, rand.NextFloat());
										color = Color.Lerp(color, Color.white, rand.Next(0f, 0.5f));
										if (sector.VisualIndication == ESectorVisualIndication.NEBULA)
										{
											color = Color.Lerp(color, Color.magenta, rand.Next(0.2f, 0.6f));
										}
										else if (sector.VisualIndication == ESectorVisualIndication.GREEN_NEBULA)
										{
											color = Color.Lerp(color, Color.green, rand.Next(0.3f, 0.7f));
										}
										// The base alpha of 0.055–0.125 is multiplied by four
										// factors of 1–1.5, so it ranges from 0.055 up to about
										// 0.63.
										color.a = rand.Next(0.055f, 0.125f) * rand.Next(1f, 1.5f) * rand.Next(1f, 1.5f) * rand.Next(1f, 1.5f) * rand.Next(1f, 1.5f);
										float magnitude = relPos.magnitude;
										nebula.color = color * brightness;
										// The second argument falls with distance: magnitude 0.1
										// gives 0.65, and anything from 0.2 outward gets the 0.3
										// floor.
										nebula.color = PLInGameUI.FromAlpha(nebula.color, Mathf.Clamp(1f - magnitude * 3.5f, 0.3f, 1f));
										nebula.rotation = rand.NextFloat() * 360f;
										// Nebula size is 45 × k / magnitude for k in 20–25, capped
										// at 8000.
										nebula.size = this.GalaxyPS_Size * rand.Next(20f, 25f) / (magnitude * 4000f);
										nebula.size = Mathf.Clamp(nebula.size, 0f, maxParticleSize);
										nebula.position = Vector3.Scale(this.StarScalePos, PLGlobal.GetRelPosOffset_PlayerToSector(relPos));
										nebula.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(relPos.normalized) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
										nebula.remainingLifetime = 10f;
										int frame = rand.Next(0, 4);
										float frameX = (float)(frame % 2);
										float frameY = (float)(frame / 2);
										string sortingLayer = this.GetSortingLayer(relPos);
										if (sortingLayer == "GalaxyPS1")
										{
											this.dustParticles.Add(nebula);
											this.customData_dustParticles.Add(new Vector4(frameX, frameY, rand.Next(-1f, 1f), rand.Next(-1f, 1f)));
											this.CreateBuddyParticle(nebula, this.DustPS, rand, 0.6f);
										}
										else if (sortingLayer == "GalaxyPS2")
										{
											this.dustParticles2.Add(nebula);
											this.customData_dustParticles2.Add(new Vector4(frameX, frameY, rand.Next(-1f, 1f), rand.Next(-1f, 1f)));
											this.CreateBuddyParticle(nebula, this.DustPS2, rand, 0.6f);
										}
										else if (sortingLayer == "GalaxyPS3")
										{
											this.dustParticles3.Add(nebula);
											this.customData_dustParticles3.Add(new Vector4(frameX, frameY, rand.Next(-1f, 1f), rand.Next(-1f, 1f)));
											this.CreateBuddyParticle(nebula, this.DustPS3, rand, 0.6f);
										}
										else
										{
											this.dustParticles4.Add(nebula);
											this.customData_dustParticles4.Add(new Vector4(frameX, frameY, rand.Next(-1f, 1f), rand.Next(-1f, 1f)));
											this.CreateBuddyParticle(nebula, this.DustPS4, rand, 0.6f);
										}
									}
								}
							}
						}
						foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
						{
							// The ion storm is drawn once for each RACING_SECTOR sector, but only
							// while the player is not in any of the three racing sector kinds.
							if (sector != null && currentSector.VisualIndication != ESectorVisualIndication.RACING_SECTOR && currentSector.VisualIndication != ESectorVisualIndication.RACING_SECTOR_2 && currentSector.VisualIndication != ESectorVisualIndication.RACING_SECTOR_3 && sector.VisualIndication == ESectorVisualIndication.RACING_SECTOR)
							{
								// The particle sits at the galaxy's StormPosition, not at the
								// racing sector's own position. The sector only supplies the
								// random generator's seed.
								Vector3 stormRelPos = PLGlobal.GetRelPos_PlayerToPosition(PLGlobal.Instance.Galaxy.StormPosition, currentSector.Position);
								ParticleSystem.Particle storm = default(ParticleSystem.Particle);
								PLRand rand = new PLRand(sector.ID + PLGlobal.Instance.Galaxy.Seed);
								Color white = Color.white;
								storm.color = white * brightness;
								storm.rotation = rand.NextFloat() * 360f;
								// Size is 1350 / magnitude, capped at 8000.
								storm.size = this.GalaxyPS_Size * 30f / (stormRelPos.magnitude * 4000f);
								storm.size = Mathf.Clamp(storm.size, 0f, maxParticleSize);
								storm.position = Vector3.Scale(this.StarScalePos, PLGlobal.GetRelPosOffset_PlayerToSector(stormRelPos));
								storm.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(stormRelPos.normalized) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
								storm.remainingLifetime = 10f;
								ionStorm.Add(storm);
								ionStormData.Add(rand.OnUnitSphere());
								// The whole IonStorm system takes the sorting layer of the storm's
								// distance.
								this.IonStorm.GetComponent<ParticleSystemRenderer>().sortingLayerName = this.GetSortingLayer(stormRelPos);
							}
						}
						foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
						{
							if (sector != null && sector != currentSector)
							{
								// Dark dust: sectors whose ID mod 25 is 4, plus NEBULA sectors
								// whose ID is a multiple of 3, within range.
								if (sector.ID % 25 == 4 || (sector.ID % 3 == 0 && sector.VisualIndication == ESectorVisualIndication.NEBULA))
								{
									Vector3 relPos = PLGlobal.GetRelPos_PlayerToSector(sector, currentSector);
									if (relPos.sqrMagnitude < maxDistanceSqr)
									{
										ParticleSystem.Particle darkDust = default(ParticleSystem.Particle);
										PLRand rand = new PLRand(sector.ID + PLGlobal.Instance.Galaxy.Seed);
										Color black = Color.black;
										// Starts from black and lerps toward five colours in turn,
										// each by a product of two random factors, giving a dim,
										// varied tint.
										black = Color.Lerp(black, Color.red, rand.Next(0f, 0.8f) * rand.NextFloat());
										black = Color.Lerp(black, Color.green, rand.Next(0f, 0.8f) * rand.NextFloat());
										black = Color.Lerp(black, Color.blue, rand.Next(0f, 0.8f) * rand.NextFloat());
										black = Color.Lerp(black, Color.yellow, rand.Next(0f, 0.8f) * rand.NextFloat());
										black = Color.Lerp(black, Color.cyan, rand.Next(0f, 0.8f) * rand.NextFloat());
										// Alpha is 0.1–0.25 times two factors of 1–1.5, so at most
										// 0.5625.
										black.a = rand.Next(0.1f, 0.25f) * rand.Next(1f, 1.5f) * rand.Next(1f, 1.5f);
										darkDust.color = black * brightness;
										darkDust.rotation = rand.NextFloat() * 360f;
										darkDust.size = this.GalaxyPS_Size * rand.Next(10f, 30f) * rand.Next(1f, 1.5f) / (relPos.magnitude * 4000f);
										darkDust.size = Mathf.Clamp(darkDust.size, 0f, maxParticleSize);
										// Pulled to 95% of the offset so dust sits slightly in
										// front of objects at the same sector.
										darkDust.position = Vector3.Scale(this.StarScalePos, PLGlobal.GetRelPosOffset_PlayerToSector(relPos) * 0.95f);
										darkDust.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(relPos.normalized) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
										darkDust.remainingLifetime = 10f;
										int frame = rand.Next(0, 4);
										float frameX = (float)(frame % 2);
										float frameY = (float)(frame / 2);
										// The bucket is chosen from 80% of the distance so dust
										// sorts as if nearer. For example, magnitude 0.2 gives
										// 0.16, which is GalaxyPS2 instead of GalaxyPS3.
										switch (this.GetSortingLayer(relPos * 0.8f))
										{
										case "GalaxyPS1":
											darkDust1.Add(darkDust);
											darkDustData1.Add(new Vector4(frameX, frameY, 0f, 0f));
											continue;
										case "GalaxyPS2":
											darkDust2.Add(darkDust);
											darkDustData2.Add(new Vector4(frameX, frameY, 0f, 0f));
											continue;
										case "GalaxyPS3":
											darkDust3.Add(darkDust);
											darkDustData3.Add(new Vector4(frameX, frameY, 0f, 0f));
											continue;
										}
										darkDust4.Add(darkDust);
										darkDustData4.Add(new Vector4(frameX, frameY, 0f, 0f));
									}
								}
							}
						}
						// Core clouds: 34 dark particles from a generator built from the galaxy
						// seed alone, independent of the current sector.
						PLRand coreRand = new PLRand(PLGlobal.Instance.Galaxy.Seed);
						for (int i = 0; i < 34; i++)
						{
							ParticleSystem.Particle coreCloud = default(ParticleSystem.Particle);
							Vector3 coreRelPos = PLGlobal.GetRelPos_PlayerToPosition(PLServer.GetGalaxyCorePos(currentSector), currentSector.Position);
							Color cloudColor = Color.black;
							cloudColor.a = coreRand.Next(0.12f, 0.18f);
							coreCloud.color = cloudColor;
							coreCloud.rotation = coreRand.NextFloat() * 360f;
							// Size follows the Core's world scale as set earlier in this rebuild,
							// so the clouds shrink with the core. The later factor of 0.8–1.3 is
							// applied after the 8000 cap, so the final size can reach 10400.
							coreCloud.size = this.Core.transform.lossyScale.x * coreRand.Next(1200f, 2000f);
							coreCloud.size = Mathf.Clamp(coreCloud.size, 0f, maxParticleSize);
							// The offset is in the Core's local space: wide in X, thin in Y, and
							// 2000–3000 units behind it along negative Z.
							Vector3 localOffset = new Vector3(coreRand.Next(-4500f, 4500f) * coreRand.Next(0.2f, 1f), coreRand.Next(-260f, 260f) * coreRand.Next(0.2f, 1f), coreRand.Next(-3000f, -2000f));
							// Converts from Core-local to root-local coordinates, which is the
							// space the particles are given in, so the clouds follow the core's
							// placement, orientation and scale.
							coreCloud.position = this.VisualRoot.transform.InverseTransformPoint(this.Core.transform.TransformPoint(localOffset));
							coreCloud.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(coreRelPos.normalized) * Quaternion.AngleAxis(coreRand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
							coreCloud.remainingLifetime = 10f;
							coreCloud.size *= coreRand.Next(0.8f, 1.3f);
							coreCloud.color = cloudColor;
							int frame = coreRand.Next(0, 4);
							float frameX = (float)(frame % 2);
							float frameY = (float)(frame / 2);
							coreDustData.Add(new Vector4(frameX, frameY, 0f, 0f));
							coreDust.Add(coreCloud);
						}
						foreach (PLSectorInfo sector in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
						{
							// Clusters: sectors whose ID mod 3 is 1, within range.
							if (sector != null && sector != currentSector && sector.ID % 3 == 1)
							{
								Vector3 relPos = PLGlobal.GetRelPos_PlayerToSector(sector, currentSector);
								if (relPos.sqrMagnitude < maxDistanceSqr)
								{
									ParticleSystem.Particle cluster = default(ParticleSystem.Particle);
									PLRand rand = new PLRand(sector.ID + PLGlobal.Instance.Galaxy.Seed);
									Color clusterColor = Color.Lerp(Color.blue, Color.magenta, rand.NextFloat());
									clusterColor = Color.Lerp(clusterColor, Color.red, rand.Next(0f, 0.5f) * rand.NextFloat());
									clusterColor = Color.Lerp(clusterColor, Color.white, rand.Next(0.4f, 0.8f));
									cluster.color = clusterColor * rand.Next(0.5f, 1f) * brightness;
									// Cluster size does not depend on distance: 180000 ×
									// 0.025–0.05 gives 4500–9000 for every cluster.
									cluster.size = this.GalaxyPS_Size * rand.Next(0.025f, 0.05f);
									cluster.position = Vector3.Scale(this.StarScalePos, PLGlobal.GetRelPosOffset_PlayerToSector(relPos));
									cluster.rotation3D = (this.VisualRoot.transform.rotation * Quaternion.LookRotation(relPos.normalized) * Quaternion.AngleAxis(rand.NextFloat() * 360f, Vector3.forward)).eulerAngles;
									cluster.remainingLifetime = 10f;
									switch (this.GetSortingLayer(relPos))
									{
									case "GalaxyPS1":
										clusters1.Add(cluster);
										clusterData1.Add(rand.OnUnitSphere());
										continue;
									case "GalaxyPS2":
										clusters2.Add(cluster);
										clusterData2.Add(rand.OnUnitSphere());
										continue;
									case "GalaxyPS3":
										clusters3.Add(cluster);
										clusterData3.Add(rand.OnUnitSphere());
										continue;
									}
									clusters4.Add(cluster);
									clusterData4.Add(rand.OnUnitSphere());
								}
							}
						}
					}
				}
				// Every system receives its list, even an empty one. A count of zero clears
				// particles left from the previous rebuild, which is how hidden or out-of-range
				// kinds disappear.
				this.LandmarkNebulas1.SetParticles(nebulas1.ToArray(), nebulas1.Count);
				this.LandmarkNebulas1.SetCustomParticleData(nebulasData1, ParticleSystemCustomData.Custom1);
				this.LandmarkNebulas2.SetParticles(nebulas2.ToArray(), nebulas2.Count);
				this.LandmarkNebulas2.SetCustomParticleData(nebulasData2, ParticleSystemCustomData.Custom1);
				this.LandmarkNebulas3.SetParticles(nebulas3.ToArray(), nebulas3.Count);
				this.LandmarkNebulas3.SetCustomParticleData(nebulasData3, ParticleSystemCustomData.Custom1);
				this.LandmarkNebulas4.SetParticles(nebulas4.ToArray(), nebulas4.Count);
				this.LandmarkNebulas4.SetCustomParticleData(nebulasData4, ParticleSystemCustomData.Custom1);
				this.LandmarkGlobs.SetParticles(globs1.ToArray(), globs1.Count);
				this.LandmarkGlobs2.SetParticles(globs2.ToArray(), globs2.Count);
				this.LandmarkGlobs3.SetParticles(globs3.ToArray(), globs3.Count);
				this.LandmarkGlobs4.SetParticles(globs4.ToArray(), globs4.Count);
				// Member lists are copied to arrays here. The same lists are cleared at the start
				// of the next rebuild.
				this.SmallStarPS.SetParticles(this.starParticles.ToArray(), this.starParticles.Count);
				this.SmallStarPS.SetCustomParticleData(this.starParticlesData, ParticleSystemCustomData.Custom1);
				this.SmallStarPS2.SetParticles(this.starParticles2.ToArray(), this.starParticles2.Count);
				this.SmallStarPS2.SetCustomParticleData(this.starParticlesData2, ParticleSystemCustomData.Custom1);
				this.SmallStarPS3.SetParticles(this.starParticles3.ToArray(), this.starParticles3.Count);
				this.SmallStarPS3.SetCustomParticleData(this.starParticlesData3, ParticleSystemCustomData.Custom1);
				this.SmallStarPS4.SetParticles(this.starParticles4.ToArray(), this.starParticles4.Count);
				this.SmallStarPS4.SetCustomParticleData(this.starParticlesData4, ParticleSystemCustomData.Custom1);
				// The dust systems receive both the nebula particles and every buddy added by
				// CreateBuddyParticle.
				this.DustPS.SetParticles(this.dustParticles.ToArray(), this.dustParticles.Count);
				this.DustPS.SetCustomParticleData(this.customData_dustParticles, ParticleSystemCustomData.Custom1);
				this.DustPS2.SetParticles(this.dustParticles2.ToArray(), this.dustParticles2.Count);
				this.DustPS2.SetCustomParticleData(this.customData_dustParticles2, ParticleSystemCustomData.Custom1);
				this.DustPS3.SetParticles(this.dustParticles3.ToArray(), this.dustParticles3.Count);
				this.DustPS3.SetCustomParticleData(this.customData_dustParticles3, ParticleSystemCustomData.Custom1);
				this.DustPS4.SetParticles(this.dustParticles4.ToArray(), this.dustParticles4.Count);
				this.DustPS4.SetCustomParticleData(this.customData_dustParticles4, ParticleSystemCustomData.Custom1);
				this.Infected.SetParticles(infected1.ToArray(), infected1.Count);
				this.Infected.SetCustomParticleData(infectedData1, ParticleSystemCustomData.Custom1);
				this.Infected2.SetParticles(infected2.ToArray(), infected2.Count);
				this.Infected2.SetCustomParticleData(infectedData2, ParticleSystemCustomData.Custom1);
				this.Infected3.SetParticles(infected3.ToArray(), infected3.Count);
				this.Infected3.SetCustomParticleData(infectedData3, ParticleSystemCustomData.Custom1);
				this.Infected4.SetParticles(infected4.ToArray(), infected4.Count);
				this.Infected4.SetCustomParticleData(infectedData4, ParticleSystemCustomData.Custom1);
				this.IonStorm.SetParticles(ionStorm.ToArray(), ionStorm.Count);
				this.IonStorm.SetCustomParticleData(ionStormData, ParticleSystemCustomData.Custom1);
				this.DarkDustPS.SetParticles(darkDust1.ToArray(), darkDust1.Count);
				this.DarkDustPS.SetCustomParticleData(darkDustData1, ParticleSystemCustomData.Custom1);
				this.DarkDustPS2.SetParticles(darkDust2.ToArray(), darkDust2.Count);
				this.DarkDustPS2.SetCustomParticleData(darkDustData2, ParticleSystemCustomData.Custom1);
				this.DarkDustPS3.SetParticles(darkDust3.ToArray(), darkDust3.Count);
				this.DarkDustPS3.SetCustomParticleData(darkDustData3, ParticleSystemCustomData.Custom1);
				this.DarkDustPS4.SetParticles(darkDust4.ToArray(), darkDust4.Count);
				this.DarkDustPS4.SetCustomParticleData(darkDustData4, ParticleSystemCustomData.Custom1);
				// Core clouds stay empty unless brightness exceeded 0.4, so the fixed 34 clouds
				// are not shown by day on a planet.
				this.CoreDustPS.SetParticles(coreDust.ToArray(), coreDust.Count);
				this.CoreDustPS.SetCustomParticleData(coreDustData, ParticleSystemCustomData.Custom1);
				this.ClusterPS.SetParticles(clusters1.ToArray(), clusters1.Count);
				this.ClusterPS.SetCustomParticleData(clusterData1, ParticleSystemCustomData.Custom1);
				this.ClusterPS2.SetParticles(clusters2.ToArray(), clusters2.Count);
				this.ClusterPS2.SetCustomParticleData(clusterData2, ParticleSystemCustomData.Custom1);
				this.ClusterPS3.SetParticles(clusters3.ToArray(), clusters3.Count);
				this.ClusterPS3.SetCustomParticleData(clusterData3, ParticleSystemCustomData.Custom1);
				this.ClusterPS4.SetParticles(clusters4.ToArray(), clusters4.Count);
				this.ClusterPS4.SetCustomParticleData(clusterData4, ParticleSystemCustomData.Custom1);
			}
		}
	}

	/// <summary>
	/// Every ParticleSystem under Core, in discovery order. It is parallel to CorePSs_DefaultColor.
	/// </summary>
	private List<ParticleSystem> CorePSs = new List<ParticleSystem>();

	/// <summary>
	/// Start colours captured once in Start, used as the fixed lerp target for each rebuild.
	/// </summary>
	private List<Color> CorePSs_DefaultColor = new List<Color>();

	/// <summary>
	/// Per-axis scale applied to the placement offset of every star, landmark, infected, nebula,
	/// storm, dust and cluster particle.
	/// </summary>
	public Vector3 StarScalePos = Vector3.one;

	public Vector3 StarScalePosRelToPlayer = Vector3.one;

	/// <summary>
	/// Base size constant. Divided by magnitude × 4000, it gives 45 / magnitude, scaled by each
	/// kind's own factor.
	/// </summary>
	private float GalaxyPS_Size = 180000f;

	/// <summary>
	/// Starts at -10 so the one-second gate never blocks the first rebuild.
	/// </summary>
	private float GalaxyPS_LastSetupTime = -10f;

	private int GalaxyPS_LastSetupSectorCount;

	/// <summary>
	/// -1 makes the first real sector ID count as a change.
	/// </summary>
	private int GalaxyPS_LastSectorID = -1;

	private List<ParticleSystem.Particle> starParticles = new List<ParticleSystem.Particle>();

	private List<Vector4> starParticlesData = new List<Vector4>();

	private List<ParticleSystem.Particle> starParticles2 = new List<ParticleSystem.Particle>();

	private List<Vector4> starParticlesData2 = new List<Vector4>();

	private List<ParticleSystem.Particle> starParticles3 = new List<ParticleSystem.Particle>();

	private List<Vector4> starParticlesData3 = new List<Vector4>();

	private List<ParticleSystem.Particle> starParticles4 = new List<ParticleSystem.Particle>();

	private List<Vector4> starParticlesData4 = new List<Vector4>();

	private List<ParticleSystem.Particle> dustParticles = new List<ParticleSystem.Particle>();

	private List<Vector4> customData_dustParticles = new List<Vector4>();

	private List<ParticleSystem.Particle> dustParticles2 = new List<ParticleSystem.Particle>();

	private List<Vector4> customData_dustParticles2 = new List<Vector4>();

	private List<ParticleSystem.Particle> dustParticles3 = new List<ParticleSystem.Particle>();

	private List<Vector4> customData_dustParticles3 = new List<Vector4>();

	private List<ParticleSystem.Particle> dustParticles4 = new List<ParticleSystem.Particle>();

	private List<Vector4> customData_dustParticles4 = new List<Vector4>();

	/// <summary>
	/// Forces a rebuild on the first eligible frame, and is cleared when that rebuild runs.
	/// </summary>
	private bool cached_firstSetup = true;

	public GameObject Prefab;

	private GameObject VisualRoot;

	private ParticleSystem SmallStarPS;

	private ParticleSystem SmallStarPS2;

	private ParticleSystem SmallStarPS3;

	private ParticleSystem SmallStarPS4;

	private ParticleSystem ClusterPS;

	private ParticleSystem ClusterPS2;

	private ParticleSystem ClusterPS3;

	private ParticleSystem ClusterPS4;

	private ParticleSystem DustPS;

	private ParticleSystem DustPS2;

	private ParticleSystem DustPS3;

	private ParticleSystem DustPS4;

	private ParticleSystem Infected;

	private ParticleSystem Infected2;

	private ParticleSystem Infected3;

	private ParticleSystem Infected4;

	private ParticleSystem IonStorm;

	private ParticleSystem DarkDustPS;

	private ParticleSystem DarkDustPS2;

	private ParticleSystem DarkDustPS3;

	private ParticleSystem DarkDustPS4;

	private ParticleSystem CoreDustPS;

	private ParticleSystem Core;

	private ParticleSystem CoreDustPS_Behind;

	private ParticleSystem LandmarkNebulas1;

	private ParticleSystem LandmarkNebulas2;

	private ParticleSystem LandmarkNebulas3;

	private ParticleSystem LandmarkNebulas4;

	private ParticleSystem LandmarkGlobs;

	private ParticleSystem LandmarkGlobs2;

	private ParticleSystem LandmarkGlobs3;

	private ParticleSystem LandmarkGlobs4;

	private Light GalaxySpaceLight;

	private GameObject CometObj;

	/// <summary>
	/// Set in Awake. It is the static access point to the active backdrop.
	/// </summary>
	public static PLGalaxySpaceVisual Instance;

	/// <summary>
	/// Space/planet mode at the last rebuild. A mismatch triggers a rebuild.
	/// </summary>
	private bool cached_spaceVisual;

	/// <summary>
	/// Whether a comet sector existed at the last rebuild. It is compared only on frames that pass
	/// the 1% sample.
	/// </summary>
	private bool cached_hasComet;
}
