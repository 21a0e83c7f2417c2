/*
 * Drives a caged enemy swarm ship whose body is a set of cloud objects placed from the galaxy
 * seed, and whose two beams point toward keeper sectors elsewhere in the galaxy. Start builds the
 * inner and outer clouds and wires up the beam hit effects. Update then moves the clouds, fires
 * the beams, and switches from caged to free behaviour once IsFree turns true. The master client
 * decides keeper targets, freedom, the attack cloud's path and final destruction, and sends them
 * to other clients through OnPhotonSerializeView and an unreliable position update that
 * CustomAttackSwarmNetworkUpdate stores. Death is staged: DestroySelfIfDead only marks the ship
 * Doomed, Update spawns explosions for a fixed period, and then the master calls DestroySelf.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLSwarmCommanderInfo : PLShipInfoBase
{
    /// <summary>
    /// Needs Beams to hold at least two transforms, each with a PLBeamSFX somewhere below it and a
    /// direct child named HitPS, because both BeamInfos are filled from them and HitPS is
    /// dereferenced without a null check.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        this.FactionID = 6;
        this.ShipExplosionID = 11;
        this.IsFree = false;
        // The shield loop starts here while the swarm is caged; Update swaps it for the release
        // sound once IsFree turns true.
        global::PLMusic.PostEvent("play_sx_ship_enemy_swarm_shieldloop", this.Exterior);
        global::PLMusic.SetRTPCValue("swarm_speed", 0f);
        this.SFXplayed = false;
        this.EnableDropScrapOfOwnComponents = false;
        // BeamInfos is fixed at two entries, and Update indexes it by each beam's position in
        // Beams, so a third beam would index past its end.
        this.BeamInfos = new PLSwarmCommanderInfo.BeamInfo[2];
        this.BeamInfos[0] = new PLSwarmCommanderInfo.BeamInfo();
        this.BeamInfos[1] = new PLSwarmCommanderInfo.BeamInfo();
        if (this.MyShipControl != null)
        {
            this.MyShipControl.EnableBoostAI = false;
        }
        this.BeamInfos[0].BeamFireLoc = this.Beams[0].GetComponentInChildren<global::PLBeamSFX>().transform;
        this.BeamInfos[1].BeamFireLoc = this.Beams[1].GetComponentInChildren<global::PLBeamSFX>().transform;
        // Iterating a Transform visits only its direct children, so HitPS must sit directly under
        // the beam; if several children match, the last one wins.
        foreach (Transform child in this.Beams[0])
        {
            if (child.name == "HitPS")
            {
                this.BeamInfos[0].HitPS = child.GetComponent<ParticleSystem>();
                this.BeamInfos[0].HitLight = child.GetComponent<Light>();
                this.BeamInfos[0].HitFlare = child.GetComponentInChildren<ProFlare>();
            }
        }
        foreach (Transform child2 in this.Beams[1])
        {
            if (child2.name == "HitPS")
            {
                this.BeamInfos[1].HitPS = child2.GetComponent<ParticleSystem>();
                this.BeamInfos[1].HitLight = child2.GetComponent<Light>();
                this.BeamInfos[1].HitFlare = child2.GetComponentInChildren<ProFlare>();
            }
        }
        global::PLMusic.RegisterAkGameObjForExternalSpaceListener(this.BeamInfos[0].HitPS.gameObject);
        global::PLMusic.RegisterAkGameObjForExternalSpaceListener(this.BeamInfos[1].HitPS.gameObject);
        // Quality is clamped to 0..5 and adds to the cloud counts through RoundToInt. Level 0
        // gives 5 inner and 2 outer clouds; level 2 adds 3 to each, giving 8 inner and 5 outer.
        // Every level yields at least 2 outer clouds, which Update relies on when it reads
        // OuterSwarms[0].
        int qualityLevel = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel");
        qualityLevel = Mathf.Clamp(qualityLevel, 0, 5);
        // Only the first three inner clouds and the first outer cloud keep a collider, so the
        // four-slot OptionalSwarmColliders array is filled the same way at every quality level.
        int innerColliderCount = 3;
        int outerColliderCount = 1;
        int innerSwarmCount = innerColliderCount + 2 + Mathf.RoundToInt((float)qualityLevel * 1.5f);
        int outerSwarmCount = outerColliderCount + 1 + Mathf.RoundToInt((float)qualityLevel * 1.5f);
        this.OptionalSwarmColliders = new PLSwarmCollider[innerColliderCount + outerColliderCount];
        for (int i = 0; i < innerSwarmCount; i++)
        {
            // The seed depends only on the galaxy seed and the index, so the same galaxy lays the
            // clouds out the same way each time. The outer loop uses a different offset, so its
            // random sequence differs from the inner one.
            PLRand innerRand = new PLRand((int)PLServer.Instance.GalaxySeed + 500221 + i);
            PLSwarmCommanderInfo.InnerSwarm innerSwarm = new PLSwarmCommanderInfo.InnerSwarm();
            innerSwarm.Root = UnityEngine.Object.Instantiate<GameObject>(this.CloudTemplateMain, base.transform.position, base.transform.rotation);
            innerSwarm.Root.transform.SetParent(base.transform, false);
            innerSwarm.Root.gameObject.SetActive(true);
            innerSwarm.Renderer = innerSwarm.Root.GetComponentInChildren<MeshRenderer>();
            innerSwarm.ConstantRand1 = innerRand.Next(-5f, 5f);
            innerSwarm.ConstantRand2 = innerRand.Next(-5f, 5f);
            innerSwarm.ConstantRand3 = innerRand.Next(-5f, 5f);
            innerSwarm.RotationSpeed = innerRand.Next(0.75f, 1.25f);
            innerSwarm.Root.transform.localRotation = Quaternion.Euler(innerRand.Next(-20f, 20f), innerRand.Next(-90f, 90f), innerRand.Next(-90f, 90f));
            innerSwarm.XWidth = innerRand.Next(5f, 40f);
            innerSwarm.YWidth = innerRand.Next(5f, 40f);
            innerSwarm.ZWidth = innerRand.Next(5f, 40f);
            innerSwarm.Collider = innerSwarm.Root.GetComponent<PLSwarmCollider>();
            innerSwarm.Collider.ColliderRadius = innerRand.Next(50f, 70f);
            // Visual-only clouds shrink to 0.4 of the rolled radius (20..28) before their collider
            // is removed. Destroy is deferred to the end of the frame, so the scale step below can
            // still read the radius. Clouds that keep a collider grow by 1.1 instead (55..77).
            if (i >= innerColliderCount)
            {
                innerSwarm.Collider.ColliderRadius *= 0.4f;
                UnityEngine.Object.Destroy(innerSwarm.Collider);
            }
            else
            {
                innerSwarm.Collider.ColliderRadius *= 1.1f;
                this.OptionalSwarmColliders[i] = innerSwarm.Collider;
            }
            // Visual size is five times the radius; for example, a rolled 60 becomes 66 with a
            // collider and is scaled to 330.
            innerSwarm.Renderer.transform.localScale = Vector3.one * innerSwarm.Collider.ColliderRadius * 5f;
            this.InnerSwarms.Add(innerSwarm);
        }
        for (int j = 0; j < outerSwarmCount; j++)
        {
            PLRand outerRand = new PLRand((int)PLServer.Instance.GalaxySeed + 221 + j);
            PLSwarmCommanderInfo.OuterSwarm outerSwarm = new PLSwarmCommanderInfo.OuterSwarm();
            outerSwarm.Root = UnityEngine.Object.Instantiate<GameObject>(this.CloudTemplateOuter, base.transform.position, base.transform.rotation);
            outerSwarm.Root.transform.SetParent(base.transform, false);
            outerSwarm.Root.gameObject.SetActive(true);
            outerSwarm.Renderer = outerSwarm.Root.GetComponentInChildren<MeshRenderer>();
            outerSwarm.Collider = outerSwarm.Root.GetComponent<PLSwarmCollider>();
            // Outer clouds are smaller: 20..30, which becomes 22..33 with a collider or 8..12
            // without, then is scaled by five as for inner clouds.
            outerSwarm.Collider.ColliderRadius = outerRand.Next(20f, 30f);
            outerSwarm.ConstantRand1 = 0f;
            outerSwarm.ConstantRand2 = 0f;
            outerSwarm.ConstantRand3 = 0f;
            outerSwarm.RotationSpeed = outerRand.Next(0.75f, 1.25f);
            outerSwarm.XWidth = outerRand.Next(5f, 40f);
            outerSwarm.YWidth = outerRand.Next(5f, 40f);
            outerSwarm.ZWidth = outerRand.Next(5f, 40f);
            outerSwarm.Root.transform.localRotation = Quaternion.Euler(outerRand.Next(-20f, 20f), outerRand.Next(-90f, 90f), outerRand.Next(-90f, 90f));
            if (j >= outerColliderCount)
            {
                outerSwarm.Collider.ColliderRadius *= 0.4f;
                UnityEngine.Object.Destroy(outerSwarm.Collider);
            }
            else
            {
                outerSwarm.Collider.ColliderRadius *= 1.1f;
                // The single outer collider goes after the three inner ones, at slot 3.
                this.OptionalSwarmColliders[j + innerColliderCount] = outerSwarm.Collider;
            }
            outerSwarm.Renderer.transform.localScale = Vector3.one * outerSwarm.Collider.ColliderRadius * 5f;
            this.OuterSwarms.Add(outerSwarm);
        }
    }

    /// <summary>
    /// Spawns one hit effect at the impact point, unparented and with no rotation.
    /// </summary>
    public override void HandleSwarmColliderHitVisuals(PLSwarmCollider swColl, Vector3 point)
    {
        UnityEngine.Object.Instantiate<GameObject>(this.SwarmColliderHitPrefab, point, Quaternion.identity).SetActive(true);
    }

    /// <summary>
    /// Stores the master's latest attack-cloud position and direction for the non-master branch of
    /// Update to chase. The first call raises the reset flag, so on the next frame that branch
    /// snaps the lead outer cloud, and every inner cloud, into place instead of drifting in from
    /// the spawn point.
    /// </summary>
    public void CustomAttackSwarmNetworkUpdate(Vector3 inPos, Vector3 inVel)
    {
        this.LastNetInfo_AttackSwarmPos = inPos;
        this.LastNetInfo_AttackSwarmVel = inVel;
        if (this.FirstNetUpdate)
        {
            this.FirstNetUpdate = false;
            this.ShouldForceFullPositionReset = true;
        }
    }

    /// <summary>
    /// Runs on every client each frame, with several blocks gated by PhotonNetwork.isMasterClient
    /// so that only the master decides the state others receive. Order matters: IsFree is refreshed
    /// before the prison visuals and speed targets below read it, and the reset flag is cleared
    /// only after both cloud loops have used it.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (Time.time - this.LastCalculateBoundsTime > 2f)
        {
            this.LastCalculateBoundsTime = Time.time;
        }
        // SFXplayed makes the switch from shield loop to release sound happen once.
        if (this.IsFree && !this.SFXplayed)
        {
            global::PLMusic.PostEvent("stop_sx_ship_enemy_swarm_shieldloop", this.Exterior);
            global::PLMusic.PostEvent("play_sx_ship_enemy_swarm_release", this.Exterior);
            this.SFXplayed = true;
        }
        // While doomed, every 0.1 s one large and one small explosion appear on a sphere of
        // collider radius around a randomly picked cloud. Each pick is inner or outer with even
        // odds. Each explosion is parented to the spinning renderer, so it rides its rotation.
        if (this.Doomed && Time.time - this.lastSpawnedDoomedExplosionsTime > 0.1f)
        {
            this.lastSpawnedDoomedExplosionsTime = Time.time;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                PLSwarmCommanderInfo.InnerSwarm innerSwarm = this.InnerSwarms[UnityEngine.Random.Range(0, this.InnerSwarms.Count)];
                GameObject explosion = UnityEngine.Object.Instantiate<GameObject>(this.DoomedExplosionPrefab, innerSwarm.Root.transform.position + UnityEngine.Random.onUnitSphere * innerSwarm.Collider.ColliderRadius, Quaternion.identity);
                explosion.transform.SetParent(innerSwarm.Renderer.transform, true);
                explosion.SetActive(true);
            }
            else
            {
                PLSwarmCommanderInfo.OuterSwarm outerSwarm = this.OuterSwarms[UnityEngine.Random.Range(0, this.OuterSwarms.Count)];
                GameObject explosion = UnityEngine.Object.Instantiate<GameObject>(this.DoomedExplosionPrefab, outerSwarm.Root.transform.position + UnityEngine.Random.onUnitSphere * outerSwarm.Collider.ColliderRadius, Quaternion.identity);
                explosion.transform.SetParent(outerSwarm.Renderer.transform, true);
                explosion.SetActive(true);
            }
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                PLSwarmCommanderInfo.InnerSwarm innerSwarm2 = this.InnerSwarms[UnityEngine.Random.Range(0, this.InnerSwarms.Count)];
                GameObject smallExplosion = UnityEngine.Object.Instantiate<GameObject>(this.DoomedExplosionSmallPrefab, innerSwarm2.Root.transform.position + UnityEngine.Random.onUnitSphere * innerSwarm2.Collider.ColliderRadius, Quaternion.identity);
                smallExplosion.transform.SetParent(innerSwarm2.Renderer.transform, true);
                smallExplosion.SetActive(true);
            }
            else
            {
                PLSwarmCommanderInfo.OuterSwarm outerSwarm2 = this.OuterSwarms[UnityEngine.Random.Range(0, this.OuterSwarms.Count)];
                GameObject smallExplosion2 = UnityEngine.Object.Instantiate<GameObject>(this.DoomedExplosionSmallPrefab, outerSwarm2.Root.transform.position + UnityEngine.Random.onUnitSphere * outerSwarm2.Collider.ColliderRadius, Quaternion.identity);
                smallExplosion2.transform.SetParent(outerSwarm2.Renderer.transform, true);
                smallExplosion2.SetActive(true);
            }
        }
        // The master scans the galaxy for keeper sectors until it has found two; if the galaxy
        // holds fewer than two, the scan repeats every frame. The ID array only grows, so it keeps
        // the two slots that serialization writes.
        if (global::PhotonNetwork.isMasterClient && this.masterClient_KeeperSectors.Count < 2)
        {
            this.masterClient_KeeperSectors.Clear();
            foreach (global::PLSectorInfo plsectorInfo in global::PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
            {
                if (plsectorInfo.VisualIndication == global::ESectorVisualIndication.SWARM_KEEPER)
                {
                    this.masterClient_KeeperSectors.Add(plsectorInfo);
                }
            }
            if (this.Client_KeeperSectorIDs.Length < this.masterClient_KeeperSectors.Count)
            {
                this.Client_KeeperSectorIDs = new int[this.masterClient_KeeperSectors.Count];
            }
        }
        // Beam damage runs locally on each client whose player ship exists and is outside warp,
        // while the swarm is caged and not destroyed. Each active beam ticks at most once every
        // 0.5 s.
        if (!this.IsFree && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && !this.HasBeenDestroyed && PLServer.Instance != null)
        {
            int beamIndex = 0;
            foreach (Transform beam in this.Beams)
            {
                if (beam.gameObject.activeSelf)
                {
                    PLSwarmCommanderInfo.BeamInfo beamInfo = this.BeamInfos[beamIndex];
                    if (Time.time - beamInfo.BeamTickTimeLast > 0.5f)
                    {
                        beamInfo.BeamTickTimeLast = Time.time;
                        RaycastHit raycastHit;
                        int layerMask = 524289;
                        // Casts a sphere of radius 4 up to 100000 units along the beam's forward
                        // axis; the ship owning the hit collider takes damage unless it is this
                        // ship.
                        if (Physics.SphereCast(new Ray(beamInfo.BeamFireLoc.position, beamInfo.BeamFireLoc.forward), 4f, out raycastHit, 100000f, layerMask))
                        {
                            PLShipInfoBase plshipInfoBase = null;
                            if (raycastHit.collider != null)
                            {
                                plshipInfoBase = raycastHit.collider.GetComponentInParent<PLShipInfoBase>();
                            }
                            if (plshipInfoBase != null && plshipInfoBase != this)
                            {
                                // Damage scales by 10% per chaos level: at chaos 3 the multiplier
                                // is 1.3, giving 214.5 beam plus 84.5 lightning damage per tick.
                                float chaosDamageMultiplier = 1f + (float)PLServer.Instance.ChaosLevel * 0.1f;
                                plshipInfoBase.TakeDamage(165f * chaosDamageMultiplier, false, EDamageType.E_BEAM, UnityEngine.Random.Range(0f, 1f), -1, this, -1);
                                plshipInfoBase.TakeDamage(65f * chaosDamageMultiplier, false, EDamageType.E_LIGHTNING, UnityEngine.Random.Range(0f, 1f), -1, this, -1);
                                // Hit effects move to the contact point and flash at full alpha.
                                beamInfo.HitPS.transform.position = raycastHit.point;
                                beamInfo.HitPS.Emit(25);
                                beamInfo.HitAlpha = 1f;
                                beamInfo.lastTargetDamageTime = Time.time;
                            }
                        }
                    }
                    // The impact sound plays while a hit happened in the last 0.5 s and is stopped
                    // once, when that window ends; the flag keeps start and stop events paired.
                    if (Time.time - beamInfo.lastTargetDamageTime < 0.5f)
                    {
                        if (!beamInfo.IsPlayingHitPSImpactSFX)
                        {
                            beamInfo.IsPlayingHitPSImpactSFX = true;
                            global::PLMusic.PostEvent("play_sx_ship_enemy_keeper_mainbeam_impact", beamInfo.HitPS.gameObject);
                        }
                    }
                    else if (beamInfo.IsPlayingHitPSImpactSFX)
                    {
                        beamInfo.IsPlayingHitPSImpactSFX = false;
                        global::PLMusic.PostEvent("stop_sx_ship_enemy_keeper_mainbeam_impact", beamInfo.HitPS.gameObject);
                    }
                    // Alpha drives the light at 10 times and the flare at 500 times its value, and
                    // fades at 3 per second, so a flash lasts about a third of a second.
                    beamInfo.HitLight.intensity = beamInfo.HitAlpha * 10f;
                    beamInfo.HitFlare.GlobalScale = beamInfo.HitAlpha * 500f;
                    beamInfo.HitAlpha -= Time.deltaTime * 3f;
                    beamInfo.HitAlpha = Mathf.Clamp01(beamInfo.HitAlpha);
                }
                beamIndex++;
            }
        }
        // The master aims beam i at keeper sector i and records that sector's ID for clients. A
        // beam turns off, and its slot becomes -1, when IsFree is set, when no keeper i exists, or
        // when a destroyed keeper ship is recorded in that sector. Client_KeeperSectorIDs is
        // written by beam index, so it must be at least as long as Beams.
        if (global::PhotonNetwork.isMasterClient)
        {
            int masterBeamIndex = 0;
            foreach (Transform transform in this.Beams)
            {
                bool beamActive = !this.IsFree;
                if (this.masterClient_KeeperSectors.Count > masterBeamIndex && beamActive)
                {
                    bool keeperDestroyed = false;
                    foreach (global::PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
                    {
                        if (plpersistantShipInfo.MyCurrentSector == this.masterClient_KeeperSectors[masterBeamIndex] && plpersistantShipInfo.Type == global::EShipType.E_SWARM_KEEPER && plpersistantShipInfo.IsShipDestroyed)
                        {
                            keeperDestroyed = true;
                            break;
                        }
                    }
                    if (!keeperDestroyed)
                    {
                        // The beam faces along the relative position returned for the keeper
                        // sector from the current sector, normalized before the look rotation.
                        Vector3 relPos_PlayerToSector = global::PLGlobal.GetRelPos_PlayerToSector(this.masterClient_KeeperSectors[masterBeamIndex], PLServer.GetCurrentSector());
                        Quaternion rotation = global::PLGlobal.SafeLookRotation(relPos_PlayerToSector.normalized);
                        transform.rotation = rotation;
                        this.Client_KeeperSectorIDs[masterBeamIndex] = this.masterClient_KeeperSectors[masterBeamIndex].ID;
                    }
                    else
                    {
                        beamActive = false;
                        this.Client_KeeperSectorIDs[masterBeamIndex] = -1;
                    }
                }
                else
                {
                    this.Client_KeeperSectorIDs[masterBeamIndex] = -1;
                }
                transform.gameObject.SetActive(beamActive);
                masterBeamIndex++;
            }
        }
        else
        {
            // Clients mirror the master using the synced IDs. An ID of -1, an ID missing from the
            // galaxy, or a sector lookup that returns null disables the beam.
            int clientBeamIndex = 0;
            foreach (Transform transform2 in this.Beams)
            {
                bool clientBeamActive = !this.IsFree;
                if (this.Client_KeeperSectorIDs.Length > clientBeamIndex && clientBeamActive)
                {
                    if (this.Client_KeeperSectorIDs[clientBeamIndex] != -1 && global::PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(this.Client_KeeperSectorIDs[clientBeamIndex]))
                    {
                        global::PLSectorInfo sectorWithID = PLServer.GetSectorWithID(this.Client_KeeperSectorIDs[clientBeamIndex]);
                        if (sectorWithID != null)
                        {
                            Vector3 relPos_PlayerToSector2 = global::PLGlobal.GetRelPos_PlayerToSector(sectorWithID, PLServer.GetCurrentSector());
                            Quaternion rotation2 = global::PLGlobal.SafeLookRotation(relPos_PlayerToSector2.normalized);
                            transform2.rotation = rotation2;
                        }
                        else
                        {
                            clientBeamActive = false;
                        }
                    }
                    else
                    {
                        clientBeamActive = false;
                    }
                }
                transform2.gameObject.SetActive(clientBeamActive);
                clientBeamIndex++;
            }
        }
        // Only the master reads freedom from the current encounter's persistent data, and only
        // when that encounter belongs to the current sector; clients receive IsFree through
        // serialization.
        if (global::PhotonNetwork.isMasterClient && PLEncounterManager.Instance.GetCPEI() != null && PLServer.GetCurrentSector() != null && PLEncounterManager.Instance.GetCPEI().GetSectorID() == PLServer.GetCurrentSector().ID && PLEncounterManager.Instance.GetCPEI().MyPersistantData.MiscPersistantData.ContainsKey("SwarmIsFree"))
        {
            // Any stored value other than the string true sets IsFree back to false.
            this.IsFree = (PLEncounterManager.Instance.GetCPEI().MyPersistantData.MiscPersistantData["SwarmIsFree"] == (ObscuredString)"true");
        }
        foreach (Renderer renderer in this.PrisonRenderers)
        {
            renderer.enabled = !this.IsFree;
        }
        if (this.PrisonCollider != null)
        {
            this.PrisonCollider.enabled = !this.IsFree;
        }
        // Caged clouds drift at 0.2 and free ones at 0.6. The master also sends the lead outer
        // cloud's position and its eased direction every 0.6 s while caged, or every 0.1 s while
        // free.
        float targetSwarmSpeed = 1f;
        bool canAttack = false;
        if (!this.IsFree)
        {
            targetSwarmSpeed = 0.2f;
            if (global::PhotonNetwork.isMasterClient && Time.time - this.Server_LastSendAttackSwarmInfoTime > 0.6f)
            {
                this.Server_LastSendAttackSwarmInfoTime = Time.time;
                PLServer.Instance.SendUnreliableSwarmCommanderUpdateToOthers(this.ShipID, this.OuterSwarms[0].Root.transform.position, this.LockedDir_Lerped);
            }
        }
        else
        {
            targetSwarmSpeed = 0.6f;
            canAttack = true;
            if (global::PhotonNetwork.isMasterClient && Time.time - this.Server_LastSendAttackSwarmInfoTime > 0.1f)
            {
                this.Server_LastSendAttackSwarmInfoTime = Time.time;
                PLServer.Instance.SendUnreliableSwarmCommanderUpdateToOthers(this.ShipID, this.OuterSwarms[0].Root.transform.position, this.LockedDir_Lerped);
            }
        }
        // The lerp factor is the frame time, so at 60 fps the speed moves about 1.7% toward its
        // target per frame and takes a few seconds to settle.
        this.InnerSwarmSpeed = Mathf.Lerp(this.InnerSwarmSpeed, targetSwarmSpeed, Mathf.Clamp01(Time.deltaTime));
        // Inner clouds chase a point near Exterior that wobbles on slow sine and cosine waves
        // scaled by each cloud's widths. The phase comes from each cloud's random offset, so the
        // clouds do not move in lockstep. Renderers spin at 80 degrees per second times
        // RotationSpeed, which is 60..100.
        foreach (PLSwarmCommanderInfo.InnerSwarm innerSwarm3 in this.InnerSwarms)
        {
            float offsetX = Mathf.Sin(Time.time * 0.1f) * innerSwarm3.XWidth * 0.3f;
            float offsetY = Mathf.Cos(Time.time * 0.2f) * innerSwarm3.YWidth * 0.2f;
            float offsetZ = Mathf.Sin(Time.time * 0.05f) * innerSwarm3.ZWidth * 0.3f;
            innerSwarm3.Root.transform.position = Vector3.Lerp(innerSwarm3.Root.transform.position, this.Exterior.transform.position + new Vector3(Mathf.Cos(Time.time * this.InnerSwarmSpeed + innerSwarm3.ConstantRand1 + innerSwarm3.Delay) * offsetX, Mathf.Sin(Time.time * this.InnerSwarmSpeed + innerSwarm3.ConstantRand1 + innerSwarm3.Delay) * offsetY, Mathf.Sin(Time.time * this.InnerSwarmSpeed + innerSwarm3.ConstantRand1 + innerSwarm3.Delay) * offsetZ), Mathf.Clamp01(Time.deltaTime * this.InnerSwarmSpeed));
            innerSwarm3.Renderer.transform.localRotation *= Quaternion.Euler(Time.deltaTime * 80f * innerSwarm3.RotationSpeed, 0f, 0f);
            if (this.ShouldForceFullPositionReset)
            {
                innerSwarm3.Root.transform.position = this.Exterior.transform.position;
            }
        }
        // toPlayerDir stays zero when there is no player ship; in that case the lock falls back to
        // the last seen player position.
        Vector3 toPlayerDir = Vector3.zero;
        if (PLEncounterManager.Instance.PlayerShip != null)
        {
            this.LastTargetPositionActualForDeath = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
            toPlayerDir = (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - this.OuterSwarms[0].Root.transform.position).normalized;
            if (canAttack && !this.Doomed)
            {
                // The re-lock interval shrinks with damage and chaos. hullFactor is the hull ratio
                // clamped to 0.25..1 (0 if HullMax is 0), and chaosFactor is 1 minus 0.05 per
                // chaos level, clamped to 0.5..1. At half hull and chaos 4 the interval is 4..6
                // times 0.4, which is 1.6..2.4 s.
                float hullFactor = (this.MyStats.HullMax != 0.0) ? Mathf.Clamp((float)(this.MyStats.HullCurrent / this.MyStats.HullMax), 0.25f, 1f) : 0f;
                float chaosFactor = 1f;
                if (PLServer.Instance != null)
                {
                    chaosFactor = Mathf.Clamp(1f - (float)PLServer.Instance.ChaosLevel * 0.05f, 0.5f, 1f);
                }
                // The lock is reconsidered at most every 0.5 s, and a new random threshold is
                // drawn at each check.
                if (Time.time - this.LastTargetPositionAttemptSetTime > 0.5f)
                {
                    this.LastTargetPositionAttemptSetTime = Time.time;
                    if (this.LockedDir == Vector3.zero || Time.time - this.LockedStartTime > UnityEngine.Random.Range(4f, 6f) * hullFactor * chaosFactor)
                    {
                        // Aims at where the player will be one second ahead at their current
                        // velocity.
                        Vector3 target = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position + PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity;
                        this.LockedDir = (target - this.OuterSwarms[0].Root.transform.position).normalized;
                        this.LockedStartTime = Time.time;
                    }
                }
            }
            else
            {
                // Clearing the lock makes the master's lead outer cloud orbit instead of charging,
                // unless the swarm is doomed.
                this.LockedDir = Vector3.zero;
            }
        }
        else
        {
            this.LockedDir = (this.LastTargetPositionActualForDeath - this.OuterSwarms[0].Root.transform.position).normalized;
        }
        // LockedDir_Lerped eases toward the lock each frame, so turns are smoothed; it is also the
        // direction sent to clients.
        this.LockedDir_Lerped = Vector3.Lerp(this.LockedDir_Lerped, this.LockedDir, Mathf.Clamp01(Time.deltaTime));
        int outerIndex = 0;
        foreach (PLSwarmCommanderInfo.OuterSwarm outerSwarm3 in this.OuterSwarms)
        {
            // Only the first outer cloud moves on its own; every other outer cloud is snapped to
            // it below.
            if (outerIndex == 0)
            {
                float outerOffsetX = Mathf.Sin(Time.time * 1f) * outerSwarm3.XWidth * 0.1f;
                float outerOffsetY = Mathf.Cos(Time.time * 2f) * outerSwarm3.YWidth * 0.1f;
                float outerOffsetZ = Mathf.Sin(Time.time * 5f) * outerSwarm3.ZWidth * 0.1f;
                if (PLEncounterManager.Instance.PlayerShip != null)
                {
                    // Speed is the larger of 1.1 times the player's speed and three times the
                    // distance clamped to 5..120. A player moving at 30 m/s and 20 units away
                    // gives max(33, 60) = 60. The result also feeds the swarm_speed audio
                    // parameter.
                    float attackSpeed = Mathf.Max(PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity.magnitude * 1.1f, Mathf.Clamp((PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - outerSwarm3.Root.transform.position).magnitude * 3f, 5f, 120f));
                    global::PLMusic.SetRTPCValue("swarm_speed", attackSpeed);
                    if (!global::PhotonNetwork.isMasterClient)
                    {
                        if (!this.Doomed)
                        {
                            // Non-master clients extrapolate from the last update by 0.4 times
                            // speed along the sent direction, and lerp there at 2.5 times the
                            // frame time; after the first update they snap instead.
                            outerSwarm3.Root.transform.position = Vector3.Lerp(outerSwarm3.Root.transform.position, this.LastNetInfo_AttackSwarmPos + this.LastNetInfo_AttackSwarmVel * attackSpeed * 0.4f, Mathf.Clamp01(Time.deltaTime * 2.5f));
                        }
                        if (this.ShouldForceFullPositionReset)
                        {
                            outerSwarm3.Root.transform.position = this.LastNetInfo_AttackSwarmPos;
                        }
                    }
                    else if (!this.Doomed)
                    {
                        if (this.LockedDir != Vector3.zero)
                        {
                            // If the lock points more than about 101 degrees away from the player
                            // (dot below -0.2), the swarm has overshot. The eased direction then
                            // decays toward zero three times faster, braking before the next
                            // re-lock.
                            if (Vector3.Dot(this.LockedDir, toPlayerDir) < -0.2f)
                            {
                                this.LockedDir_Lerped = Vector3.Lerp(this.LockedDir_Lerped, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 3f));
                            }
                            outerSwarm3.Root.transform.position += this.LockedDir_Lerped * attackSpeed * Time.deltaTime;
                        }
                        else
                        {
                            // Without a lock, the lead outer cloud orbits like the inner ones, but
                            // with faster wobble and a 0.8..1.2 random jitter on its rate.
                            outerSwarm3.Root.transform.position = Vector3.Lerp(outerSwarm3.Root.transform.position, this.Exterior.transform.position + new Vector3(Mathf.Cos(Time.time * this.InnerSwarmSpeed + outerSwarm3.ConstantRand1 + outerSwarm3.Delay) * outerOffsetX, Mathf.Sin(Time.time * this.InnerSwarmSpeed + outerSwarm3.ConstantRand1 + outerSwarm3.Delay) * outerOffsetY, Mathf.Sin(Time.time * this.InnerSwarmSpeed + outerSwarm3.ConstantRand1 + outerSwarm3.Delay) * outerOffsetZ), Mathf.Clamp01(Time.deltaTime * this.InnerSwarmSpeed * UnityEngine.Random.Range(0.8f, 1.2f)));
                        }
                    }
                }
            }
            else
            {
                outerSwarm3.Root.transform.position = this.OuterSwarms[0].Root.transform.position;
            }
            // Outer renderers spin at 280 degrees per second times RotationSpeed, which is
            // 210..350.
            outerSwarm3.Renderer.transform.localRotation *= Quaternion.Euler(Time.deltaTime * 280f * outerSwarm3.RotationSpeed, 0f, 0f);
            outerIndex++;
        }
        // Clearing the flag here limits a forced reset to a single frame.
        this.ShouldForceFullPositionReset = false;
        // Only the master ends the doom period, 16 s after it started, crediting the last recorded
        // attacker.
        if (global::PhotonNetwork.isMasterClient && this.Doomed && Time.time - this.DoomedTime_Started > DoomedTime_Duration)
        {
            this.DestroySelf(this.lastAttackingShip);
        }
    }

    /// <summary>
    /// A caged swarm takes no damage at all, and a free swarm ignores only collision damage;
    /// blocked hits return 0.
    /// </summary>
    public override float TakeDamage(float dmg, bool bottomHit, EDamageType dmgType, float randomNum, int SystemTargetID, PLShipInfoBase attackingShip, int turretID)
    {
        if (this.IsFree && dmgType != EDamageType.E_COLLISION)
        {
            return base.TakeDamage(dmg, bottomHit, dmgType, randomNum, SystemTargetID, attackingShip, turretID);
        }
        return 0f;
    }

    /// <summary>
    /// For the first 30 s after the player warps, the sensor point hops to a random inner cloud
    /// every 0.3..1 s. Afterwards it settles on the first inner cloud, falling back to the base
    /// position if there is none.
    /// </summary>
    public override Vector3 GetCurrentSensorPosition()
    {
        if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.MyShipControl.TimeSinceWarp < 30f && this.InnerSwarms.Count > 0)
        {
            if (Time.time - this.lastRandomizedSensorPositionTime > UnityEngine.Random.Range(0.3f, 1f))
            {
                this.lastRandomizedSensorPositionTime = Time.time;
                this.lastSwarmID = UnityEngine.Random.Range(0, this.InnerSwarms.Count);
            }
            return this.InnerSwarms[this.lastSwarmID].Root.transform.position;
        }
        if (this.InnerSwarms.Count > 0 && this.InnerSwarms[0] != null && this.InnerSwarms[0].Root != null)
        {
            return this.InnerSwarms[0].Root.transform.position;
        }
        return base.GetCurrentSensorPosition();
    }

    /// <summary>
    /// Sends freedom, both keeper IDs and doom state after the base data, and the read order must
    /// match the write order. Only slots 0 and 1 are sent, matching the two beams.
    /// </summary>
    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        base.OnPhotonSerializeView(stream, info);
        if (stream.isWriting)
        {
            stream.SendNext(this.IsFree);
            stream.SendNext(this.Client_KeeperSectorIDs[0]);
            stream.SendNext(this.Client_KeeperSectorIDs[1]);
            stream.SendNext(this.Doomed);
            return;
        }
        this.IsFree = (bool)stream.ReceiveNext();
        this.Client_KeeperSectorIDs[0] = (int)stream.ReceiveNext();
        this.Client_KeeperSectorIDs[1] = (int)stream.ReceiveNext();
        this.Doomed = (bool)stream.ReceiveNext();
    }

    /// <summary>
    /// Stats are set up on every client, but components are added only on the master.
    /// </summary>
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        base.SetupShipStats(previewStats, startingPlayerShip);
        this.ShipTypeID = EShipType.E_SWARM_CMDR;
        this.IsDrone = true;
        this.ShipNameValue = "Swarm";
        this.DragMultiplier = 3f;
        if (this.EngineeringSystem != null)
        {
            this.EngineeringSystem.MaxHealth = 30f;
            this.EngineeringSystem.Health = 30f;
        }
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 3);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_INERTIA_THRUSTER, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MANEUVER_THRUSTER, 2);
        if (global::PhotonNetwork.isMasterClient)
        {
            this.MyStats.AddShipComponent(new PLSensor_EM(4), -1);
            this.MyStats.AddShipComponent(new PLHull(EHullType.E_NANO_MACHINES, 1), -1);
            this.MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_WD_NULL_POINT_REACTOR_B, 4), -1);
            this.MyStats.AddShipComponent(new PLThruster(EThrusterType.E_THRUSTER_NORMAL, 0), -1);
            this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 5), -1);
            this.MyStats.AddShipComponent(new PLManeuverThruster(EManeuverThrusterType.E_NORMAL, 5), -1);
            this.MyStats.AddShipComponent(new PLInertiaThruster(EInertiaThrusterType.E_NORMAL, 0), -1);
            this.MyStats.AddShipComponent(new PLCPU(ECPUClass.E_CPUTYPE_CYBER_DEF, 1), -1);
        }
    }

    /// <summary>
    /// Maneuvering thrust is boosted fifteenfold while alive and zeroed once doomed, so a doomed
    /// swarm stops maneuvering.
    /// </summary>
    public override void ShipFinalCalculateStats(ref global::PLShipStats inStats)
    {
        if (!this.Doomed)
        {
            inStats.ManeuverThrustOutputCurrent *= 15f;
            inStats.ManeuverThrustOutputMax *= 15f;
            return;
        }
        inStats.ManeuverThrustOutputCurrent *= 0f;
        inStats.ManeuverThrustOutputMax *= 0f;
    }

    /// <summary>
    /// Adds one extra scrap piece only if the normal drop lacks a main turret of subtype 2, so the
    /// drop is not duplicated. The RPC goes to all clients and places the piece 20 units from
    /// Exterior in a random direction.
    /// </summary>
    public override void LeaveExtraScrap(ref List<global::PLShipComponent> droppedShipComponents)
    {
        base.LeaveExtraScrap(ref droppedShipComponents);
        bool hasBeamScrap = false;
        using (List<global::PLShipComponent>.Enumerator enumerator = droppedShipComponents.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.ActualSlotType == global::ESlotType.E_COMP_MAINTURRET && enumerator.Current.SubType == 2)
                {
                    hasBeamScrap = true;
                    break;
                }
            }
        }
        if (!hasBeamScrap)
        {
            PLServer.Instance.photonView.RPC("CreateSpecificShipScrapAtLocation", global::PhotonTargets.All, new object[]
            {
                this.Exterior.transform.position + UnityEngine.Random.onUnitSphere * 20f,
                this.Exterior.transform.position,
                (int)PLShipComponent.createHashFromInfo(11, 2, 0, 0, 12),
                true
            });
        }
    }

    /// <summary>
    /// Does not destroy the ship. The first call at or below the hull threshold starts the doom
    /// period; every call records the attacker that Update credits when it calls DestroySelf.
    /// </summary>
    public override void DestroySelfIfDead(PLShipInfoBase attackingShip)
    {
        if (!this.Doomed && MyStats.HullCurrent <= 0.0099999997764825821)
        {
            this.Doomed = true;
            this.DoomedTime_Started = Time.time;
        }
        this.lastAttackingShip = attackingShip;
    }

    /// <summary>
    /// Stops any beam impact sound that is still playing so it does not outlive the ship. On a
    /// hull-zero death it then asks all clients for a ship explosion at each cloud that kept its
    /// collider. Destroyed components compare equal to null in Unity, so with the split made in
    /// Start that is four explosions: three inner and one outer.
    /// </summary>
    public override void AboutToBeDestroyed()
    {
        if (!this.HasBeenDestroyed)
        {
            foreach (PLSwarmCommanderInfo.BeamInfo beamInfo in this.BeamInfos)
            {
                if (beamInfo.IsPlayingHitPSImpactSFX)
                {
                    beamInfo.IsPlayingHitPSImpactSFX = false;
                    global::PLMusic.PostEvent("stop_sx_ship_enemy_keeper_mainbeam_impact", beamInfo.HitPS.gameObject);
                }
            }
            if (this.MyStats.HullCurrent <= 0.0099999997764825821)
            {
                foreach (PLSwarmCommanderInfo.InnerSwarm innerSwarm in this.InnerSwarms)
                {
                    if (innerSwarm.Collider != null)
                    {
                        PLServer.Instance.photonView.RPC("ClientCreateShipExplosion", global::PhotonTargets.All, new object[]
                        {
                            innerSwarm.Root.transform.position,
                            innerSwarm.Root.transform.rotation,
                            this.ShipExplosionID,
                            true
                        });
                    }
                }
                // OuterSwarm derives from InnerSwarm, so this loop reads the outer clouds through
                // the base type.
                foreach (PLSwarmCommanderInfo.InnerSwarm innerSwarm2 in this.OuterSwarms)
                {
                    if (innerSwarm2.Collider != null)
                    {
                        PLServer.Instance.photonView.RPC("ClientCreateShipExplosion", global::PhotonTargets.All, new object[]
                        {
                            innerSwarm2.Root.transform.position,
                            innerSwarm2.Root.transform.rotation,
                            this.ShipExplosionID,
                            true
                        });
                    }
                }
            }
        }
        base.AboutToBeDestroyed();
    }

    /// <summary>
    /// Posts the shield-loop stop event when the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        global::PLMusic.PostEvent("stop_sx_ship_enemy_swarm_shieldloop", base.gameObject);
    }

    /// <summary>
    /// Cage visuals, shown only while the swarm is not free.
    /// </summary>
    public Renderer[] PrisonRenderers;

    public Collider PrisonCollider;

    public GameObject CloudTemplateMain;

    public GameObject CloudTemplateOuter;

    private const int NumParticles = 5;

    /// <summary>
    /// Current cloud speed, eased each frame toward 0.2 while caged or 0.6 while free.
    /// </summary>
    private float InnerSwarmSpeed;

    /// <summary>
    /// The master sets it from encounter data and clients receive it through serialization. When
    /// true, beams and cage turn off and the swarm takes damage and attacks.
    /// </summary>
    public bool IsFree;

    /// <summary>
    /// Beam transforms; index i aims at keeper sector i and pairs with BeamInfos[i].
    /// </summary>
    public Transform[] Beams;

    public GameObject DoomedExplosionPrefab;

    public GameObject DoomedExplosionSmallPrefab;

    /// <summary>
    /// Unit direction the lead outer cloud charges along; zero means no lock.
    /// </summary>
    public Vector3 LockedDir;

    public Vector3 LockedDir_Lerped;

    /// <summary>
    /// Time the current lock was set, compared against the re-lock interval.
    /// </summary>
    public float LockedStartTime;

    /// <summary>
    /// Set once by DestroySelfIfDead and synced to clients; it starts the explosions, zeroes
    /// maneuver thrust and stops cloud movement.
    /// </summary>
    public bool Doomed;

    private float DoomedTime_Started;

    private const float DoomedTime_Duration = 16f;

    /// <summary>
    /// Inner clouds orbiting Exterior; the first three carry colliders.
    /// </summary>
    private List<PLSwarmCommanderInfo.InnerSwarm> InnerSwarms = new List<PLSwarmCommanderInfo.InnerSwarm>();

    /// <summary>
    /// Outer clouds: element 0 is the attack cloud and the rest follow it, and only element 0 keeps
    /// a collider.
    /// </summary>
    private List<PLSwarmCommanderInfo.OuterSwarm> OuterSwarms = new List<PLSwarmCommanderInfo.OuterSwarm>();

    private PLSwarmCommanderInfo.BeamInfo[] BeamInfos;

    private bool SFXplayed;

    /// <summary>
    /// Player position from the last frame the player ship existed, used as the target once it is
    /// gone.
    /// </summary>
    private Vector3 LastTargetPositionActualForDeath;

    private float LastTargetPositionAttemptSetTime;

    /// <summary>
    /// Keeper sector ID per beam, or -1 for an inactive beam; the master writes it and clients read
    /// it.
    /// </summary>
    private int[] Client_KeeperSectorIDs = new int[2];

    public GameObject SwarmColliderHitPrefab;

    public GameObject SwarmColliderShieldHitPrefab;

    public GameObject SwarmColliderHullHitPrefab;

    private Vector3 LastNetInfo_AttackSwarmPos;

    private Vector3 LastNetInfo_AttackSwarmVel;

    private bool FirstNetUpdate = true;

    /// <summary>
    /// Time of the master's last position broadcast.
    /// </summary>
    public float Server_LastSendAttackSwarmInfoTime;

    /// <summary>
    /// One-frame flag that snaps the clouds to their targets.
    /// </summary>
    private bool ShouldForceFullPositionReset;

    /// <summary>
    /// The master's list of keeper sectors, rebuilt while it holds fewer than two.
    /// </summary>
    private List<PLSectorInfo> masterClient_KeeperSectors = new List<PLSectorInfo>();

    private float LastCalculateBoundsTime;

    private float lastSpawnedDoomedExplosionsTime;

    private PLShipInfoBase lastAttackingShip;

    private float lastRandomizedSensorPositionTime;

    /// <summary>
    /// Index of the inner cloud used as the sensor position during the post-warp window.
    /// </summary>
    private int lastSwarmID;

    /// <summary>
    /// Per-beam hit effects and timing.
    /// </summary>
    private class BeamInfo
    {
        public ParticleSystem HitPS;

        public ProFlare HitFlare;

        public Light HitLight;

        /// <summary>
        /// Flash strength: 1 on a hit, fading to 0.
        /// </summary>
        public float HitAlpha;

        public bool IsPlayingHitPSImpactSFX;

        public float lastTargetDamageTime;

        public Transform BeamFireLoc;

        public float BeamTickTimeLast;
    }

    private class InnerSwarm
    {
        public GameObject Root;

        public MeshRenderer Renderer;

        /// <summary>
        /// Added to the orbit phase alongside ConstantRand1.
        /// </summary>
        public float Delay;

        public PLSwarmCollider Collider;

        /// <summary>
        /// Wobble amplitude on this axis, rolled 5..40 in Start.
        /// </summary>
        public float XWidth = 10f;

        public float ZWidth = 10f;

        public float YWidth = 3f;

        /// <summary>
        /// Spin multiplier, rolled 0.75..1.25 in Start.
        /// </summary>
        public float RotationSpeed = 1f;

        /// <summary>
        /// Orbit phase offset, rolled -5..5 for inner clouds and zero for outer ones.
        /// </summary>
        public float ConstantRand1;

        public float ConstantRand2;

        public float ConstantRand3;
    }

    private class OuterSwarm : PLSwarmCommanderInfo.InnerSwarm
    {
        public Vector3 TargetPos;

        public float PredictionFactor = 1f;

        public float CurveParamA = 1f;
    }
}
