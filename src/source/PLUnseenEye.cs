/*
 * A boss ship built from several damageable weak points (MyDSOs), run by the master client and
 * mirrored to other clients through Photon. A looping coroutine exposes one live weak point for
 * 15–22 s, hides them all, and then plays one of two beam attacks, sent to the other clients by
 * RPC. ActiveDSOID is the shared state: the master streams it, and each change must be followed by
 * OnNewActiveDSO so damageability, emission, pipes and lights match it. Update derives the hull
 * value from the weak points' health. Once every weak point is dead, it starts the death sequence,
 * which ends in an RPC that loads the outro cutscene, game over, victory and credits.
 */
using System;
using Pathfinding;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class PLUnseenEye : PLShipInfoBase
{
    /// <summary>
    /// The base class serializes first, so this field must come after base data on both the writing
    /// and the reading side. Receivers only re-apply visuals when the index actually changes, not
    /// on every packet.
    /// </summary>
    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        base.OnPhotonSerializeView(stream, info);
        if (stream.isWriting)
        {
            stream.SendNext(ActiveDSOID);
            return;
        }
        int num = (int)stream.ReceiveNext();
        if (num != ActiveDSOID)
        {
            ActiveDSOID = num;
            OnNewActiveDSO();
        }
    }

    /// <summary>
    /// Runs on every client, but only the master acts, and only once the activation objective is
    /// complete and the eye is alive; otherwise it waits one frame. Each attack coroutine is
    /// awaited, so a new cycle never starts while a beam is still running.
    /// </summary>
    private IEnumerator TestVisualsRoutine()
    {
        while (Application.isPlaying)
        {
            if (PhotonNetwork.isMasterClient && ObjectiveRequiredToActivate.HasBeenCompleted() && !Animator.GetBool("IsDead"))
            {
                SetNewActiveDSO();
                yield return new WaitForSeconds(UnityEngine.Random.Range(15f, 22f));
                // Hides every weak point for the attack phase, so none is damageable while a beam
                // plays.
                ActiveDSOID = -1;
                OnNewActiveDSO();
                if (UnityEngine.Random.value < 0.5f)
                {
                    photonView.RPC("ClientPerformBeamAttackOne", PhotonTargets.Others, new object[0]);
                    // The other clients start their copy from the RPC, and the master starts its
                    // own copy 0.1 s after sending it.
                    yield return new WaitForSeconds(0.1f);
                    yield return StartCoroutine(PerformBeamAttackOne());
                }
                else
                {
                    photonView.RPC("ClientPerformBeamAttackTwo", PhotonTargets.Others, new object[0]);
                    yield return new WaitForSeconds(0.1f);
                    yield return StartCoroutine(PerformBeamAttackTwo());
                }
            }
            else
            {
                yield return 0;
            }
        }

        yield break;
    }

    [PunRPC]
    private void ClientPerformBeamAttackOne()
    {
        StartCoroutine(PerformBeamAttackOne());
    }

    /// <summary>
    /// Skipped entirely once dead. Runs a 3 s charge, then the beam phase, which lasts about 100
    /// frames of projectile spawning plus 4 s; IsUsingBeam stays set for that whole span.
    /// </summary>
    private IEnumerator PerformBeamAttackOne()
    {
        if (!Animator.GetBool("IsDead"))
        {
            PLMusic.PostEvent("play_sx_ship_enemy_unseeneye_attackone_windup", gameObject);
            Animator.SetBool("IsCharging", true);
            BeamOne_WindUp.Play(true);
            yield return new WaitForSeconds(3f);
            Animator.SetBool("IsCharging", false);
            Animator.SetBool("IsUsingBeam", true);
            BeamOne_MainPhase.Play(true);
            PLMusic.PostEvent("play_sx_ship_enemy_unseeneye_attackone_beam", gameObject);
            yield return FireEnergyProj(4f);
            Animator.SetBool("IsUsingBeam", false);
        }
        yield break;
    }

    [PunRPC]
    private void ClientPerformBeamAttackTwo()
    {
        StartCoroutine(PerformBeamAttackTwo());
    }

    /// <summary>
    /// Only visuals, sound and timing live here; the damage for this beam is applied in Update
    /// while BeamTwo_MainPhase is playing. Total is 3 s wind-up plus 5 s of beam.
    /// </summary>
    private IEnumerator PerformBeamAttackTwo()
    {
        if (!Animator.GetBool("IsDead"))
        {
            PLMusic.PostEvent("play_sx_ship_enemy_unseeneye_attacktwo_windup", gameObject);
            BeamTwo_WindUp.Play(true);
            yield return new WaitForSeconds(3f);
            Animator.SetBool("IsUsingBeam", true);
            BeamTwo_MainPhase.Play(true);
            PLMusic.PostEvent("play_sx_ship_enemy_unseeneye_attacktwo_beam", gameObject);
            yield return new WaitForSeconds(5f);
            PLMusic.PostEvent("stop_sx_ship_enemy_unseeneye_attacktwo_beam", gameObject);
            Animator.SetBool("IsUsingBeam", false);
        }
        yield break;
    }

    [PunRPC]
    private void ClientPlayDeathAnims()
    {
        StartCoroutine(PlayDeathAnims());
    }

    /// <summary>
    /// Runs on every client: the master starts it from Update, and the others start it via
    /// ClientPlayDeathAnims. MySkinnedMeshRenderer being disabled later switches SpawnExplosionPart
    /// to its large, world-raycast mode.
    /// </summary>
    private IEnumerator PlayDeathAnims()
    {
        PLMusic.PostEvent("play_sx_ship_enemy_unseeneye_death", gameObject);
        Animator.SetBool("IsDead", true);
        // Stopping before playing restarts the effect from its beginning even if it was already
        // running.
        DeathPS.Stop(true);
        DeathPS.Play(true);
        yield return new WaitForSeconds(3f);
        // Iterates a copy rather than PLNullpoint.All itself while destroying. Each client
        // destroys only the nullpoints whose photonView it owns.
        List<PLNullpoint> list = new List<PLNullpoint>(PLNullpoint.All);
        foreach (PLNullpoint plnullpoint in list)
        {
            if (plnullpoint != null && plnullpoint.photonView != null && plnullpoint.photonView.isMine)
            {
                PhotonNetwork.Destroy(plnullpoint.photonView);
            }
        }
        if (MyCollider != null)
        {
            MyCollider.enabled = false;
        }
        Exterior.SetActive(false);
        MySkinnedMeshRenderer.enabled = false;
        FloorNormal.enabled = false;
        FloorDestroyed.SetActive(true);
        yield return new WaitForSeconds(10f);
        // Only the master sends the outro RPC, so it goes out once and reaches all clients,
        // including the master.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("PlayPTOutroCutscene", PhotonTargets.All, new object[0]);
        }
        yield break;
    }

    [PunRPC]
    private void PlayPTOutroCutscene()
    {
        // Queues a slow-fade load that calls OutroLoadRoutine with both data arguments 0.
        PLLoadRequest plloadRequest = new PLLoadRequest(new CustomRequestExecuteFuntion(OutroLoadRoutine), 0, 0);
        plloadRequest.SlowFade = true;
        PLLoader.Instance.LoadThis(plloadRequest);
    }

    /// <summary>
    /// Reports game over to the server when one exists, loads the post-game level, and plays the
    /// outro video. The video's completion callback is OnClipCompleted.
    /// </summary>
    private void OutroLoadRoutine(int data0, int data1)
    {
        if (PLServer.Instance != null)
        {
            PLServer.Instance.SendGameOver(false);
        }
        PLLoader.Instance.LoadThis(new PLLoadRequest(PLGlobal.PostGameLevelID));
        PLCameraSystem.Instance.SetCurrentlyPlayingVideoClip(this.PTOutroVideo, this.PTOutroVideo_VP8, false, "pt_outro", false, new PLCameraSystem.ClipCompletedEvent(this.OnClipCompleted));
    }

    /// <summary>
    /// Pushes the victory screen and then the credits menu, and unlocks an achievement through the
    /// server if one exists.
    /// </summary>
    private void OnClipCompleted()
    {
        PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameVictoryScreen());
        PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLCreditsMenu());
        if (PLServer.Instance != null)
        {
            PLServer.Instance.ClientUnlockAchievement(39);
        }
    }

    /// <summary>
    /// Also publishes this instance as the static Instance. Slot limits are set on every client,
    /// but the hull, reactor and sensor components are added only on the master.
    /// </summary>
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false)
    {
        base.SetupShipStats(previewStats, startingPlayerShip);
        PLUnseenEye.Instance = this;
        this.IsDrone = true;
        this.FactionID = 6;
        this.CanFireProbes = false;
        this.TargetChildDSOOnly = true;
        this.ShipTypeID = EShipType.E_UNSEEN_EYE;
        this.TeamID = 1;
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CPU, 8);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SENS, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_SHLD, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TELE, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_TURRET, 20);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_MAINTURRET, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_WARP, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_O2, 1);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_THRUSTER, 2);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_CARGO, 12);
        this.MyStats.SetSlotLimit(ESlotType.E_COMP_HULLPLATING, 1);
        if (PhotonNetwork.isMasterClient)
        {
            this.MyStats.AddShipComponent(new PLHull(EHullType.E_WARP_GUARDIAN_HULL, 1), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLReactor(EReactorType.ANCIENT_REACTOR, 3), -1, ESlotType.E_COMP_NONE);
            this.MyStats.AddShipComponent(new PLSensor_EM(5), -1, ESlotType.E_COMP_NONE);
        }
    }

    /// <summary>
    /// The boss UI stays hidden until the activation objective has been completed.
    /// </summary>
    protected override bool ShouldShowBossUI()
    {
        return this.ObjectiveRequiredToActivate.HasBeenCompleted();
    }

    /// <summary>
    /// Only while this ship is the boss UI's space target: the EM signature gains a flat 100 and
    /// detection is multiplied by 100, so a detection of 2 becomes 200.
    /// </summary>
    public override void ShipFinalCalculateStats(ref PLShipStats inStats)
    {
        base.ShipFinalCalculateStats(ref inStats);
        if (PLInGameUI.Instance.BossUI_SpaceTarget == this)
        {
            inStats.EMSignature += 100f;
            inStats.EMDetection *= 100f;
        }
    }

    /// <summary>
    /// The master assigns the ship ID from the server counter, taking the current value and then
    /// incrementing it. Original light intensities are cached because Update eases each beam light
    /// back toward them. The projectile prefab is deactivated so only its clones, activated in
    /// FireEnergyProj, are live. Setting ActiveDSOID to -1 and calling OnNewActiveDSO starts with
    /// no weak point exposed.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (PhotonNetwork.isMasterClient)
        {
            this.SetShipID(PLServer.ServerSpaceTargetIDCounter++);
        }
        this.BeamOne_WindUp_Light_OriginalIntensity = this.BeamOne_WindUp_Light.intensity;
        this.BeamOne_MainPhase_Light_OriginalIntensity = this.BeamOne_MainPhase_Light.intensity;
        this.BeamTwo_WindUp_Light_OriginalIntensity = this.BeamTwo_WindUp_Light.intensity;
        this.BeamTwo_MainPhase_Light_OriginalIntensity = this.BeamTwo_MainPhase_Light.intensity;
        if (this.HoloSigilPS != null)
        {
            this.HoloSigilPS_Emm = this.HoloSigilPS.emission;
        }
        this.MySkinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        this.EnergyProjPrefab.SetActive(false);
        StartCoroutine(TestVisualsRoutine());
        PLMusic.RegisterAkGameObjForExternalSpaceListener(gameObject);
        ActiveDSOID = -1;
        OnNewActiveDSO();
    }

    /// <summary>
    /// Returns true only if a player ship exists, its controller ID is not -1, and that player is
    /// found and is a bot. Every other case returns false.
    /// </summary>
    private bool PlayerShip_IsPilotedByAI()
    {
        if (PLEncounterManager.Instance.PlayerShip != null)
        {
            int currentShipControllerPlayerID = PLEncounterManager.Instance.PlayerShip.GetCurrentShipControllerPlayerID();
            if (currentShipControllerPlayerID != -1)
            {
                PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(currentShipControllerPlayerID);
                if (playerFromPlayerID != null)
                {
                    return playerFromPlayerID.IsBot;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Spawns at most one projectile per frame for 100 frames, skipping frames with no target
    /// exterior, then waits the given time. One random angular velocity is shared by the whole
    /// volley.
    /// </summary>
    private IEnumerator FireEnergyProj(float time)
    {
        Vector3 angVel = UnityEngine.Random.insideUnitSphere * 150f;
        for (int i = 0; i < 100; i++)
        {
            if (this.TargetShip != null && this.TargetShip.Exterior != null)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.EnergyProjPrefab, this.BeamFireLoc.position, this.BeamFireLoc.rotation);
                gameObject.SetActive(true);
                PLCurvedProjectile component = gameObject.GetComponent<PLCurvedProjectile>();
                float num = 520f;
                // Random velocity spread up to 25*7 = 175 when the player ship is AI-piloted, 16*7
                // = 112 otherwise, added to the 520 aimed speed.
                Vector3 a = UnityEngine.Random.insideUnitSphere * (float)(this.PlayerShip_IsPilotedByAI() ? 25 : 16) * 7f;
                if (this.PlayerShip_IsPilotedByAI())
                {
                    // Against an AI-piloted player ship the drift-toward force is also cut to 66
                    // %.
                    PLDriftTowardPlayerShip component2 = gameObject.GetComponent<PLDriftTowardPlayerShip>();
                    if (component2 != null)
                    {
                        component2.ForceScale *= 0.66f;
                    }
                }
                Vector3 normalized = (this.TargetShip.Exterior.transform.position - this.BeamFireLoc.position).normalized;
                // The blend weight toward the target is 1 - clamp(angle*0.125 - 5, 0, 0.85). At
                // 40° or less it aims fully at the target; at 44° it is halfway; at about 46.8° or
                // more only 0.15 of the way from the muzzle's forward direction.
                Vector3 a2 = Vector3.Lerp(this.BeamFireLoc.forward, normalized, 1f - Mathf.Clamp(Vector3.Angle(this.BeamFireLoc.forward, normalized) * 0.125f - 5f, 0f, 0.85f));
                if (this.TargetShip != null)
                {
                    component.GetComponent<Rigidbody>().velocity = a2 * num + a;
                }
                // IDs count downward from -40000 (-40000, -40001, …) and the counter persists
                // across volleys, so each projectile from this eye gets a distinct ID.
                component.ProjID = -40000 - this.energyProjCounter;
                this.energyProjCounter++;
                component.Damage = 400f;
                component.MaxLifetime = 11f;
                component.OwnerShipID = this.ShipID;
                component.TurretID = -1;
                component.MyDamageType = EDamageType.E_ENERGY;
                component.ForwardForce *= 5f;
                component.AngVel = angVel;
                PLServer.Instance.m_ActiveProjectiles.Add(component);
            }
            yield return 0;
        }
        yield return new WaitForSeconds(time);
        yield break;
    }

    /// <summary>
    /// Makes up to 10 tries and stops after the first explosion placed; if all miss, nothing
    /// spawns. While the mesh shows, it casts from a random point on a sphere (radius = largest
    /// collider extent) back toward the centre against EyeCollider only, scaling 1–2.5×. Once
    /// hidden, it casts outward from the centre on layer mask 1 and scales 6–12×. Both keep world
    /// pose when parenting to EyeCollider.
    /// </summary>
    private void SpawnExplosionPart()
    {
        for (int i = 0; i < 10; i++)
        {
            if (this.MySkinnedMeshRenderer.enabled)
            {
                Vector3 origin = base.transform.position + Mathf.Max(new float[]
                {
                    this.EyeCollider.bounds.size.x,
                    this.EyeCollider.bounds.size.y,
                    this.EyeCollider.bounds.size.z
                }) * UnityEngine.Random.onUnitSphere;
                if (this.EyeCollider != null)
                {
                    RaycastHit raycastHit;
                    if (this.EyeCollider.Raycast(new Ray(origin, (base.transform.position - origin).normalized), out raycastHit, 2000f))
                    {
                        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Placeable_SmallExplosion, raycastHit.point, UnityEngine.Random.rotation);
                        gameObject.transform.SetParent(this.EyeCollider.transform, true);
                        gameObject.transform.localScale = this.Placeable_SmallExplosion.transform.localScale * UnityEngine.Random.Range(1f, 2.5f);
                        gameObject.SetActive(true);
                        return;
                    }
                }
            }
            else
            {
                RaycastHit raycastHit2;
                if (Physics.Raycast(new Ray(base.transform.position, UnityEngine.Random.onUnitSphere), out raycastHit2, 40000f, 1))
                {
                    GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.Placeable_SmallExplosion, raycastHit2.point, UnityEngine.Random.rotation);
                    gameObject2.transform.SetParent(this.EyeCollider.transform, true);
                    gameObject2.transform.localScale = this.Placeable_SmallExplosion.transform.localScale * UnityEngine.Random.Range(6f, 12f);
                    gameObject2.SetActive(true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Samples random indices (upper bound exclusive) up to 100 times and takes the first with
    /// Health above 0. If none is found, ActiveDSOID stays -1 and nothing is exposed.
    /// </summary>
    private void SetNewActiveDSO()
    {
        ActiveDSOID = -1;
        for (int i = 0; i < 100; i++)
        {
            int num = UnityEngine.Random.Range(0, this.MyDSOs.Length);
            if (this.MyDSOs[num].Health > 0f)
            {
                ActiveDSOID = num;
                break;
            }
        }
        OnNewActiveDSO();
    }

    /// <summary>
    /// The index advances even for null entries, so positions in MyDSOs line up with ActiveDSOID.
    /// Pipes and lights are switched by the same index, and -1 turns all of them off.
    /// </summary>
    private void OnNewActiveDSO()
    {
        int num = 0;
        foreach (PLDamageableSpaceObject pldamageableSpaceObject in this.MyDSOs)
        {
            if (pldamageableSpaceObject != null)
            {
                if (num == ActiveDSOID)
                {
                    pldamageableSpaceObject.Damageable = true;
                    pldamageableSpaceObject.Visuals[0].GetComponent<MeshRenderer>().material.EnableKeyword("_EMISSION");
                }
                else
                {
                    pldamageableSpaceObject.Damageable = false;
                    pldamageableSpaceObject.Visuals[0].GetComponent<MeshRenderer>().material.DisableKeyword("_EMISSION");
                }
            }
            num++;
        }
        for (int j = 0; j < this.Pipe_MeshRenderer.Length; j++)
        {
            if (j == ActiveDSOID)
            {
                this.Pipe_MeshRenderer[j].material.SetFloat("_EmissivePower", 28f);
                this.DSO_Lights[j].enabled = true;
            }
            else
            {
                this.Pipe_MeshRenderer[j].material.SetFloat("_EmissivePower", 0f);
                this.DSO_Lights[j].enabled = false;
            }
        }
    }

    public override void Update()
    {
        base.Update();
        // A weak point that dies while exposed is hidden at once, leaving nothing damageable until
        // the next cycle picks another.
        if (ActiveDSOID != -1 && this.MyDSOs[ActiveDSOID].Health <= 0f)
        {
            ActiveDSOID = -1;
            OnNewActiveDSO();
        }
        if (ActiveDSOID != -1)
        {
            // The active light pulses between 25 and 33, at 6 radians per second.
            this.DSO_Lights[ActiveDSOID].intensity = 29f + 4f * Mathf.Sin(Time.time * 6f);
        }
        // Each living weak point adds MaxHealth plus Health, and each dead one only its Health,
        // over a total of 2×MaxHealth each. Example with two of max 100, one alive at 40 and one
        // at 0: (140+0)/400 = 0.35 of HullMax. So the hull stays at half or more until the last
        // weak point dies.
        bool flag = false;
        float num = 0f;
        float num2 = 0f;
        foreach (PLDamageableSpaceObject pldamageableSpaceObject in this.MyDSOs)
        {
            if (pldamageableSpaceObject != null)
            {
                // A weak point is visible only after activation and only while it is the
                // damageable one.
                pldamageableSpaceObject.VisibleToPlayers = (this.ObjectiveRequiredToActivate.HasBeenCompleted() && pldamageableSpaceObject.Damageable);
                if (pldamageableSpaceObject.Health > 0f)
                {
                    flag = true;
                    num += pldamageableSpaceObject.MaxHealth;
                }
                num += pldamageableSpaceObject.Health;
                num2 += pldamageableSpaceObject.MaxHealth * 2f;
            }
        }
        if (this.MyHull != null && this.MyStats.HullMax != 0f)
        {
            this.MyHull.Current = num / num2 * this.MyStats.HullMax;
        }
        // The master starts death once, after every weak point is dead and no beam particle system
        // is playing, so a running attack finishes first.
        if (PhotonNetwork.isMasterClient && !flag && !this.DeathAnimsPlayed && !this.BeamOne_WindUp.isPlaying && !this.BeamTwo_WindUp.isPlaying && !this.BeamOne_MainPhase.isPlaying && !this.BeamTwo_MainPhase.isPlaying)
        {
            this.DeathAnimsPlayed = true;
            this.photonView.RPC("ClientPlayDeathAnims", PhotonTargets.Others, new object[0]);
            StartCoroutine(PlayDeathAnims());
        }
        // Boss music starts once, the first frame the player ship is present, out of warp, and the
        // objective is complete.
        if (!this.MusicPlayed && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && this.ObjectiveRequiredToActivate.HasBeenCompleted())
        {
            this.MusicPlayed = true;
            PLMusic.Instance.PlayMusic("mx_unseen_action2", true, false, true, true);
        }
        // Lights ease toward their cached intensity while their effect plays and toward 0
        // otherwise. Beam one uses rates 8/6, beam two 2/4, so beam two's lights ramp more slowly.
        if (this.BeamOne_WindUp.isPlaying)
        {
            this.BeamOne_WindUp_Light.intensity = Mathf.Lerp(this.BeamOne_WindUp_Light.intensity, this.BeamOne_WindUp_Light_OriginalIntensity, Time.deltaTime * 8f);
        }
        else
        {
            this.BeamOne_WindUp_Light.intensity = Mathf.Lerp(this.BeamOne_WindUp_Light.intensity, 0f, Time.deltaTime * 6f);
        }
        if (this.BeamOne_MainPhase.isPlaying)
        {
            this.BeamOne_MainPhase_Light.intensity = Mathf.Lerp(this.BeamOne_MainPhase_Light.intensity, this.BeamOne_MainPhase_Light_OriginalIntensity, Time.deltaTime * 8f);
        }
        else
        {
            this.BeamOne_MainPhase_Light.intensity = Mathf.Lerp(this.BeamOne_MainPhase_Light.intensity, 0f, Time.deltaTime * 6f);
        }
        // The first sphere cast (radius 6, mask 1) sets the beam end. The second starts from the
        // upper muzzle for values under 0.33, the lower for under 0.66, or the main one otherwise.
        // It is limited to the distance to the first hit, computed before raycastHit is
        // overwritten, and a ship found there takes 400 beam damage at most every 0.25 s plus a
        // small push along the ray each frame.
        if (this.BeamTwo_End != null && this.BeamTwo_MainPhase.isPlaying)
        {
            RaycastHit raycastHit;
            Ray ray = new Ray(this.BeamFireLoc.position, this.BeamFireLoc.forward);
            if (Physics.SphereCast(ray, 6f, out raycastHit, 40000f, 1))
            {
                this.BeamTwo_End.transform.position = raycastHit.point;
                this.BeamTwo_End.transform.rotation = Quaternion.LookRotation(raycastHit.normal);
                float value = UnityEngine.Random.value;
                if (value < 0.33f)
                {
                    ray.origin = this.BeamFireLocUpper.position;
                }
                else if (value < 0.66f)
                {
                    ray.origin = this.BeamFireLocLower.position;
                }
                if (Physics.SphereCast(ray, 45f, out raycastHit, Vector3.Distance(ray.origin, raycastHit.point), 524288))
                {
                    this.BeamTwo_End.transform.position = raycastHit.point;
                    this.BeamTwo_End.transform.rotation = Quaternion.LookRotation(raycastHit.normal);
                    PLShipInfoBase plshipInfoBase = null;
                    if (raycastHit.collider != null)
                    {
                        plshipInfoBase = raycastHit.collider.GetComponentInParent<PLShipInfoBase>();
                    }
                    if (plshipInfoBase != null)
                    {
                        if (Time.time - this.lastDealtBeamDmgTime > 0.25f)
                        {
                            this.lastDealtBeamDmgTime = Time.time;
                            plshipInfoBase.TakeDamage(400f, false, EDamageType.E_BEAM, UnityEngine.Random.Range(0f, 1f), -1, this, -1);
                        }
                        plshipInfoBase.ExteriorRigidbody.AddForce(ray.direction * Time.deltaTime, ForceMode.VelocityChange);
                    }
                }
            }
        }
        if (this.BeamTwo_WindUp.isPlaying)
        {
            this.BeamTwo_WindUp_Light.intensity = Mathf.Lerp(this.BeamTwo_WindUp_Light.intensity, this.BeamTwo_WindUp_Light_OriginalIntensity, Time.deltaTime * 2f);
        }
        else
        {
            this.BeamTwo_WindUp_Light.intensity = Mathf.Lerp(this.BeamTwo_WindUp_Light.intensity, 0f, Time.deltaTime * 4f);
        }
        if (this.BeamTwo_MainPhase.isPlaying)
        {
            this.BeamTwo_MainPhase_Light.intensity = Mathf.Lerp(this.BeamTwo_MainPhase_Light.intensity, this.BeamTwo_MainPhase_Light_OriginalIntensity, Time.deltaTime * 2f);
        }
        else
        {
            this.BeamTwo_MainPhase_Light.intensity = Mathf.Lerp(this.BeamTwo_MainPhase_Light.intensity, 0f, Time.deltaTime * 4f);
        }
        // LastTime is set up to 0.5 s ahead, so refills come every 1.5–2.0 s, each with a 3–8 turn
        // budget and a new random aim offset.
        if (Time.time - this.LastTime_EyeBufferFilled > 1.5f)
        {
            this.LastTime_EyeBufferFilled = Time.time + UnityEngine.Random.value * 0.5f;
            this.EyeSpeed_Buffer = UnityEngine.Random.Range(3f, 8f);
            this.Eye_SmallRandomOffset = UnityEngine.Random.onUnitSphere;
        }
        this.BeamTwoSFX.SFXEnabled = this.BeamTwo_MainPhase.isPlaying;
        // While dead, one explosion attempt every 0.1 s replaces the turning below.
        if (this.Animator.GetBool("IsDead"))
        {
            if (Time.time - this.LastSmallExplosionSpawnTime > 0.1f)
            {
                this.LastSmallExplosionSpawnTime = Time.time;
                this.SpawnExplosionPart();
                return;
            }
        }
        else if (PLEncounterManager.Instance.PlayerShip != null)
        {
            // The turn step is 2×deltaTime, scaled by 0.8 during beam one or 0.18 during beam two
            // (at 0.02 s that is 0.04 or 0.0072). It is capped by the remaining buffer, so once
            // the buffer runs out the eye stops turning until the next refill.
            float num3 = Time.deltaTime * 2f;
            if (this.BeamOne_MainPhase.isPlaying)
            {
                num3 *= 0.8f;
            }
            else if (this.BeamTwo_MainPhase.isPlaying)
            {
                num3 *= 0.18f;
            }
            float num4 = Mathf.Min(this.EyeSpeed_Buffer, num3);
            this.EyeSpeed_Buffer -= num4;
            // Aims at the player ship, led by up to one second of its velocity, plus a 120-unit
            // random offset.
            Vector3 position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position + PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity * UnityEngine.Random.value + this.Eye_SmallRandomOffset * 120f;
            Vector3 normalized = (base.transform.position - position).normalized;
            base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(-normalized), num4);
        }
    }

    /// <summary>
    /// Set in SetupShipStats.
    /// </summary>
    public static PLUnseenEye Instance;

    public Animator Animator;

    public Transform BeamFireLoc;

    public Transform BeamFireLocUpper;

    public Transform BeamFireLocLower;

    public ParticleSystem HoloSigilPS;

    /// <summary>
    /// Cached in Start only when HoloSigilPS is assigned.
    /// </summary>
    private ParticleSystem.EmissionModule HoloSigilPS_Emm;

    public PLBeamSFX BeamTwoSFX;

    public ParticleSystem BeamOne_WindUp;

    public ParticleSystem BeamOne_MainPhase;

    public Light BeamOne_WindUp_Light;

    public Light BeamOne_MainPhase_Light;

    private float BeamOne_WindUp_Light_OriginalIntensity;

    private float BeamOne_MainPhase_Light_OriginalIntensity;

    public VideoClip PTOutroVideo;

    public VideoClip PTOutroVideo_VP8;

    public ParticleSystem BeamTwo_WindUp;

    public ParticleSystem BeamTwo_MainPhase;

    public Transform BeamTwo_End;

    public Light BeamTwo_WindUp_Light;

    public Light BeamTwo_MainPhase_Light;

    private float BeamTwo_WindUp_Light_OriginalIntensity;

    private float BeamTwo_MainPhase_Light_OriginalIntensity;

    /// <summary>
    /// Keeps the master from starting the death sequence more than once.
    /// </summary>
    private bool DeathAnimsPlayed;

    private bool MusicPlayed;

    /// <summary>
    /// The index into this array is shared with Pipe_MeshRenderer and DSO_Lights through
    /// ActiveDSOID.
    /// </summary>
    public PLDamageableSpaceObject[] MyDSOs;

    private float LastActiveDSOChangedTime;

    private SkinnedMeshRenderer MySkinnedMeshRenderer;

    public MeshRenderer Windcards;

    public ParticleSystem DeathPS;

    public GameObject Placeable_SmallExplosion;

    public Collider EyeCollider;

    public MeshRenderer FloorNormal;

    public GameObject FloorDestroyed;

    public MeshRenderer[] Pipe_MeshRenderer;

    public Light[] DSO_Lights;

    /// <summary>
    /// The exposed weak point's index, or -1 for none; the master writes it and it is streamed to
    /// other clients.
    /// </summary>
    private int ActiveDSOID = -1;

    public SphereCollider MyCollider;

    /// <summary>
    /// Gates the attack loop, boss UI, weak point visibility and music.
    /// </summary>
    public PLSpaceLevelObjective ObjectiveRequiredToActivate;

    /// <summary>
    /// Remaining rotation allowance, refilled periodically in Update and spent by eye turning.
    /// </summary>
    private float EyeSpeed_Buffer;

    private float LastTime_EyeBufferFilled;

    private Vector3 Eye_SmallRandomOffset;

    private float lastDealtBeamDmgTime;

    public GameObject EnergyProjPrefab;

    public float ExposureBoostBuffer;

    private float LastSmallExplosionSpawnTime;

    /// <summary>
    /// Never reset, so projectile IDs stay distinct across volleys.
    /// </summary>
    private int energyProjCounter;
}
