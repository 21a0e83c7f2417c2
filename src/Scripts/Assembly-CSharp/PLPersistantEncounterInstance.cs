/*
 * Builds and runs one sector encounter. InitGame seeds the skybox, fog, light, planet and
 * asteroids from the galaxy seed and hub ID, then starts coroutines that place mines and scrap
 * and, on the master client, instantiate ships from the server's persistent ship list (AllPSIs).
 * PlayerEnter fills that list with seeded rolls and sets PlayerInEncounter, which gates the
 * per-frame timers, music, ambience and reinforcement logic in Update. OnEndWarp starts
 * DelayedSetup, which numbers scene pickups and restores their state from MyPersistantData by
 * those numbers. PlayerLeave undoes the visit by destroying level objects and non-player ships.
 * The many virtual hooks return neutral defaults for subclasses to override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Adds per-sector state to PLEncounterInstance that outlives a visit: picked-up flags and object
/// health go in MyPersistantData, and ships go in PLServer.Instance.AllPSIs. The virtual render and
/// camera hooks near the end return defaults, such as 1f multipliers, true layer flags and zero
/// overrides, that subclasses replace.
/// </summary>
public class PLPersistantEncounterInstance : PLEncounterInstance
{
    public float[] HullHealth;
    public bool HasPlanet;
    /// <summary>
    /// Setup gives this a random planet on about half of the seeds and null on the rest.
    /// ClearLevelObjects sets it back to null when the player leaves.
    /// </summary>
    public PLPlanetInfo ScenarioPlanetInfo;
    public Vector3 Position;
    public Material m_SkyboxMaterial;
    public Color m_FogColor;
    public float m_FogAmt;
    public float m_FogMaxAmt;
    public float m_FogMultiplier;
    /// <summary>
    /// Holds a Time.time stamp for the reinforcement roll in Update. Update stores it with up to 15
    /// s of jitter either way, so the 20 s gate opens at uneven intervals.
    /// </summary>
    private float LastDynamicShipSpawnTime;
    /// <summary>
    /// Counts the reinforcements spawned by this instance. Update uses it to raise the chance of
    /// skipping a roll and to push ship picks toward heavier hulls. Only Update changes it, by
    /// incrementing it; PlayerLeave does not reset it.
    /// </summary>
    private int DynamicShipsSpawned;
    protected bool hasPlanetVisuals;
    /// <summary>
    /// Makes the scene spawner search run once per visit. PlayerLeave clears it and destroys
    /// MyCreatedPlayers only while it is set.
    /// </summary>
    private bool SpawnedBandits;
    private bool SpawnedCrystals;
    /// <summary>
    /// InitGameCustomLoadFunction looks this up by the scene object name "StormPS". Update then
    /// moves it to the player ship exterior every frame so the particle effect follows the ship.
    /// </summary>
    private GameObject StormPS;
    private PLAABB m_SpaceInteriorAABB;
    protected PLRace m_race;
    private bool m_DistressSignalActive;
    /// <summary>
    /// Seconds since the player entered. Update sets it back to 0 on any frame where
    /// PlayerInEncounter is false; the 2 s spawner delay reads it.
    /// </summary>
    protected float TimePlayerInEncounter;
    /// <summary>
    /// Grows only while the player ship exists and is out of warp, and drops to 0 otherwise.
    /// Because of that, every warp restarts the 90 s grace period before reinforcements can arrive.
    /// </summary>
    protected float TimePlayerInEncounterAfterWarp;
    public ESectorVisualIndication LoadedSectorType;
    /// <summary>
    /// The ambience state last sent to the audio system. Update posts play_ or stop_ only when the
    /// wanted state differs from this, so an event is posted once per change rather than every
    /// frame.
    /// </summary>
    private bool m_IsPlayingAmbience;

    /// <summary>
    /// When false, MusicUpdate skips the whole ship-based and planet-based branch, so only the
    /// sector-specific tracks (academy, abyss, tavern) can start.
    /// </summary>
    protected bool PlayShipBasedMusic = true;
    public List<PLSensorObject> MySensorObjects = new List<PLSensorObject>();
    /// <summary>
    /// Ships made by SpawnEnemyShip are added here. PlayerLeave empties the list without destroying
    /// its entries; the ships themselves are destroyed through
    /// PLEncounterManager.Instance.AllShips.
    /// </summary>
    public List<PLShipInfoBase> MyCreatedShipInfos = new List<PLShipInfoBase>();
    public List<PLPlayerDroppedItem_WithTLIData> AllPlayerDroppedItems = new List<PLPlayerDroppedItem_WithTLIData>();
    /// <summary>
    /// Holds spawned asteroids. ClearLevelObjects destroys everything in it. CreateAsteroids also
    /// reads its Count to push each new asteroid further out.
    /// </summary>
    public List<GameObject> LevelObjects = new List<GameObject>();
    /// <summary>
    /// Stored as an anti-cheat obscured int and converted implicitly. In this class it is only
    /// logged, by InitGameCustomLoadFunction.
    /// </summary>
    public ObscuredInt LevelID = 2;
    public bool ShouldEndWarpWithVelocity = true;
    /// <summary>
    /// Keeps picked-up flags and damageable object health across visits. Pickups are keyed by the
    /// PickupID that DelayedSetup gives each one by its position in the search order, so that order
    /// has to stay the same between loads for saved state to land on the right objects.
    /// </summary>
    public PLPersistantEncounterData MyPersistantData = new PLPersistantEncounterData();
    /// <summary>
    /// In space, Update adds this to PLGlobal.GetAmbientLightBoost() to form the ambient sky color.
    /// </summary>
    public Color m_AmbientColor = Color.black;
    /// <summary>
    /// Black means unset. InitGameCustomLoadFunction copies m_FogColor into it while it is still
    /// black, so a subclass can set it beforehand to keep its own color.
    /// </summary>
    protected Color m_FogColor2 = Color.black;
    protected float m_DirFog1Scale = 1f;
    protected float m_DirFog1Pow = 3f;
    protected float m_DirFog2Scale = 0.6f;
    protected float m_FogColor2DepthMin = 1f;
    protected float m_FogColorAmbientBrightness = 1f;
    /// <summary>
    /// Networked objects that PlayerLeave destroys through PhotonNetwork, but only while
    /// SpawnedBandits is set.
    /// </summary>
    public List<GameObject> MyCreatedPlayers = new List<GameObject>();
    public string SpaceAmbienceSFX = "space_ambience_generic";
    /// <summary>
    /// True from PlayerEnter until PlayerLeave. It gates the encounter timers, the default
    /// ambience, music, reinforcements and ambient lighting in Update.
    /// </summary>
    protected ObscuredBool PlayerInEncounter = false;
    /// <summary>
    /// InitGame sets this only when a server instance exists. DelayedSetup waits for it, and
    /// Update's spawner search needs it.
    /// </summary>
    protected ObscuredBool m_GameInitWithHubID = false;
    private ObscuredBool m_DisableShieldsInSector = false;
    /// <summary>
    /// An empty string turns ambience off. Any other value is used as the suffix of the "play_" and
    /// "stop_" audio events that Update and PlayerLeave post.
    /// </summary>
    protected string m_AmbienceSFXEvent = "";

    public bool DistressSignalActive
    {
        get
        {
            return this.m_DistressSignalActive;
        }
        set
        {
            this.m_DistressSignalActive = value;
        }
    }

    /// <summary>
    /// The property and its backing field convert implicitly between bool and the obscured type, so
    /// callers see a plain bool.
    /// </summary>
    public bool GameInitWithHubID
    {
        get
        {
            return this.m_GameInitWithHubID;
        }
        set
        {
            this.m_GameInitWithHubID = value;
        }
    }

    public bool DisableShieldsInSector
    {
        get
        {
            return this.m_DisableShieldsInSector;
        }
        set
        {
            this.m_DisableShieldsInSector = value;
        }
    }

    public PLAABB SpaceInteriorAABB
    {
        get
        {
            return this.m_SpaceInteriorAABB;
        }
        set
        {
            this.m_SpaceInteriorAABB = value;
        }
    }

    public PLRace Race
    {
        get
        {
            return this.m_race;
        }
        set
        {
            this.m_race = value;
        }
    }

    public bool HasPlanetVisualsInSpace
    {
        get
        {
            return this.hasPlanetVisuals;
        }
        set
        {
            this.hasPlanetVisuals = value;
        }
    }

    /// <summary>
    /// Passes straight to the base class; the field initialisers above supply every default.
    /// </summary>
    public PLPersistantEncounterInstance(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
    {
    }

    /// <summary>
    /// Null means this encounter has no extra save bytes. Subclasses that override it should also
    /// override UpdateFromAdditionalSaveData to read the same layout back.
    /// </summary>
    public virtual byte[] GetAdditionalSaveData()
    {
        return null;
    }

    public virtual void UpdateFromAdditionalSaveData(byte[] data)
    {
    }

    public virtual bool IsMainCameraLayerEnabled()
    {
        return true;
    }

    public virtual bool IsLocalPawnLayerEnabled()
    {
        return true;
    }

    /// <summary>
    /// A neutral multiplier of 1 for sensor range; subclasses return other values to scale it.
    /// </summary>
    public virtual float GetEMSensorMultiplier()
    {
        return 1f;
    }

    /// <summary>
    /// By default the main camera draws from 0.2 to 20000 units.
    /// </summary>
    public virtual void GetMainCameraLayerClipRanges(out float outNearPlane, out float outFarPlane)
    {
        outNearPlane = 0.2f;
        outFarPlane = 20000f;
    }

    /// <summary>
    /// The local pawn camera gets a shorter far plane of 200. Its near plane is 0.05 when XR is
    /// enabled and 0.02 otherwise, so geometry right in front of the viewer still draws on a
    /// desktop.
    /// </summary>
    public virtual void GetLocalPawnLayerClipRanges(out float outNearPlane, out float outFarPlane)
    {
        if (PLSteamVR_AllPlatforms.XRSettingsenabled)
        {
            outNearPlane = 0.05f;
        }
        else
        {
            outNearPlane = 0.02f;
        }
        outFarPlane = 200f;
    }

    public bool IsGameInitWithHubID()
    {
        return this.GameInitWithHubID;
    }

    /// <summary>
    /// Places a proximity mine at a marker's position and rotation and shrinks it to a fifth of the
    /// prefab's scale. The object is registered as a special encounter net object only if the
    /// prefab has a PLProximityMine; otherwise it stays in the scene unregistered.
    /// </summary>
    protected void CreateMineAtTransform(Transform transform)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ProximityMinePrefab, transform.position, transform.rotation);
        PLProximityMine component = gameObject.GetComponent<PLProximityMine>();
        gameObject.transform.localScale *= 0.2f;
        if (component != null)
        {
            PLSpecialEncounterNetObject.InitNewObject(component, this);
        }
    }

    /// <summary>
    /// Works like CreateMineAtTransform for scrap but keeps the prefab's scale.
    /// </summary>
    protected void CreateScrapAtTransform(Transform transform)
    {
        PLSpaceScrap component = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ScrapPrefab, transform.position, transform.rotation).GetComponent<PLSpaceScrap>();
        if (component != null)
        {
            PLSpecialEncounterNetObject.InitNewObject(component, this);
        }
    }

    /// <summary>
    /// The hub ID is ignored; every small asteroid goes into LevelObjects so ClearLevelObjects will
    /// destroy it.
    /// </summary>
    public void OnAsteroidCreated(GameObject inObj, int inHubID)
    {
        this.LevelObjects.Add(inObj);
    }

    /// <summary>
    /// Seeds the asteroid's child randomiser with GalaxySeed + hub ID, so every client builds the
    /// same layout for a sector. An object without PLRandomChildItem is not added to LevelObjects,
    /// so ClearLevelObjects will not destroy it.
    /// </summary>
    public void OnLargeAsteroidCreated(GameObject inObj, int inHubID)
    {
        PLRandomChildItem component = inObj.GetComponent<PLRandomChildItem>();
        if (component != null)
        {
            component.GenerateFromSeed((int)PLServer.Instance.GalaxySeed + inHubID);
            this.LevelObjects.Add(inObj);
        }
    }

    /// <summary>
    /// A seeded roll: with SecTypeScalar_AsteroidField at 1, a hub is an asteroid field when its
    /// first NextFloat is below 0.3, which is about 30% of hubs. A scalar of 2 raises the cutoff to
    /// 0.6. Returns false when no server exists.
    /// </summary>
    public static bool IsAsteroidFieldSector(int inHubID)
    {
        return !(PLServer.Instance == null) && new PLRand((int)PLServer.Instance.GalaxySeed + inHubID).NextFloat() < 0.3f * PLGlobal.Instance.Galaxy.GenerationSettings.SecTypeScalar_AsteroidField;
    }

    /// <summary>
    /// A sector that is not a field gets one large asteroid at the origin and no small ones. A
    /// field sector gets 100 small asteroids and no large one. All positions come from a PLRand
    /// seeded with GalaxySeed + hub ID, so clients agree on the layout.
    /// </summary>
    protected virtual void CreateAsteroids(int inHubID)
    {
        PLRand rand = new PLRand((int)PLServer.Instance.GalaxySeed + inHubID);
        int num = 0;
        if (!PLPersistantEncounterInstance.IsAsteroidFieldSector(inHubID))
        {
            // Each Euler component is a value in [-1, 1) times 360, so the rotation is random on
            // all three axes.
            float x = (float)(rand.NextDouble() * 2.0) - 1f;
            float y = (float)(rand.NextDouble() * 2.0) - 1f;
            GameObject inObj = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.AsteroidPrefab, Vector3.zero, Quaternion.Euler(new Vector3(x, y, (float)(rand.NextDouble() * 2.0) - 1f) * 360f));
            this.OnLargeAsteroidCreated(inObj, inHubID);
        }
        else
        {
            num += 100;
        }
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < num; i++)
        {
            // Sets the distance from the origin: 800 + 4 per existing level object + up to 4500.
            // For example, with 10 objects already created and a draw of 0.5 the radius is 800 +
            // 40 + 2250 = 3090. Since each asteroid adds to LevelObjects, later ones sit further
            // out.
            float num2 = 800f + (float)this.LevelObjects.Count * 4f + rand.NextFloat() * 4500f;
            Vector3 vector = rand.OnUnitSphere() * num2;
            // Groups asteroids into clusters: the candidate moves to the midpoint between itself
            // and a random earlier asteroid, unless that midpoint falls within 600 units of the
            // origin. That check keeps the centre, where the large asteroid and ships sit, clear.
            if (list.Count > 0)
            {
                GameObject gameObject = list[rand.Next(list.Count)];
                Vector3 position = Vector3.Lerp(vector, gameObject.transform.position, 0.5f);
                if (position.magnitude > 600f)
                {
                    vector = position;
                }
            }
            // A uniform scale factor from 100 to 240 is applied to all three axes.
            float num3 = rand.Next(100f, 240f);
            // The prefab index is an integer draw times a float draw, rounded. The product leans
            // toward low indices, so the first prefabs in AsteroidPrefabs show up more often than
            // the last.
            GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.AsteroidPrefabs[Mathf.RoundToInt(rand.Next(PLGlobal.Instance.AsteroidPrefabs.Length) * rand.NextFloat())], vector, Quaternion.LookRotation(rand.OnUnitSphere()));
            gameObject2.transform.localScale = Vector3.one * num3;
            list.Add(gameObject2);
            this.OnAsteroidCreated(gameObject2, inHubID);
        }
    }

    protected virtual void CreatePlanet()
    {
    }

    /// <summary>
    /// Destroys every tracked level object and then empties the list, so repeated calls are
    /// harmless. PlayerLeave calls this before any ship cleanup.
    /// </summary>
    protected virtual void ClearLevelObjects()
    {
        foreach (GameObject gameObject in this.LevelObjects)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        this.LevelObjects.Clear();
        this.ScenarioPlanetInfo = null;
    }

    /// <summary>
    /// By default ambience plays exactly while the player is in this encounter; subclasses may
    /// narrow this.
    /// </summary>
    protected virtual bool ShouldPlayAmbience()
    {
        return this.PlayerInEncounter;
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void UpdatePlanetPGEPenalties(PLPathfinderGraphEntity pge)
    {
    }

    /// <summary>
    /// The per-frame driver, in this order: music, ambience edge detection, the two encounter
    /// timers, then, only while the player is present, storm following, reinforcement rolls,
    /// ambient lighting and the one-time spawner search. It reads PLEncounterManager.Instance
    /// without a null check, so that singleton must exist whenever this runs.
    /// </summary>
    public virtual void Update()
    {
        this.MusicUpdate();
        if (PLNetworkManager.Instance != null)
        {
            // Ambience is wanted only when ShouldPlayAmbience is true and an event name is set.
            // For example, if PlayerInEncounter goes false while "X" is playing, flag becomes
            // false, "stop_X" is posted once, and the stored state is updated.
            bool flag = this.ShouldPlayAmbience() && this.m_AmbienceSFXEvent != "";
            if (flag != this.m_IsPlayingAmbience)
            {
                if (flag)
                {
                    PLMusic.PostEvent("play_" + this.m_AmbienceSFXEvent, PLNetworkManager.Instance.gameObject);
                }
                else
                {
                    PLMusic.PostEvent("stop_" + this.m_AmbienceSFXEvent, PLNetworkManager.Instance.gameObject);
                }
                this.m_IsPlayingAmbience = flag;
            }
        }
        if (this.PlayerInEncounter)
        {
            this.TimePlayerInEncounter += Time.deltaTime;
        }
        else
        {
            this.TimePlayerInEncounter = 0f;
        }
        // The after-warp timer needs a player ship that is out of warp, so it starts from 0 again
        // after each jump.
        if (this.PlayerInEncounter && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
        {
            this.TimePlayerInEncounterAfterWarp += Time.deltaTime;
        }
        else
        {
            this.TimePlayerInEncounterAfterWarp = 0f;
        }
        if (this.PlayerInEncounter)
        {
            if (this.StormPS != null && PLEncounterManager.Instance.PlayerShip != null)
            {
                this.StormPS.transform.position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
            }
            // Reinforcements need all of these: 90 s out of warp, the master client, a server
            // whose long-range comms are enabled, and at least 20 s since the stored stamp.
            if (this.TimePlayerInEncounterAfterWarp > 90f && PhotonNetwork.isMasterClient && PLServer.Instance != null && !PLServer.Instance.LongRangeCommsDisabled && Time.time - this.LastDynamicShipSpawnTime > 20f)
            {
                // The jitter stored with the stamp means the next roll comes between 5 and 35 s
                // later instead of exactly 20.
                this.LastDynamicShipSpawnTime = Time.time + UnityEngine.Random.Range(-15f, 15f);
                PLSectorInfo currentSector = PLServer.GetCurrentSector();
                // num is the chance to skip a spawn: 0.25 plus 0.15 per earlier spawn, with the
                // extra capped at 0.7, then divided by EnemyBackupRate and halved once fragment 9
                // is collected. With a rate of 1 and no earlier spawns, a spawn passes when
                // Random.value > 0.25 (75%); after three spawns num is 0.7 and only 30% pass.
                float num = 0.25f + Mathf.Clamp((float)this.DynamicShipsSpawned * 0.15f, 0f, 0.7f);
                num /= PLGlobal.Instance.Galaxy.GenerationSettings.EnemyBackupRate;
                if (PLServer.Instance.IsFragmentCollected(9))
                {
                    num /= 2f;
                }
                // Only sectors with no visual indication get reinforcements.
                if (currentSector != null && currentSector.VisualIndication == ESectorVisualIndication.NONE && UnityEngine.Random.value > num)
                {
                    PLShipInfoBase plshipInfoBase = null;
                    int num2 = 0;
                    int num3 = 0;
                    int num4 = 0;
                    // Scans the ships in this sector. If several call for help, the last caller
                    // found is kept. num2 counts ships not destroyed, num3 counts live instances
                    // that are not bare ship-info bases, and num4 counts live drones of the
                    // sector's own faction.
                    foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
                    {
                        if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == currentSector)
                        {
                            if (plpersistantShipInfo.ShipInstance != null && plpersistantShipInfo.ShipInstance.DistressSignalActive)
                            {
                                plshipInfoBase = plpersistantShipInfo.ShipInstance;
                            }
                            if (!plpersistantShipInfo.IsShipDestroyed)
                            {
                                num2++;
                            }
                            if (!plpersistantShipInfo.IsShipDestroyed && plpersistantShipInfo.ShipInstance != null && !plpersistantShipInfo.ShipInstance.IsShipInfoBase)
                            {
                                num3++;
                            }
                            if (!plpersistantShipInfo.IsShipDestroyed && plpersistantShipInfo.ShipInstance != null && plpersistantShipInfo.ShipInstance.IsDrone && plpersistantShipInfo.FactionID == currentSector.MySPI.Faction)
                            {
                                num4++;
                            }
                        }
                    }
                    // A spawn needs a distress caller and fewer live ships than RoundToInt(3 + the
                    // product of four randoms). The product is usually tiny and reaches 0.5 only
                    // rarely, so the cap is almost always 3 and now and then 4.
                    if (plshipInfoBase != null && num2 < Mathf.RoundToInt(3f + UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value))
                    {
                        EShipType type = EShipType.E_WDDRONE1;
                        // Taking the 1/DynamicShipsSpawned power moves the roll toward 1 as spawns
                        // add up. For example, a draw of 0.81 with two earlier spawns becomes 0.9,
                        // which clears the 0.85 tier.
                        float num5 = UnityEngine.Random.value;
                        if (this.DynamicShipsSpawned > 0)
                        {
                            num5 = Mathf.Pow(num5, 1f / (float)this.DynamicShipsSpawned);
                        }
                        // The three top tiers, above 0.95, 0.9 and 0.85, need num3 == 0 and pick a
                        // hull by the caller's faction: 0, then 1 or 6, then 2. A caller of any
                        // other faction keeps the default E_WDDRONE1 even in those tiers.
                        if (num5 > 0.95f && num3 == 0)
                        {
                            if (plshipInfoBase.FactionID == 0)
                            {
                                type = EShipType.E_OUTRIDER;
                            }
                            else if (plshipInfoBase.FactionID == 1 || plshipInfoBase.FactionID == 6)
                            {
                                type = EShipType.E_WDDRONE3;
                            }
                            else if (plshipInfoBase.FactionID == 2)
                            {
                                type = EShipType.E_ANNIHILATOR;
                            }
                        }
                        else if (num5 > 0.9f && num3 == 0)
                        {
                            if (plshipInfoBase.FactionID == 0)
                            {
                                type = EShipType.E_ROLAND;
                            }
                            else if (plshipInfoBase.FactionID == 1 || plshipInfoBase.FactionID == 6)
                            {
                                type = EShipType.E_CARRIER;
                            }
                            else if (plshipInfoBase.FactionID == 2)
                            {
                                type = EShipType.E_DESTROYER;
                            }
                        }
                        else if (num5 > 0.85f && num3 == 0)
                        {
                            if (plshipInfoBase.FactionID == 0)
                            {
                                type = EShipType.E_INTREPID;
                            }
                            else if (plshipInfoBase.FactionID == 1 || plshipInfoBase.FactionID == 6)
                            {
                                type = EShipType.E_STARGAZER;
                            }
                            else if (plshipInfoBase.FactionID == 2)
                            {
                                type = EShipType.E_WDCRUISER;
                            }
                        }
                        else if (num5 > 0.65f)
                        {
                            // The lower tiers ignore faction: above 0.65 gives E_WDDRONE3, above
                            // 0.35 with a friendly drone already present gives E_WDDRONE2, and
                            // anything else stays E_WDDRONE1.
                            type = EShipType.E_WDDRONE3;
                        }
                        else if (num5 > 0.35f && num4 > 0)
                        {
                            type = EShipType.E_WDDRONE2;
                        }
                        // The reinforcement joins the caller's faction, with faction 1 written as
                        // 6, and gets the caller's current target's ship ID as its last
                        // constructor argument.
                        PLPersistantShipInfo newPSI = new PLPersistantShipInfo(type, (plshipInfoBase.FactionID != 1) ? plshipInfoBase.FactionID : 6, currentSector, 0, false, false, false, -1, plshipInfoBase.TargetShip.ShipID);
                        Vector3 emptyLocationForEnemy = this.GetEmptyLocationForEnemy(type, newPSI, UnityEngine.Random.Range(0, 1000000));
                        // The coroutine runs on PLServer.Instance's component rather than this
                        // object, and the spawn count goes up at once, before the ship actually
                        // appears.
                        PLServer.Instance.StartCoroutine(this.TimedShipWarpIn(newPSI, emptyLocationForEnemy));
                        this.DynamicShipsSpawned++;
                    }
                }
            }
            // Sets the ambient light. On a planet's surface it uses the planet's day or night
            // color, inside an interior it uses that interior's color, and in space it uses the
            // global boost plus m_AmbientColor. Intensity is then set to 1 in every case.
            if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.OnPlanet)
            {
                if (PLNetworkManager.Instance.LocalPlayer.CurrentInterior == null)
                {
                    if (PLNetworkManager.Instance != null)
                    {
                        PLGamePlanet plgamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
                        if (plgamePlanet != null)
                        {
                            if (plgamePlanet.IsNighttime)
                            {
                                RenderSettings.ambientSkyColor = plgamePlanet.Night_SurfaceAmbientColor;
                            }
                            else
                            {
                                RenderSettings.ambientSkyColor = plgamePlanet.Day_SurfaceAmbientColor;
                            }
                        }
                    }
                }
                else
                {
                    RenderSettings.ambientSkyColor = PLNetworkManager.Instance.LocalPlayer.CurrentInterior.AmbientLightColor;
                }
            }
            else
            {
                RenderSettings.ambientSkyColor = PLGlobal.GetAmbientLightBoost() + this.m_AmbientColor;
            }
            RenderSettings.ambientIntensity = 1f;
        }
        if (this.PlayerInEncounter && PLNetworkManager.Instance.CurrentGame != null)
        {
            // Two seconds after entry, and only after InitGame has run, the spawner search starts
            // once on the encounter manager. The latch is set before the coroutine starts, so
            // later frames cannot start it again.
            if (this.GameInitWithHubID && this.TimePlayerInEncounter > 2f && !this.SpawnedBandits && PLNetworkManager.Instance.CurrentGame != null)
            {
                this.SpawnedBandits = true;
                PLEncounterManager.Instance.StartCoroutine(this.ControlledSearchOfPlanetsChildrenForSpawnersToActivate());
            }
            if (this.GameInitWithHubID && this.TimePlayerInEncounter > 2f && !this.SpawnedCrystals && PLNetworkManager.Instance.CurrentGame != null)
            {
                this.SpawnedCrystals = true;
            }
        }
    }

    /// <summary>
    /// Sends the warp-in effect to all clients and waits half a second, then adds the ship to
    /// AllPSIs and spawns it. The ship gets the same rotation as the effect. Until it is added,
    /// Update's sector scan does not count it.
    /// </summary>
    private IEnumerator TimedShipWarpIn(PLPersistantShipInfo newPSI, Vector3 spawnPos)
    {
        Quaternion randRot = UnityEngine.Random.rotationUniform;
        PLServer.Instance.photonView.RPC("WarpInEffect", PhotonTargets.All, new object[]
        {
            spawnPos,
            randRot
        });
        yield return new WaitForSeconds(0.5f);
        PLServer.Instance.AllPSIs.Add(newPSI);
        newPSI.ShipInstance = this.SpawnEnemyShip(newPSI.Type, newPSI, spawnPos, randRot);
        yield break;
    }

    /// <summary>
    /// Goes through every Transform in the loaded scene and fires spawners, spreading the work over
    /// frames with yields. It waits 0.2 s after each PLSpawner-driven spawn and one frame after
    /// each tag-driven spawn, plus one extra frame every 36 transforms.
    /// </summary>
    private IEnumerator ControlledSearchOfPlanetsChildrenForSpawnersToActivate()
    {
        WaitForSeconds seconds = new WaitForSeconds(0.2f);
        WaitForEndOfFrame waitForFrame = new WaitForEndOfFrame();
        yield return seconds;
        // FindObjectsOfType returns only active objects, and the activeSelf check below also skips
        // anything turned off by earlier spawns.
        Transform[] allChildrenOfPlanet = UnityEngine.Object.FindObjectsOfType<Transform>();
        yield return waitForFrame;
        int numIter = 0;
        foreach (Transform transform in allChildrenOfPlanet)
        {
            if (transform != null && transform.gameObject.activeSelf)
            {
                string tag = transform.tag;
                PLSpawner component = transform.GetComponent<PLSpawner>();
                // Spawners that want to fire at level load run their own DoSpawn; the tag is
                // replaced by component.Spawn only so the error log names what failed.
                if (component != null && component.ShouldSpawnAtLevelLoad())
                {
                    tag = component.Spawn;
                    // The try/catch keeps one broken spawner from ending the coroutine and
                    // skipping every spawner after it.
                    try
                    {
                        component.DoSpawn(this);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(string.Concat(new string[]
                        {
                            "Error spawning: ",
                            tag,
                            "  ",
                            transform.gameObject.name,
                            "    ",
                            ex.Message,
                            "    ",
                            ex.StackTrace,
                            "    ",
                            ex.ToString()
                        }));
                    }
                    yield return seconds;
                }
                else if (component == null && tag != "Untagged")
                {
                    try
                    {
                        PLSpawner.DoSpawnStatic(this, tag, transform, null, null, null, null);
                    }
                    catch (Exception ex2)
                    {
                        Debug.LogError(string.Concat(new string[]
                        {
                            "Error spawning: ",
                            tag,
                            "  ",
                            transform.gameObject.name,
                            "    ",
                            ex2.Message,
                            "    ",
                            ex2.StackTrace,
                            "    ",
                            ex2.ToString()
                        }));
                    }
                    yield return waitForFrame;
                }
            }
            int num = numIter;
            numIter = num + 1;
            // The counter goes back to 0 after 36 transforms and yields a frame, so even a run of
            // transforms with nothing to spawn cannot stall one frame.
            if (numIter > 35)
            {
                numIter = 0;
                yield return waitForFrame;
            }
        }
        yield break;
    }

    /// <summary>
    /// Handles two timeline events. "FadeCutscene" queues a stop of the current cutscene on every
    /// client. "DoBlindJump" queues a blind jump on the master only. Null and any other name do
    /// nothing.
    /// </summary>
    public virtual void HandleBasicTimelineEvent(string eventName)
    {
        string text = eventName;
        if (text != null)
        {
            if (!(text == "FadeCutscene"))
            {
                if (text != "DoBlindJump")
                {
                    return;
                }
                if (!PhotonNetwork.isMasterClient)
                {
                    return;
                }
                PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.LoadExecute_BlindJump), 0, 0));
            }
            else
            {
                PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.LoadExecute_FadeCutscene), 0, 0));
            }
        }
    }

    /// <summary>
    /// Stops the camera system's playing director if there is one; both load arguments are ignored.
    /// </summary>
    private void LoadExecute_FadeCutscene(int data0, int data1)
    {
        if (PLCameraSystem.Instance.CurrentPlayingDirector != null)
        {
            PLCameraSystem.Instance.CurrentPlayingDirector.Stop();
        }
    }

    public virtual bool UseVolLightCamera()
    {
        return false;
    }

    /// <summary>
    /// Broadcasts the warp start to all clients with the server time estimate and the local
    /// player's ID. Nothing is sent when there is no local player.
    /// </summary>
    public virtual void HandleActivateWarpDrive(int shipID, int warpTargetID, int playerID)
    {
        if (PLNetworkManager.Instance.LocalPlayer != null)
        {
            PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
            {
                shipID,
                warpTargetID,
                PLServer.Instance.GetEstimatedServerMs(),
                PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
            });
        }
    }

    /// <summary>
    /// Picks a blind-jump target. First it takes a random sector within warp range of the current
    /// one. If none is in range, it makes up to 100 random ID probes for a sector that shows on the
    /// starmap, has no mission ID, and is not TOPSEC or LCWBATTLE. If num is still -1 afterwards,
    /// no warp is sent.
    /// </summary>
    private void LoadExecute_BlindJump(int data0, int data1)
    {
        if (PLEncounterManager.Instance.PlayerShip != null && PLServer.Instance != null)
        {
            int num = -1;
            UnityEngine.Random.Range(0f, 1f);
            PLShipInfoBase playerShip = PLEncounterManager.Instance.PlayerShip;
            PLShipInfo plshipInfo = PLEncounterManager.Instance.PlayerShip;
            PLSectorInfo currentSector = PLServer.GetCurrentSector();
            if (plshipInfo != null)
            {
                if (currentSector != null)
                {
                    Vector2 rhs = new Vector2(currentSector.Position.x, currentSector.Position.y);
                    List<PLSectorInfo> list = new List<PLSectorInfo>();
                    foreach (PLSectorInfo plsectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
                    {
                        // Compares squared XY distance with the squared warp range, so no square
                        // root is needed. For example, a range of 0.05 accepts sectors whose
                        // squared distance is under 0.0025.
                        if (plsectorInfo != null && plsectorInfo != currentSector && Vector2.SqrMagnitude(new Vector2(plsectorInfo.Position.x, plsectorInfo.Position.y) - rhs) < playerShip.MyStats.WarpRange * playerShip.MyStats.WarpRange)
                        {
                            list.Add(plsectorInfo);
                        }
                    }
                    if (list.Count > 0)
                    {
                        num = list[UnityEngine.Random.Range(0, list.Count)].ID;
                    }
                    else
                    {
                        for (int i = 0; i < 100; i++)
                        {
                            // Probes draw IDs from 0 up to the sector count, and ContainsKey skips
                            // gaps, so a probe can miss and the loop can end having found nothing.
                            int num2 = UnityEngine.Random.Range(0, PLGlobal.Instance.Galaxy.AllSectorInfos.Values.Count);
                            if (PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(num2))
                            {
                                PLSectorInfo plsectorInfo2 = PLGlobal.Instance.Galaxy.AllSectorInfos[num2];
                                if (plsectorInfo2 != null && plsectorInfo2 != currentSector && PLStarmap.ShouldShowSectorBG(plsectorInfo2) && plsectorInfo2.MissionSpecificID == -1 && plsectorInfo2.VisualIndication != ESectorVisualIndication.TOPSEC && plsectorInfo2.VisualIndication != ESectorVisualIndication.LCWBATTLE)
                                {
                                    num = plsectorInfo2.ID;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (num != -1)
                {
                    PLShipInfo plshipInfo2 = playerShip as PLShipInfo;
                    if (plshipInfo2 != null)
                    {
                        // Stamps the blind-warp start. OnEndWarp sees this stamp, applies the
                        // blind-jump effects, and resets it to int.MinValue.
                        plshipInfo2.LastBeginBlindWarpServerTime = PLServer.Instance.GetEstimatedServerMs();
                    }
                    // Uses the NoPickupMissions warp RPC with -1 in place of a player ID.
                    PLServer.Instance.photonView.RPC("NetworkBeginWarp_NoPickupMissions", PhotonTargets.All, new object[]
                    {
                        PLEncounterManager.Instance.PlayerShip.ShipID,
                        num,
                        PLServer.Instance.GetEstimatedServerMs(),
                        -1
                    });
                }
            }
        }
    }

    /// <summary>
    /// On about one frame in ten while the player is present and no special music plays, this picks
    /// music by priority: stop for video, academy, abyss, tavern, then planet or ship tracks. The
    /// academy and abyss branches start only when nothing is playing.
    /// </summary>
    public virtual void MusicUpdate()
    {
        if (this.PlayerInEncounter && UnityEngine.Random.Range(0, 10) == 0 && !PLMusic.Instance.SpecialMusicPlaying)
        {
            if (PLCameraSystem.Instance.IsVideoPlayer_Playing())
            {
                if (PLMusic.Instance.CurrentPlayingMusicEventString != "")
                {
                    // Music is stopped whenever a video plays, so the two never overlap.
                    PLMusic.Instance.StopCurrentMusic();
                }
            }
            else if (PLMusic.Instance.CurrentPlayingMusicEventString == "" && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ACADEMY)
            {
                // In the academy either of two tracks is chosen with equal odds.
                if (UnityEngine.Random.value < 0.5f)
                {
                    PLMusic.Instance.PlayMusic("mx_CUAmbient_lp", false, true, true, false);
                }
                else
                {
                    PLMusic.Instance.PlayMusic("mx_CUExplore_lp", false, true, true, false);
                }
            }
            else if (PLMusic.Instance.CurrentPlayingMusicEventString == "" && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.ABYSS)
            {
                // In the abyss the draw is split into quarters, one per ambient track.
                float value = UnityEngine.Random.value;
                if (value < 0.25f)
                {
                    PLMusic.Instance.PlayMusic("mx_abyss_ambient_1", false, false, false, false);
                }
                else if (value < 0.5f)
                {
                    PLMusic.Instance.PlayMusic("mx_abyss_ambient_2", false, false, false, false);
                }
                else if (value < 0.75f)
                {
                    PLMusic.Instance.PlayMusic("mx_abyss_ambient_3", false, false, false, false);
                }
                else
                {
                    PLMusic.Instance.PlayMusic("mx_abyss_ambient_4", false, false, false, false);
                }
            }
            else if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.OnPlanet && PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.HIGHROLLERS_STATION)
            {
                // The tavern track is requested on every evaluated tick while the local player is
                // on a planet in that sector.
                PLMusic.Instance.PlayMusic("mx_Tavern", false, true, false, false);
            }
            else if (this.PlayShipBasedMusic && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
            {
                // This branch needs a player ship out of warp. On a planet a new track is picked
                // only when nothing plays or the current track is not planet music; sector types
                // with no case keep the current music.
                if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.OnPlanet)
                {
                    if (PLMusic.Instance.CurrentPlayingMusicEventString == "" || !PLMusic.Instance.PlanetMusicPlaying)
                    {
                        PLSectorInfo currentSector = PLServer.GetCurrentSector();
                        if (currentSector != null)
                        {
                            switch (currentSector.VisualIndication)
                            {
                                case ESectorVisualIndication.COLONIAL_HUB:
                                    PLMusic.Instance.PlayMusic("mx_ThrivingStation", false, true, false, false);
                                    break;
                                case ESectorVisualIndication.DESERT_PLANET:
                                case ESectorVisualIndication.SANDY_RUINS:
                                case ESectorVisualIndication.BANDIT_MISSION_1:
                                case ESectorVisualIndication.BANDIT_BASE_1:
                                case ESectorVisualIndication.ANT_COLONY_1:
                                case ESectorVisualIndication.WASTE1:
                                    PLMusic.Instance.PlayMusic("mx_Desert", false, true, false, false);
                                    break;
                                case ESectorVisualIndication.CAVE_PLANET:
                                    PLMusic.Instance.PlayMusic("mx_Caverns", false, true, false, false);
                                    break;
                                case ESectorVisualIndication.SNOWY_MOUNTAIN:
                                case ESectorVisualIndication.BARREN1:
                                    PLMusic.Instance.PlayMusic("mx_Lost", false, true, false, false);
                                    break;
                                case ESectorVisualIndication.ARTIFACT_PLANET:
                                case ESectorVisualIndication.ARTIFACT_PLANET_2:
                                    PLMusic.Instance.PlayMusic("mx_AlienRuins", false, true, false, false);
                                    break;
                                case ESectorVisualIndication.CRASHED_SHIP:
                                    PLMusic.Instance.PlayMusic("mx_Disaster", false, true, false, false);
                                    break;
                                case ESectorVisualIndication.CORNELIA_HUB:
                                    PLMusic.Instance.PlayMusic("mx_CorneliaStation", false, true, false, false);
                                    break;
                                case ESectorVisualIndication.WASTEDWING:
                                    {
                                        // The wrecked-wing pick gives each of its four tracks a
                                        // quarter of the draw range.
                                        float value2 = UnityEngine.Random.value;
                                        if (value2 < 0.25f)
                                        {
                                            PLMusic.Instance.PlayMusic("mx_Disaster", false, true, false, false);
                                            return;
                                        }
                                        if (value2 < 0.5f)
                                        {
                                            PLMusic.Instance.PlayMusic("mx_Lost", false, true, false, false);
                                            return;
                                        }
                                        if (value2 < 0.75f)
                                        {
                                            PLMusic.Instance.PlayMusic("mx_CUAmbient_lp", false, true, false, false);
                                            return;
                                        }
                                        PLMusic.Instance.PlayMusic("mx_ivm_wreck", false, true, false, false);
                                        return;
                                    }
                                case ESectorVisualIndication.WD_INFECTEDFLAGSHIP:
                                    {
                                        float value3 = UnityEngine.Random.value;
                                        if (value3 < 0.25f)
                                        {
                                            PLMusic.Instance.PlayMusic("mx_Disaster", false, true, false, false);
                                            return;
                                        }
                                        if (value3 < 0.5f)
                                        {
                                            PLMusic.Instance.PlayMusic("mx_wdce_explore_lp2", false, true, false, false);
                                            return;
                                        }
                                        PLMusic.Instance.PlayMusic("mx_ivm_wreck", false, true, false, false);
                                        return;
                                    }
                                default:
                                    return;
                            }
                        }
                    }
                }
                else if (PLMusic.Instance.CurrentPlayingMusicEventString == "" || PLEncounterManager.Instance.PlayerShip.AlertLevel >= 1 != PLMusic.Instance.CombatMusicPlaying || PLMusic.Instance.PlanetMusicPlaying)
                {
                    // In space a new track is picked when nothing plays, when the combat state
                    // (AlertLevel >= 1) no longer matches CombatMusicPlaying, or when planet music
                    // is still playing. One time in ten the player's own ship type drives the
                    // pick; otherwise each live ship in the sector gets a 10% chance in turn, the
                    // first hit wins, and a tick may pick nothing.
                    if (UnityEngine.Random.Range(0, 10) == 0)
                    {
                        this.PlayMusicBasedOnShipType(PLEncounterManager.Instance.PlayerShip.ShipTypeID, PLEncounterManager.Instance.PlayerShip.AlertLevel >= 1);
                    }
                    else
                    {
                        PLSectorInfo currentSector2 = PLServer.GetCurrentSector();
                        if (currentSector2 != null)
                        {
                            foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
                            {
                                if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == currentSector2 && !plpersistantShipInfo.IsShipDestroyed && UnityEngine.Random.Range(0, 10) == 0)
                                {
                                    this.PlayMusicBasedOnShipType(plpersistantShipInfo.Type, PLEncounterManager.Instance.PlayerShip.AlertLevel >= 1);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects candidate tracks and plays one picked uniformly. When not in combat the generic
    /// ambient tracks join unless the sector is UNSEEN_MS or an abyss ship exists. In combat each
    /// of four generic combat tracks joins on its own 25% roll. Type-specific tracks are added
    /// last. For example, a combat roll for E_ROLAND that drew two generic tracks leaves four
    /// candidates, each 25% likely.
    /// </summary>
    public virtual void PlayMusicBasedOnShipType(EShipType inType, bool combat)
    {
        List<string> list = new List<string>();
        if (!combat)
        {
            // A null current sector still counts as not UNSEEN_MS here, so generic ambients are
            // still offered.
            if (PLServer.GetCurrentSector() == null || PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.UNSEEN_MS)
            {
                bool flag = true;
                if (PLAbyssShipInfo.Instance != null)
                {
                    flag = false;
                }
                if (flag)
                {
                    list.Add("mx_ambient_1");
                    list.Add("mx_ambient_2");
                    list.Add("mx_ambient_3_loop");
                    list.Add("mx_ivm_genamb01");
                    list.Add("mx_ivm_genamb02");
                }
            }
            else
            {
                list.Add("mx_unseen_amb");
            }
        }
        else if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication != ESectorVisualIndication.UNSEEN_MS)
        {
            // Generic combat tracks need a known sector that is not UNSEEN_MS; each is added on
            // its own independent roll.
            if (UnityEngine.Random.value < 0.25f)
            {
                list.Add("mx_finalstand");
            }
            if (UnityEngine.Random.value < 0.25f)
            {
                list.Add("mx_gap");
            }
            if (UnityEngine.Random.value < 0.25f)
            {
                list.Add("mx_boarders");
            }
            if (UnityEngine.Random.value < 0.25f)
            {
                list.Add("mx_lasttogo");
            }
        }
        if (combat)
        {
            switch (inType)
            {
                case EShipType.E_INTREPID:
                case EShipType.E_INTREPID_SC:
                case EShipType.E_ROLAND:
                case EShipType.E_OUTRIDER:
                    list.Add("mx_CUAttack");
                    list.Add("mx_CUAttackAlt");
                    break;
                case EShipType.E_WDDRONE1:
                case EShipType.E_WDDRONE2:
                case EShipType.E_WDDRONE3:
                case EShipType.E_PHASE_DRONE:
                case EShipType.E_DEATHSEEKER_DRONE:
                case EShipType.E_SHOCK_DRONE:
                    list.Add("mx_drone_attack_01_lp");
                    list.Add("mx_drone_attack_02_lp");
                    break;
                case EShipType.E_WDCRUISER:
                case EShipType.E_DESTROYER:
                case EShipType.E_ANNIHILATOR:
                    list.Add("mx_wd_attack_lp");
                    break;
                case EShipType.E_CARRIER:
                case EShipType.E_STARGAZER:
                    list.Add("mx_AllGent_Attack");
                    list.Add("mx_AllGent_Heist");
                    break;
                case EShipType.E_INFECTED_CARRIER:
                    list.Add("mx_infected_attack");
                    break;
                case EShipType.E_CORRUPTED_DRONE:
                case EShipType.E_SWARM_CMDR:
                case EShipType.E_GUARDIAN:
                    list.Add("mx_corrupteddrone_lp2");
                    break;
                case EShipType.E_ALCHEMIST:
                    list.Add("mx_AllGent_Commander");
                    break;
                case EShipType.E_ALIEN_TENTACLE_EYE:
                    list.Add("mx_infected_commander");
                    break;
                case EShipType.E_FLUFFY_DELIVERY:
                case EShipType.E_FLUFFY_RIVAL1:
                case EShipType.E_FLUFFY_RIVAL2:
                case EShipType.E_FLUFFY_RIVAL3:
                case EShipType.E_FLUFFY_RIVAL4:
                case EShipType.E_FLUFFY_RIVAL5:
                case EShipType.E_FLUFFY_RIVAL6:
                case EShipType.E_FLUFFY_RIVAL_GENERIC:
                case EShipType.E_FLUFFY_TWO:
                    list.Add("mx_FluffyBiscuit_Ambient");
                    list.Add("mx_FluffyBiscuitTheme_FullLength");
                    break;
                case EShipType.E_POLYTECH_SHIP:
                    if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.UNSEEN_MS)
                    {
                        list.Add("mx_unseen_action1");
                    }
                    else
                    {
                        list.Add("mx_Polytechnic_Attack");
                        list.Add("mx_Polytechnic_MainTheme");
                        list.Add("mx_Polytechnic_SectorCommander");
                    }
                    break;
                case EShipType.E_UNSEEN_FIGHTER:
                    list.Add("mx_unseen_action1");
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (inType)
            {
                case EShipType.E_INTREPID:
                case EShipType.E_ROLAND:
                case EShipType.E_OUTRIDER:
                    list.Add("mx_colunion_v4");
                    list.Add("mx_CUExplore_lp");
                    break;
                case EShipType.E_WDDRONE1:
                case EShipType.E_WDDRONE2:
                case EShipType.E_WDDRONE3:
                    list.Add("mx_drone_ambient_01_lp");
                    list.Add("mx_drone_ambient_02_lp");
                    break;
                case EShipType.E_WDCRUISER:
                case EShipType.E_DESTROYER:
                case EShipType.E_ANNIHILATOR:
                    list.Add("mx_wdce_explore_lp2");
                    list.Add("mx_wd_corp_v3");
                    break;
                case EShipType.E_CARRIER:
                case EShipType.E_STARGAZER:
                case EShipType.E_ALCHEMIST:
                    list.Add("mx_AllGent_ExploreLP");
                    list.Add("mx_AllGent_v4");
                    break;
                case EShipType.E_INFECTED_CARRIER:
                    list.Add("mx_infected_ambient");
                    break;
                case EShipType.E_ALIEN_TENTACLE_EYE:
                    list.Add("mx_infected_commander");
                    break;
                case EShipType.E_FLUFFY_DELIVERY:
                case EShipType.E_FLUFFY_RIVAL1:
                case EShipType.E_FLUFFY_RIVAL2:
                case EShipType.E_FLUFFY_RIVAL3:
                case EShipType.E_FLUFFY_RIVAL4:
                case EShipType.E_FLUFFY_RIVAL5:
                case EShipType.E_FLUFFY_RIVAL6:
                case EShipType.E_FLUFFY_RIVAL_GENERIC:
                case EShipType.E_FLUFFY_TWO:
                    list.Add("mx_FluffyBiscuitTheme_FullLength");
                    break;
                case EShipType.E_POLYTECH_SHIP:
                    if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.UNSEEN_MS)
                    {
                        list.Add("mx_unseen_amb");
                    }
                    else
                    {
                        list.Add("mx_Polytechnic_Ambient");
                        list.Add("mx_Polytechnic_Exploration");
                    }
                    break;
                case EShipType.E_UNSEEN_FIGHTER:
                    list.Add("mx_unseen_amb");
                    break;
                case EShipType.E_ABYSS_PLAYERSHIP:
                    list.Add("mx_abyss_ambient_1");
                    list.Add("mx_abyss_ambient_2");
                    list.Add("mx_abyss_ambient_3");
                    list.Add("mx_abyss_ambient_4");
                    break;
                default:
                    break;
            }
        }
        // When nothing qualifies, for example a non-combat roll in an abyss with an unlisted ship
        // type, nothing is played and the current music continues.
        if (list.Count > 0)
        {
            PLMusic.Instance.PlayMusic(list[UnityEngine.Random.Range(0, list.Count)], combat, false, false, false);
        }
    }

    /// <summary>
    /// Gives this encounter a planet on half of the seeds. The seed is GalaxySeed % 5222 +
    /// GalaxySeed / (3 + hub + hub % 14) * (3 + GalaxySeed % (31 + hub % 4)), in integer
    /// arithmetic. For example, seed 1000 and hub 5 give 1000 + (1000 / 13) * (3 + 1000 % 32) =
    /// 1000 + 76 * 11 = 1836.
    /// </summary>
    public virtual void Setup(int inHubID)
    {
        PLRand plrand = new PLRand((int)PLServer.Instance.GalaxySeed % 5222 + (int)PLServer.Instance.GalaxySeed / (3 + inHubID + inHubID % 14) * (3 + (int)PLServer.Instance.GalaxySeed % (31 + inHubID % 4)));
        // The first draw is thrown away, so the planet decision uses the second draw of the
        // sequence.
        plrand.NextDouble();
        if (PLGlobal.Instance.Galaxy != null)
        {
            _ = PLGlobal.Instance.Galaxy.AllSectorInfos[inHubID];
        }
        if (plrand.Next() % 2 == 0)
        {
            this.ScenarioPlanetInfo = new PLPlanetInfo();
            // Planet type and planet seed come from the next draws, so the same galaxy seed and
            // hub always rebuild the same planet.
            this.ScenarioPlanetInfo.SetupPlanet(plrand.Next(this.ScenarioPlanetInfo.MaxPlanetType), plrand.Next());
            return;
        }
        this.ScenarioPlanetInfo = null;
    }

    /// <summary>
    /// Maps the encounter's faction code to its enemy prefab array. Any other code, including null,
    /// falls through to the default array.
    /// </summary>
    public GameObject[] FactionShips()
    {
        string faction = this.MyEncounter.GetFaction();
        switch (faction)
        {
            case "CU":
                return PLEncounterManager.Instance.ColonialEnemyShipPrefabs;
            case "GT":
                return PLEncounterManager.Instance.GentlemenEnemyShipPrefabs;
            case "FL":
                return PLEncounterManager.Instance.FluffyEnemyShipPrefabs;
            default:
                return PLEncounterManager.Instance.WDEnemyShipPrefabs;
        }
    }

    /// <summary>
    /// Builds the sector's scene from seeded values when a server exists. Fog amount ends up
    /// between 5.1 and 9.1 and maximum fog between 0.02 and 0.37. The light rotation draws after
    /// the fog draws, so reordering these draws changes every value after them. The planet is
    /// created before the asteroids, mines and scrap are placed two seconds later, and ships are
    /// spawned only by the master. m_race is searched for even when there is no server.
    /// </summary>
    public virtual void InitGame(int inHubID)
    {
        if (PLServer.Instance != null)
        {
            this.GameInitWithHubID = true;
            // For example, seed 1000 and hub 5 give 1000 + 5 * (179 + 1000 % 99) + (5 * 1311) %
            // 17985 = 1000 + 945 + 6555 = 8500.
            PLRand plrand = new PLRand((int)PLServer.Instance.GalaxySeed + inHubID * (179 + (int)PLServer.Instance.GalaxySeed % 99) + inHubID * 1311 % 17985);
            int skyboxIndex = PLGlobal.GetSkyboxIndex(inHubID, (int)PLServer.Instance.GalaxySeed);
            this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[skyboxIndex];
            this.m_FogColor = PLGlobal.Instance.SkyboxColors[skyboxIndex];
            float num = 9f - 4f * plrand.NextFloat();
            this.m_FogAmt = num + 0.1f;
            this.m_FogMaxAmt = 0.02f + 0.35f * plrand.NextFloat();
            this.m_FogMultiplier = 1f;
            this.SetupExteriorLightRotation(plrand);
            this.CreatePlanet();
            this.CreateAsteroids(inHubID);
            PLGlobal.Instance.StartCoroutine(this.LateSetupMinesAndScraps());
            if (PhotonNetwork.isMasterClient)
            {
                PLGlobal.Instance.StartCoroutine(this.SpawnShips(inHubID));
            }
        }
        this.m_race = UnityEngine.Object.FindObjectOfType<PLRace>();
    }

    /// <summary>
    /// Turns the saved ship records of the hub's sector into live ships. It waits nine frames
    /// first, then yields one frame before each ship so instantiation is spread out. Iterating a
    /// copy means CreateShipInstance can change AllPSIs without breaking the loop.
    /// </summary>
    private IEnumerator SpawnShips(int inHubID)
    {
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        if (PLServer.Instance != null)
        {
            // Looks the sector up by the hub ID passed in, not by the server's current sector.
            PLSectorInfo currentSector = PLServer.GetSectorWithID(inHubID);
            List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
            foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
            {
                if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == currentSector)
                {
                    list.Add(plpersistantShipInfo);
                }
            }
            foreach (PLPersistantShipInfo plpersistantShipInfo2 in list)
            {
                yield return 0;
                if (plpersistantShipInfo2 != null)
                {
                    plpersistantShipInfo2.CreateShipInstance(this);
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Tints the exterior light 20% of the way from the fog color toward white and gives it a
    /// seeded rotation of up to ±360 degrees on each axis. It only does this when the current game
    /// has an exterior light.
    /// </summary>
    protected virtual void SetupExteriorLightRotation(PLRand rand)
    {
        if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null)
        {
            PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.Lerp(this.m_FogColor, Color.white, 0.2f);
            PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorRotation = Quaternion.Euler((rand.NextFloat() - 0.5f) * 720f, (rand.NextFloat() - 0.5f) * 720f, (rand.NextFloat() - 0.5f) * 720f);
        }
    }

    /// <summary>
    /// Waits two seconds, then turns every object tagged "Mines" or "Scraps" into a real mine or
    /// scrap at that marker. A UnityException on one marker is logged and skipped; other exception
    /// types are not caught here.
    /// </summary>
    private IEnumerator LateSetupMinesAndScraps()
    {
        yield return new WaitForSeconds(2f);
        GameObject[] array = GameObject.FindGameObjectsWithTag("Mines");
        GameObject[] array2 = GameObject.FindGameObjectsWithTag("Scraps");
        foreach (GameObject gameObject in array)
        {
            try
            {
                this.CreateMineAtTransform(gameObject.transform);
            }
            catch (UnityException ex)
            {
                Debug.Log(ex.Message);
            }
        }
        foreach (GameObject gameObject2 in array2)
        {
            try
            {
                this.CreateScrapAtTransform(gameObject2.transform);
            }
            catch (UnityException ex2)
            {
                Debug.Log(ex2.Message);
            }
        }
        yield break;
    }

    /// <summary>
    /// Maps a ship type to its prefab name under NetworkPrefabs. Some types share a prefab:
    /// E_INTREPID_RACING uses the first security drone, and all rival delivery variants use one
    /// ship. Unlisted types give an empty name.
    /// </summary>
    public static string GetPrefabNameForShipType(EShipType inShipType)
    {
        switch (inShipType)
        {
            case EShipType.E_MATRIX_DRONE:
                return "MatrixDrone";
            case EShipType.E_RACER_01:
                return "Racer_01";
            case EShipType.E_RACER_02:
                return "Racer_02";
            case EShipType.E_RACER_03:
                return "Racer_03";
            case EShipType.E_RACER_04:
                return "Racer_04";
            case EShipType.E_RACER_05:
                return "Racer_05";
            case EShipType.E_RACER_06:
                return "Racer_06";
            case EShipType.OLDWARS_HUMAN:
                return "OldWarsShip_Human";
            case EShipType.OLDWARS_SYLVASSI:
                return "OldWarsShip_Sylvassi";
            case EShipType.E_POLYTECH_SHIP:
                return "PolytechShip";
            case EShipType.E_UNSEEN_FIGHTER:
                return "UnseenFighter";
            case EShipType.E_ABYSS_FIGHTER:
                return "AbyssFighter";
            case EShipType.E_ABYSS_HEAVY_FIGHTER:
                return "AbyssHeavyFighter";
            case EShipType.E_PTDRONE:
                return "PTDrone";
            case EShipType.E_ABYSS_WARDEN_BOSS:
                return "AbyssArmoredWarden";
            case EShipType.E_ABYSS_LAVA_BOSS:
                return "LavaBoss";
            case EShipType.E_ABYSS_BOSS:
                return "AbyssBoss";
            case EShipType.E_ABYSS_SPHERE_BOSS:
                return "MatrixDroneBoss";
            case EShipType.E_BOARDING_DRONE:
                return "BoardingDrone";
            case EShipType.E_CIVILIAN_FUEL:
                return "CivilianShip_03";
            case EShipType.E_CORRUPTED_DRONE:
                return "CorruptedDrone";
            case EShipType.E_CIVILIAN_STARTING_SHIP:
                return "CivilianStartingShip";
            case EShipType.E_INTREPID:
                return "Intrepid";
            case EShipType.E_INTREPID_SC:
                return "Intrepid_SC";
            case EShipType.E_OUTRIDER:
                return "Outrider";
            case EShipType.E_REPAIR_DRONE:
                return "RepairDrone";
            case EShipType.E_SELF_DESTRUCT_DRONE:
                return "SelfDestructDrone";
            case EShipType.E_STARGAZER:
                return "Stargazer";
            case EShipType.E_WDCRUISER:
                return "WD_Cruiser";
            case EShipType.E_SWARM_KEEPER:
                return "SwarmKeeper";
            case EShipType.E_SWARM_CMDR:
                return "SwarmCommander";
            case EShipType.E_WDDRONE1:
            case EShipType.E_INTREPID_RACING:
                return "WD_SecurtyDrone_01";
            case EShipType.E_WDDRONE2:
                return "WD_SecurtyDrone_02";
            case EShipType.E_WDDRONE3:
                return "WD_SecurityDrone_03";
            case EShipType.E_INFECTED_CARRIER:
                return "InfectedCarrier_01";
            case EShipType.E_INFECTED_FIGHTER:
                return "InfectedFighter";
            case EShipType.E_INFECTED_FIGHTER_HEAVY:
                return "InfectedFighter_Heavy";
            case EShipType.E_ROLAND:
                return "Roland";
            case EShipType.E_DESTROYER:
                return "WD_Destroyer";
            case EShipType.E_ANNIHILATOR:
                return "WD_Annihilator";
            case EShipType.E_CARRIER:
                return "Carrier";
            case EShipType.E_PHASE_DRONE:
                return "PhaseDrone";
            case EShipType.E_DEATHSEEKER_DRONE:
                return "DeathseekerDrone";
            case EShipType.E_ALIEN_TENTACLE_EYE:
                return "AlienTentacleCreature_Ship";
            case EShipType.E_ALCHEMIST:
                return "Alchemist";
            case EShipType.E_DEATHSEEKER_DRONE_SC:
                return "DeathseekerDrone_SC";
            case EShipType.E_SHOCK_DRONE:
                return "ShockDrone";
            case EShipType.E_FLUFFY_DELIVERY:
            case EShipType.E_FLUFFY_RIVAL1:
            case EShipType.E_FLUFFY_RIVAL2:
            case EShipType.E_FLUFFY_RIVAL3:
            case EShipType.E_FLUFFY_RIVAL4:
            case EShipType.E_FLUFFY_RIVAL5:
            case EShipType.E_FLUFFY_RIVAL6:
            case EShipType.E_FLUFFY_RIVAL_GENERIC:
                return "FluffyShip_01";
            case EShipType.E_FLUFFY_TWO:
                return "FluffyShip_02";
            case EShipType.E_BOUNTY_HUNTER_01:
                return "BountyHunter_01";
            case EShipType.E_BEACON:
                return "Beacon";
            case EShipType.E_ABANDONED_SHIP_DESTROYER:
                return "AbandonedShips/WD_Destroyer_Abandoned";
            case EShipType.E_ABANDONED_SHIP_CARRIER:
                return "AbandonedShips/Carrier_Abandoned";
            case EShipType.E_ABANDONED_SHIP_INTREPID:
                return "AbandonedShips/Intrepid_Abandoned";
            case EShipType.E_ABYSS_PLAYERSHIP:
                return "AbyssSubmersible";
            default:
                return "";
        }
    }

    /// <summary>
    /// Instantiates a ship on the network, master client only; other clients get null. The PSI may
    /// be null, as LoadNewEnemyShip passes it. A spawnPos equal to default(Vector3) means no
    /// position was given, so a request for exactly the origin is moved to a searched empty spot.
    /// Every step after instantiation needs the PLShipInfoBase component and a server; without them
    /// the method returns null.
    /// </summary>
    public virtual PLShipInfoBase SpawnEnemyShip(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, Vector3 spawnPos = default(Vector3), Quaternion spawnRot = default(Quaternion))
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return null;
        }
        object[] array = null;
        if (inEnemyShipType == EShipType.E_BEACON)
        {
            // A beacon's type is seeded by galaxy, sector ID and the beacon's index in the sector,
            // so the same beacon gets the same type every time. The modulo picks one of the first
            // 18 beacon types, and a 5% roll replaces it with E_RAND_COMP_EFF. The type and one
            // more draw are sent as instantiation data.
            PLRand plrand = new PLRand((int)PLServer.Instance.GalaxySeed + inPSI.MyCurrentSector.ID + inPSI.BeaconIDInSector);
            EBeaconType etype = (EBeaconType)(plrand.Next() % 18);
            if (plrand.NextFloat() < 0.05f)
            {
                etype = EBeaconType.E_RAND_COMP_EFF;
            }
            array = new object[]
            {
                (int)etype,
                plrand.Next()
            };
        }
        PLShipInfoBase plshipInfoBase = (PhotonNetwork.Instantiate("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(inEnemyShipType), (!(spawnPos != default(Vector3))) ? this.GetEmptyLocationForEnemy(inEnemyShipType, inPSI, UnityEngine.Random.Range(0, 1000000)) : spawnPos, Quaternion.identity, 0, array) as GameObject).GetComponent<PLShipInfoBase>();
        if (plshipInfoBase != null && PLServer.Instance != null)
        {
            plshipInfoBase.Exterior.transform.rotation = spawnRot;
            // Takes the next value of the shared server counter, then increments it, so every
            // spawned ship gets a distinct ID.
            plshipInfoBase.SetShipID(PLServer.ServerSpaceTargetIDCounter++);
            this.MyCreatedShipInfos.Add(plshipInfoBase);
            plshipInfoBase.PersistantShipInfo = inPSI;
            // Stats are set up before modifiers and component overrides, because the override step
            // removes components from these stats and adds new ones to them.
            plshipInfoBase.SetupShipStats(false, false);
            if (inPSI != null)
            {
                plshipInfoBase.SetModifiers(inPSI.Modifiers);
                // A PSI marked as having no crew puts the ship on team -1. Otherwise, including
                // when there is no PSI, it goes on team 1.
                if (inPSI.EnsureNoCrew)
                {
                    plshipInfoBase.TeamID = -1;
                }
                else
                {
                    plshipInfoBase.TeamID = 1;
                }
                plshipInfoBase.EnsureNoCrew = inPSI.EnsureNoCrew;
            }
            else
            {
                plshipInfoBase.TeamID = 1;
            }
            plshipInfoBase.ShipTypeID = inEnemyShipType;
            PLShipInfo plshipInfo = plshipInfoBase as PLShipInfo;
            if (inPSI != null)
            {
                plshipInfoBase.IsFlagged = inPSI.IsFlagged;
                inPSI.ShipInstance = plshipInfoBase;
                // Only about 10% of spawns send an analytics event, as a sample.
                if (UnityEngine.Random.value < 0.1f)
                {
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    obj.Add("ship_type", inEnemyShipType.ToString());
                    AnalyticsEvent.Custom("ship_spawned", obj);
                }
                // Picks the components to remove in one pass and removes them afterwards, so the
                // component lists read while matching do not change mid-loop. A valid slot number
                // picks that slot; otherwise the first component with the matching subtype is
                // taken.
                List<PLShipComponent> list = new List<PLShipComponent>();
                foreach (ComponentOverrideData componentOverrideData in inPSI.CompOverrides)
                {
                    if (componentOverrideData.ReplaceExistingComp)
                    {
                        List<PLShipComponent> componentsOfType = plshipInfoBase.MyStats.GetComponentsOfType((ESlotType)componentOverrideData.CompTypeToReplace, false);
                        if (componentOverrideData.SlotNumberToReplace != -1 && componentsOfType.Count > componentOverrideData.SlotNumberToReplace)
                        {
                            list.Add(componentsOfType[componentOverrideData.SlotNumberToReplace]);
                        }
                        else
                        {
                            foreach (PLShipComponent plshipComponent in componentsOfType)
                            {
                                if (plshipComponent.SubType == componentOverrideData.CompSubTypeToReplace)
                                {
                                    list.Add(plshipComponent);
                                    break;
                                }
                            }
                        }
                    }
                }
                foreach (PLShipComponent inComp in list)
                {
                    plshipInfoBase.MyStats.RemoveShipComponent(inComp);
                }
                // The seeded roll (offset 300) makes each override's chaos boost repeatable for
                // the same ship. The final level is CompLevel + GetChaosBoost(psi, roll % 50).
                PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(inPSI, 300);
                foreach (ComponentOverrideData componentOverrideData2 in inPSI.CompOverrides)
                {
                    // Every override adds a component, even one that replaced nothing. Cargo
                    // overrides go to slot type 12; the rest use CompType as their slot type.
                    plshipInfoBase.MyStats.AddShipComponent(PLShipComponent.CreateShipComponentFromHash((int)PLShipComponent.createHashFromInfo(componentOverrideData2.CompType, componentOverrideData2.CompSubType, componentOverrideData2.CompLevel + PLShipInfoBase.GetChaosBoost(inPSI, shipDeterministicRand.Next() % 50), 0, componentOverrideData2.IsCargo ? 12 : componentOverrideData2.CompType), null), -1, (ESlotType)(componentOverrideData2.IsCargo ? 12 : componentOverrideData2.CompType));
                }
            }
            // A ship keeps the actor stored on its PSI, so the same ship shows the same actor each
            // time it spawns. Abandoned ships, frontlines ships and ships without a PSI get an
            // empty actor ID.
            if (inPSI != null && !plshipInfoBase.IsAbandoned() && !PLPersistantEncounterInstance.IsFrontlinesSectorPosition(inPSI.MyCurrentSector, false))
            {
                if (inPSI.SelectedActorID == "")
                {
                    inPSI.SelectedActorID = PLCampaignIO.Instance.GetRandomActorIDForShipType(plshipInfoBase.ShipTypeID);
                }
                plshipInfoBase.SelectedActorID = inPSI.SelectedActorID;
            }
            else
            {
                plshipInfoBase.SelectedActorID = "";
            }
            if (plshipInfo != null)
            {
                // The name comes from the PSI when set; otherwise it is generated from GalaxySeed
                // + ShipID and written back to the PSI. For faction 2 with seed 1000, ship ID 57
                // and hub 5 the result is "Unit 57, Div #27", since 1057 % 100 = 57 and (1003 * 4
                // + 15) % 40 = 27.
                if (inPSI != null && inPSI.ShipName != "")
                {
                    plshipInfo.ShipNameValue = inPSI.ShipName;
                }
                else
                {
                    if (plshipInfo.ShipTypeID == EShipType.E_INTREPID_SC)
                    {
                        plshipInfo.ShipNameValue = "Grim Cutlass";
                    }
                    if (plshipInfo.ShipNameValue == "")
                    {
                        switch (plshipInfo.FactionID)
                        {
                            case 0:
                                plshipInfo.ShipNameValue = "U.S.S. " + PLServer.Instance.CUShipNameGenerator.GetName((int)PLServer.Instance.GalaxySeed + plshipInfo.ShipID);
                                break;
                            case 1:
                                plshipInfo.ShipNameValue = "The " + PLServer.Instance.CUShipNameGenerator.GetName((int)PLServer.Instance.GalaxySeed + plshipInfo.ShipID);
                                break;
                            case 2:
                                plshipInfo.ShipNameValue = string.Concat(new string[]
                                {
                                    "Unit ",
                                    (((int)PLServer.Instance.GalaxySeed + plshipInfo.ShipID) % 100).ToString(),
                                    ", Div #",
                                    ((((int)PLServer.Instance.GalaxySeed + 3) * 4 + PLServer.Instance.GetCurrentHubID() * 3) % 40).ToString()
                                });
                                break;
                            default:
                                plshipInfo.ShipNameValue = "N/A";
                                break;
                        }
                    }
                    if (inPSI != null)
                    {
                        inPSI.ShipName = plshipInfo.ShipNameValue;
                    }
                }
            }
            return plshipInfoBase;
        }
        return null;
    }

    /// <summary>
    /// Empties a sector's ship records. Infected, alien, beacon and abandoned types are moved to
    /// the nearest suitable empty sector; all other types are deleted. Matches are gathered first
    /// because AllPSIs cannot change while foreach runs over it.
    /// </summary>
    public static void ClearPSIs(PLSectorInfo currentSector)
    {
        if (PLServer.Instance == null || currentSector == null)
        {
            return;
        }
        List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
        foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
        {
            if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == currentSector)
            {
                list.Add(plpersistantShipInfo);
            }
        }
        if (list.Count == 0)
        {
            return;
        }
        foreach (PLPersistantShipInfo plpersistantShipInfo2 in list)
        {
            switch (plpersistantShipInfo2.Type)
            {
                case EShipType.E_INFECTED_CARRIER:
                case EShipType.E_INFECTED_FIGHTER:
                case EShipType.E_INFECTED_FIGHTER_HEAVY:
                case EShipType.E_ALIEN_TENTACLE_EYE:
                case EShipType.E_BEACON:
                case EShipType.E_ABANDONED_SHIP_DESTROYER:
                case EShipType.E_ABANDONED_SHIP_CARRIER:
                case EShipType.E_ABANDONED_SHIP_INTREPID:
                    PLPersistantEncounterInstance.MovePSIToEmptyNearbySector(currentSector, plpersistantShipInfo2);
                    break;
                default:
                    PLServer.Instance.AllPSIs.Remove(plpersistantShipInfo2);
                    break;
            }
        }
    }

    /// <summary>
    /// A sector can receive a moved ship only if it has no visual indication and no ship records at
    /// all. A ship of faction 3 also needs the sector's faction to be 0, 1 or 3.
    /// </summary>
    private static bool IsSuitableForPSIToMoveInto(PLSectorInfo currentSector, PLPersistantShipInfo currentPSIMoving)
    {
        if (currentSector.m_VisualIndication == ESectorVisualIndication.NONE)
        {
            if (currentPSIMoving.FactionID == 3 && (currentSector.MySPI.Faction != 0 && currentSector.MySPI.Faction != 1 && currentSector.MySPI.Faction != 3))
            {
                return false;
            }
            List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
            foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
            {
                if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == currentSector)
                {
                    list.Add(plpersistantShipInfo);
                }
            }
            if (list.Count == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the closest suitable sector by squared 3D distance, starting from float.MaxValue. If
    /// no sector qualifies, the record is removed from AllPSIs instead.
    /// </summary>
    private static void MovePSIToEmptyNearbySector(PLSectorInfo currentSector, PLPersistantShipInfo psi)
    {
        float num = 3.40282347E+38f;
        PLSectorInfo plsectorInfo = null;
        foreach (PLSectorInfo plsectorInfo2 in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
        {
            if (plsectorInfo2 != null && plsectorInfo2 != currentSector && PLPersistantEncounterInstance.IsSuitableForPSIToMoveInto(plsectorInfo2, psi))
            {
                float num2 = Vector3.SqrMagnitude(plsectorInfo2.Position - currentSector.Position);
                if (num2 < num)
                {
                    num = num2;
                    plsectorInfo = plsectorInfo2;
                }
            }
        }
        if (plsectorInfo != null)
        {
            psi.MyCurrentSector = plsectorInfo;
            return;
        }
        PLServer.Instance.AllPSIs.Remove(psi);
    }

    /// <summary>
    /// Returns six reputation slots with 4 at the faction's index and 0 elsewhere; an index outside
    /// 0 to 5 throws.
    /// </summary>
    public static int[] CreateRepFromFaction(int inFactionID)
    {
        int[] array = new int[6];
        array[inFactionID] += 4;
        return array;
    }

    /// <summary>
    /// Returns the index of the first highest value; the strict &gt; keeps the earlier index on a
    /// tie. For example, {1, 4, 4} returns 1. An empty array, or one whose values are all -1 or
    /// below, returns 0.
    /// </summary>
    public static int CreateFactionFromRep(ObscuredInt[] rep)
    {
        int num = -1;
        int result = 0;
        int num2 = 0;
        foreach (int num3 in rep)
        {
            if (num3 > num)
            {
                num = num3;
                result = num2;
            }
            num2++;
        }
        return result;
    }

    /// <summary>
    /// With probability 0.5 × DroneModifierScalar, picks one modifier and returns it as a single
    /// bit flag, 1 shifted by the enum value; otherwise returns 0. The pool size is 2 + 2 ×
    /// floor(chaos), scaled and capped at 13. For example, chaos 2.3 with scalar 1 gives 6, so one
    /// of the first six modifiers.
    /// </summary>
    private int GenerateRandomDroneModifiers(PLPersistantShipInfo psi, int offset)
    {
        Mathf.RoundToInt((float)PLServer.Instance.ChaosLevel * 7f);
        // Seeded per ship with an offset, so the same drone gets the same modifier on every load
        // of the sector.
        PLRand shipDeterministicRand = PLShipInfoBase.GetShipDeterministicRand(psi, -2 + offset);
        if (shipDeterministicRand.NextFloat() < 0.5f * PLGlobal.Instance.Galaxy.GenerationSettings.DroneModifierScalar)
        {
            int num = 2 + Mathf.FloorToInt((float)PLServer.Instance.ChaosLevel) * 2;
            num = Mathf.RoundToInt((float)num * PLGlobal.Instance.Galaxy.GenerationSettings.DroneModifierScalar);
            num = Mathf.Min(num, 13);
            int num2 = shipDeterministicRand.Next() % num;
            EShipModifierType eshipModifierType;
            switch (num2)
            {
                case 0:
                    eshipModifierType = EShipModifierType.VULNERABLE;
                    break;
                case 1:
                    eshipModifierType = EShipModifierType.NEGLECTED;
                    break;
                case 2:
                    eshipModifierType = EShipModifierType.SWIFT;
                    break;
                case 3:
                    eshipModifierType = EShipModifierType.REPUTABLE;
                    break;
                case 4:
                    eshipModifierType = EShipModifierType.SILENT;
                    break;
                case 5:
                    eshipModifierType = EShipModifierType.CORRUPTED;
                    break;
                case 6:
                    eshipModifierType = EShipModifierType.SECURE;
                    break;
                case 7:
                    eshipModifierType = EShipModifierType.BRUTAL;
                    break;
                case 8:
                    eshipModifierType = EShipModifierType.ARMORED;
                    break;
                case 9:
                    eshipModifierType = EShipModifierType.ELITE;
                    break;
                case 10:
                    eshipModifierType = EShipModifierType.IRRADIATED;
                    break;
                case 11:
                    eshipModifierType = EShipModifierType.LEGENDARY;
                    break;
                case 12:
                    eshipModifierType = EShipModifierType.FROZEN;
                    break;
                default:
                    eshipModifierType = EShipModifierType.VULNERABLE;
                    break;
            }
            return 1 << (int)eshipModifierType;
        }
        return 0;
    }

    /// <summary>
    /// The same test as the overload below, with the two faction results discarded.
    /// </summary>
    public static bool IsFrontlinesSectorPosition(PLSectorInfo target, bool enforeUnvisitedSectorCheck = true)
    {
        return PLPersistantEncounterInstance.IsFrontlinesSectorPosition(target, out _, out _, enforeUnvisitedSectorCheck);
    }

    /// <summary>
    /// A sector is on the frontlines if it has no visual indication, belongs to faction 0, 1 or 2,
    /// is unvisited (unless the check is turned off), has no mission, and enough hostile-faction
    /// sectors lie close by. On true the outs give the local faction, with 1 written as 6, and the
    /// first hostile faction that passed; otherwise both are -1.
    /// </summary>
    public static bool IsFrontlinesSectorPosition(PLSectorInfo target, out int factionID_Out, out int enemyFactionID_Out, bool enforeUnvisitedSectorCheck = true)
    {
        if (target == null || PLServer.Instance == null)
        {
            factionID_Out = -1;
            enemyFactionID_Out = -1;
            return false;
        }
        if (target.VisualIndication == ESectorVisualIndication.NONE)
        {
            if (target.MySPI.Faction == 0 || target.MySPI.Faction == 1 || target.MySPI.Faction == 2)
            {
                if (!enforeUnvisitedSectorCheck || !target.Visited)
                {
                    if (target.MissionSpecificID == -1)
                    {
                        List<int> list = new List<int>();
                        List<int> list2 = new List<int>();
                        list.Add((target.MySPI.Faction == 1) ? 6 : target.MySPI.Faction);
                        PLRand randomShip = new PLRand((int)PLServer.Instance.GalaxySeed + target.ID);
                        // The nearby-sector cache is rebuilt when missing and also at random on
                        // about 5% of calls, so it catches up with ownership changes.
                        if (target.Cached_NearbyCells_Frontlines == null || UnityEngine.Random.value < 0.05f)
                        {
                            target.Cached_NearbyCells_Frontlines = PLGlobal.Instance.Galaxy.GridSearch_FindSectorsWithinRange(target.Position, 0.0015f, null);
                        }
                        foreach (int faction_Player in list)
                        {
                            switch (faction_Player)
                            {
                                case 0:
                                    list2.Add(6);
                                    list2.Add(4);
                                    break;
                                case 2:
                                    list2.Add(6);
                                    list2.Add(4);
                                    break;
                                case 6:
                                    list2.Add(0);
                                    list2.Add(2);
                                    list2.Add(4);
                                    break;
                            }
                            int num = list2.Count;
                            // A Fisher–Yates shuffle seeded by galaxy and sector ID, so the order
                            // hostile factions are tested in, and with it the reported enemy, is
                            // the same every time.
                            while (num > 1)
                            {
                                num--;
                                int index = randomShip.Next(0, num + 1);
                                int value = list2[index];
                                list2[index] = list2[num];
                                list2[num] = value;
                            }
                            foreach (int faction_Player_Local_Hostile2 in list2)
                            {
                                float num2 = 0f;
                                foreach (PLSectorInfo plsectorInfo in target.Cached_NearbyCells_Frontlines)
                                {
                                    // Sectors of faction 1 count as faction 6 here, matching how
                                    // the local faction is mapped.
                                    if (plsectorInfo != null && (plsectorInfo.MySPI.Faction == faction_Player_Local_Hostile2 || (plsectorInfo.MySPI.Faction == 1 && faction_Player_Local_Hostile2 == 6)))
                                    {
                                        // Each matching sector adds 0.1 if its squared distance is
                                        // under 0.0015 and 0.05 if under 0.003. With chaos 2 and
                                        // scalar 1 the threshold is 0.7 − 0.1 = 0.6, so seven very
                                        // close hostile sectors are enough.
                                        float num3 = Vector2.SqrMagnitude(plsectorInfo.Position - target.Position);
                                        if (num3 < 0.0015f)
                                        {
                                            num2 += 0.1f;
                                        }
                                        else if (num3 < 0.003f)
                                        {
                                            num2 += 0.05f;
                                        }
                                    }
                                }
                                float num4 = 0.7f - (float)PLServer.Instance.ChaosLevel * 0.05f;
                                num4 /= PLGlobal.Instance.Galaxy.GenerationSettings.SecTypeScalar_Frontlines;
                                if (num2 > num4)
                                {
                                    factionID_Out = faction_Player;
                                    enemyFactionID_Out = faction_Player_Local_Hostile2;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        enemyFactionID_Out = (factionID_Out = -1);
        return false;
    }

    /// <summary>
    /// Adds a relic-hunter ship record of faction 6 to the sector, carrying the layout's data and
    /// crew strings, and shows every client a crew warning. The ship itself is created later from
    /// the record, like any other.
    /// </summary>
    private void SpawnRelevantRelicHunter(PLSectorInfo curSector, PLEncounterManager.ShipLayout shipLayout)
    {
        PLPersistantShipInfo plpersistantShipInfo = new PLPersistantShipInfo(shipLayout.ShipType, 6, curSector, 0, false, true, false, -1, -1);
        plpersistantShipInfo.IsRelicHunter = true;
        plpersistantShipInfo.RelicHunter_DataString = shipLayout.Data;
        plpersistantShipInfo.RelicHunter_CrewString = shipLayout.Crew;
        PLServer.Instance.AllPSIs.Add(plpersistantShipInfo);
        PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
        {
            "Relic Hunter Detected",
            PLGlobal.Instance.ClassColors[4],
            0,
            "WRN"
        });
    }

    /// <summary>
    /// Fills the entered sector's ship records; only the master does this, and only when a server
    /// and sector exist. All rolls come from one PLRand seeded with GalaxySeed + hub ID and are
    /// drawn in a fixed order, so adding or reordering a draw changes every later outcome. Every
    /// client then sets PlayerInEncounter.
    /// </summary>
    public virtual void PlayerEnter(int inHubID)
    {
        PLSectorInfo sectorWithID = PLServer.GetSectorWithID(inHubID);
        int num = 0;
        using (List<PLPersistantShipInfo>.Enumerator enumerator = PLServer.Instance.AllPSIs.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current != null && enumerator.Current.MyCurrentSector == sectorWithID)
                {
                    num++;
                }
            }
        }
        if (sectorWithID != null && PhotonNetwork.isMasterClient && PLServer.Instance != null)
        {
            PLRand shipDeterministicRand = new PLRand((int)PLServer.Instance.GalaxySeed + inHubID);
            // The chaos score: rounded chaos level times 7. For example, chaos 2 gives 14, which
            // the later rolls compare against.
            int num2 = Mathf.RoundToInt((float)PLServer.Instance.ChaosLevel) * 7;
            int num4;
            int num3 = Mathf.Min(10, PLServer.Instance.GetNumFragmentsCollected());
            PLEncounterManager.ShipLayout randomPossibleHunterLayout = PLEncounterManager.Instance.GetRandomPossibleHunterLayout(1.2f, 1.5f);
            // A relic hunter needs at least 2 fragments, a 50% roll, and Next(0, 160 − 10 ×
            // fragments) < 36. With 4 fragments that is about 36/120, so about 15% overall.
            // Because && stops early, these draws happen only when the earlier conditions pass,
            // which moves the draws used by later rolls.
            if (sectorWithID.VisualIndication == ESectorVisualIndication.NONE && sectorWithID.MySPI.Faction != 4 && !sectorWithID.Visited && num3 >= 2 && shipDeterministicRand.NextFloat() < 0.5f && shipDeterministicRand.Next(0, 160 - num3 * 10) < 36 && sectorWithID.MissionSpecificID == -1 && randomPossibleHunterLayout != null)
            {
                PLPersistantEncounterInstance.ClearPSIs(sectorWithID);
                this.SpawnRelevantRelicHunter(sectorWithID, randomPossibleHunterLayout);
            }
            else
            {
                int factionID_Out;
                int enemyFactionID_Out;
                if (PLPersistantEncounterInstance.IsFrontlinesSectorPosition(sectorWithID, out factionID_Out, out enemyFactionID_Out, true))
                {
                    PLPersistantEncounterInstance.ClearPSIs(sectorWithID);
                    // num5 picks one of three frontline layouts; num6 picks the capital ship
                    // within a layout.
                    int num5 = shipDeterministicRand.Next(3);
                    int num6 = shipDeterministicRand.Next(3);
                    // Layout 0: the local side gets one drone and maybe two more, unless the
                    // pairing is faction 6 against faction 4. The enemy gets one capital ship
                    // chosen by its faction, and usually an extra drone when the enemy is not
                    // faction 4.
                    if (num5 == 0)
                    {
                        if (factionID_Out != 6 || enemyFactionID_Out != 4)
                        {
                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE3, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            }
                        }
                        if (enemyFactionID_Out == 0)
                        {
                            int num7 = num6;
                            if (num7 != 0)
                            {
                                if (num7 != 1)
                                {
                                    if (num7 == 2)
                                    {
                                        PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_OUTRIDER, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                                    }
                                }
                                else
                                {
                                    PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ROLAND, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                                }
                            }
                            else
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INTREPID, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                        }
                        else if (enemyFactionID_Out == 4)
                        {
                            if (num6 == 0 || num6 == 1 || num6 != 2)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                            else
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER_HEAVY, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                        }
                        else if (enemyFactionID_Out == 2)
                        {
                            // Enemy faction 2 gets a cruiser, destroyer or annihilator for num6 of
                            // 0, 1 or 2.
                            int num7 = num6;
                            if (num7 != 0)
                            {
                                if (num7 != 1)
                                {
                                    if (num7 == 2)
                                    {
                                        PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ANNIHILATOR, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                                    }
                                }
                                else
                                {
                                    PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_DESTROYER, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                                }
                            }
                            else
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDCRUISER, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                        }
                        else
                        {
                            // Any other enemy faction gets a carrier, stargazer or third drone.
                            // The first two are given the enemy faction as their own last
                            // constructor argument, where the other branches pass the local
                            // faction.
                            int num7 = num6;
                            if (num7 != 0)
                            {
                                if (num7 != 1)
                                {
                                    if (num7 == 2)
                                    {
                                        PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE3, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                                    }
                                }
                                else
                                {
                                    PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_STARGAZER, enemyFactionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                                }
                            }
                            else
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_CARRIER, enemyFactionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            }
                        }
                        if (shipDeterministicRand.NextFloat() > 0.5f && enemyFactionID_Out != 4)
                        {
                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                        }
                    }
                    else if (num5 == 1)
                    {
                        // Layout 1: the local side gets the capital ship, chosen by local faction,
                        // and maybe a drone. The enemy gets up to three drones, or up to three
                        // infected fighters when the enemy is faction 4.
                        if (factionID_Out != 6 || enemyFactionID_Out != 4)
                        {
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            }
                            if (factionID_Out == 0)
                            {
                                int num7 = num6;
                                if (num7 != 0)
                                {
                                    if (num7 != 1)
                                    {
                                        if (num7 == 2)
                                        {
                                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_OUTRIDER, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                                        }
                                    }
                                    else
                                    {
                                        PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ROLAND, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                                    }
                                }
                                else
                                {
                                    PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INTREPID, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                                }
                            }
                            else if (factionID_Out == 2)
                            {
                                int num7 = num6;
                                if (num7 != 0)
                                {
                                    if (num7 != 1)
                                    {
                                        if (num7 == 2)
                                        {
                                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_ANNIHILATOR, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                                        }
                                    }
                                    else
                                    {
                                        PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_DESTROYER, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                                    }
                                }
                                else
                                {
                                    PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDCRUISER, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                                }
                            }
                            else
                            {
                                int num7 = num6;
                                if (num7 != 0)
                                {
                                    if (num7 != 1)
                                    {
                                        if (num7 == 2)
                                        {
                                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE3, factionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                                        }
                                    }
                                    else
                                    {
                                        PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_STARGAZER, factionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                                    }
                                }
                                else
                                {
                                    PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_CARRIER, factionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                                }
                            }
                        }
                        if (enemyFactionID_Out != 4)
                        {
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE3, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                        }
                        else
                        {
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER_HEAVY, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                        }
                    }
                    else if (num5 == 2)
                    {
                        // Layout 2: the enemy's escorts come first, then the local side's drones,
                        // unless the pairing is faction 6 against faction 4.
                        if (enemyFactionID_Out != 4)
                        {
                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                        }
                        else
                        {
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INFECTED_FIGHTER_HEAVY, enemyFactionID_Out, sectorWithID, 0, false, false, false, factionID_Out, -1));
                            }
                        }
                        if (factionID_Out != 6 || enemyFactionID_Out != 4)
                        {
                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE3, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE2, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            }
                            if (shipDeterministicRand.NextFloat() > 0.5f)
                            {
                                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_WDDRONE1, factionID_Out, sectorWithID, 0, false, false, false, enemyFactionID_Out, -1));
                            }
                        }
                    }
                    // Every ship in the sector, including records already there, starts damaged:
                    // shields from 10% to 45% and hull from 40% to 80%.
                    foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
                    {
                        if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == sectorWithID)
                        {
                            plpersistantShipInfo.ShldPercent = shipDeterministicRand.Next(0.1f, 0.45f);
                            plpersistantShipInfo.HullPercent = shipDeterministicRand.Next(0.4f, 0.8f);
                            if (PLNetworkManager.Instance.IsInternalBuild)
                            {
                                string[] array = new string[5];
                                array[0] = "frontlines sec ship:    fac: ";
                                array[1] = plpersistantShipInfo.FactionID.ToString();
                                array[2] = "    type: ";
                                int num8 = 3;
                                num4 = (int)plpersistantShipInfo.Type;
                                array[num8] = num4.ToString();
                                UnityEngine.Debug.Log(string.Concat(array));
                            }
                        }
                    }
                }
                else if (sectorWithID.VisualIndication == ESectorVisualIndication.NONE && sectorWithID.MySPI.Faction == 1 && !sectorWithID.Visited && shipDeterministicRand.Next(0, 90) < num2 && sectorWithID.MissionSpecificID == -1)
                {
                    // Drone invasions need an unvisited faction-1 sector and Next(0, 90) below the
                    // chaos score; chaos 2 gives about 14/90. A deathseeker is added first, and a
                    // successful invasion roll then clears the sector, which removes that
                    // deathseeker along with everything else.
                    bool flag = PLServer.Instance.IsChaosEventActive(EChaosEvent.E_SHOCK_DRONE_INVASION);
                    bool flag2 = PLServer.Instance.IsChaosEventActive(EChaosEvent.E_DEATHSEEKER_DRONE_INVASION);
                    bool flag3 = PLServer.Instance.IsChaosEventActive(EChaosEvent.E_PHASE_DRONE_INVASION);
                    PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_DEATHSEEKER_DRONE, 6, sectorWithID, 0, false, false, false, -1, -1));
                    // Shock drones need a chaos score above 30, or above 18 while their event
                    // runs, plus a 4-in-10 roll (4-in-7 with the event). Count is 1 (2 with the
                    // event) + round(chaos × 0.33 × a draw from 0.5 to 1). For example, chaos 5
                    // with no event and a 0.75 draw gives 1 + 1 = 2.
                    if (num2 > ((!flag) ? 30 : 18) && shipDeterministicRand.Next(0, flag ? 7 : 10) <= 3)
                    {
                        PLPersistantEncounterInstance.ClearPSIs(sectorWithID);
                        int num9 = ((!flag) ? 1 : 2) + Mathf.RoundToInt((float)PLServer.Instance.ChaosLevel * 0.33f * shipDeterministicRand.Next(0.5f, 1f));
                        for (int j = 0; j < num9; j++)
                        {
                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_SHOCK_DRONE, 6, sectorWithID, 0, false, false, false, -1, -1));
                        }
                    }
                    else if (num2 > ((!flag2) ? 22 : 14) && shipDeterministicRand.Next(0, flag2 ? 7 : 10) <= 3)
                    {
                        // Deathseekers use a lower threshold, 22 (14 with their event), and 0.5 ×
                        // chaos per unit; the event also adds one guaranteed drone.
                        PLPersistantEncounterInstance.ClearPSIs(sectorWithID);
                        int num10 = (flag2 ? 1 : 0) + Mathf.RoundToInt((float)PLServer.Instance.ChaosLevel * 0.5f * shipDeterministicRand.Next(0.5f, 1f));
                        for (int k = 0; k < num10; k++)
                        {
                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_DEATHSEEKER_DRONE, 6, sectorWithID, 0, false, false, false, -1, -1));
                        }
                    }
                    else if (shipDeterministicRand.Next(0, flag3 ? 7 : 10) <= 3)
                    {
                        // Phase drones have no chaos threshold, only the 4-in-10 or 4-in-7 roll.
                        // Their base is 3 with the event and 1 without, plus 0.75 × chaos per
                        // unit.
                        PLPersistantEncounterInstance.ClearPSIs(sectorWithID);
                        int num11 = ((!flag3) ? 1 : 3) + Mathf.RoundToInt((float)PLServer.Instance.ChaosLevel * 0.75f * shipDeterministicRand.Next(0.5f, 1f));
                        for (int l = 0; l < num11; l++)
                        {
                            PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_PHASE_DRONE, 6, sectorWithID, 0, false, false, false, -1, -1));
                        }
                    }
                }
            }
            // Beacons go in unvisited sectors with no visual indication, not faction 4, and no
            // mission. There are round(2 × BeaconCountScalar) attempts, each passing when Next(0,
            // 50) is below the chaos score; chaos 2 gives 14/50, about 28% each.
            if (sectorWithID.VisualIndication == ESectorVisualIndication.NONE && !sectorWithID.Visited && sectorWithID.MySPI.Faction != 4 && sectorWithID.MissionSpecificID == -1)
            {
                for (int m = Mathf.RoundToInt(2f * PLGlobal.Instance.Galaxy.GenerationSettings.BeaconCountScalar); m > 0; m--)
                {
                    if (shipDeterministicRand.Next(0, 50) < num2)
                    {
                        PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_BEACON, sectorWithID.MySPI.Faction, sectorWithID, 0, false, false, false, -1, -1));
                    }
                }
            }
            // With Next(0, 120) below the chaos score, a repair drone joins the faction of the
            // first drone found in the sector; without such a drone nothing is added.
            if (sectorWithID.VisualIndication == ESectorVisualIndication.NONE && !sectorWithID.Visited && shipDeterministicRand.Next(0, 120) < num2 && sectorWithID.MissionSpecificID == -1)
            {
                bool flag4 = false;
                PLPersistantShipInfo plpersistantShipInfo2 = null;
                foreach (PLPersistantShipInfo plpersistantShipInfo3 in PLServer.Instance.AllPSIs)
                {
                    if (plpersistantShipInfo3 != null && plpersistantShipInfo3.MyCurrentSector == sectorWithID)
                    {
                        if (plpersistantShipInfo3.Type == EShipType.E_WDDRONE1 || plpersistantShipInfo3.Type == EShipType.E_WDDRONE2 || plpersistantShipInfo3.Type == EShipType.E_WDDRONE3)
                        {
                            flag4 = true;
                            plpersistantShipInfo2 = plpersistantShipInfo3;
                            break;
                        }
                    }
                }
                if (flag4)
                {
                    PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_REPAIR_DRONE, plpersistantShipInfo2.FactionID, sectorWithID, 0, false, false, false, -1, -1));
                }
            }
            // On a first visit, drones with no modifiers get one roll each. The offset is the
            // record's index in the whole AllPSIs list, other sectors included, so each drone's
            // roll differs and repeats on reload.
            if (!sectorWithID.Visited)
            {
                int num12 = 0;
                using (List<PLPersistantShipInfo>.Enumerator enumerator = PLServer.Instance.AllPSIs.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        PLPersistantShipInfo plpersistantShipInfo4 = enumerator.Current;
                        if (plpersistantShipInfo4 != null && plpersistantShipInfo4.MyCurrentSector == sectorWithID && plpersistantShipInfo4.Modifiers == 0)
                        {
                            switch (plpersistantShipInfo4.Type)
                            {
                                case EShipType.E_WDDRONE1:
                                case EShipType.E_WDDRONE2:
                                case EShipType.E_WDDRONE3:
                                case EShipType.E_PHASE_DRONE:
                                case EShipType.E_DEATHSEEKER_DRONE:
                                case EShipType.E_SHOCK_DRONE:
                                case EShipType.E_MATRIX_DRONE:
                                    plpersistantShipInfo4.Modifiers = this.GenerateRandomDroneModifiers(plpersistantShipInfo4, num12);
                                    break;
                            }
                        }
                        num12++;
                    }
                }
            }
            // Unnumbered beacons take their index in the whole AllPSIs list. SpawnEnemyShip seeds
            // the beacon type with this number, so it must not change once set.
            int num13 = 0;
            foreach (PLPersistantShipInfo plpersistantShipInfo5 in PLServer.Instance.AllPSIs)
            {
                if (plpersistantShipInfo5 != null && plpersistantShipInfo5.MyCurrentSector == sectorWithID && plpersistantShipInfo5.Type == EShipType.E_BEACON && plpersistantShipInfo5.BeaconIDInSector == -1)
                {
                    plpersistantShipInfo5.BeaconIDInSector = num13;
                }
                num13++;
            }
        }
        this.PlayerInEncounter = true;
    }

    /// <summary>
    /// A spawn with no PSI: the position is searched for, the team is 1 and no actor is set.
    /// </summary>
    public void LoadNewEnemyShip(EShipType inShipType)
    {
        this.SpawnEnemyShip(inShipType, null, default(Vector3), default(Quaternion));
    }

    /// <summary>
    /// Binds the loaded scene to this encounter after a warp ends. It waits until the game exists,
    /// InitGame has run, and this is the current instance. It then rebuilds the static registries,
    /// numbers pickups in search order, and restores or records their state in MyPersistantData.
    /// Non-master clients finally ask the master, in timed steps, for the data only the master
    /// holds.
    /// </summary>
    public IEnumerator DelayedSetup()
    {
        yield return new WaitForSeconds(0.1f);
        while (PLNetworkManager.Instance.CurrentGame == null || !this.GameInitWithHubID || PLEncounterManager.Instance.GetCPEI() != this)
        {
            yield return 0;
        }
        PLServer.Instance.TraderIDCounter = 0;
        foreach (PLTraderInfo pltraderInfo in PLTraderInfo.All)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Only the master numbers traders, from 0; all clients point every trader back at
                // this encounter.
                pltraderInfo.SetTraderID(PLServer.Instance.TraderIDCounter++);
            }
            pltraderInfo.MyPEI = this;
        }
        PLGamePlanet plgamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
        PLGameStatic.Instance.m_AcidRadius.Clear();
        foreach (PLAcidRadius placidRadius in UnityEngine.Object.FindObjectsOfType<PLAcidRadius>())
        {
            if (placidRadius != null)
            {
                PLGameStatic.Instance.m_AcidRadius.Add(placidRadius);
            }
        }
        PLGameStatic.Instance.m_NeuralRewriters.Clear();
        int num = 0;
        foreach (PLNeuralRewriter plneuralRewriter in UnityEngine.Object.FindObjectsOfType<PLNeuralRewriter>())
        {
            if (plneuralRewriter != null)
            {
                PLGameStatic.Instance.m_NeuralRewriters.Add(plneuralRewriter);
            }
        }
        PLGameStatic.Instance.m_AppearanceStations.Clear();
        foreach (PLAppearanceStation plappearanceStation in UnityEngine.Object.FindObjectsOfType<PLAppearanceStation>())
        {
            if (plappearanceStation != null)
            {
                PLGameStatic.Instance.m_AppearanceStations.Add(plappearanceStation);
            }
        }
        PLGameStatic.Instance.m_AllProbePickups.Clear();
        List<PLProbePickup> list = new List<PLProbePickup>(UnityEngine.Object.FindObjectsOfType<PLProbePickup>());
        // Sorting by distance from the origin gives probe pickups the same order, and so the same
        // IDs, no matter what order FindObjectsOfType returns them in.
        list.Sort(delegate (PLProbePickup a, PLProbePickup b)
        {
            if (a != null && b != null)
            {
                return a.transform.position.sqrMagnitude.CompareTo(b.transform.position.sqrMagnitude);
            }
            return -1;
        });
        num = 0;
        foreach (PLProbePickup plprobePickup in list)
        {
            // Only probes not yet claimed by an encounter get an ID; a probe with no saved flag
            // starts not picked up.
            if (plprobePickup != null && plprobePickup.MyPEI == null)
            {
                plprobePickup.MyPEI = this;
                plprobePickup.PickupID = num++;
                PLGameStatic.Instance.m_AllProbePickups.Add(plprobePickup);
                if (this.MyPersistantData.ProbePickupPersistantData.ContainsKey(plprobePickup.PickupID))
                {
                    plprobePickup.PickedUp = this.MyPersistantData.ProbePickupPersistantData[plprobePickup.PickupID];
                }
                else
                {
                    plprobePickup.PickedUp = false;
                }
            }
        }
        PLGameStatic.Instance.m_TempRadius.Clear();
        foreach (PLTempRadius pltempRadius in UnityEngine.Object.FindObjectsOfType<PLTempRadius>())
        {
            if (pltempRadius != null)
            {
                PLGameStatic.Instance.m_TempRadius.Add(pltempRadius);
            }
        }
        PLGameStatic.Instance.m_AllPickupComponents.Clear();
        if (plgamePlanet != null)
        {
            // Inactive children count too, so IDs do not shift when parts of the planet are
            // hidden. Every flag, including new false ones, is written back, so the saved data
            // covers each ID.
            PLPickupComponent[] componentsInChildren = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLPickupComponent>(true);
            num = 0;
            foreach (PLPickupComponent plpickupComponent in componentsInChildren)
            {
                if (plpickupComponent != null)
                {
                    PLGameStatic.Instance.m_AllPickupComponents.Add(plpickupComponent);
                    plpickupComponent.PickupID = num++;
                    if (this.MyPersistantData.PickupComponentPersistantData.ContainsKey(plpickupComponent.PickupID))
                    {
                        plpickupComponent.PickedUp = this.MyPersistantData.PickupComponentPersistantData[plpickupComponent.PickupID];
                    }
                    else
                    {
                        plpickupComponent.PickedUp = false;
                    }
                    plpickupComponent.MyPEI = this;
                    plpickupComponent.MyInterior = plpickupComponent.GetComponentInParent<PLInterior>();
                    this.MyPersistantData.PickupComponentPersistantData[plpickupComponent.PickupID] = plpickupComponent.PickedUp;
                }
            }
        }
        if (PLNetworkManager.Instance.CurrentGame != null)
        {
            PLBoardableSpaceObject[] manualBoardableSpaceObjects = PLNetworkManager.Instance.CurrentGame.ManualBoardableSpaceObjects;
            for (int i = 0; i < manualBoardableSpaceObjects.Length; i++)
            {
                PLBoardableSpaceObject plboardableSpaceObject = manualBoardableSpaceObjects[i];
                if (plboardableSpaceObject != null && plboardableSpaceObject.InteriorParent != null)
                {
                    // The counter carries on from the planet's pickups instead of restarting, so
                    // interior IDs do not collide with planet IDs in the shared dictionary.
                    foreach (PLPickupComponent plpickupComponent2 in plboardableSpaceObject.InteriorParent.GetComponentsInChildren<PLPickupComponent>(true))
                    {
                        if (plpickupComponent2 != null)
                        {
                            PLGameStatic.Instance.m_AllPickupComponents.Add(plpickupComponent2);
                            plpickupComponent2.PickupID = num++;
                            if (this.MyPersistantData.PickupComponentPersistantData.ContainsKey(plpickupComponent2.PickupID))
                            {
                                plpickupComponent2.PickedUp = this.MyPersistantData.PickupComponentPersistantData[plpickupComponent2.PickupID];
                            }
                            else
                            {
                                plpickupComponent2.PickedUp = false;
                            }
                            plpickupComponent2.MyPEI = this;
                            plpickupComponent2.MyInterior = plpickupComponent2.GetComponentInParent<PLInterior>();
                            this.MyPersistantData.PickupComponentPersistantData[plpickupComponent2.PickupID] = plpickupComponent2.PickedUp;
                        }
                    }
                    foreach (PLPickupObject plpickupObject in plboardableSpaceObject.InteriorParent.GetComponentsInChildren<PLPickupObject>(true))
                    {
                        if (plpickupObject != null)
                        {
                            PLGameStatic.Instance.m_AllPickupObjects.Add(plpickupObject);
                            plpickupObject.PickupID = num++;
                            if (this.MyPersistantData.PickupObjectPersistantData.ContainsKey(plpickupObject.PickupID))
                            {
                                plpickupObject.PickedUp = this.MyPersistantData.PickupObjectPersistantData[plpickupObject.PickupID];
                            }
                            else
                            {
                                plpickupObject.PickedUp = false;
                            }
                            plpickupObject.MyPEI = this;
                            plpickupObject.MyInterior = plpickupObject.GetComponentInParent<PLInterior>();
                            this.MyPersistantData.PickupObjectPersistantData[plpickupObject.PickupID] = plpickupObject.PickedUp;
                        }
                    }
                }
            }
            // Damageable space objects with a saving name and no data attached get their record by
            // name, or a new one holding their current health, so damage survives the next visit.
            foreach (PLDamageableSpaceObject pldamageableSpaceObject in UnityEngine.Object.FindObjectsOfType<PLDamageableSpaceObject>())
            {
                if (pldamageableSpaceObject != null && !pldamageableSpaceObject.HasPersistantData() && pldamageableSpaceObject.UniqueNameForSaving != "")
                {
                    PLDSOPersistantData pldsopersistantData = this.MyPersistantData.GetDSOPersistantData(pldamageableSpaceObject.UniqueNameForSaving);
                    if (pldsopersistantData == null)
                    {
                        pldsopersistantData = new PLDSOPersistantData();
                        pldsopersistantData.DestroyedMsgSent = false;
                        pldsopersistantData.Health = pldamageableSpaceObject.Health;
                        this.MyPersistantData.DSOPersistantData.Add(pldamageableSpaceObject.UniqueNameForSaving, pldsopersistantData);
                        if (PLNetworkManager.Instance.IsInternalBuild)
                        {
                            Debug.Log("dso - new data: " + pldamageableSpaceObject.UniqueNameForSaving);
                        }
                    }
                    else if (PLNetworkManager.Instance.IsInternalBuild)
                    {
                        Debug.Log(string.Concat(new string[]
                        {
                            "dso - found data: ",
                            pldamageableSpaceObject.UniqueNameForSaving,
                            "   Health:",
                            pldsopersistantData.Health.ToString(),
                            "    DestroyedMsgSent:",
                            pldsopersistantData.DestroyedMsgSent.ToString()
                        }));
                    }
                    pldamageableSpaceObject.SetPersistantData(pldsopersistantData);
                }
            }
        }
        if (plgamePlanet != null)
        {
            // Random component pickups are numbered from 0 in their own dictionary. Only the
            // master calls SetupRandComp; non-master clients ask for the result later with
            // RequestRandomCompInfo.
            PLPickupRandomComponent[] componentsInChildren2 = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLPickupRandomComponent>(true);
            PLGameStatic.Instance.m_AllPickupRandomComponents.Clear();
            num = 0;
            foreach (PLPickupRandomComponent plpickupRandomComponent in componentsInChildren2)
            {
                if (plpickupRandomComponent != null)
                {
                    PLGameStatic.Instance.m_AllPickupRandomComponents.Add(plpickupRandomComponent);
                    plpickupRandomComponent.PickupID = num++;
                    if (this.MyPersistantData.PickupRandomComponentPersistantData.ContainsKey(plpickupRandomComponent.PickupID))
                    {
                        plpickupRandomComponent.PickedUp = this.MyPersistantData.PickupRandomComponentPersistantData[plpickupRandomComponent.PickupID];
                    }
                    else
                    {
                        plpickupRandomComponent.PickedUp = false;
                    }
                    this.MyPersistantData.PickupRandomComponentPersistantData[plpickupRandomComponent.PickupID] = plpickupRandomComponent.PickedUp;
                    plpickupRandomComponent.MyPEI = this;
                    plpickupRandomComponent.MyInterior = plpickupRandomComponent.GetComponentInParent<PLInterior>();
                    if (PhotonNetwork.isMasterClient)
                    {
                        plpickupRandomComponent.SetupRandComp();
                    }
                }
            }
            PLGameStatic.Instance.m_AllPickupObjects.Clear();
            PLPickupObject[] componentsInChildren3 = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLPickupObject>(true);
            num = 0;
            foreach (PLPickupObject plpickupObject2 in componentsInChildren3)
            {
                if (plpickupObject2 != null)
                {
                    PLGameStatic.Instance.m_AllPickupObjects.Add(plpickupObject2);
                    plpickupObject2.PickupID = num++;
                    if (this.MyPersistantData.PickupObjectPersistantData.ContainsKey(plpickupObject2.PickupID))
                    {
                        plpickupObject2.PickedUp = this.MyPersistantData.PickupObjectPersistantData[plpickupObject2.PickupID];
                    }
                    else
                    {
                        // A pickup object with no saved state starts hidden, and the master rolls
                        // its PercentChanceToAppear to show it. Non-master clients keep it hidden
                        // until the master's updates arrive.
                        plpickupObject2.PickedUp = true;
                        if (PhotonNetwork.isMasterClient && UnityEngine.Random.Range(0f, 1f) <= plpickupObject2.PercentChanceToAppear)
                        {
                            plpickupObject2.PickedUp = false;
                        }
                    }
                    plpickupObject2.MyPEI = this;
                    if (plpickupObject2.MyInterior == null)
                    {
                        plpickupObject2.MyInterior = plpickupObject2.GetComponentInParent<PLInterior>();
                    }
                    this.MyPersistantData.PickupObjectPersistantData[plpickupObject2.PickupID] = plpickupObject2.PickedUp;
                }
            }
            PLDamageablePlanetObject[] componentsInChildren4 = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLDamageablePlanetObject>(true);
            for (int i = 0; i < componentsInChildren4.Length; i++)
            {
                PLDamageablePlanetObject pldamageablePlanetObject = componentsInChildren4[i];
                if (pldamageablePlanetObject != null && pldamageablePlanetObject.UniqueNameForSaving != "")
                {
                    // Damageable planet objects follow the same name-keyed scheme as space
                    // objects, and also track a repaired message.
                    PLDPOPersistantData pldpopersistantData = this.MyPersistantData.GetDPOPersistantData(pldamageablePlanetObject.UniqueNameForSaving);
                    if (pldpopersistantData == null)
                    {
                        pldpopersistantData = new PLDPOPersistantData();
                        pldpopersistantData.DestroyedMsgSent = false;
                        pldpopersistantData.RepairedMsgSent = false;
                        pldpopersistantData.Health = pldamageablePlanetObject.Health;
                        this.MyPersistantData.DPOPersistantData.Add(pldamageablePlanetObject.UniqueNameForSaving, pldpopersistantData);
                    }
                    pldamageablePlanetObject.SetPersistantData(pldpopersistantData);
                }
            }
            PLBurrowArena[] componentsInChildren5 = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLBurrowArena>(true);
            for (int i = 0; i < componentsInChildren5.Length; i++)
            {
                PLBurrowArena plburrowArena = componentsInChildren5[i];
                if (plburrowArena != null)
                {
                    plburrowArena.MyPEI = this;
                }
            }
            PLGiantRobotHead[] componentsInChildren6 = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLGiantRobotHead>(true);
            for (int i = 0; i < componentsInChildren6.Length; i++)
            {
                PLGiantRobotHead plgiantRobotHead = componentsInChildren6[i];
                if (plgiantRobotHead != null)
                {
                    plgiantRobotHead.MyPEI = this;
                }
            }
            PLRuinsLava[] componentsInChildren7 = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLRuinsLava>(true);
            for (int i = 0; i < componentsInChildren7.Length; i++)
            {
                PLRuinsLava plruinsLava = componentsInChildren7[i];
                // Lava state is kept as strings in the misc dictionary and parsed back when the
                // keys exist; every lava instance gets the same values.
                if (this.MyPersistantData.MiscPersistantData.ContainsKey("RuinsLavaOffset"))
                {
                    plruinsLava.Offset = float.Parse(this.MyPersistantData.MiscPersistantData["RuinsLavaOffset"]);
                }
                if (this.MyPersistantData.MiscPersistantData.ContainsKey("RuinsLavaMoving"))
                {
                    plruinsLava.Moving = bool.Parse(this.MyPersistantData.MiscPersistantData["RuinsLavaMoving"]);
                }
                plruinsLava.MyPEI = this;
            }
            PLTeleportationTargetInstance[] componentsInChildren8 = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLTeleportationTargetInstance>(true);
            for (int i = 0; i < componentsInChildren8.Length; i++)
            {
                PLTeleportationTargetInstance plteleportationTargetInstance = componentsInChildren8[i];
                if (this.MyPersistantData.MiscPersistantData.ContainsKey(plteleportationTargetInstance.TeleporterTargetName))
                {
                    // A teleport target is unlocked only when its stored string is exactly "true";
                    // a target with no entry keeps its current value.
                    plteleportationTargetInstance.Unlocked = (this.MyPersistantData.MiscPersistantData[plteleportationTargetInstance.TeleporterTargetName] == "true");
                }
                plteleportationTargetInstance.MyPEI = this;
            }
            PLGameStatic.Instance.m_Interiors.Clear();
            PLInterior[] componentsInChildren9 = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLInterior>(true);
            num = 0;
            foreach (PLInterior plinterior in componentsInChildren9)
            {
                if (plinterior != null)
                {
                    PLGameStatic.Instance.m_Interiors.Add(plinterior);
                    plinterior.InteriorID = num++;
                }
            }
            // Non-master clients send four staggered requests to the master, two seconds after
            // setup and then half a second apart.
            if (!PhotonNetwork.isMasterClient)
            {
                yield return new WaitForSeconds(2f);
                PLServer.Instance.photonView.RPC("RequestRandomCompInfo", PhotonTargets.MasterClient, new object[0]);
                yield return new WaitForSeconds(0.5f);
                PLNetworkManager.Instance.LocalPlayer.photonView.RPC("TellServerIAmReadyForPickupObjectUpdates", PhotonTargets.MasterClient, new object[0]);
                yield return new WaitForSeconds(0.5f);
                PLNetworkManager.Instance.LocalPlayer.photonView.RPC("TellServerIAmReadyForPickupComponentUpdates", PhotonTargets.MasterClient, new object[0]);
                yield return new WaitForSeconds(0.5f);
                PLNetworkManager.Instance.LocalPlayer.photonView.RPC("TellServerIAmReadyForPickupRandomComponentUpdates", PhotonTargets.MasterClient, new object[0]);
            }
        }
        if (!PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(0.5f);
            PLNetworkManager.Instance.LocalPlayer.photonView.RPC("TellServerIAmReadyForProbePickupUpdates", PhotonTargets.MasterClient, new object[0]);
        }
        yield break;
    }

    public virtual void OnWarpCoreDropped(PLEnergySphere core)
    {
    }

    /// <summary>
    /// Completes a warp. It hands the end of warp to the player ship and records which ship entered
    /// the sector. If a blind-warp stamp is set, it clears it, has the master take 10 to 20 points
    /// from engineering health (clamped to 0 and the maximum), reports the jump, and spins the
    /// ship. It then makes all players revivable and starts DelayedSetup.
    /// </summary>
    public virtual void OnEndWarp()
    {
        if (PLEncounterManager.Instance.PlayerShip != null)
        {
            PLEncounterManager.Instance.PlayerShip.OnEndWarp();
            if (PLEncounterManager.Instance.PlayerShip != null)
            {
                PLEncounterManager.Instance.PlayerShip_WhenEnteredSector = PLEncounterManager.Instance.PlayerShip;
            }
            // int.MinValue means no blind warp is pending; LoadExecute_BlindJump sets a real time
            // here.
            if (PLEncounterManager.Instance.PlayerShip.LastBeginBlindWarpServerTime != int.MinValue)
            {
                PLEncounterManager.Instance.PlayerShip.LastBeginBlindWarpServerTime = int.MinValue;
                if (PhotonNetwork.isMasterClient)
                {
                    PLEngineeringSystem engineeringSystem = PLEncounterManager.Instance.PlayerShip.EngineeringSystem;
                    engineeringSystem.Health -= UnityEngine.Random.Range(10f, 20f);
                    PLEncounterManager.Instance.PlayerShip.EngineeringSystem.Health = Mathf.Clamp(PLEncounterManager.Instance.PlayerShip.EngineeringSystem.Health, 0f, (float)PLEncounterManager.Instance.PlayerShip.EngineeringSystem.MaxHealth);
                }
                PLGameProgressManager.Instance.OnBlindJumpCompleted();
                PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.AddTorque(UnityEngine.Random.onUnitSphere * 60000f);
            }
        }
        if (PLServer.Instance != null)
        {
            foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
            {
                if (plplayer != null)
                {
                    plplayer.CanBeRevived = true;
                }
            }
        }
        PLServer.Instance.StartCoroutine(this.DelayedSetup());
    }

    /// <summary>
    /// Treats data0 as the hub ID and ignores data1. It runs InitGame first, so the sensor objects,
    /// storm effect and space interior bounds are collected from the scene InitGame just built.
    /// </summary>
    public virtual void InitGameCustomLoadFunction(int data0, int data1)
    {
        this.InitGame(data0);
        Debug.Log("InitGameCustomLoadFunction     LevelID " + this.LevelID.ToString());
        PLGameShip plgameShip = PLNetworkManager.Instance.CurrentGame as PLGameShip;
        if (plgameShip != null)
        {
            using (List<PLSensorObject>.Enumerator enumerator = plgameShip.ManualSensorObjects.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PLSensorObject item = enumerator.Current;
                    this.MySensorObjects.Add(item);
                }
            }
        }
        this.StormPS = GameObject.Find("StormPS");
        GameObject gameObject = GameObject.Find("SpaceInteriorAABB");
        if (gameObject != null)
        {
            this.m_SpaceInteriorAABB = gameObject.GetComponent<PLAABB>();
        }
        if (this.m_FogColor2 == Color.black)
        {
            this.m_FogColor2 = this.m_FogColor;
        }
    }

    /// <summary>
    /// Finds a clear spot for a new ship with seeded tries. Eighty use a radius of 1000 + (u ×
    /// v)^1.4 × 1500, which leans toward 1000; for example u = v = 0.5 gives about 1216. Eighty
    /// more use a flat 700 to 2000. Beacon radii are 1.25 times larger. If every try fails it
    /// returns the origin.
    /// </summary>
    protected virtual Vector3 GetEmptyLocationForEnemy(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, int shipSeed)
    {
        if (PLServer.Instance != null)
        {
            PLRand plrand = new PLRand((int)PLServer.Instance.GalaxySeed + this.GetSectorID() + shipSeed);
            float num = 1f;
            if (inEnemyShipType == EShipType.E_BEACON)
            {
                num = 1.25f;
            }
            for (int i = 0; i < 80; i++)
            {
                Vector3 b = plrand.OnUnitSphere() * (1000f + Mathf.Pow(plrand.Next(0f, 1f) * plrand.Next(0f, 1f), 1.4f) * 1500f);
                b *= num;
                // The clearance check uses UnityEngine.Random, so the seeded candidates are
                // repeatable but which one is accepted can differ between calls.
                if (this.Check_IsPositionSafeForShipCheck(b))
                {
                    return b;
                }
            }
            for (int j = 0; j < 80; j++)
            {
                Vector3 vector = plrand.OnUnitSphere() * plrand.Next(700f, 2000f);
                vector *= num;
                if (this.Check_IsPositionSafeForShipCheck(vector))
                {
                    return vector;
                }
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// A position is clear when nothing overlaps a 140-unit sphere there and five sphere casts of
    /// radius 56, each 280 units long, hit nothing. Each cast starts 140 units back along a random
    /// direction and passes through the position. Once anything is hit, the remaining casts are
    /// skipped.
    /// </summary>
    private bool Check_IsPositionSafeForShipCheck(Vector3 pos)
    {
        float num = 140f;
        bool result = Physics.CheckSphere(pos, num);
        if (!result)
        {
            Ray ray = default(Ray);
            RaycastHit[] results = new RaycastHit[1];
            for (int i = 0; i < 5; i++)
            {
                if (!result)
                {
                    Vector3 vector = UnityEngine.Random.onUnitSphere;
                    ray.origin = pos - vector * num;
                    ray.direction = vector;
                    result = (Physics.SphereCastNonAlloc(ray, num * 0.4f, results, num * 2f) > 0);
                }
            }
        }
        return !result;
    }

    protected virtual void SpawnEnemyBots()
    {
    }

    /// <summary>
    /// Ends a visit. Every client resets flags and timers, destroys level objects and stops
    /// ambience. The master also destroys every non-player ship, every pawn not aboard the player
    /// ship, and this encounter's combat targets it owns. Objects from network instantiation go
    /// through PhotonNetwork.Destroy; scene-view objects use Object.Destroy.
    /// </summary>
    public virtual void PlayerLeave()
    {
        this.PlayerInEncounter = false;
        this.TimePlayerInEncounter = 0f;
        this.TimePlayerInEncounterAfterWarp = 0f;
        this.ClearLevelObjects();
        if (this.m_AmbienceSFXEvent != "")
        {
            PLMusic.PostEvent("stop_" + this.m_AmbienceSFXEvent, PLNetworkManager.Instance.gameObject);
            this.m_IsPlayingAmbience = false;
        }
        if (PhotonNetwork.isMasterClient)
        {
            foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
            {
                if (plshipInfoBase != null)
                {
                    PLSectorInfo currentSector = PLServer.GetCurrentSector();
                    if (currentSector != null)
                    {
                        foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
                        {
                            // Records whose instance is missing or whose hull is at 0 are marked
                            // destroyed; Update's reinforcement scan and the music picker then
                            // treat them as absent.
                            if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == currentSector && (plpersistantShipInfo.ShipInstance == null || plpersistantShipInfo.ShipInstance.MyStats.HullCurrent <= 0f))
                            {
                                plpersistantShipInfo.IsShipDestroyed = true;
                            }
                        }
                    }
                    if (!plshipInfoBase.GetIsPlayerShip())
                    {
                        plshipInfoBase.AboutToBeDestroyed();
                        if (plshipInfoBase.photonView != null && plshipInfoBase.photonView.isMine)
                        {
                            if (!plshipInfoBase.photonView.isSceneView)
                            {
                                PhotonNetwork.Destroy((plshipInfoBase.ShipRoot != null) ? plshipInfoBase.ShipRoot : plshipInfoBase.gameObject);
                            }
                            else
                            {
                                UnityEngine.Object.Destroy((plshipInfoBase.ShipRoot != null) ? plshipInfoBase.ShipRoot : plshipInfoBase.gameObject);
                            }
                        }
                    }
                }
            }
            foreach (PLPawnBase plpawnBase in PLGameStatic.Instance.AllPawnBases)
            {
                // Pawns with no player, or whose player is in a TLI of another ship, are destroyed
                // if this client owns them; the crew aboard the player ship is kept.
                if (plpawnBase != null && (plpawnBase.MyPlayer == null || (plpawnBase.MyPlayer.MyCurrentTLI != null && plpawnBase.MyPlayer.MyCurrentTLI.MyShipInfo != PLEncounterManager.Instance.PlayerShip)) && plpawnBase.photonView != null && plpawnBase.photonView.isMine)
                {
                    PhotonNetwork.Destroy(plpawnBase.gameObject);
                }
            }
            foreach (PLCombatTarget plcombatTarget in PLGameStatic.Instance.AllCombatTargets)
            {
                if (plcombatTarget != null && plcombatTarget.OwnerPEI == this && plcombatTarget.photonView != null && plcombatTarget.photonView.isMine && (plcombatTarget.MyCurrentTLI == null || plcombatTarget.MyCurrentTLI.MyShipInfo != PLEncounterManager.Instance.PlayerShip))
                {
                    PhotonNetwork.Destroy(plcombatTarget.gameObject);
                }
            }
        }
        if (this.SpawnedBandits)
        {
            foreach (GameObject gameObject in this.MyCreatedPlayers)
            {
                if (gameObject != null)
                {
                    PhotonNetwork.Destroy(gameObject);
                }
            }
            this.SpawnedBandits = false;
        }
        this.MyCreatedShipInfos.Clear();
    }

    public virtual Material GetSkyboxMaterial()
    {
        return this.m_SkyboxMaterial;
    }

    public virtual bool ShouldOverrideExposureBoost()
    {
        return false;
    }

    public virtual float OverrideExposureBoost()
    {
        return 0f;
    }

    /// <summary>
    /// Late fog uses fixed values across these getters: amount 1, black color, multiplier 2,
    /// directional fog off and maximum 0.
    /// </summary>
    public virtual float GetFogAmt(bool isLateFog)
    {
        if (isLateFog)
        {
            return 1f;
        }
        return this.m_FogAmt;
    }

    public virtual Color GetFogColor(bool isLateFog)
    {
        if (isLateFog)
        {
            return Color.black;
        }
        return this.m_FogColor;
    }

    public virtual bool ShouldOverrideShowLateFog()
    {
        return false;
    }

    public virtual bool OverrideShowLateFog()
    {
        return false;
    }

    public virtual float GetFogMultiplier(bool isLateFog)
    {
        if (isLateFog)
        {
            return 2f;
        }
        return this.m_FogMultiplier;
    }

    public virtual bool GetIsDirFogEnabled(bool isLateFog)
    {
        return !isLateFog;
    }

    public virtual Color GetFogColor2(bool isLateFog)
    {
        return this.m_FogColor2;
    }

    public virtual float GetDirFog1Scale(bool isLateFog)
    {
        return this.m_DirFog1Scale;
    }

    public virtual float GetDirFog1Pow(bool isLateFog)
    {
        return this.m_DirFog1Pow;
    }

    public virtual float GetDirFog2Scale(bool isLateFog)
    {
        return this.m_DirFog2Scale;
    }

    public virtual float GetFogColor2DepthMin(bool isLateFog)
    {
        return this.m_FogColor2DepthMin;
    }

    public virtual float GetFogColorAmbientBrightness(bool isLateFog)
    {
        return this.m_FogColorAmbientBrightness;
    }

    /// <summary>
    /// In space with the exterior light enabled, the fog direction points opposite the light's
    /// forward, toward the light. On a planet, or when that light is off, it uses the game's
    /// alternate direction. Late fog, or having no viewed player, gives Vector3.forward.
    /// </summary>
    public virtual Vector3 GetFogColorDir(bool isLateFog)
    {
        if (!isLateFog && PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null)
        {
            if (!PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet)
            {
                if (PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.enabled)
                {
                    return -PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.transform.forward;
                }
                return PLNetworkManager.Instance.CurrentGame.Alt_DirFog_Direction.normalized;
            }
            else
            {
                return PLNetworkManager.Instance.CurrentGame.Alt_DirFog_Direction.normalized;
            }
        }
        return Vector3.forward;
    }

    public virtual float GetFogMaxAmt(bool isLateFog)
    {
        if (isLateFog)
        {
            return 0f;
        }
        return this.m_FogMaxAmt;
    }

    public virtual void UpdateCameraSystemOverride(PLCameraSystem inSys)
    {
    }

    public virtual bool ShouldOverrideUpdateCameraSystem()
    {
        return false;
    }

    public virtual bool ShouldSortPlanetLayers()
    {
        return true;
    }

    public virtual bool ShouldOverrideMainCameraCullingLayer()
    {
        return false;
    }

    public virtual bool ShouldSpawnDefaultFlare()
    {
        return true;
    }

    public float GetTimePlayerInEncounter()
    {
        return this.TimePlayerInEncounter;
    }

    public float GetTimePlayerInEncounterAfterWarp()
    {
        return this.TimePlayerInEncounterAfterWarp;
    }

    public virtual bool ShouldOverrideLocalPawnCameraCullingLayer()
    {
        return false;
    }

    public virtual int LocalPawnCameraCullingLayerOverride()
    {
        return 0;
    }

    public virtual int MainCameraCullingLayerOverride()
    {
        return 0;
    }

    /// <summary>
    /// Returns the origin by default; subclasses return their own start position.
    /// </summary>
    public virtual Vector3 GetPlayerStartLoc()
    {
        return Vector3.zero;
    }
}
