/*
 * Streams the whole starmap to one requesting client and handles live network traffic for ships,
 * turrets, pawns, grenades and other objects. A joining client gets the sectors sorted
 * nearest-first: warp-network sectors go first, then every sector in batches with pauses between
 * them. A ready signal goes out once the sectors still to come are far from the current sector,
 * and per-client update coroutines start after that. The Send methods pack values into Photon
 * hashtables keyed by small byte indices and raise them as events, mostly unreliable and mostly
 * stamped with GetEstimatedServerMs. The Handle methods read the same key layouts back and drop
 * any packet whose timestamp is not newer than the last one stored for that ship, turret or
 * grenade.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class PLServer : PLServerBase
{
    /// <summary>
    /// Polls every 0.1 s until the galaxy has sectors, the current sector is known and the player
    /// ship exists, because the sort and the ready threshold below need all three. Sectors in the
    /// warp network are sent singly first, pausing 1 s after each 8 sends. Then every sector goes
    /// out, those included, in groups of four. Phase two pauses 0.33 s plus network instability
    /// after each numBeforeBreak sends.
    /// </summary>
    private System.Collections.IEnumerator ServerSendClientEntireStarmap(PhotonMessageInfo pmi)
    {
        while (PLGlobal.Instance == null || PLGlobal.Instance.Galaxy == null || PLGlobal.Instance.Galaxy.AllSectorInfos == null || PLGlobal.Instance.Galaxy.AllSectorInfos.Count == 0)
        {
            yield return new WaitForSeconds(0.1f);
        }
        PLSectorInfo currentSector = GetCurrentSector();
        while (currentSector == null)
        {
            currentSector = GetCurrentSector();
            yield return new WaitForSeconds(0.1f);
        }
        PLShipInfo myShip = PLEncounterManager.Instance.PlayerShip;
        while (myShip == null)
        {
            myShip = PLEncounterManager.Instance.PlayerShip;
            yield return new WaitForSeconds(0.1f);
        }
        int sendCounter = 0;
        int numBeforeBreak = 8;
        // Copies the sector values into a new list, so sorting here leaves the galaxy dictionary's
        // order alone.
        List<PLSectorInfo> sortedSectorInfos = new List<PLSectorInfo>(PLGlobal.Instance.Galaxy.AllSectorInfos.Values);
        // Orders sectors by squared 2D distance (x and y only) from the current sector, nearest
        // first. This skips a square root and keeps the same order.
        sortedSectorInfos.Sort((PLSectorInfo p1, PLSectorInfo p2) =>
        {
            float d1 = (new Vector2(currentSector.Position.x, currentSector.Position.y) - new Vector2(p1.Position.x, p1.Position.y)).sqrMagnitude;
            float d2 = (new Vector2(currentSector.Position.x, currentSector.Position.y) - new Vector2(p2.Position.x, p2.Position.y)).sqrMagnitude;
            return d1.CompareTo(d2);
        });
        // Records the Time.time of the last send for each sector ID. It is handed to
        // StarmapNetworkUpdatePlayer at the end.
        Dictionary<int, float> LastMsgTime = new Dictionary<int, float>();
        bool sentPartialReadySignal = false;
        foreach (PLSectorInfo sectorInfo in sortedSectorInfos)
        {
            // Sectors that are warp network stations or part of the long-range warp network reach
            // the client first.
            if (sectorInfo != null && (sectorInfo.VisualIndication == ESectorVisualIndication.WARP_NETWORK_STATION || sectorInfo.IsPartOfLongRangeWarpNetwork))
            {
                photonView.RPC("ClientInitialGetSectorData", pmi.sender, new object[]
                {
                    StarmapDataFromSector(sectorInfo),
                    sectorInfo.Position
                });
                LastMsgTime[sectorInfo.ID] = Time.time;
                int num = sendCounter;
                sendCounter = num + 1;
                // Pauses 1 s after each 8 single sends here. For example, 20 network sectors give
                // pauses after the 8th and 16th.
                if (sendCounter >= numBeforeBreak)
                {
                    sendCounter = 0;
                    yield return new WaitForSeconds(1f);
                }
            }
        }
        for (int i = 0; i < sortedSectorInfos.Count; i++)
        {
            // sqDist belongs to the first sector of the step and drives the partial-ready check
            // below.
            float sqDist = float.MinValue;
            PLSectorInfo singleInfo = null;
            singleInfo = sortedSectorInfos[i];
            sqDist = Vector3.SqrMagnitude(new Vector2(singleInfo.Position.x, singleInfo.Position.y) - new Vector2(currentSector.Position.x, currentSector.Position.y));
            PLSectorInfo quadInfo1 = null;
            PLSectorInfo quadInfo2 = null;
            PLSectorInfo quadInfo3 = null;
            // A quad is only formed when indices i..i+3 all exist. With 10 sectors, i=0 and i=4
            // send quads and i=8 and i=9 go singly, so up to three trailing sectors use the single
            // RPC.
            if (sortedSectorInfos.Count > i + 3)
            {
                quadInfo3 = sortedSectorInfos[i + 3];
                quadInfo2 = sortedSectorInfos[i + 2];
                quadInfo1 = sortedSectorInfos[i + 1];
            }
            if (singleInfo != null && quadInfo1 != null && quadInfo2 != null && quadInfo3 != null)
            {
                photonView.RPC("ClientInitialGetSectorDataQuad", pmi.sender, new object[]
                {
                    StarmapDataFromSector(singleInfo),
                    singleInfo.Position,
                    StarmapDataFromSector(quadInfo1),
                    quadInfo1.Position,
                    StarmapDataFromSector(quadInfo2),
                    quadInfo2.Position,
                    StarmapDataFromSector(quadInfo3),
                    quadInfo3.Position
                });
                LastMsgTime[singleInfo.ID] = Time.time;
                LastMsgTime[quadInfo1.ID] = Time.time;
                LastMsgTime[quadInfo2.ID] = Time.time;
                LastMsgTime[quadInfo3.ID] = Time.time;
                int num = sendCounter;
                sendCounter = num + 1;
                // Together with the loop's i++, this advances past all four sectors just sent.
                i += 3;
                if (sendCounter >= numBeforeBreak)
                {
                    sendCounter = 0;
                    yield return new WaitForSeconds(0.33f + PLNetworkManager.Instance.Instability);
                }
            }
            else if (singleInfo != null)
            {
                photonView.RPC("ClientInitialGetSectorData", pmi.sender, new object[]
                {
                    StarmapDataFromSector(singleInfo),
                    singleInfo.Position
                });
                LastMsgTime[singleInfo.ID] = Time.time;
                int num = sendCounter;
                sendCounter = num + 1;
                if (sendCounter >= numBeforeBreak)
                {
                    sendCounter = 0;
                    yield return new WaitForSeconds(0.33f + PLNetworkManager.Instance.Instability);
                }
            }
            // Fires once, when a step's first sector lies at least WarpRange·√2 away, since the
            // squared distance is compared with 2·WarpRange². With WarpRange 10 the threshold is
            // 200, a distance of about 14.1. Dropping numBeforeBreak to 5 makes the remaining far
            // sectors pause more often. sendCounter is not reset, so a counter already at 5–7
            // pauses on the next send.
            if (!sentPartialReadySignal && sqDist >= myShip.MyStats.WarpRange * myShip.MyStats.WarpRange * 2f)
            {
                sentPartialReadySignal = true;
                photonView.RPC("SetClientAsStarmapReady", pmi.sender, new object[0]);
                numBeforeBreak = 5;
            }
        }
        // If every sector was within the threshold, the partial ready signal is still sent here,
        // before full readiness.
        if (!sentPartialReadySignal)
        {
            sentPartialReadySignal = true;
            photonView.RPC("SetClientAsStarmapReady", pmi.sender, new object[0]);
        }
        // Starts this client's ongoing starmap update coroutines, passing the send times gathered
        // above. Only then is the client told the full starmap is ready.
        base.StartCoroutine(StarmapNetworkUpdatePlayer(pmi.sender, LastMsgTime));
        base.StartCoroutine(StarmapNamesNetworkUpdatePlanetAndMiscInfo(pmi.sender));
        base.StartCoroutine(StarmapNamesNetworkUpdatePlayer(pmi.sender));
        base.StartCoroutine(StarmapMissionIDsNetworkUpdatePlayer(pmi.sender));
        base.StartCoroutine(StarmapDistressSignalsNetworkUpdatePlayer(pmi.sender));
        base.StartCoroutine(StarmapNetworkUpdate_BiscuitSoldCount(pmi.sender));
        photonView.RPC("SetClientAsFullStarmapReady", pmi.sender, new object[0]);
        yield break;
    }

    /// <summary>
    /// The range check treats sector IDs as running from 0 to Count-1 and ignores any ID outside
    /// that. Each flag is written only when it differs from the stored value.
    /// </summary>
    [PunRPC]
    private void ClientSectorInfo(int inSectorID, bool inDiscovered, bool inVisited)
    {
        if (inSectorID >= 0 && inSectorID < PLGlobal.Instance.Galaxy.AllSectorInfos.Count)
        {
            PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[inSectorID];
            if (plsectorInfo.Visited != inVisited)
            {
                plsectorInfo.Visited = inVisited;
            }
            if (plsectorInfo.Discovered != inDiscovered)
            {
                plsectorInfo.Discovered = inDiscovered;
            }
        }
    }

    /// <summary>
    /// Relays an overheat to every client through ClientShipOverheat, including this one, because
    /// PhotonTargets.All is used.
    /// </summary>
    [PunRPC]
    public void ServerShipOverheat(int inShipID)
    {
        this.photonView.RPC("ClientShipOverheat", PhotonTargets.All, new object[]
        {
            inShipID
        });
    }

    /// <summary>
    /// Turns off the reactor overclock and stamps the overheat time. An unknown ship ID or a ship
    /// with no stats is ignored.
    /// </summary>
    [PunRPC]
    public void ClientShipOverheat(int inShipID)
    {
        PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(inShipID);
        if (shipFromID != null && shipFromID.MyStats != null)
        {
            shipFromID.Reactor_OCActive = false;
            shipFromID.ReactorOverheatTime = Time.time;
        }
    }

    /// <summary>
    /// Waits about 2 s (10 loops of 0.2 s), then ends the game with SendGameOver(false). It starts
    /// the hub load with its first two flags true and takes the ironman and reflection flags from
    /// the server's current state.
    /// </summary>
    public System.Collections.IEnumerator ServerWaitForRetryMessageSentToClients()
    {
        int loops = 0;
        int maxLoops = 10;
        while (loops < maxLoops)
        {
            yield return new WaitForSeconds(0.2f);
            int num = loops;
            loops = num + 1;
        }
        PLServer.Instance.SendGameOver(false);
        PLNetworkManager.Instance.StartCoroutine(PLNetworkManager.Instance.ServerWaitForHubIDAndLoadLevel(true, true, null, PLServer.Instance.IronmanModeIsActive, PLServer.Instance.IsReflection, false, false, null));
        yield break;
    }
    /// <summary>
    /// Variant for a loaded save: waits 0.5 s and passes the save data to the hub load. Its second
    /// flag is false, and the ironman and reflection flags come from the save rather than the
    /// server.
    /// </summary>
    public System.Collections.IEnumerator ServerWaitForRetryMessageSentToClients_FromLoadFile(SaveGameData sgd)
    {
        yield return new WaitForSeconds(0.5f);
        PLServer.Instance.SendGameOver(false);
        PLNetworkManager.Instance.StartCoroutine(PLNetworkManager.Instance.ServerWaitForHubIDAndLoadLevel(true, false, sgd, sgd.IronmanMode, sgd.PS_IsReflection, false, false, null));
        yield break;
    }

    /// <summary>
    /// Waits 5 × 0.1 s = 0.5 s before calling GameOver(true).
    /// </summary>
    public System.Collections.IEnumerator ServerWaitForClientsToLeaveGame()
    {
        int loops = 0;
        int maxLoops = 5;
        while (loops < maxLoops)
        {
            yield return new WaitForSeconds(0.1f);
            int num = loops;
            loops = num + 1;
        }
        PLNetworkManager.Instance.GameOver(true);
        yield break;
    }

    /// <summary>
    /// Copies the arguments into a new list, so later changes to the caller's array do not alter
    /// the queued call. Insert(0) keeps the newest call at the front of m_QueuedRPCCalls.
    /// </summary>
    public void QueueRPC(string inRPCName, PhotonTargets inTarget, params object[] inParameters)
    {
        QueuedRPCCall queuedRPCCall = new QueuedRPCCall();
        queuedRPCCall.Name = inRPCName;
        queuedRPCCall.Target = inTarget;
        queuedRPCCall.Parameters = new List<object>();
        foreach (object item in inParameters)
        {
            queuedRPCCall.Parameters.Add(item);
        }
        this.m_QueuedRPCCalls.Insert(0, queuedRPCCall);
    }

    /// <summary>
    /// Keys 0–8 hold ship ID, position, rotation, velocity, angular velocity, the three throttles
    /// and boost. Key 9 holds the server-ms stamp. HandleNewShipPosition reads this same layout
    /// from event 8, and the false flag sends it unreliably.
    /// </summary>
    public void SendUnreliableShipPositionUpdateToOthers(int inShipID, Vector3 inPosition, Quaternion inRotation, Vector3 inVelocity, Vector3 inAngVel, float inThrottle, float inInertiaThrottle, float inManeuverThrottle, bool inBoosting)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(9);
        emptyHashtableOfCapacity[(byte)0] = inShipID;
        emptyHashtableOfCapacity[(byte)1] = inPosition;
        emptyHashtableOfCapacity[(byte)2] = inRotation;
        emptyHashtableOfCapacity[(byte)3] = inVelocity;
        emptyHashtableOfCapacity[(byte)4] = inAngVel;
        emptyHashtableOfCapacity[(byte)5] = inThrottle;
        emptyHashtableOfCapacity[(byte)6] = inInertiaThrottle;
        emptyHashtableOfCapacity[(byte)7] = inManeuverThrottle;
        emptyHashtableOfCapacity[(byte)8] = inBoosting;
        emptyHashtableOfCapacity[(byte)9] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(8, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Key layout matches SendUnreliableSwarmCommanderUpdateToOthers: key 0 ID, keys 1–2 swarm
    /// position and velocity, key 3 server ms. A first update for an ID is seeded with
    /// int.MinValue, so any stamp passes. The stamp is stored even when the ship is missing or not
    /// a swarm commander, so older packets arriving later are still dropped.
    /// </summary>
    public void HandleNewSwarmCommanderUpdate(ExitGames.Client.Photon.Hashtable inData)
    {
        if (PLEncounterManager.Instance != null && this.LastSwarmCommanderUpdateRecieveTime != null)
        {
            PLShipInfoBase plshipInfoBase = null;
            int num = (int)inData[(byte)3];
            int num2 = (int)inData[(byte)0];
            plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(num2);
            if (!this.LastSwarmCommanderUpdateRecieveTime.ContainsKey(num2))
            {
                this.LastSwarmCommanderUpdateRecieveTime[num2] = int.MinValue;
            }
            if (num > this.LastSwarmCommanderUpdateRecieveTime[num2])
            {
                this.LastSwarmCommanderUpdateRecieveTime[num2] = num;
                if (plshipInfoBase != null)
                {
                    PLSwarmCommanderInfo plswarmCommanderInfo = plshipInfoBase as PLSwarmCommanderInfo;
                    if (plswarmCommanderInfo != null)
                    {
                        plswarmCommanderInfo.CustomAttackSwarmNetworkUpdate((Vector3)inData[(byte)1], (Vector3)inData[(byte)2]);
                    }
                }
            }
        }
    }

    public void HandleNewShipPosition(ExitGames.Client.Photon.Hashtable inData)
    {
        if (PLEncounterManager.Instance != null && this.LastShipUpdateRecieveTime != null)
        {
            PLShipInfoBase plshipInfoBase = null;
            // Key 9 is the sender's server-ms stamp. It orders packets per ship ID because
            // unreliable events can arrive out of order.
            int num = (int)inData[(byte)9];
            int num2 = (int)inData[(byte)0];
            plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(num2);
            if (!this.LastShipUpdateRecieveTime.ContainsKey(num2))
            {
                this.LastShipUpdateRecieveTime[num2] = int.MinValue;
            }
            if (num > this.LastShipUpdateRecieveTime[num2])
            {
                this.LastShipUpdateRecieveTime[num2] = num;
                if (plshipInfoBase != null)
                {
                    // Marked as set as soon as a newer packet arrives for a known ship, even if
                    // ship control or its cached transform are not ready to take the targets.
                    plshipInfoBase.HasShipTransformBeenSet = true;
                    if (plshipInfoBase.MyShipControl != null && plshipInfoBase.ExteriorTransformCached != null)
                    {
                        plshipInfoBase.MyShipControl.targetPos = (Vector3)inData[(byte)1];
                        plshipInfoBase.MyShipControl.targetRot = (Quaternion)inData[(byte)2];
                        plshipInfoBase.MyShipControl.targetVel = (Vector3)inData[(byte)3];
                        plshipInfoBase.MyShipControl.targetAngVel = (Vector3)inData[(byte)4];
                        plshipInfoBase.MyShipControl.Throttle = (float)inData[(byte)5];
                        plshipInfoBase.MyShipControl.InertiaThrottle = (float)inData[(byte)6];
                        plshipInfoBase.MyShipControl.ManeuverThrottle = (float)inData[(byte)7];
                        plshipInfoBase.MyShipControl.IsBoosting = (bool)inData[(byte)8];
                        // Turns the rotation error into a torque input from GetInputTorqueDiff,
                        // scaled by 50.
                        plshipInfoBase.MyShipControl.InputTorque = this.GetInputTorqueDiff(plshipInfoBase.ExteriorTransformCached.rotation, plshipInfoBase.MyShipControl.targetRot) * 50f;
                        // Steers toward the received position by the gap from the current
                        // position. Gaps up to 0.3 give zero, a dead zone. Larger gaps are scaled
                        // by 0.05 and capped at length 1. A gap of 10 becomes 0.5, and a gap of 40
                        // becomes 2, which is clamped to 1.
                        plshipInfoBase.MyShipControl.InputManueverTranslation = plshipInfoBase.MyShipControl.targetPos - plshipInfoBase.ExteriorTransformCached.position;
                        if (plshipInfoBase.MyShipControl.InputManueverTranslation.magnitude > 0.3f)
                        {
                            plshipInfoBase.MyShipControl.InputManueverTranslation *= 0.05f;
                            plshipInfoBase.MyShipControl.InputManueverTranslation = plshipInfoBase.MyShipControl.InputManueverTranslation.normalized * Mathf.Clamp01(plshipInfoBase.MyShipControl.InputManueverTranslation.magnitude);
                        }
                        else
                        {
                            plshipInfoBase.MyShipControl.InputManueverTranslation = Vector3.zero;
                        }
                        // Logs the accepted stamp into the ship control's position history.
                        plshipInfoBase.MyShipControl.LogPositionHistory(num);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds a torque axis from how far the current orientation is from the target. Target-forward
    /// on current-right drives turning about current up. Target-forward on current-up drives
    /// turning about current right, negated. Current-right on target-up drives roll about current
    /// forward, negated. When cur equals target all three dots are 0 and the result is zero. Each
    /// component is then squared with its sign kept, so 0.5 becomes 0.25 and -0.2 becomes -0.04,
    /// which softens small errors relative to large ones.
    /// </summary>
    private UnityEngine.Vector3 GetInputTorqueDiff(UnityEngine.Quaternion cur, UnityEngine.Quaternion target)
	{
		UnityEngine.Vector3 vector = target * UnityEngine.Vector3.forward;
		UnityEngine.Vector3 vector2 = target * UnityEngine.Vector3.up;
		UnityEngine.Vector3 vector3 = cur * UnityEngine.Vector3.forward;
		UnityEngine.Vector3 vector4 = cur * UnityEngine.Vector3.up;
		UnityEngine.Vector3 vector5 = cur * UnityEngine.Vector3.right;
		vector.Normalize();
		vector2.Normalize();
		vector3.Normalize();
		vector4.Normalize();
		vector5.Normalize();
		float d = UnityEngine.Vector3.Dot(vector, vector5);
		float d2 = UnityEngine.Vector3.Dot(vector, vector4);
		float d3 = UnityEngine.Vector3.Dot(vector5, vector2);
		UnityEngine.Vector3 result = vector4 * d + vector5 * -d2 + vector3 * -d3;
		result.x = Mathf.Pow(result.x, 2f) * Mathf.Sign(result.x);
		result.y = Mathf.Pow(result.y, 2f) * Mathf.Sign(result.y);
		result.z = Mathf.Pow(result.z, 2f) * Mathf.Sign(result.z);
		return result;
	}

    /// <summary>
    /// Keys 0–5 hold view ID, rigidbody position, rotation, velocity, angular velocity and server
    /// ms. HandleNewGrenadeTranformUpdateInfo reads this layout from event 25.
    /// </summary>
    public void SendUnreliableGrenadeTransformUpdateToOthers(PhotonView grenadeView, Rigidbody grnRigidbody)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = grenadeView.viewID;
        emptyHashtableOfCapacity[(byte)1] = grnRigidbody.position;
        emptyHashtableOfCapacity[(byte)2] = grnRigidbody.rotation;
        emptyHashtableOfCapacity[(byte)3] = grnRigidbody.velocity;
        emptyHashtableOfCapacity[(byte)4] = grnRigidbody.angularVelocity;
        emptyHashtableOfCapacity[(byte)5] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(25, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Key 0 ship ID, key 1 dish rotation, key 2 server ms, as HandleNewSensorDishUpdateUpdateInfo
    /// reads them. Raised as event 26.
    /// </summary>
    public void SendUnreliableSensorDishUpdateToOthers(int inShipID, Quaternion inDishRot)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(5);
        emptyHashtableOfCapacity[(byte)0] = inShipID;
        emptyHashtableOfCapacity[(byte)1] = inDishRot;
        emptyHashtableOfCapacity[(byte)2] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(26, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Same layout as the manual turret update, sent as event 12: ship ID, turret ID, rotation,
    /// server ms at key 3. HandleNewAutoTurretInfo reads it.
    /// </summary>
    public void SendUnreliableAutoTurretUpdateToOthers(int inShipID, int inTurretID, Quaternion inRot)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inShipID;
        emptyHashtableOfCapacity[(byte)1] = inTurretID;
        emptyHashtableOfCapacity[(byte)2] = inRot;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(12, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Event 9, read by HandleNewTurretInfo. The stamp at key 3 orders updates per ship and turret.
    /// </summary>
    public void SendUnreliableTurretUpdateToOthers(int inShipID, int inTurretID, Quaternion inRot)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inShipID;
        emptyHashtableOfCapacity[(byte)1] = inTurretID;
        emptyHashtableOfCapacity[(byte)2] = inRot;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(9, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Carries a firing-mode flag at key 2 instead of a rotation, with the server-ms stamp at key
    /// 3, as event 31.
    /// </summary>
    public void SendUnreliableAbyssTurretUpdateToOthers(int inShipID, int inTurretID, bool inFiringMode)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inShipID;
        emptyHashtableOfCapacity[(byte)1] = inTurretID;
        emptyHashtableOfCapacity[(byte)2] = inFiringMode;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(31, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Skips grenades whose PhotonView this client owns, so remote packets never override the
    /// owner's own simulation. Only packets newer than the grenade's stored stamp are applied.
    /// Position and rotation go straight onto the transform, and the velocities onto the rigidbody.
    /// </summary>
    public void HandleNewGrenadeTranformUpdateInfo(ExitGames.Client.Photon.Hashtable inData)
    {
        int viewID = (int)inData[(byte)0];
        Vector3 position = (Vector3)inData[(byte)1];
        Quaternion rotation = (Quaternion)inData[(byte)2];
        Vector3 velocity = (Vector3)inData[(byte)3];
        Vector3 angularVelocity = (Vector3)inData[(byte)4];
        int num = (int)inData[(byte)5];
        PhotonView photonView = PhotonView.Find(viewID);
        if (photonView != null && !photonView.isMine)
        {
            PLGrenadeInstance component = photonView.GetComponent<PLGrenadeInstance>();
            if (component != null && component.LastTransformNetUpdate_ServerMsTime < num)
            {
                component.LastTransformNetUpdate_ServerMsTime = num;
                photonView.transform.position = position;
                photonView.transform.rotation = rotation;
                component._rigidbody.velocity = velocity;
                component._rigidbody.angularVelocity = angularVelocity;
            }
        }
    }

    /// <summary>
    /// The newest-only stamp is kept on the ship itself. Updates for IDs that are not a PLShipInfo
    /// are dropped.
    /// </summary>
    public void HandleNewSensorDishUpdateUpdateInfo(ExitGames.Client.Photon.Hashtable inData)
    {
        int num = (int)inData[(byte)0];
        Quaternion sensorDishRotation = (Quaternion)inData[(byte)1];
        int num2 = (int)inData[(byte)2];
        PLShipInfo plshipInfo = PLEncounterManager.Instance.GetShipFromID(num) as PLShipInfo;
        if (plshipInfo != null && num2 > plshipInfo.LastDishRotationNetUpdateMs)
        {
            plshipInfo.LastDishRotationNetUpdateMs = num2;
            plshipInfo.SensorDishRotation = sensorDishRotation;
        }
    }

    /// <summary>
    /// Stamps are kept per ship ID, then per auto-turret ID, with an inner table made on first use
    /// and seeded with int.MinValue. The stamp is recorded even when the ship or turret is not
    /// found.
    /// </summary>
    public void HandleNewAutoTurretInfo(ExitGames.Client.Photon.Hashtable inData)
    {
        if (PLEncounterManager.Instance != null && this.LastAutoTurretUpdateRecieveTime != null)
        {
            PLShipInfoBase plshipInfoBase = null;
            int num = (int)inData[(byte)0];
            int num2 = (int)inData[(byte)1];
            int num3 = (int)inData[(byte)3];
            plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(num);
            Dictionary<int, int> dictionary = null;
            if (!this.LastAutoTurretUpdateRecieveTime.ContainsKey(num))
            {
                this.LastAutoTurretUpdateRecieveTime[num] = new Dictionary<int, int>();
            }
            dictionary = this.LastAutoTurretUpdateRecieveTime[num];
            if (dictionary != null)
            {
                if (!dictionary.ContainsKey(num2))
                {
                    dictionary[num2] = int.MinValue;
                }
                if (num3 > dictionary[num2])
                {
                    dictionary[num2] = num3;
                    if (plshipInfoBase != null)
                    {
                        PLTurret plturret = plshipInfoBase.GetAutoTurretAtID(num2);
                        if (plturret != null)
                        {
                            plturret.targetWorldRot = (Quaternion)inData[(byte)2];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same newest-only scheme as the auto-turret handler, with its own table. The rotation is not
    /// applied when the local player controls that turret, so incoming packets do not override the
    /// local aim. The stamp is still recorded.
    /// </summary>
    public void HandleNewTurretInfo(ExitGames.Client.Photon.Hashtable inData)
    {
        if (PLEncounterManager.Instance != null && this.LastTurretUpdateRecieveTime != null)
        {
            PLShipInfoBase plshipInfoBase = null;
            int num = (int)inData[(byte)0];
            int num2 = (int)inData[(byte)1];
            int num3 = (int)inData[(byte)3];
            plshipInfoBase = PLEncounterManager.Instance.GetShipFromID(num);
            Dictionary<int, int> dictionary = null;
            if (!this.LastTurretUpdateRecieveTime.ContainsKey(num))
            {
                this.LastTurretUpdateRecieveTime[num] = new Dictionary<int, int>();
            }
            dictionary = this.LastTurretUpdateRecieveTime[num];
            if (dictionary != null)
            {
                if (!dictionary.ContainsKey(num2))
                {
                    dictionary[num2] = int.MinValue;
                }
                if (num3 > dictionary[num2])
                {
                    dictionary[num2] = num3;
                    if (plshipInfoBase != null && plshipInfoBase.GetCurrentTurretControllerPlayerID(num2) != (int)PLNetworkManager.Instance.LocalPlayerID)
                    {
                        PLTurret plturret = plshipInfoBase.GetTurretAtID(num2);
                        if (plturret != null)
                        {
                            plturret.targetWorldRot = (Quaternion)inData[(byte)2];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike most updates here, this carries no server-ms stamp, only the ID and a delta, as event
    /// 29.
    /// </summary>
    public void SendUnreliableUpdateForWSToOthers(int wsID, float delta)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(2);
        emptyHashtableOfCapacity[(byte)0] = wsID;
        emptyHashtableOfCapacity[(byte)1] = delta;
        PhotonNetwork.networkingPeer.OpRaiseEvent(29, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Holds no timestamp. The payload is ship ID, screen ID, capture factor and team ID, as event
    /// 11.
    /// </summary>
    public void SendUnreliableScreenUpdateToOthers(int inShipID, int inScreenID, float inScreenCaptureFactor, int teamID)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inShipID;
        emptyHashtableOfCapacity[(byte)1] = inScreenID;
        emptyHashtableOfCapacity[(byte)2] = inScreenCaptureFactor;
        emptyHashtableOfCapacity[(byte)3] = teamID;
        PhotonNetwork.networkingPeer.OpRaiseEvent(11, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Same payload as SendUnreliableScreenUpdateToOthers. Only the event code differs (24 instead
    /// of 11), so receivers tell the two apart by code.
    /// </summary>
    public void SendUnreliableScreenUpdateToOthers_Absolute(int inShipID, int inScreenID, float inScreenCaptureFactor, int teamID)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inShipID;
        emptyHashtableOfCapacity[(byte)1] = inScreenID;
        emptyHashtableOfCapacity[(byte)2] = inScreenCaptureFactor;
        emptyHashtableOfCapacity[(byte)3] = teamID;
        PhotonNetwork.networkingPeer.OpRaiseEvent(24, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Pawn base ID, position and rotation, with server ms at key 3, as event 7.
    /// </summary>
    public void SendUnreliablePawnBasePositionUpdateToOthers(int inPawnBaseID, Vector3 inNetPos, Quaternion inNetRot)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inPawnBaseID;
        emptyHashtableOfCapacity[(byte)1] = inNetPos;
        emptyHashtableOfCapacity[(byte)2] = inNetRot;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(7, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Adds the jetpack flag at key 3, which moves the server-ms stamp to key 4, as event 27.
    /// </summary>
    public void SendUnreliablePawnPositionUpdateToOthers(int inPawnBaseID, Vector3 inNetPos, Quaternion inNetRot, bool inJetpackActive)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(5);
        emptyHashtableOfCapacity[(byte)0] = inPawnBaseID;
        emptyHashtableOfCapacity[(byte)1] = inNetPos;
        emptyHashtableOfCapacity[(byte)2] = inNetRot;
        emptyHashtableOfCapacity[(byte)3] = inJetpackActive;
        emptyHashtableOfCapacity[(byte)4] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(27, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Adds a scan position at key 3, with the stamp at key 4, as event 21.
    /// </summary>
    public void SendUnreliableInvestigatorUpdateToOthers(int inPawnBaseID, Vector3 inNetPos, Quaternion inNetRot, Vector3 inScanPos)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(5);
        emptyHashtableOfCapacity[(byte)0] = inPawnBaseID;
        emptyHashtableOfCapacity[(byte)1] = inNetPos;
        emptyHashtableOfCapacity[(byte)2] = inNetRot;
        emptyHashtableOfCapacity[(byte)3] = inScanPos;
        emptyHashtableOfCapacity[(byte)4] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(21, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Same six-key layout as the grenade update (ID, position, rotation, velocity, angular
    /// velocity, server ms), as event 28.
    /// </summary>
    public void SendUnreliableWarpBubblePieceUpdateToOthers(int id, Vector3 pos, Quaternion rot, Vector3 vel, Vector3 angVel)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(5);
        emptyHashtableOfCapacity[(byte)0] = id;
        emptyHashtableOfCapacity[(byte)1] = pos;
        emptyHashtableOfCapacity[(byte)2] = rot;
        emptyHashtableOfCapacity[(byte)3] = vel;
        emptyHashtableOfCapacity[(byte)4] = angVel;
        emptyHashtableOfCapacity[(byte)5] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(28, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Same layout as the pawn base update but raised as event 20.
    /// </summary>
    public void SendUnreliableCombatTargetUpdateToOthers(int inPawnBaseID, Vector3 inNetPos, Quaternion inNetRot)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inPawnBaseID;
        emptyHashtableOfCapacity[(byte)1] = inNetPos;
        emptyHashtableOfCapacity[(byte)2] = inNetRot;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(20, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Rotation at key 1 and target ID at key 2, with the stamp at key 3, as event 16.
    /// </summary>
    public void SendUnreliableGroundTurretUpdateToOthers(int inPawnBaseID, Quaternion inNetRot, int targetID)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inPawnBaseID;
        emptyHashtableOfCapacity[(byte)1] = inNetRot;
        emptyHashtableOfCapacity[(byte)2] = targetID;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(16, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Same layout as the ground turret update but keyed by space target ID, as event 19.
    /// </summary>
    public void SendUnreliableSpaceTurretUpdateToOthers(int inSpaceTargetID, Quaternion inNetRot, int targetID)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inSpaceTargetID;
        emptyHashtableOfCapacity[(byte)1] = inNetRot;
        emptyHashtableOfCapacity[(byte)2] = targetID;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(19, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Position and velocity of the attack swarm at keys 1–2 and the stamp at key 3, as event 22.
    /// This is the layout HandleNewSwarmCommanderUpdate reads.
    /// </summary>
    public void SendUnreliableSwarmCommanderUpdateToOthers(int inSpaceTargetID, Vector3 attackSwarmPos, Vector3 attackSwarmVel)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inSpaceTargetID;
        emptyHashtableOfCapacity[(byte)1] = attackSwarmPos;
        emptyHashtableOfCapacity[(byte)2] = attackSwarmVel;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(22, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// Pawn ID, then left-hand, right-hand and head positions, then their rotations in the same
    /// order, with the stamp at key 7, as event 23.
    /// </summary>
    public void SendUnreliableVRHandPosUpdateToOthers(int inPawnID, Vector3 leftHandPos, Vector3 rightHandPos, Vector3 headPos, Quaternion leftHandRot, Quaternion rightHandRot, Quaternion headRot)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(8);
        emptyHashtableOfCapacity[(byte)0] = inPawnID;
        emptyHashtableOfCapacity[(byte)1] = leftHandPos;
        emptyHashtableOfCapacity[(byte)2] = rightHandPos;
        emptyHashtableOfCapacity[(byte)3] = headPos;
        emptyHashtableOfCapacity[(byte)4] = leftHandRot;
        emptyHashtableOfCapacity[(byte)5] = rightHandRot;
        emptyHashtableOfCapacity[(byte)6] = headRot;
        emptyHashtableOfCapacity[(byte)7] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(23, emptyHashtableOfCapacity, false, null);
    }

    /// <summary>
    /// The only sender here whose reliability is chosen by the caller. It is passed straight
    /// through as the reliable flag of event 17.
    /// </summary>
    public void SendConfigurableGroundTurretFire(int inTurretCombatTargetID, int boltID, Vector3 aimAtPoint, bool reliable)
    {
        ExitGames.Client.Photon.Hashtable emptyHashtableOfCapacity = GetEmptyHashtableOfCapacity(4);
        emptyHashtableOfCapacity[(byte)0] = inTurretCombatTargetID;
        emptyHashtableOfCapacity[(byte)1] = boltID;
        emptyHashtableOfCapacity[(byte)2] = aimAtPoint;
        emptyHashtableOfCapacity[(byte)3] = GetEstimatedServerMs();
        PhotonNetwork.networkingPeer.OpRaiseEvent(17, emptyHashtableOfCapacity, reliable, null);
    }
}
