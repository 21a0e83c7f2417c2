/*
 * Shows a planet location in two forms: the walkable surface under PlanetRoot, and a distant
 * planet sphere (ExteriorPlanet under SpaceRoot) seen from space. InitAtHubID seeds day or night,
 * the random child items and a position offset from the galaxy seed plus hub ID. It then starts
 * three coroutines: one that spawns moons, one that keeps sorting surface objects into layers, and
 * one that enables PLPlanetRoot components after a delay. Each frame, Update uses cutscene state
 * and the viewed player's OnPlanet flag to show or hide the surface and its lights. It keeps
 * SpaceRoot opposite to the surface and places the exterior planet relative to the camera. Each
 * moon stores two positions and two materials and swaps between them when the local player lands
 * or leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLGamePlanet : PLGameShip {
  public GameObject[] SpawnPoints;
  public PLPathNetwork PlanetPathNetwork;
  public UnityEngine.GameObject PlanetRoot;
  public UnityEngine.GameObject SpaceRoot;
  public UnityEngine.GameObject ExteriorPlanet;
  public UnityEngine.GameObject ExteriorPlanetAtmo;
  public UnityEngine.Renderer ExteriorPlanetRenderer;
  public UnityEngine.Material PlanetSkyboxMaterial_Day;
  public UnityEngine.Material PlanetSkyboxMaterial_Night;
  public UnityEngine.Color Day_SurfaceAmbientColor;
  public UnityEngine.Color Night_SurfaceAmbientColor;
  /// <summary>
  /// Multiplies both the 5500-unit forward distance and the 1200 base scale in Update; a value of 2
  /// puts the sphere 11000 units ahead at base scale 2400, before the sector term is added.
  /// </summary>
  public float Planet_InSpace_DistModifier = 1f;

  public bool UsePlanetFarLayer {
    get {
      return m_UsePlanetFarLayer;
    }
    set {
      m_UsePlanetFarLayer = value;
    }
  }

  public bool EnableGalaxyVisualsOnSurface = true;
  public bool RandomDayNightCycle = true;
  public bool IsNighttime = false;
  /// <summary>
  /// When true, UpdatePlanetObjectsLayers puts surface objects within 180 units of the camera on
  /// layer 10 and the rest on layer 31; when false, all of them go to layer 10.
  /// </summary>
  protected bool m_UsePlanetFarLayer = true;

  /// <summary>
  /// Per-moon record holding both placements and both materials, so the moon loop can switch
  /// between the space and surface views without recomputing anything; FirstSetupComplete starts
  /// false so that the first pass always applies a setup.
  /// </summary>
  class MoonObjInfo {
    public GameObject Root;
    public Renderer Renderer;
    public Vector3 SpaceOffset;
    public Vector3 PlanetOffset;
    public Material SpaceMaterial;
    public Material PlanetMaterial;
    public Vector4 NighttimeVector;
    public Vector4 DaytimeVector;
    public bool FirstSetupComplete = false;
    public bool SetupForSpace = true;
  }
  /// <summary>
  /// Filled by SpawnMoons; earlier entries are also used to space out later moon candidates.
  /// </summary>
  List<MoonObjInfo> MoonObjs = new List<MoonObjInfo>();

  public Light[] GetPlanetLights() {
    return planetLights;
  }

  protected override void Start() {
    base.Start();

    MyTLI = GetComponent<PLTeleportationLocationInstance>();
    if (MyTLI != null) {
      MyTLI.SubHubID = 9001;
    }

    if (ExteriorPlanet != null) {
      ExteriorPlanetRenderer = ExteriorPlanet.GetComponent<Renderer>();
    }

    // Fills the global sun only when none is set, so an existing sun is never replaced here.
    if (RenderSettings.sun == null) {
      RenderSettings.sun = DirectionalLight_Exterior;
    }
  }

  /// <summary>
  /// One uniform draw picks the prefab: below 0.8 gives Moon (80%), 0.8 to 0.9 gives Moon2, and the
  /// rest gives Moon3; the draw also advances the shared moon sequence.
  /// </summary>
  UnityEngine.Object GetRandomMoonPrefab(PLRand rand) {
    float p = rand.NextFloat();
    if (p < 0.8f) {
      return Resources.Load("Prefabs/Moon");
    } else if (p < 0.9f) {
      return Resources.Load("Prefabs/Moon2");
    } else {
      return Resources.Load("Prefabs/Moon3");
    }
  }

  /// <summary>
  /// Waits two seconds, places moons one per frame, then loops for as long as the game runs,
  /// keeping each moon in its space or surface setup and facing the active camera.
  /// </summary>
  IEnumerator SpawnMoons(int sectorID) {
    yield return new WaitForSeconds(2f);

    WaitForEndOfFrame eof = new WaitForEndOfFrame();

    // Uses the same seed formula as InitAtHubID, so a given sector gets the same moons on every
    // visit.
    PLRand rand = new PLRand(((int)PLServer.Instance.GalaxySeed) + sectorID);

    int numMoons = Mathf.RoundToInt((((rand.Next(0.33f, 1) * rand.Next(0.33f, 1)) * rand.Next(0.33f, 1)) * 3.8f));

    // Three draws between 0.33 and 1 are multiplied and scaled by 3.8, giving about 0.14 to 3.8,
    // so 0 to 4 moons after rounding; for example 0.5 × 0.6 × 0.7 × 3.8 = 0.8 rounds to 1. The
    // result is then scaled by the galaxy's MoonCountScalar.
    numMoons = Mathf.RoundToInt((((rand.Next(0.33f, 1) * rand.Next(0.33f, 1)) * rand.Next(0.33f, 1)) * 3.8f));

    numMoons = Mathf.RoundToInt(((float)(numMoons) * PLGlobal.Instance.Galaxy.GenerationSettings.MoonCountScalar));

    // A single random direction is shared by every moon of this sector and used as its light
    // direction at night.
    Vector3 randNightVec = rand.OnUnitSphere();
    Light mainDirLightPlanet = null;
    if (!IsNighttime) {
      if (SurfaceDayFlare != null) {
        mainDirLightPlanet = SurfaceDayFlare.GetComponentInParent<Light>();
      }
    } else if (SurfaceNightFlare != null) {
      mainDirLightPlanet = SurfaceNightFlare.GetComponentInParent<Light>();
    }
    // Fallback scoring over directional lights under PlanetRoot: +1 for casting shadows, +1 for
    // the PlanetDayLight tag, plus intensity × 0.1. The highest score wins and ties keep the
    // earlier light; a shadowed day light of intensity 1.2 scores 2.12.
    if (mainDirLightPlanet == null) {
      Light[] allPlanetLights = PlanetRoot.GetComponentsInChildren<Light>();
      float mainDirlightScore = 0;
      foreach (Light l in allPlanetLights) {
        if (l.type == LightType.Directional) {
          float score = 0;
          if (l.shadows != LightShadows.None) {
            score += 1;
          }
          if (l.gameObject.CompareTag("PlanetDayLight")) {
            score += 1;
          }
          score += l.intensity * 0.1f;
          if (mainDirLightPlanet == null || score > mainDirlightScore) {
            mainDirLightPlanet = l;
            mainDirlightScore = score;
          }
        }
      }
      if (PLNetworkManager.Instance.IsInternalBuild) {
        Debug.Log("mainDirLightPlanet: " + (mainDirLightPlanet != null ? mainDirLightPlanet.gameObject.name : "null"));
      }
    }

    for (int moonIndex = 0; moonIndex < numMoons; moonIndex++) {
      // Tries up to 500 random candidates per moon; if none passes, that moon is skipped and fewer
      // moons appear.
      int numAttempts = 500;
      while (numAttempts > 0) {
        --numAttempts;

        if (ExteriorPlanet != null) {
          Vector3 scale = Vector3.one * rand.Next(300f, 1000f);
          Vector3 dir = new Vector3(rand.Next(-4000f, 4000), rand.Next(-3000f, 3000f), rand.Next(-5300f, -4300f));

          Vector3 spaceOffset = ExteriorPlanet.transform.position + dir;
          // The surface position reuses the space direction with y and z swapped and lifted 6500
          // units; because dir.z lies between -5300 and -4300, the moon ends up at a height of
          // 1200 to 2200.
          Vector3 planetOffset = (Vector3.up * 6500) + new Vector3(dir.x, dir.z, dir.y);

          // Smallest squared distance to any placed moon in space; it stays at MaxValue for the
          // first moon, so the spacing test passes.
          float minSqrDist = float.MaxValue;
          foreach (MoonObjInfo objInfo in MoonObjs) {
            float sqrDist = Vector3.SqrMagnitude(objInfo.SpaceOffset - spaceOffset);
            if (sqrDist < minSqrDist) {
              minSqrDist = sqrDist;
            }
          }

          bool notLookingAtSun = true;
          if (mainDirLightPlanet != null) {
            // The dot product exceeds 0.9 when the moon lies within about 26 degrees of the sun's
            // direction as seen from the origin; such candidates are rejected.
            notLookingAtSun = Vector3.Dot(-planetOffset.normalized, mainDirLightPlanet.transform.forward) < 0.9f;
          }

          // Stays true only if no placed moon has a surface direction within about 26 degrees (dot
          // 0.9) or a space direction within about 18 degrees (dot 0.95); the first match ends the
          // scan.
          bool tooClose = true;
          foreach (MoonObjInfo objInfo in MoonObjs) {
            if (Vector3.Dot(planetOffset.normalized, objInfo.PlanetOffset.normalized) > 0.9f) {
              tooClose = false;
              break;
            } else if (Vector3.Dot(spaceOffset.normalized, objInfo.SpaceOffset.normalized) > 0.95f) {
              tooClose = false;
              break;
            }
          }

          // The squared distance is compared against 3 × scale, so a 500-unit moon needs a squared
          // distance above 1500 (about 39 units). The sphere check looks for colliders on layer
          // mask 1 within 0.8 × scale of the space position.
          if (notLookingAtSun && tooClose && minSqrDist > scale.x * 3 && !Physics.CheckSphere(spaceOffset, scale.x * 0.8f, 1)) {
            GameObject moon = Instantiate(GetRandomMoonPrefab(rand), spaceOffset, Quaternion.LookRotation(rand.OnUnitSphere()), ExteriorPlanet.transform) as GameObject;
            // Divides by the parent's lossy scale so the moon's world size equals scale.x even
            // though it is parented under the scaled exterior planet.
            moon.transform.localScale = (scale.x / ExteriorPlanet.transform.lossyScale.x) * Vector3.one;
            Vector3 color = rand.OnUnitSphere();
            // The tint blends grey 20 to 70 percent toward a random colour built from a sphere
            // vector whose components can be negative.
            moon.GetComponent<Renderer>().material.SetColor("_Color", Color.Lerp(Color.grey, new Color(color.x, color.y, color.z), 0.2f + rand.NextFloat() * 0.5f));
            // Two copies of the tinted material are made; the space-pass copy is switched to
            // Standard-shader Fade blending (mode 2) at the transparent queue 3000 with alpha 0.2.
            Material planetPass = new Material(moon.GetComponent<Renderer>().material);
            Material spacePass = new Material(moon.GetComponent<Renderer>().material);
            moon.GetComponent<Renderer>().material = planetPass;
            spacePass.SetFloat("_Mode", 2);
            spacePass.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            spacePass.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            spacePass.SetInt("_ZWrite", 1);
            spacePass.DisableKeyword("_ALPHATEST_ON");
            spacePass.EnableKeyword("_ALPHABLEND_ON");
            spacePass.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            spacePass.renderQueue = 3000;
            spacePass.SetColor("_Color", PLInGameUI.FromAlpha(spacePass.color, 0.2f));
            // Both materials get the same random offset and tiling, so the moon's surface pattern
            // matches in either view; tiling grows with size, so a 600-unit moon tiles 2 times.
            Vector2 randSample = new Vector2(rand.Next(-1f, 1f), rand.Next(-1f, 1f));
            planetPass.SetTextureOffset("_MainTex", randSample);
            spacePass.SetTextureOffset("_MainTex", randSample);
            planetPass.SetTextureOffset("_EmmTex", randSample);
            spacePass.SetTextureOffset("_EmmTex", randSample);
            planetPass.SetTextureOffset("_BumpMap", randSample);
            spacePass.SetTextureOffset("_BumpMap", randSample);
            planetPass.SetTextureScale("_MainTex", Vector2.one * (scale.x / 300));
            spacePass.SetTextureScale("_MainTex", Vector2.one * (scale.x / 300));
            planetPass.SetTextureScale("_BumpMap", Vector2.one * (scale.x / 300));
            spacePass.SetTextureScale("_BumpMap", Vector2.one * (scale.x / 300));
            planetPass.SetTextureScale("_EmmTex", Vector2.one * (scale.x / 300));
            spacePass.SetTextureScale("_EmmTex", Vector2.one * (scale.x / 300));
            // DaytimeVector falls back to zero when no light could be chosen above.
            MoonObjs.Add(new MoonObjInfo() {
              Root = moon,
              SpaceOffset = spaceOffset,
              PlanetOffset = planetOffset,
              SetupForSpace = true,
              SpaceMaterial = planetPass,
              PlanetMaterial = spacePass,
              Renderer = moon.GetComponent<Renderer>(),
              NighttimeVector = new Vector4(randNightVec.x, randNightVec.y, randNightVec.z, 1),
              DaytimeVector = mainDirLightPlanet != null ? new Vector4(mainDirLightPlanet.transform.forward.x, mainDirLightPlanet.transform.forward.y, mainDirLightPlanet.transform.forward.z, 1) : Vector4.zero
            });
            // Leaves the attempt loop after the first accepted candidate.
            break;
          }
        }
      }
      // Spends one frame per moon slot, including slots where no candidate was accepted.
      yield return eof;
    }

    while (Application.isPlaying) {
      // Space placement is used unless a local player exists and is on the planet.
      bool useSpaceTransform = PLNetworkManager.Instance.LocalPlayer == null || !PLNetworkManager.Instance.LocalPlayer.OnPlanet;
      foreach (MoonObjInfo objInfo in MoonObjs) {
        // Reapplies the full setup only when the mode changes or on the first pass; re-aiming at
        // the camera happens every frame.
        if ((useSpaceTransform != objInfo.SetupForSpace) || !(objInfo.FirstSetupComplete)) {
          objInfo.FirstSetupComplete = true;
          objInfo.SetupForSpace = useSpaceTransform;
          objInfo.Root.transform.position = useSpaceTransform ? objInfo.SpaceOffset : objInfo.PlanetOffset;
          // Layer 31 is the same far layer that UpdatePlanetObjectsLayers uses for distant surface
          // objects.
          objInfo.Root.layer = useSpaceTransform ? 0 : 31;
          objInfo.Renderer.material = useSpaceTransform ? objInfo.SpaceMaterial : objInfo.PlanetMaterial;
          objInfo.Renderer.sortingLayerName = "Moon";
          if (useSpaceTransform) {
            objInfo.Renderer.enabled = true;
            objInfo.Renderer.material.SetFloat("_DirLightMultiplier", 0);
          } else {
            objInfo.Renderer.material.SetFloat("_DirLightMultiplier", 1);
            // At night the shared random vector is used; by day the negated sun forward is used.
            objInfo.Renderer.material.SetVector("_DirLightVector", (IsNighttime ? objInfo.NighttimeVector : -objInfo.DaytimeVector));
            // On the surface, moons are hidden whenever a painted skybox is active.
            objInfo.Renderer.enabled = IsUsingMoonCompatibleSkybox();
          }
          // worldPositionStays is true, so reparenting keeps the position set just above.
          objInfo.Root.transform.SetParent(useSpaceTransform ? ExteriorPlanet.transform : PlanetRoot.transform, true);
        }
        if (useSpaceTransform) {
          objInfo.Root.transform.LookAt(PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position);
        } else {
          objInfo.Root.transform.LookAt(PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.position);
        }
      }
      yield return eof;
    }
    yield break;
  }

  /// <summary>
  /// Returns true whenever skybox data is missing. It returns false during the planet-bombardment
  /// sector, or when the first skybox's _Tex texture has one of the listed painted-sky names.
  /// </summary>
  public bool IsUsingMoonCompatibleSkybox() {
    if (PLCameraSystem.Instance.CurrentSubSystem == null || PLCameraSystem.Instance.CurrentSubSystem.Skyboxes == null ||
      PLCameraSystem.Instance.CurrentSubSystem.Skyboxes.Length == 0 || PLCameraSystem.Instance.CurrentSubSystem.Skyboxes[0] == null) {
      return true;
    }

    if (PLServer.GetCurrentSector() != null) {
      if (PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.WD_MISSIONCHAIN_PLANET_BOMBARDMENT) {
        return false;
      }
    }

    Material mat = PLCameraSystem.Instance.CurrentSubSystem.Skyboxes[0].material;
    if (mat == null) {
      return true;
    }
    if (!mat.HasProperty("_Tex")) {
      return true;
    }
    Texture tex = mat.GetTexture("_Tex");
    if (tex == null) {
      return true;
    }
    switch (tex.name) {
      case "ALT_Painted_Skybox1":
      case "PaintedSkybox":
      case "PaintedSkybox1":
      case "PaintedSkybox2":
      case "PaintedSkybox3":
      case "PaintedSkybox4":
      case "PaintedSkybox5":
      case "PaintedSkybox_sunset":
      case "PaintedSkybox_sunset2":
        return false;
      default:
        return true;
    }
  }

  Light[] planetLights;
  Vector3 planetPosOffset;
  PLTeleportationLocationInstance MyTLI;

  public override void InitAtHubID(int inHubID) {
    base.InitAtHubID(inHubID);

    PlanetRoot.SetActive(true);
    // Collects inactive lights too, so the day/night and visibility toggles can reach them later.
    planetLights = PlanetRoot.GetComponentsInChildren<Light>(true);
    // Both visibility flags start false, so these calls actually run and show everything; Update
    // hides the surface again if needed.
    SetPlanetSurfaceVisibility(true);
    SetPlanetLightsVisibility(true);

    // SpawnMoons builds its own PLRand, so starting it here does not shift the draws made from
    // rand below.
    StartCoroutine(SpawnMoons(inHubID));

    PLRand rand = new PLRand(((int)PLServer.Instance.GalaxySeed) + inHubID);

    if (RandomDayNightCycle) {
      // A coin flip made from two draws; it consumes two values only when RandomDayNightCycle is
      // set, which changes every later offset and child seed.
      IsNighttime = rand.Next() > rand.Next();
    }

    // An x/y offset of up to ±600, added to the exterior planet's position in Update.
    planetPosOffset = new Vector3((rand.NextFloat() - 0.5f) * 1200f, (rand.NextFloat() - 0.5f) * 1200f, 0);

    List<PLRandomChildItem> randomChildItems = new List<PLRandomChildItem>();
    PLRandomChildItem[] planetRandomChildRoot = PlanetRoot.GetComponentsInChildren<PLRandomChildItem>();
    randomChildItems.AddRange(planetRandomChildRoot);
    foreach (PLBoardableSpaceObject bso in ManualBoardableSpaceObjects) {
      if (bso != null && bso.InteriorParent != null) {
        PLRandomChildItem[] interiorPlanetRandomChildRoot = bso.InteriorParent.GetComponentsInChildren<PLRandomChildItem>();
        randomChildItems.AddRange(interiorPlanetRandomChildRoot);
      }
    }
    // Seeds are drawn in list order: PlanetRoot items first, then interior items in
    // ManualBoardableSpaceObjects order, so reordering the hierarchy changes what gets generated.
    foreach (PLRandomChildItem item in randomChildItems) {
      item.GenerateFromSeed(rand.Next());
    }

    GetComponent<PLTeleportationLocationInstance>();

    Transform[] allTransforms = PlanetRoot.GetComponentsInChildren<Transform>(true);
    foreach (Transform t in allTransforms) {
      // Each active PlanetSpawnPoint moves this object, so the last one in hierarchy order wins;
      // day- and night-tagged objects are switched by IsNighttime.
      if (t.gameObject.activeInHierarchy && t.gameObject.CompareTag("PlanetSpawnPoint")) {
        transform.position = t.position;
        transform.rotation = t.rotation;
      } else if (t.gameObject.CompareTag("PlanetDayLight")) {
        t.gameObject.SetActive(!IsNighttime);
      } else if (t.gameObject.CompareTag("PlanetNightLight")) {
        t.gameObject.SetActive(IsNighttime);
      }
    }

    if (PlanetRoot.GetComponent<PLPathNetwork>() != null) {
      PlanetRoot.GetComponent<PLPathNetwork>().BuildIfNecessary();
    }

    StartCoroutine(UpdatePlanetObjectsLayers());

    StartCoroutine(LatePlanetRootEnable());
  }

  /// <summary>
  /// Waits for end of frame, one second, and end of frame again, then enables the PLPlanetRoot
  /// components found under active objects.
  /// </summary>
  IEnumerator LatePlanetRootEnable() {
    yield return new WaitForEndOfFrame();
    yield return new WaitForSeconds(1f);
    yield return new WaitForEndOfFrame();

    PLPlanetRoot[] allPlanetRoots = PlanetRoot.GetComponentsInChildren<PLPlanetRoot>();
    foreach (PLPlanetRoot pr in allPlanetRoots) {
      pr.Enabled = true;
    }
  }

  /// <summary>
  /// Runs for as long as the game runs, but only sorts while the current encounter asks for it. It
  /// skips the sand and PlanetIgnoreCameraSorting tags and layers 8 and 14.
  /// </summary>
  IEnumerator UpdatePlanetObjectsLayers() {
    int numTransformsProcessed = 0;
    while (Application.isPlaying) {
      yield return new WaitForEndOfFrame();
      if ((PLEncounterManager.Instance.GetCPEI() != null) && PLEncounterManager.Instance.GetCPEI().ShouldSortPlanetLayers()) {
        Transform[] allTransforms = PlanetRoot.GetComponentsInChildren<Transform>(false);
        foreach (Transform trans in allTransforms) {
          if (trans != null) {
            numTransformsProcessed++;
            if (trans.tag != "sand" && trans.tag != "PlanetIgnoreCameraSorting" && trans.gameObject.layer != 8
                  && trans.gameObject.layer != 14) {
              if (UsePlanetFarLayer) {
                // Compares squared distance against 180² = 32400 to avoid a square root.
                if ((trans.position - PLCameraSystem.GetACamera().transform.position).sqrMagnitude < (180 * 180)) {
                  trans.gameObject.layer = 10;
                } else {
                  trans.gameObject.layer = 31;
                }
              } else {
                trans.gameObject.layer = 10;
              }
            }

            // Yields after every 5 transforms so that one pass is spread over several frames.
            if (numTransformsProcessed % 5 == 0) {
              yield return new WaitForEndOfFrame();
            }

            // Pauses partway through the list for as long as the local player is in space, and
            // resumes when they land.
            while ((PLNetworkManager.Instance.LocalPlayer != null) && PLNetworkManager.Instance.LocalPlayer.OnPlanet == false) {
              yield return new WaitForEndOfFrame();
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Day-tagged lights follow daytime, night-tagged lights follow nighttime, and all other lights
  /// are allowed.
  /// </summary>
  private bool LightShouldBeEnabled(Light inLight) {
    if (inLight.gameObject.CompareTag("PlanetDayLight")) {
      return !IsNighttime;
    } else if (inLight.gameObject.CompareTag("PlanetNightLight")) {
      return IsNighttime;
    }

    return true;
  }

  [HideInInspector()]
  public bool PlanetSurfaceVisible = false;
  [HideInInspector()]
  public bool PlanetLightsVisible = false;
  Collider[] SpaceColliders = null;

  public void SetPlanetLightsVisibility(bool inShowLights) {
    // Acts only when the requested state changes, and does nothing until InitAtHubID has filled
    // planetLights.
    if (PlanetLightsVisible != inShowLights && planetLights != null) {
      PlanetLightsVisible = inShowLights;

      PLInterior localInterior = null;
      // A cutscene volume's interior takes precedence over the local player's interior when
      // choosing whose lights stay on.
      if (PLCameraSystem.Instance.IsCameraControlledByCutscene() && PLCameraSystem.Instance.CurrentPlayingDirector_Volume != null && PLCameraSystem.Instance.CurrentPlayingDirector_Volume.MyInterior != null) {
        localInterior = PLCameraSystem.Instance.CurrentPlayingDirector_Volume.MyInterior;
      } else if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.CurrentInterior != null) {
        localInterior = PLNetworkManager.Instance.LocalPlayer.CurrentInterior;
      }

      foreach (Light light in planetLights) {
        if (light != null) {
          bool shouldOverrideActive = false;
          // Lights carrying PLSpecialLight are left unchanged.
          if (light.GetComponent<PLSpecialLight>() == null) {
            if (localInterior != null && localInterior.Lights != null) {
              foreach (Light localInteriorLight in localInterior.Lights) {
                if (localInteriorLight == light) {
                  shouldOverrideActive = true;
                  break;
                }
              }
            }

            // Evaluates as (inShowLights | shouldOverrideActive) && LightShouldBeEnabled, since |
            // binds tighter than &&. A day-tagged interior light at night therefore stays off:
            // (false | true) && false gives false.
            light.enabled = inShowLights | shouldOverrideActive && LightShouldBeEnabled(light);
          }
        }
      }
    }
  }

  public void SetPlanetSurfaceVisibility(bool inShowSurface, bool overrideLights = false) {
    // Acts only on a change; it includes inactive renderers and flares, and skips flares tagged
    // StatusLight.
    if (PlanetSurfaceVisible != inShowSurface) {
      Renderer[] renderers = PlanetRoot.GetComponentsInChildren<Renderer>(true);
      foreach (Renderer r in renderers) {
        r.enabled = inShowSurface;
      }
      ProFlare[] flares = PlanetRoot.GetComponentsInChildren<ProFlare>(true);
      foreach (ProFlare f in flares) {
        if (!f.CompareTag("StatusLight"))
          f.enabled = inShowSurface;
      }

      PlanetSurfaceVisible = inShowSurface;
    }
  }

  /// <summary>
  /// The two yields wait two frames after SpaceRoot is activated, then re-enable only the colliders
  /// whose own object is active.
  /// </summary>
  IEnumerator OneFrameDelayForSpaceColliders() {
    yield return 0;
    yield return 0;

    foreach (Collider c in SpaceColliders) {
      if (c != null && c.gameObject.activeSelf) {
        c.enabled = true;
      }
    }
  }

  public override void Update() {
    base.Update();

    bool isStaringAtAPlanet = false;

    // A cutscene volume whose teleport instance has no ship info counts as looking at a planet.
    if (PLCameraSystem.Instance.IsCameraControlledByCutscene() && (PLCameraSystem.Instance.CurrentPlayingDirector_Volume != null) && (PLCameraSystem.Instance.CurrentPlayingDirector_Volume.MyTLI != null)
            && (PLCameraSystem.Instance.CurrentPlayingDirector_Volume.MyTLI.MyShipInfo == null)) {
      isStaringAtAPlanet = true;
    }

    if (isStaringAtAPlanet ||
      (PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)) {
      SetPlanetSurfaceVisibility(true);
      // Surface lights are shown when the cutscene volume has no interior or the local player is
      // outside any interior.
      if (PLCameraSystem.Instance.IsCameraControlledByCutscene() && PLCameraSystem.Instance.CurrentPlayingDirector_Volume != null && PLCameraSystem.Instance.CurrentPlayingDirector_Volume.MyInterior == null) {
        SetPlanetLightsVisibility(true);
      } else if (PLNetworkManager.Instance.LocalPlayer.CurrentInterior == null) {
        SetPlanetLightsVisibility(true);
      } else {
        SetPlanetLightsVisibility(false);
      }
    } else {
      SetPlanetLightsVisibility(false);
      SetPlanetSurfaceVisibility(false);
    }

    // SpaceRoot is kept in the opposite state to the surface, so this block runs only when the two
    // match and a flip is needed. Space colliders are switched off before activation and turned
    // back on by OneFrameDelayForSpaceColliders; the collider list is cached the first time.
    if (SpaceRoot.activeSelf == PlanetSurfaceVisible) {
      bool spaceSurfaceCondition = !PlanetSurfaceVisible;
      if (spaceSurfaceCondition) {
        if (SpaceColliders == null)
          SpaceColliders = SpaceRoot.GetComponentsInChildren<Collider>();

        foreach (Collider c in SpaceColliders) {
          if (c != null) {
            c.enabled = false;
          }
        }
      }

      // Update Objects
      SpaceRoot.SetActive(spaceSurfaceCondition);

      if (spaceSurfaceCondition) {
        StartCoroutine(OneFrameDelayForSpaceColliders());
      }
    }

    // Repositions the planet only after the starmap has been closed for at least 2 consecutive
    // frames; opening the starmap resets the count.
    if (SpaceRoot.activeSelf && ExteriorPlanet != null && PLCameraSystem.GetACamera() != null) {
      if (!PLStarmap.Instance.IsActive) {
        Frames_StarmapIsNotActive++;
      } else {
        Frames_StarmapIsNotActive = 0;
      }

      if (Frames_StarmapIsNotActive >= 2) {
        Vector3 pos = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
        // While the player is on the planet, the player ship's exterior replaces the main camera
        // as the anchor.
        if ((PLNetworkManager.Instance.LocalPlayer != null) && (PLNetworkManager.Instance.LocalPlayer.OnPlanet == true) && (PLEncounterManager.Instance.PlayerShip != null)) {
          pos = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
        }
        // With a modifier of 1, the planet sits 5500 units along +z from the anchor, plus the
        // seeded offset.
        ExteriorPlanet.transform.position = pos + new Vector3(0, 0, (5500 * Planet_InSpace_DistModifier)) + planetPosOffset;

        float scale = (1200 * Planet_InSpace_DistModifier);
        if (PLEncounterManager.Instance.GetCPEI() != null) {
          // Adds 20 × (sector ID mod 20), from 0 to 380; for sector 47 that is 20 × 7 = 140,
          // giving a scale of 1340.
          scale += 20 * (PLEncounterManager.Instance.GetCPEI().GetSectorID() % 20);
        }
        ExteriorPlanet.transform.localScale = Vector3.one * scale;

        if ((PLEncounterManager.Instance.GetCPEI() != null) && (ExteriorPlanetRenderer != null)) {
          // The ambient colour is 5 percent of the encounter's fog colour.
          ExteriorPlanetRenderer.material.SetColor("_AmbientColor", PLEncounterManager.Instance.GetCPEI().GetFogColor(true) * 0.05f);
        }

        Vector3 lookNormal = (pos - ExteriorPlanet.transform.position).normalized;

        if (ExteriorPlanet != null) {
          // Turns the planet to face the anchor, with an extra -90 degree tilt about the x axis.
          ExteriorPlanet.transform.localRotation = Quaternion.AngleAxis(-90f, Vector3.right) * PLGlobal.SafeLookRotation(lookNormal);
        }
      }
    }
  }

  int Frames_StarmapIsNotActive = 0;

  public override void OnGUI() {
    base.OnGUI();
  }
}
