/*
 * Handles a crewed ship's own state: whether the exterior or the interior is drawn, the side
 * effects of damage, the captain's chair and ammo clip RPCs, cleanup when the ship is destroyed,
 * and its network state sync. The Show/Hide methods flip ShowingExterior and the renderers, lights
 * and interior roots together, and ShouldShowExteriorComponents reads that flag. TakeDamage passes
 * damage to the base class and then uses the system damage it returns to add fires, camera shake,
 * light dimming, sparks and radiation. OnPhotonSerializeView writes and reads one fixed field
 * order. For several fields the receiving side skips the incoming value for a short time after a
 * local change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase {
  public PLShipInfo() {
  }

  public float EngineThrustFactor = 1f;
  public List<Light> InteriorShipLights = new List<Light>();
  public List<Light> EndGameSequence_InteriorShipLights = new List<Light>();
  [HideInInspector]
  private  ObscuredInt fBCrateSupply = 0;
  [HideInInspector]
  private  ObscuredInt fBCrateSupplyMax = 10;
  public int SpawnID = -1;

  public override bool ShouldShowExteriorComponents() {
    if (ShowingExterior) {
      return true;
    }
    return PLNetworkManager.Instance.ViewedPawn != null
        && PLCameraSystem.Instance.GetModeString() == "LocalPawn"
        && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this;
  }

  public int CountNonNullFires() {
    int count = 0;
    foreach (var fire in AllFires.Values) {
      if (fire != null) {
        count++;
      }
    }
    return count;
  }

  public bool IsGoodFireLoc(Vector3 inPos) {
    var pge = PLPathfinder.GetInstance().GetPGEforTLIAndPosition(MyTLI, inPos);
    var navGraph = pge.Graph as Pathfinding.NavGraph;
    Pathfinding.NNInfoInternal nnInfo = navGraph.GetNearest(inPos);
    if (nnInfo.node != null) {
      Vector3 pos = (Vector3)nnInfo.node.position;
      pos.y += 0.2f;
      if (PLGlobal.LineOfSight(inPos, pos, false, true, 0.1f)
          && PLGlobal.LineOfSight(pos, inPos, false, true, 0.1f)) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// One constraint object, reused by every fire-spawn attempt in TakeDamage; its fields are set
  /// again on each use.
  /// </summary>
  private Pathfinding.NNConstraint myPGEConstraint = new Pathfinding.NNConstraint();
  private List<Transform> LiarsDice_SitPositions = new List<Transform>();
  /// <summary>
  /// Keyed by fire ID. Entries can still be here after their fire has been destroyed, which is why
  /// CountNonNullFires checks each value.
  /// </summary>
  public  Dictionary<int, PLFire> AllFires = new Dictionary<int, PLFire>();
  private List<PLFakeWall> m_FakeWalls = new List<PLFakeWall>();
  public  bool ShowingExterior = true;
  public  bool ShipOSIsBooted = true;
  public  bool WarpDriveIsPrimed = true;
  public  bool CrewControlEnabled = true;
  public  int CaptainsChairPlayerID = -1;
  public  float LocalRequestedChangeToCaptainsChairTime = -100f;
  private bool AlarmsArePlaying = true;
  private bool FirstVistedSector = true;
  public Dictionary<Transform, PLRoomArea> SysInstUI_SubTransformRoomAreas = new Dictionary<Transform, PLRoomArea>();
  private string CurrentCachedDialogueTextLeft = "";
  private string CurrentCachedDialogueTextRight = "";
  private List<DisplayHailTargetChoice> AllDisplayedHailTargetChoices = new List<DisplayHailTargetChoice>();
  private List<DisplayResearchTalentChoice> AllDisplayedResearchTalentChoices = new List<DisplayResearchTalentChoice>();
  private List<CargoObjectDisplay> CargoObjectDisplays = new List<CargoObjectDisplay>();
  private List<CargoObjectDisplay> HiddenCargoObjectDisplays = new List<CargoObjectDisplay>();
  public  bool AutoTarget = true;
  /// <summary>
  /// Timestamps start at float.MinValue so that "time since last change" checks pass the first time
  /// they run.
  /// </summary>
  public  float LastCaptainAutoTargetLocallyChangedTime = float.MinValue;
  public List<PLPlayerDroppedItem> AllPlayerDroppedItems = new List<PLPlayerDroppedItem>();
  public  float LastLocalSalvageCompIDChangedTime = float.MinValue;
  public  float LastLocalSalvageShipIDChangedTime = float.MinValue;
  public  float LastLocalEngUpgradeCompIDChangedTime = float.MinValue;
  private StringBuilder newDialogueTextLeft = new StringBuilder();
  private StringBuilder newDialogueTextRight = new StringBuilder();
  private string lastDisplayedDialogueLeftCache = "";
  private string lastDisplayedDialogueRightCache = "";
  private int timeLinedUpToSingleWarpTarget_CachedTargetID = -1;
  private float LastFireDoSystemDamageTime = float.MinValue;
  private List<GameObject> SysInstUIRoots = new List<GameObject>();
  private bool SysInstUIRootVisible = true;
  private int m_InteriorLocID = -1;
  private List<GameObject> MyCreatedPlayers = new List<GameObject>();
  private string LastShipRenderedName = "";
  private float LastShipRenderTime = float.MinValue;
  private int m_NormalBootTimeMs = 3000;
  private int m_NormalWarpPrimeTimeMs = 1000;
  private float m_LastNetworkSyncScreensTime = float.MinValue;
  public int LastDishRotationNetUpdateMs = int.MinValue;
  public int LastBeginBlindWarpServerTime = int.MinValue;
  private List<Image> DialogueOutlines = new List<Image>();
  public int LastIsCursorOverAtomizerTime = int.MinValue;
  private bool Lights_OnSFX = true;
  public int SensorDishControllerPlayerID = -1;
  private float LightAlpha = 1f;
  public float CollectingScrapTimerMax = 2f;
  protected float LastIntruderAlarmStartedTime = float.MinValue;
  protected float LastIntruderAlarmCheckedTime = float.MinValue;
  private List<PLHailTarget> m_AllHailingTargets = new List<PLHailTarget>();
  private List<PLSysInstPowerBarUI> AllSysIntPowerBars = new List<PLSysInstPowerBarUI>();
  private List<PLShipInfoBase> sortedShips = new List<PLShipInfoBase>();
  private List<PLShipComponent> m_CachedUpgradableComponents = new List<PLShipComponent>();
  private List<PLShipComponent> m_CachedSalvageableComponents = new List<PLShipComponent>();
  /// <summary>
  /// The six material counts and their last-edit times are parallel arrays that share one index.
  /// </summary>
  public  int[] CachedResearchMaterials = new int[6];
  public  float[] CachedResearchMaterials_LastEditTime = new float[6];
  private float LastLockerAnimTime = float.MinValue;
  private enum CloakingScreenStatusLabelMode {
    NEEDS_POWER,
    SHIELDS_LESS_50,
    ACTIVE,
    PRIMING,
    READY,
    INACTIVE,

    /// <summary>
    /// MAX is the "nothing cached yet" value, so the first real status always differs from the
    /// cached one.
    /// </summary>
    MAX
  };
  private int cachedTractorBeamCurrentTargetID = -1;
  private CloakingScreenStatusLabelMode cachedCloakingScreenStatusLabelMode = CloakingScreenStatusLabelMode.MAX;
  public static bool hasPlayedCloakOn = false;
  public static bool hasPlayedCloakPower = false;

  /// <summary>
  /// Static, so the list is shared by every ship instance.
  /// </summary>
  private static List<PLShipInfo> AllShipInfosWithInteriors = new List<PLShipInfo>();

  public virtual void OnIsNewStartingShip() {
  }

  public virtual void CreateDefaultItemsForEnemyBotPlayer(PLPlayer inPlayer) {
    // The roll's upper bound shrinks as chaos rises. For example, ChaosLevel 5 with a random value
    // of 0.5 gives 500 - 150 = 350, so the roll falls in [0,350) and each of the first five
    // brackets has a 10/350 chance. With ChaosLevel 0 the range is [0,500).
    int itemRoll = UnityEngine.Random.Range(0, (int)((float)0x1f4 - Mathf.Round((float)PLServer.Instance.ChaosLevel * 60f * UnityEngine.Random.value)));
    // The item level is random in 0..round(0.8*ChaosLevel); ChaosLevel 5 gives at most 4.
    int itemLevel = (int)Mathf.Round((float)PLServer.Instance.ChaosLevel * 0.8f * UnityEngine.Random.value);
    if (itemRoll < 10) {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 0x1a, 0, itemLevel, 1);
    } else if (itemRoll < 20) {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 9, 0, itemLevel, 1);
    } else if (itemRoll < 30) {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 0x19, 0, itemLevel, 1);
    } else if (itemRoll < 40) {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 0x0c, 0, itemLevel, 1);
    } else if (itemRoll < 50) {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 8, 0, itemLevel, 1);
    } else if (itemRoll < 100) {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 7, 0, itemLevel, 1);
    } else if (itemRoll < 150) {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 10, 0, itemLevel, 1);
    } else if (itemRoll < 200) {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 11, 0, itemLevel, 1);
    } else {
      inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 2, 0, itemLevel, 1);
    }
    // Whatever was rolled, these two items are always added after it, with counts 2 and 3 and the
    // same level.
    inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 3, 0, itemLevel, 2);
    inPlayer.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 4, 0, itemLevel, 3);
  }

  protected  override bool InertiaRotationDampingDisabled() {
    if (StartupSwitchBoard != null) {
      // Damping stays off until the startup switchboard reports COMPLETE. A ship with no
      // switchboard always returns false.
      return !StartupSwitchBoard.GetLateStatus(SwitchWiringLate.COMPLETE);
    }
    return false;
  }

  public override void AboutToBeDestroyed() {
    base.AboutToBeDestroyed();
    if (MyTLI != null) {
      MyTLI.AboutToBeDestroyed();
    }
    // On the master only: once a player ship's hull has reached zero and ironman mode has been
    // active for more than 5 seconds, the save is deleted.
    if (PhotonNetwork.isMasterClient
        && GetIsPlayerShip()
        && MyStats != null
        && MyStats.HullCurrent <= 0f
        && PLServer.Instance != null
        && (float)PLServer.Instance.IronmanMode_ActiveTime > 5f) {
      PLSaveGameIO.Instance.DeleteSaveGame();
    }
    if (PhotonNetwork.isMasterClient
        && PLServer.Instance != null
        && !CrewDeath_Processed
        && GetIsPlayerShip()
        && MyStats != null
        && MyStats.HullCurrent <= 0f) {
      // The flag is set before the RPC, so OnCrewDeath is broadcast once even if this method runs
      // again.
      CrewDeath_Processed = true;
      PLServer.Instance.photonView.RPC("OnCrewDeath", PhotonTargets.All);
    }
    if (IsPlayingResearchProgressSFX) {
      PLMusic.PostEvent("stop_sx_ship_generic_research_progress", ResearchWorldRoot.gameObject);
    }
    // Clears the ship controller and turret controllers 0 through 4.
    SetShipControllerID(-1);
    SetTurretControllerID(0, -1);
    SetTurretControllerID(1, -1);
    SetTurretControllerID(2, -1);
    SetTurretControllerID(3, -1);
    SetTurretControllerID(4, -1);
    if (ShipRoot != null) {
      UnityEngine.Debug.Log(ShipRoot.name + ": AboutToBeDestroyed()");
    }
    if (PLServer.Instance != null) {
      foreach (PLPlayer player in PLServer.Instance.AllPlayers) {
        if (!(player == null)
            && player.GetPawn() != null
            && MyTLI != null
            && player.SubHubID == MyTLI.SubHubID) {
          // A pawn is destroyed by its owner: bot pawns by the master, and the local player's own
          // pawn by this client. Only players in this ship's sub-hub are affected.
          if (PhotonNetwork.isMasterClient && player.IsBot) {
            PhotonNetwork.Destroy(player.GetPawn().photonView);
            UnityEngine.Debug.Log("destroying bot pawn - PID: " + player.GetPlayerID());
          } else if (player == PLNetworkManager.Instance.LocalPlayer) {
            PhotonNetwork.Destroy(player.GetPawn().photonView);
          }
        }
      }
    }
    Destroy(InteriorStatic);
    Destroy(InteriorDynamic);
    if (MyScreenBase != null && MyScreenBase.ScreenRoot != null) {
      Destroy(MyScreenBase.ScreenRoot.gameObject);
    }
    MyCreatedPlayers.Clear();
  }

  protected virtual void HideExteriorMeshRenderer() {
    if (ExteriorMeshRenderer != null) {
      // The main hull mesh stays enabled but only casts shadows, so the exterior shadow remains
      // while the interior is shown.
      ExteriorMeshRenderer.enabled = true;
      ExteriorMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
    }
  }

  public void ShowInterior() {
    if ((bool)PLNetworkManager.Instance.IsInternalBuild) {
      UnityEngine.Debug.Log("ShowInterior");
    }
    ShowingExterior = false;
    foreach (MeshRenderer mr in ExteriorRenderers) {
      // Shield-tagged renderers and the main hull mesh are skipped here. HideExteriorMeshRenderer
      // then sets the main mesh to shadows only.
      if (mr.tag != "Shield" && mr != ExteriorMeshRenderer) {
        mr.enabled = false;
      }
    }
    HideExteriorMeshRenderer();
    if (ExteriorShipLights != null) {
      foreach (Light l in ExteriorShipLights) {
        l.enabled = true;
      }
    }
    // The interior roots are activated last, and only if they are inactive.
    if (!InteriorStatic.activeSelf) {
      InteriorStatic.SetActive(true);
    }
    if (!InteriorDynamic.activeSelf) {
      InteriorDynamic.SetActive(true);
    }
  }

  public override void OnCalculateStatsFinal(PLShipStats inStats) {
    if (StartupSwitchBoard != null
        && !StartupSwitchBoard.GetLateStatus(SwitchWiringLate.SHIELDS)) {
      // Shields do not recharge until the SHIELDS switch is wired.
      inStats.ShieldsChargeRate = 0f;
    }
    if (InWarp) {
      // Warp multiplies the charge rate by ten. This runs after the switchboard check, so a zeroed
      // rate stays zero.
      inStats.ShieldsChargeRate *= 10f;
      inStats.ShieldsChargeRateMax *= 10f;
    }
  }

  [PunRPC]
  public void DoClaimRemovedVisuals() {
    LastClaimRemovedTime = Time.time;
  }

  public void HideExterior() {
    ShowingExterior = false;
    foreach (MeshRenderer mr in ExteriorRenderers) {
      // Unlike ShowInterior, this leaves the main hull mesh alone and turns the exterior lights
      // off.
      if (mr.tag != "Shield" && mr != ExteriorMeshRenderer) {
        mr.enabled = false;
      }
    }
    if (ExteriorShipLights != null) {
      foreach (Light l in ExteriorShipLights) {
        l.enabled = false;
      }
    }
  }

  public void ShowExterior() {
    if ((bool)PLNetworkManager.Instance.IsInternalBuild) {
      UnityEngine.Debug.Log("ShowExterior");
    }
    ShowingExterior = true;
    foreach (MeshRenderer mr in ExteriorRenderers) {
      // Every non-shield renderer is turned on here, including the main hull mesh, which the next
      // block also sets back to full shadow casting.
      if (mr.tag != "Shield") {
        mr.enabled = true;
      }
    }
    if (ExteriorShipLights != null) {
      foreach (Light l in ExteriorShipLights) {
        l.enabled = true;
      }
    }
    if (ExteriorMeshRenderer != null) {
      ExteriorMeshRenderer.enabled = true;
      ExteriorMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }
    // The Exterior root is reactivated in case it was deactivated elsewhere.
    if (!Exterior.activeSelf) {
      Exterior.SetActive(true);
    }
  }

  public override Vector3 GetShipSoundEffectLocation() {
    if (InteriorDynamic != null) {
      return InteriorDynamic.transform.position;
    }
    return base.GetShipSoundEffectLocation();
  }

  public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID) {
    // In god mode the base damage logic is skipped entirely and the method returns 0.
    if (!IsGodModeActive) {
      float realDmgTakenAsSystemDamage = base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
      // Example of the shake: dmg 1000 with 50 system damage gives 0.06 + 0.45 = 0.51.
      float cameraShake = dmg * 0.00006f;
      cameraShake += realDmgTakenAsSystemDamage * 0.009f;
      if (PhotonNetwork.isMasterClient) {
        if (dmgType == EDamageType.E_FIRE || dmgType == EDamageType.E_SYSTEM_DAMAGE) {
          // The master only rolls for a fire on fire or system damage above 5, with oxygen present
          // and fewer than 20 live fires. The chance is round(sys*0.25)/20: 20 system damage gives
          // 5/20 = 25%, and 80 or more makes it certain.
          if (realDmgTakenAsSystemDamage > 5f
          && MyStats.OxygenLevel > 0f
          && UnityEngine.Random.Range(0, 20) < Mathf.RoundToInt(realDmgTakenAsSystemDamage * 0.25f)
          && CountNonNullFires() < 20) {
            var pge = PLPathfinder.GetInstance().GetPGEforShip(this);
            if (pge != null) {
              // The search is limited to walkable nodes in the graph's largest connected area, so
              // a fire is not placed in a pocket that cannot be reached.
              myPGEConstraint.constrainWalkability = true;
              myPGEConstraint.walkable = true;
              myPGEConstraint.graphMask = PLBot.GetContraintForPGE(ref myPGEConstraint, pge).graphMask;
              myPGEConstraint.area = (int)pge.LargestAreaIndex;
              myPGEConstraint.constrainArea = true;
              Vector3 randomPoint = new Vector3(UnityEngine.Random.Range(pge.Graph.forcedBounds.min.x, pge.Graph.forcedBounds.max.x), UnityEngine.Random.Range(pge.Graph.forcedBounds.min.y, pge.Graph.forcedBounds.max.y), UnityEngine.Random.Range(pge.Graph.forcedBounds.min.z, pge.Graph.forcedBounds.max.z));
              var nnInfo = pge.Graph.GetNearest(randomPoint, myPGEConstraint);
              // The random point is taken within the graph bounds and snapped to the nearest valid
              // node. The fire goes 0.33 below that node, and its ID comes from the server's
              // counter.
              if (nnInfo.node != null && nnInfo.node.Area == pge.LargestAreaIndex) {
                PLServer.Instance.photonView.RPC("ClientCreateFireAtLoc", PhotonTargets.All, new object[] { ShipID, (Vector3)(nnInfo.node.position) - (Vector3.up * 0.33f), PLServer.Instance.ServerFireIDCounter++ });
              }
            }
          }
        }
      }
      // A collision over 100 damage on a player ship, caused by a human pilot on team 0 who is not
      // the captain, notifies the captain. The notification expires about 6 seconds after the
      // server's current time.
      if (GetIsPlayerShip()
          && PhotonNetwork.isMasterClient
          && dmgType == EDamageType.E_COLLISION
          && dmg > 100f) {
        PLPlayer player = PLServer.Instance.GetPlayerFromPlayerID(CurrentShipControllerPlayerID);
        if (player != null && player.TeamID == 0 && !player.IsBot) {
          PLPlayer captain = PLServer.Instance.GetCachedFriendlyPlayerOfClass(PlayerClasses.Captain);
          if (captain != null && player != captain) {
            PLServer.Instance.photonView.RPC("AddNotificationLocalize", captain.GetPhotonPlayer(), new object[] { "[PL] has damaged the ship in a collision", player.GetPlayerID(), PLServer.Instance.GetEstimatedServerMs() + 6000, true });
          }
        }
      }
      // Dims the interior lights. For example, 100 system damage and 500 raw damage give 0.35 +
      // 0.5 = 0.85, so the alpha is 0.15.
      LightAlpha = 1f - Mathf.Clamp01((realDmgTakenAsSystemDamage * 0.0035f) + (dmg * 0.001f));
      foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns) {
        if (pawn != null && pawn.CurrentShip == this) {
          pawn.CameraShake = cameraShake;
          if (pawn == PLNetworkManager.Instance.MyLocalPawn) {
            for (int i = 0; i < InteriorShipLights.Count; i++) {
              Light l = InteriorShipLights[i];
              // Each active light sparks with probability sys*0.001, so 100 system damage gives
              // 10% per light. Sparks happen only on the local client's own pawn.
              if (l != null && l.isActiveAndEnabled && UnityEngine.Random.value < (realDmgTakenAsSystemDamage * 0.001f)) {
                PLGameStatic.Instance.PlayShipSparksAtLoc(l.transform.position);
                PLMusic.PostEvent("play_sx_wastedwing_spark_explosion", l.gameObject);
              }
            }
          }
          if (attackingShip != null && attackingShip.HasModifier(EShipModifierType.IRRADIATED) && realDmgTakenAsSystemDamage > 5f) {
            // Radiation from an irradiated attacker is capped at 0.5 per hit; 100 system damage
            // adds 0.3.
            pawn.Radiation += Mathf.Clamp(realDmgTakenAsSystemDamage * 0.003f, 0f, 0.5f);
          }
        }
      }
      return realDmgTakenAsSystemDamage;
    }
    return 0f;
  }

  [PunRPC]
  public void AttemptToSitInCaptainsChair(int playerID) {
    PLPlayer player = PLServer.Instance.GetPlayerFromPlayerID(playerID);
    // A request for -1 always empties the chair. Otherwise the request succeeds only when the
    // chair is empty or the requester is a captain, which lets a captain take the chair over.
    if (playerID == -1) {
      CaptainsChairPlayerID = -1;
    } else if (CaptainsChairPlayerID == -1 || player != null && player.GetClassID() == PlayerClasses.Captain) {
      CaptainsChairPlayerID = playerID;
    }
  }

  [PunRPC]
  public void PlayerRequestsAmmoClip(int ammoRefillID, PhotonMessageInfo pmi) {
    PLPlayer player = PLServer.GetPlayerForPhotonPlayer(pmi.sender);
    // The sender is taken from the Photon message and not from a parameter. The index is
    // bounds-checked against MyAmmoRefills.
    if (player != null && ammoRefillID >= 0 && MyAmmoRefills.Length > ammoRefillID) {
      PLAmmoRefill ammoRefill = MyAmmoRefills[ammoRefillID];
      if (ammoRefill != null && ammoRefill.ClipAvailable) {
        // The clip is marked taken before the item is given, so a second request for it finds
        // ClipAvailable false.
        ammoRefill.ClipAvailable = false;
        player.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 31, 0, 0, -1);
      }
    }
  }

  public virtual void DoNukeLaunch(int inTargetShipID, PLNuclearDevice device) {
    GameObject spawnedObj = PhotonNetwork.Instantiate("NetworkPrefabs/Nuke", NukeProjPoint.position, NukeProjPoint.rotation, 0);
    spawnedObj.transform.rotation = NukeProjPoint.rotation;
    spawnedObj.GetComponent<PLNuke>().TargetShipID = inTargetShipID;
    spawnedObj.GetComponent<PLNuke>().OwnerShipID = ShipID;
    spawnedObj.GetComponent<PLNuke>().Range = device.Range;
    spawnedObj.GetComponent<PLNuke>().MaxDamage = device.MaxDamage;
    // Target, owner, range and damage are set on the spawned nuke first and then sent in one full
    // sync, so other clients receive the configured values.
    spawnedObj.GetComponent<PLNuke>().SendFullSyncToOthers();
    PLMusic.PostEvent("play_ship_generic_weapon_nuke_shoot", spawnedObj);
  }

  public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
    base.OnPhotonSerializeView(stream, info);
    // The reading branch below must consume values in exactly this order and with these types. Any
    // change to one side has to be mirrored on the other.
    if (stream.isWriting) {
      stream.SendNext(WarpDriveIsPrimed);
      stream.SendNext(ShipOSIsBooted);
      stream.SendNext(CrewControlEnabled);
      stream.SendNext(AutoTarget);
      stream.SendNext(BlindJumpUnlocked);
      stream.SendNext(TeamID);
      stream.SendNext(LastBeginBlindWarpServerTime);
      stream.SendNext(WarpTravelDist);
      stream.SendNext(CaptainsChairPlayerID);
      stream.SendNext(SalvageComp_ID);
      stream.SendNext(UpgradeComp_ID);
      // The uint hash is sent as an int and cast back to uint on receipt.
      stream.SendNext((int)m_WeapUpgrade_PawnItemInLockerHash);
      stream.SendNext(InteriorLocID);
      if (MyTLI != null) {
        stream.SendNext(MyTLI.SubHubID);
      } else {
        // -1 means "no sub-hub"; the receiver ignores it.
        stream.SendNext(-1);
      }
      stream.SendNext(TargetHailTargetID);
      int sendFrequency = 5;
      if (GetIsPlayerShip()) {
        sendFrequency = 2;
      }
      // The power, ammo and sensor dish block is sent at random, on about 1 in 5 updates, or 1 in
      // 2 for player ships. A leading bool tells the receiver whether the block follows.
      if (UnityEngine.Random.Range(0, sendFrequency) == 0) {
        stream.SendNext(true);
        // Exactly 16 conduit values are always written, with zeros when the array is null, so the
        // reader can always take 16.
        for (int i = 0; i < 16; i++) {
          if (PowerPercent_SysIntConduits != null) {
            stream.SendNext(PowerPercent_SysIntConduits[i]);
          } else {
            stream.SendNext(0f);
          }
        }
        // Only non-null refills are counted and sent, each as a supply and clip pair.
        int ammoRefillLength = 0;
        for (int i = 0; i < MyAmmoRefills.Length; i++) {
          if (MyAmmoRefills[i] != null) {
            ammoRefillLength++;
          }
        }
        stream.SendNext(ammoRefillLength);
        for (int i = 0; i < MyAmmoRefills.Length; i++) {
          if (MyAmmoRefills[i] != null) {
            stream.SendNext(MyAmmoRefills[i].SupplyAmount);
            stream.SendNext(MyAmmoRefills[i].ClipAvailable);
          }
        }
        stream.SendNext(SensorDishTargetShipID);
        stream.SendNext(SensorDishControllerPlayerID);
      } else {
        stream.SendNext(false);
      }
    } else {
      try {
        WarpDriveIsPrimed = (bool)stream.ReceiveNext();
        ShipOSIsBooted = (bool)stream.ReceiveNext();
        CrewControlEnabled = (bool)stream.ReceiveNext();
        bool autoTarget = (bool)stream.ReceiveNext();
        // Incoming values are ignored for a short window after a local change, so the local edit
        // is not overwritten before the owner reports it. The window is 2 seconds here and 2.75
        // seconds for the captain's chair.
        if (Time.time - LastCaptainAutoTargetLocallyChangedTime > 2f) {
          AutoTarget = autoTarget;
        }
        BlindJumpUnlocked = (bool)stream.ReceiveNext();
        TeamID = (int)stream.ReceiveNext();
        LastBeginBlindWarpServerTime = (int)stream.ReceiveNext();
        WarpTravelDist = (float)stream.ReceiveNext();
        int captainsChairPlayerIDRecv = (int)stream.ReceiveNext();
        if (Time.time - LocalRequestedChangeToCaptainsChairTime > 2.75f) {
          CaptainsChairPlayerID = captainsChairPlayerIDRecv;
        }
        int salvageCompIDRecv = (int)stream.ReceiveNext();
        if (Time.time - LastLocalSalvageCompIDChangedTime > 2f) {
          SalvageComp_ID = salvageCompIDRecv;
        }
        int upgradeCompIDRecv = (int)stream.ReceiveNext();
        if (Time.time - LastLocalEngUpgradeCompIDChangedTime > 2f) {
          UpgradeComp_ID = upgradeCompIDRecv;
        }
        int weapAddonComp_itemInLockerHashRecv = (int)stream.ReceiveNext();
        m_WeapUpgrade_PawnItemInLockerHash = (uint)weapAddonComp_itemInLockerHashRecv;
        InteriorLocID = (int)stream.ReceiveNext();
        int currentSubHubID = (int)stream.ReceiveNext();
        if (currentSubHubID != -1 && MyTLI != null) {
          MyTLI.SubHubID = currentSubHubID;
        }
        TargetHailTargetID = (int)stream.ReceiveNext();
        bool hadSentPowerInfo = (bool)stream.ReceiveNext();
        if (hadSentPowerInfo) {
          for (int i = 0; i < 16; i++) {
            float recvVal = (float)stream.ReceiveNext();
            // Each conduit has its own 1 second local-change window. The value is still read even
            // when it is discarded, so the stream stays aligned.
            if (PowerPercent_SysIntConduits != null && Time.time - m_SysIntConduit_LocalChangeTime[i] > 1f) {
              PowerPercent_SysIntConduits[i] = recvVal;
            }
          }
          int ammoRefillLength = (int)stream.ReceiveNext();
          for (int i = 0; i < ammoRefillLength; i++) {
            float ammoSupplyAmount = (float)stream.ReceiveNext();
            bool ammoClipAvailable = (bool)stream.ReceiveNext();
            // Pairs are applied by position in the local array. Extra pairs are read and dropped,
            // which keeps the stream aligned.
            if (MyAmmoRefills.Length > i && MyAmmoRefills[i] != null) {
              MyAmmoRefills[i].SupplyAmount = ammoSupplyAmount;
              MyAmmoRefills[i].ClipAvailable = ammoClipAvailable;
            }
          }
          SensorDishTargetShipID = (int)stream.ReceiveNext();
          int sensorDishControllerPlayerIDRecv = (int)stream.ReceiveNext();
          // The remote controller ID is accepted when the local player is not the current
          // controller, or when 15 unscaled seconds have passed since the local change.
          if (SensorDishControllerPlayerID != (int)PLNetworkManager.Instance.LocalPlayerID || Time.unscaledTime - SensorDish_ControllerLocalChangeTime > 15f) {
            SensorDishControllerPlayerID = sensorDishControllerPlayerIDRecv;
          }
        }
      } catch (InvalidCastException) {
      }
    }
  }
}
