/*
 * Runs the ship's sensor dish each frame and holds a few small ship helpers. UpdateSensorDish
 * charges the dish capacitor and drops a controller who has left or has no pawn. It shows the beam
 * effect to onlookers, turns the dish toward a locked ship, and picks the ship or scrap inside the
 * beam cone. One of three branches then runs: the master client drives a bot controller, the local
 * human controller locks on and fires probes, or the master clears the lock when nobody controls
 * the dish. Target changes reach all clients through the SetSensorDishTargetShipID RPC, and
 * rotation goes out through throttled unreliable updates. Scrap pickups go to the master by RPC.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Steamworks;

public partial class PLShipInfo : PLShipInfoBase
{
    /// <summary>
    /// Runs on every client. Each client works out the beam effect and lock tracking itself, but
    /// only the machine that owns control picks targets, locks and fires, then broadcasts the
    /// results.
    /// </summary>
    protected override void UpdateSensorDish()
    {
        // Preview ships, or a missing server or exterior, skip all dish work, including the base
        // update.
        if (PLServer.Instance == null || (UnityEngine.Object)Exterior == (UnityEngine.Object)null || this.MyStats.isPreview)
        {
            return;
        }
        base.UpdateSensorDish();
        if (MySensorDish != null)
        {
            // The charge grows by 0.1 per second, so an empty dish refills in 10 seconds. The
            // clamp keeps it within 0..1.
            SensorDishCapacitorCharge += Time.deltaTime * 0.1f;
            SensorDishCapacitorCharge = Mathf.Clamp01(SensorDishCapacitorCharge);
        }
        // An unknown ID, a player no longer in AllPlayers, or a player without a pawn resets the
        // controller to -1. Every later branch then treats the dish as uncontrolled.
        PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(SensorDishControllerPlayerID);
        if (SensorDishControllerPlayerID == -1 || playerFromPlayerID == null || !PLServer.Instance.AllPlayers.Contains(playerFromPlayerID) || playerFromPlayerID.GetPawn() == null)
        {
            playerFromPlayerID = null;
            SensorDishControllerPlayerID = -1;
        }
        if (SensorDishEffectExterior == null)
        {
            // The effect is created once, the first time this runs, and parented to the exterior
            // so it moves with the ship.
            SensorDishEffectExterior = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.SensorDishEffectExteriorPrefab, this.Exterior.transform);
            SensorDishEffectExterior.transform.localScale = new Vector3(12f, 12f, 6f);
        }
        // The effect shows only while the outside-world UI is visible and the local player is not
        // the controller. The dish must also be controlled or locked on a ship.
        PLGlobal.SafeGameObjectSetActive(SensorDishEffectExterior, PLUIOutsideWorldUI.Instance.Visuals.activeSelf && SensorDishControllerPlayerID != (int)PLNetworkManager.Instance.LocalPlayerID && (SensorDishControllerPlayerID != -1 || !(SensorDishTargetShipID == -1)));
        if (SensorDishEffectExterior.activeSelf)
        {
            SensorDishEffectExterior.transform.rotation = SensorDishRotation;
            // The effect sits ahead of the ship along the dish direction, at 16% of the orbit
            // camera's minimum distance. A minimum distance of 100 puts it 16 units out.
            SensorDishEffectExterior.transform.position = this.Exterior.transform.position + (SensorDishRotation * Vector3.forward).normalized * this.OrbitCameraMinDistance * 0.16f;
        }
        if (SensorDishTargetShipID != -1)
        {
            PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(SensorDishTargetShipID);
            // A lock lasts only while the target exists, is not this ship, is still detected by
            // this ship and has an exterior. Otherwise it is cleared locally here, with no RPC.
            if ((UnityEngine.Object)shipFromID != (UnityEngine.Object)null && (UnityEngine.Object)shipFromID != (UnityEngine.Object)this && shipFromID.MySensorObjectShip.IsDetectedBy(this) && (UnityEngine.Object)shipFromID.Exterior != (UnityEngine.Object)null)
            {
                // The blend factor is deltaTime * 1.7. At 60 fps each frame closes about 2.8% of
                // the remaining angle.
                SensorDishRotation = Quaternion.Lerp(SensorDishRotation, PLGlobal.SafeLookRotation(Vector3.Normalize(shipFromID.Exterior.transform.position - GetSensorDishPosition())), Mathf.Clamp01(Time.deltaTime * 1.7f));
            }
            else
            {
                SensorDishTargetShipID = -1;
            }
        }
        // The targeting cone follows the tractor beam direction, not the dish rotation.
        Vector3 beamForward = (TractorBeamRotation * Vector3.forward).normalized;
        // A dot of 0.92 is a cone of about 23 degrees. It widens to 0.82, about 35 degrees, when
        // last frame already had a target. This check reads that target before it is reset below,
        // so a held target is not lost at the edge of the cone.
        float targetDotThreshold = 0.92f;
        if (SensorDishCurrentTarget != null)
        {
            targetDotThreshold = 0.82f;
        }
        
        // Only the machine that owns control picks targets: the local human controller, or the
        // master client when a bot controls the dish.
        if (playerFromPlayerID != null && (SensorDishControllerPlayerID == (int)PLNetworkManager.Instance.LocalPlayerID || (playerFromPlayerID.IsBot && PhotonNetwork.isMasterClient)))
        {
            float closestShipSqrDistance = float.MaxValue;
            // The target is rebuilt from scratch each frame, and the nearest detected ship inside
            // the cone wins.
            SensorDishCurrentTarget = null;
            foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
            {
                if ((UnityEngine.Object)ship != (UnityEngine.Object)null && (UnityEngine.Object)ship != (UnityEngine.Object)this && (UnityEngine.Object)ship.MySensorObjectShip != (UnityEngine.Object)null && ship.MySensorObjectShip.IsDetectedBy(this))
                {
                    float shipDot = Vector3.Dot(Vector3.Normalize(ship.Exterior.transform.position - GetSensorDishPosition()), beamForward);
                    if (shipDot > targetDotThreshold)
                    {
                        float shipSqrDistance = Vector3.SqrMagnitude(ship.Exterior.transform.position - GetSensorDishPosition());
                        if (shipSqrDistance < closestShipSqrDistance)
                        {
                            closestShipSqrDistance = shipSqrDistance;
                            SensorDishCurrentTarget = ship;
                        }
                    }
                }
            }
            // Scrap is looked for only when no ship is in the cone and the ship has a flight AI
            // with a cached scrap list.
            SensorDishCurrentSecondaryTarget_Scrap = null;
            if (SensorDishCurrentTarget == null && (UnityEngine.Object)this.MyFlightAI != (UnityEngine.Object)null)
            {
                // Scrap is scored by squared distance times (1 - dot), so nearer and more centred
                // pieces score lower. For example, squared distance 10000 at dot 0.95 scores 500,
                // while 2500 at dot 0.93 scores 175 and wins. The start value also caps the score,
                // and the range check below still applies.
                float bestScrapScore = this.SensorDishCollectingScrapRange * this.SensorDishCollectingScrapRange;
                foreach (PLSpaceScrap cachedSpaceScrap in this.MyFlightAI.cachedSpaceScrapList)
                {
                    if ((UnityEngine.Object)cachedSpaceScrap != (UnityEngine.Object)null && !cachedSpaceScrap.Collected)
                    {
                        float scrapDot = Vector3.Dot(Vector3.Normalize(cachedSpaceScrap.transform.position - GetSensorDishPosition()), beamForward);
                        if (scrapDot > targetDotThreshold)
                        {
                            float scrapSqrDistance = Vector3.SqrMagnitude(cachedSpaceScrap.transform.position - GetSensorDishPosition());
                            float scrapScore = scrapSqrDistance * (1f - Mathf.Clamp01(scrapDot));
                            if (scrapScore < bestScrapScore && scrapSqrDistance < this.SensorDishCollectingScrapRange * this.SensorDishCollectingScrapRange)
                            {
                                bestScrapScore = scrapScore;
                                SensorDishCurrentSecondaryTarget_Scrap = cachedSpaceScrap;
                            }
                        }
                    }
                }
            }
        }
        if (playerFromPlayerID != null)
        {
            if (playerFromPlayerID.IsBot && PhotonNetwork.isMasterClient)
            {
                // The bot builds a lock only while it has no lock, gaining 0.33 per second while
                // its TargetShip is detected. A lock completes after about 3 seconds.
                if (SensorDishTargetShipID == -1)
                {
                    if ((UnityEngine.Object)TargetShip != (UnityEngine.Object)null && (UnityEngine.Object)TargetShip.MySensorObjectShip != (UnityEngine.Object)null && TargetShip.MySensorObjectShip.IsDetectedBy(this))
                    {
                        SensorLockProgress += Time.deltaTime * 0.33f;
                    }
                    if (SensorLockProgress > 1f)
                    {
                        SensorLockProgress = 0f;
                        // Each finished bot lock spends 0.2 of capacitor charge. No clamp follows,
                        // so the charge can briefly go below zero.
                        SensorDishCapacitorCharge -= 0.2f;
                        int newTargetShipID = ((!((UnityEngine.Object)TargetShip != (UnityEngine.Object)null)) ? (-1) : TargetShip.ShipID);
                        if (newTargetShipID != SensorDishTargetShipID)
                        {
                            SensorDishTargetShipID = newTargetShipID;
                            // The RPC goes out only when the ID actually changes, which keeps
                            // network traffic down.
                            base.photonView.RPC("SetSensorDishTargetShipID", PhotonTargets.All, SensorDishTargetShipID);
                        }
                    }
                }
                else
                {
                    // While a lock is held, progress stays at zero, so the next lock starts from
                    // the beginning.
                    SensorLockProgress = 0f;
                }
                // Near-empty charge stamps lastDisableAITractorBeamTime with the current time.
                if (SensorDishCapacitorCharge <= 0.01f)
                {
                    lastDisableAITractorBeamTime = Time.time;
                }
                if ((UnityEngine.Object)TargetShip != (UnityEngine.Object)null && (UnityEngine.Object)TargetShip.MySensorObjectShip != (UnityEngine.Object)null && TargetShip.MySensorObjectShip.IsDetectedBy(this))
                {
                    TractorBeamRotation = SensorDishRotation;
                }
                else
                {
                    // Looks for the freshest stale detection of an enemy ship: more than 2.5 s and
                    // less than 180 s old. Failing that, a cached ship within 600 units (360000 is
                    // 600 squared) is aimed at directly, with its age set to 20 s.
                    Vector3 aimPosition = Vector3.zero;
                    float detectionAge = 180f;
                    foreach (PLShipInfoBase ship in PLEncounterManager.Instance.AllShips.Values)
                    {
                        if ((UnityEngine.Object)ship != (UnityEngine.Object)null && (UnityEngine.Object)ship != (UnityEngine.Object)this && ship.TeamID != TeamID && (UnityEngine.Object)ship.MySensorObjectShip != (UnityEngine.Object)null)
                        {
                            PLSensorObjectCacheData cacheData = ship.MySensorObjectShip.IsDetectedBy_CachedInfo(this);
                            if (cacheData != null)
                            {
                                float timeSinceDetected = Time.time - cacheData.LastDetectedTime;
                                if (timeSinceDetected > 2.5f && timeSinceDetected < detectionAge)
                                {
                                    detectionAge = timeSinceDetected;
                                    aimPosition = cacheData.LastDetectedPosition;
                                }
                                else if ((UnityEngine.Object)cacheData.Ship != (UnityEngine.Object)null && Vector3.SqrMagnitude(cacheData.Ship.Exterior.transform.position - Exterior.transform.position) < 360000f)
                                {
                                    detectionAge = 20f;
                                    aimPosition = cacheData.Ship.Exterior.transform.position;
                                }
                            }
                        }
                    }
                    float probeCooldown = GetProbeCooldown(playerFromPlayerID.GetPlayerID());
                    float probeEnergyCost = GetProbeEnergyCost(playerFromPlayerID.GetPlayerID());
                    // The bot counts as idle at AlertLevel 0. With no aim point found it is also
                    // treated as idle.
                    bool idle = AlertLevel == 0;
                    if (aimPosition == Vector3.zero)
                    {
                        // With nothing to aim at, the bot sweeps the sky: 6 degrees per second
                        // about X and 4 about Y, aiming at a point 50000 units out.
                        sensorDishEuler_AIInternal += new Vector3(Time.deltaTime * 6f, Time.deltaTime * 4f, 0f);
                        sensorDishEuler_AIInternal.x %= 360f;
                        sensorDishEuler_AIInternal.y %= 360f;
                        sensorDishEuler_AIInternal.z %= 360f;
                        Vector3 sensorDishPosition = GetSensorDishPosition();
                        aimPosition = sensorDishPosition + (Quaternion.Euler(sensorDishEuler_AIInternal) * Vector3.forward).normalized * 50000f;
                        idle = true;
                    }
                    if (aimPosition != Vector3.zero)
                    {
                        Vector3 toAim = aimPosition - GetSensorDishPosition();
                        Vector3 aimDirection = toAim.normalized;
                        // The wobble grows by 0.03 per second of detection age and stops at 1.8,
                        // which it reaches at 60 s. An age of 20 gives 0.6, so the X offset swings
                        // up to ±0.12.
                        float wobble = Mathf.Clamp(detectionAge * 0.03f, 0f, 1.8f);
                        aimDirection.x += Mathf.Sin(Time.time * 1.3f) * 0.2f * wobble;
                        aimDirection.y += Mathf.Cos(Time.time * 1f) * 0.3f * wobble;
                        aimDirection.z += Mathf.Sin(Time.time * 1.8f) * 0.2f * wobble;
                        // An idle bot turns slowly at deltaTime * 0.33 per frame. An alerted bot
                        // snaps straight to the aim direction.
                        if (idle)
                        {
                            TractorBeamRotation = Quaternion.Lerp(TractorBeamRotation, PLGlobal.SafeLookRotation(aimDirection.normalized), Mathf.Clamp01(Time.deltaTime * 0.33f));
                        }
                        else
                        {
                            TractorBeamRotation = PLGlobal.SafeLookRotation(aimDirection.normalized);
                        }
                        SensorDishRotation = TractorBeamRotation;
                        bool hasProbePriority = (UnityEngine.Object)playerFromPlayerID != (UnityEngine.Object)null && playerFromPlayerID.ActiveSubPriority != null && playerFromPlayerID.ActiveSubPriority.TypeData == 62;
                        // A probe can fire when the bot is alerted or its active sub-priority
                        // calls for it. The cloak must be off, the ship not infected, and the
                        // charge must exceed the probe's energy cost.
                        if ((!idle || hasProbePriority) && !GetIsCloakingSystemActive() && !(SensorDishCapacitorCharge <= probeEnergyCost) && !IsInfected)
                        {
                            if (idle)
                            {
                                // An idle bot waits ten times the normal cooldown between probes.
                                probeCooldown *= 10f;
                            }
                            // Beyond the cooldown, each frame has a 1 in 250 * (3 - AlertLevel)
                            // chance to fire. That is 1 in 250 at AlertLevel 2 and 1 in 750 at
                            // AlertLevel 0.
                            if (Time.time - LastFireProbeTime > probeCooldown && UnityEngine.Random.Range(0, 250 * (3 - AlertLevel)) == 0)
                            {
                                SendFireProbeMsg(playerFromPlayerID.GetPlayerID(), GetSensorDishPosition(), TractorBeamRotation);
                            }
                        }
                    }
                }
                // The master broadcasts the rotation it computed for the bot.
                SendSensorDishNetUpdateIfNecessary();
            }
            else if (SensorDishControllerPlayerID == (int)PLNetworkManager.Instance.LocalPlayerID)
            {
                if (PLInput.Instance.GetButton(PLInput.EInputActionName.aim_down_sight))
                {
                    // The lock target is captured when a lock starts or its target is lost. It
                    // then stays fixed while locking, even if the nearest ship in the cone
                    // changes.
                    if (!SensorLockInProgress || SensorLockInProgressTarget == null)
                    {
                        SensorLockInProgressTarget = SensorDishCurrentTarget;
                    }
                    // Locking needs 4 s since the last lock or lockout, plus some charge left.
                    if (SensorLockInProgressTarget != null && Time.time - LastSensorLockDisableTime > 4f && SensorDishCapacitorCharge > 0.01f)
                    {
                        SensorLockInProgress = true;
                        // Progress rises by 0.33 per second and charge drains by 0.06 per second,
                        // so a full lock of about 3 s costs about 0.18 charge.
                        SensorLockProgress += Time.deltaTime * 0.33f;
                        SensorDishCapacitorCharge -= Time.deltaTime * 0.06f;
                        SensorLockProgress = Mathf.Clamp01(SensorLockProgress);
                        Vector3 toLockTarget = Vector3.Normalize(SensorLockInProgressTarget.Exterior.transform.position - GetSensorDishPosition());
                        // Turning the beam more than about 26 degrees away (dot below 0.9) from
                        // the lock target cancels the lock.
                        if (Vector3.Dot(beamForward, toLockTarget) < 0.9f)
                        {
                            SensorLockInProgress = false;
                            SensorLockProgress = 0f;
                        }
                        // Running the capacitor dry starts a 4-second lockout.
                        if (SensorDishCapacitorCharge <= 0f)
                        {
                            SensorLockInProgress = false;
                            SensorLockProgress = 0f;
                            LastSensorLockDisableTime = Time.time;
                        }
                    }
                    else
                    {
                        SensorLockInProgress = false;
                        SensorLockProgress = 0f;
                    }
                    // A lock completes only when the ship in the cone differs from the one already
                    // locked. The ID stored, however, is that of the captured lock target.
                    if (SensorDishCurrentTarget != null && SensorDishTargetShipID != SensorDishCurrentTarget.ShipID)
                    {
                        if (SensorLockProgress >= 1f && SensorLockInProgressTarget != null)
                        {
                            SensorLockProgress = 0f;
                            // A successful lock also starts the 4-second lockout before the next
                            // one.
                            LastSensorLockDisableTime = Time.time;
                            SensorDishTargetShipID = SensorLockInProgressTarget.ShipID;
                            base.photonView.RPC("SetSensorDishTargetShipID", PhotonTargets.All, SensorDishTargetShipID);
                            SensorLockInProgressTarget = null;
                            PLMusic.PostEvent("play_sx_ship_generic_sensordish_locked", base.gameObject);
                        }
                    }
                    else if (SensorDishTargetShipID != -1 && Time.time - LastSensorLockDisableTime > 4f)
                    {
                        SensorDishTargetShipID = -1;
                        base.photonView.RPC("SetSensorDishTargetShipID", PhotonTargets.All, SensorDishTargetShipID);
                    }
                }
                else
                {
                    // Letting go of aim drops all lock progress.
                    SensorLockInProgressTarget = null;
                    SensorLockInProgress = false;
                    SensorLockProgress = 0f;
                }
                float probeEnergyCost = GetProbeEnergyCost(playerFromPlayerID.GetPlayerID());
                float probeCooldown = GetProbeCooldown(playerFromPlayerID.GetPlayerID());
                // A probe fires when fire1 is released, not pressed. Firing also needs the cursor
                // not in free mode, no menu or starmap open, a tab menu that exists and is closed,
                // charge above the probe cost, and an elapsed cooldown.
                if (!PLStandaloneInputModule.MouseCursorInFreeMode && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && (UnityEngine.Object)PLTabMenu.Instance != (UnityEngine.Object)null && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive && SensorDishCapacitorCharge > probeEnergyCost && PLInput.Instance.GetButtonUp(PLInput.EInputActionName.fire1) && Time.time - LastFireProbeTime > probeCooldown)
                {
                    SendFireProbeMsg((int)PLNetworkManager.Instance.LocalPlayerID, GetSensorDishPosition(), TractorBeamRotation);
                }
                SendSensorDishNetUpdateIfNecessary();
            }
            else if (SensorDishControllerPlayerID == -1 && PhotonNetwork.isMasterClient)
            {
                // When nobody controls the dish, the master clears any lock and tells everyone.
                int noTargetID = -1;
                if (noTargetID != SensorDishTargetShipID)
                {
                    SensorDishTargetShipID = noTargetID;
                    base.photonView.RPC("SetSensorDishTargetShipID", PhotonTargets.All, SensorDishTargetShipID);
                }
                // About one frame in 1000 still sends the rotation, so an uncontrolled dish stays
                // in sync.
                if (UnityEngine.Random.Range(0, 1000) == 0)
                {
                    SendSensorDishNetUpdateIfNecessary();
                }
            }
        }
        // The time the capacitor last ran empty is recorded for every controller state.
        if (SensorDishCapacitorCharge <= 0.001f)
        {
            LastSensorDishChargeEmptyTime = Time.time;
        }
        #region Sensor cap lock SFX
        // The locking sound plays only for the local controller. It is edge-triggered, so start
        // and stop events post only when the wanted state changes.
        bool wantSensorCapLockSFX = SensorLockInProgress && SensorDishControllerPlayerID == (int)PLNetworkManager.Instance.LocalPlayerID;
        if (wantSensorCapLockSFX != this.isPlayingLockingOn_SensorDishSFX)
        {
            this.isPlayingLockingOn_SensorDishSFX = wantSensorCapLockSFX;
            if (this.isPlayingLockingOn_SensorDishSFX)
                PLMusic.PostEvent("play_sx_ship_generic_sensordish_locking", this.gameObject);
            else
                PLMusic.PostEvent("stop_sx_ship_generic_sensordish_locking", this.gameObject);
        }
        #endregion SFX lockon
        if (SensorDishCurrentTarget == null && SensorDishCurrentSecondaryTarget_Scrap != null)
        {
            // Switching to a different scrap piece restarts the collection timer.
            if (cachedTractorBeamCurrentSecondaryTarget_Scrap != SensorDishCurrentSecondaryTarget_Scrap)
            {
                cachedTractorBeamCurrentSecondaryTarget_Scrap = SensorDishCurrentSecondaryTarget_Scrap;
                CollectingScrapTimer = 0f;
            }
            if (SensorDishControllerPlayerID == (int)PLNetworkManager.Instance.LocalPlayerID)
            {
                // The controller holds aim to collect: the timer counts up while held and resets
                // when released.
                if (PLInput.Instance.GetButton(PLInput.EInputActionName.aim_down_sight))
                {
                    CollectingScrapTimer += Time.deltaTime;
                }
                else
                {
                    CollectingScrapTimer = 0f;
                }
                if (CollectingScrapTimer > CollectingScrapTimerMax)
                {
                    // Once the timer passes its maximum, the master is asked to collect the scrap,
                    // and the timer restarts for the next piece.
                    base.photonView.RPC("RequestScrapCollectFromSensorDish", PhotonTargets.MasterClient, SensorDishCurrentSecondaryTarget_Scrap.EncounterNetID);
                    CollectingScrapTimer = 0f;
                }
            }
        }
    }
    [PunRPC]
    public void RequestScrapCollectFromSensorDish(int inEncounterNetID)
    {
        // Runs on the master. An ID that doesn't resolve to a PLSpaceScrap is ignored.
        PLSpaceScrap scrap = PLSpecialEncounterNetObject.GetObjectAtID(inEncounterNetID) as PLSpaceScrap;
        if ((UnityEngine.Object)scrap != (UnityEngine.Object)null)
        {
            scrap.OnCollect();
        }
    }

    /// <summary>
    /// Throttled to at most one send per 0.1 s, about ten per second, however often it is called.
    /// </summary>
    private void SendSensorDishNetUpdateIfNecessary()
    {
        if (Time.time - lastSendNetUpdateTime > 0.1f)
        {
            lastSendNetUpdateTime = Time.time;
            PLServer.Instance.SendUnreliableSensorDishUpdateToOthers(ShipID, SensorDishRotation);
        }
    }
    [PunRPC]
    public override void Overcharged()
    {
        // After the base overcharge handling, status 0 of the startup switchboard is set to false,
        // if there is a switchboard.
        base.Overcharged();
        if ((UnityEngine.Object)StartupSwitchBoard != (UnityEngine.Object)null)
        {
            StartupSwitchBoard.SetStatus(0, false);
        }
    }
    /// <summary>
    /// Sums the seat positions for class IDs 0 to 4 and always divides by 5. Seats that are missing
    /// add nothing but still count. With seats only at x=10 and x=20, the result is x=6.
    /// </summary>
    private Vector3 GetAvgSitRepPosition()
    {
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < 5; i++)
        {
            if ((UnityEngine.Object)GetSitRefForClassID(i) != (UnityEngine.Object)null)
            {
                sum += GetSitRefForClassID(i).transform.position;
            }
        }
        sum /= 5f;
        return sum;
    }
    private void CreateDiceGame()
    {
        Vector3 position = Vector3.zero;
        if ((UnityEngine.Object)LiarsDiceRoot != (UnityEngine.Object)null)
        {
            position = LiarsDiceRoot.position;
        }
        else
        {
            position = GetAvgSitRepPosition();
        }
        // Created with PhotonNetwork.Instantiate, so the dice game is a network object for all
        // clients. It spawns at LiarsDiceRoot, or at the seat average when there is no root, and
        // is linked back to this ship.
        GameObject gameObject = PhotonNetwork.Instantiate("NetworkPrefabs/LiarsDiceGame", position, Quaternion.identity, 0);
        LiarsDice = gameObject.GetComponent<PLLiarsDiceGame>();
        LiarsDice.MyShip = this;
    }
    public override void OnDisable()
    {
        base.OnDisable();
        // Releases the GPU memory of the render texture and drops the reference.
        if ((UnityEngine.Object)ShipRenderTexture != (UnityEngine.Object)null)
        {
            ShipRenderTexture.Release();
            ShipRenderTexture = null;
        }
        // Only the master destroys the networked dice game, since it is a Photon network object.
        if (PhotonNetwork.isMasterClient && (UnityEngine.Object)LiarsDice != (UnityEngine.Object)null)
        {
            PhotonNetwork.Destroy(LiarsDice.photonView);
        }
    }
    private void CheckForIntruders()
    {
        // Checks only while auxiliary system 6 is active. A player counts as an intruder if their
        // starting ship is another ship, they have lived more than 5 s, and their pawn is aboard.
        if (IsAuxSystemActive(6))
        {
            bool intruderFound = false;
            foreach (PLPlayer allPlayer in PLServer.Instance.AllPlayers)
            {
                if ((UnityEngine.Object)allPlayer != (UnityEngine.Object)null && (UnityEngine.Object)allPlayer.StartingShip != (UnityEngine.Object)this && !(allPlayer.PlayerLifeTime <= 5f) && (UnityEngine.Object)allPlayer.GetPawn() != (UnityEngine.Object)null && (UnityEngine.Object)allPlayer.GetPawn().CurrentShip == (UnityEngine.Object)this)
                {
                    intruderFound = true;
                    break;
                }
            }
            if (!intruderFound)
            {
                // Non-player combat targets count as intruders if they have lived more than 4 s,
                // show in the HUD, are not friendly and are aboard this ship.
                foreach (PLCombatTarget allCombatTarget in PLGameStatic.Instance.AllCombatTargets)
                {
                    if ((UnityEngine.Object)allCombatTarget != (UnityEngine.Object)null && (UnityEngine.Object)allCombatTarget.GetPlayer() == (UnityEngine.Object)null && !(allCombatTarget.Lifetime <= 4f) && allCombatTarget.ShouldShowInHUD() && !allCombatTarget.GetIsFriendly() && (UnityEngine.Object)allCombatTarget.CurrentShip == (UnityEngine.Object)this)
                    {
                        intruderFound = true;
                        break;
                    }
                }
            }
            if (intruderFound)
            {
                // Any intruder raises AlertLevel to 2 and sends the alarm to all clients as a crew
                // warning and a console message.
                AlertLevel = 2;
                LastIntruderAlarmStartedTime = Time.time;
                PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, "INTRUDER ALARM!", Color.red, 0, "SHIP");
                PLServer.Instance.photonView.RPC("ConsoleMessage", PhotonTargets.All, "INTRUDER ALARM!");
            }
        }
    }
    private float GetEndGameSequenceAlpha()
    {
        // Gives 0 at the start time and 1 at the end time, and is not clamped. With a start of 10,
        // an end of 14 and a current time of 12, it returns 0.5.
        return (Time.time - EndGameSequence_StartShutdownLightsTime) / (EndGameSequence_EndShutdownLightsTime - EndGameSequence_StartShutdownLightsTime);
    }
    private void FlipLocalScale(Transform targetTransform)
    {
        Vector3 localScale = targetTransform.localScale;
        // Negating X mirrors the transform. Calling this twice restores the original scale.
        localScale.Scale(new Vector3(-1f, 1f, 1f));
        targetTransform.localScale = localScale;
    }
}
