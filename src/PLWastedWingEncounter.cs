/*
 * Runs a planet encounter with a crystal boss. Update finds the boss, an info box and two
 * cinematic volumes in the scene as they appear, and fires the win cinematic once the boss is
 * dead. A warp or blind jump during the boss fight instead triggers the loss cinematic and fails
 * the mission with ID 48141 on the master client. The jump then waits until the cutscene releases
 * the camera. Two flags stop these delayed jumps from being started again while one is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLWastedWingEncounter : PLPersistantPlanetEncounterInstance {
    private PLCinematicVolume WinCinematicVolume;

    private PLCinematicVolume LossCinematicVolume;

    private PLCrystalBoss TheSource;

    [HideInInspector]
    public PLWastedWingInfoBox InfoBox;

    private bool WarpDriveActivationInProgress;

    private bool WarpDriveBlindActivationInProgress;

    public PLWastedWingEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID) {
        LevelID = 109;
    }

    public override void HandleActivateWarpDrive(int shipID, int warpTargetID, int playerID) {
        base.HandleActivateWarpDrive(shipID, warpTargetID, playerID);
        // Only a warp during the boss fight is intercepted, and only when no delayed jump is
        // pending; the base handler has already run either way.
        if (InfoBox != null && InfoBox.BossFightInProgress && !WarpDriveBlindActivationInProgress &&
            !WarpDriveActivationInProgress) {
            WarpDriveActivationInProgress = true;
            // The coroutine runs on the network manager, and clearing the flag at its end is what
            // allows the next interception.
            PLNetworkManager.Instance.StartCoroutine(LossCinematicToWarp(shipID, warpTargetID, playerID));
        }
    }

    /// <summary>
    /// Same sequence as LossCinematicToWarp, but it ends in a blind jump. If the loss cinematic has
    /// already fired, it only resets the flag. A call made while one is pending ends at once.
    /// </summary>
    public IEnumerator SafeAttemptBlindJump(int inShipID, int playerID, PhotonMessageInfo pmi) {
        if (!WarpDriveBlindActivationInProgress) {
            WarpDriveBlindActivationInProgress = true;
            if (!LossCinematicVolume.GetIsTriggered()) {
                LossCinematicVolume.photonView.RPC("OnTriggered", PhotonTargets.All);
                if (PhotonNetwork.isMasterClient) {
                    PLMissionBase activeMissionWithID = PLServer.Instance.GetActiveMissionWithID(48141);
                    if (activeMissionWithID != null) {
                        activeMissionWithID.FailMission();
                    }
                }

                yield return new WaitForSeconds(1f);
                // Polling starts after one second and then checks every frame, so the jump waits
                // until the cutscene no longer controls the camera.
                while (PLCameraSystem.Instance.IsCameraControlledByCutscene()) {
                    yield return new WaitForEndOfFrame();
                }

                PLServer.Instance.Internal_AttemptBlindJump(inShipID, playerID);
            }

            WarpDriveBlindActivationInProgress = false;
        }

        yield break;
    }

    public override void HandleBasicTimelineEvent(string eventName) {
        string text = eventName;
        // SuccessJump is handled here unless a loss warp is pending, in which case the base
        // handler gets it; non-master clients drop it.
        if (text != null && text == "SuccessJump" && !WarpDriveActivationInProgress) {
            if (PhotonNetwork.isMasterClient) {
                PLLoader.Instance.LoadThis(new PLLoadRequest(LoadExecute_SuccessJump, 0, 0));
            }

            return;
        }

        base.HandleBasicTimelineEvent(eventName);
    }

    /// <summary>
    /// Warps the player ship on all clients with warp target 0 and player -1, stamped with the
    /// estimated server time.
    /// </summary>
    public void LoadExecute_SuccessJump(int data0, int data1) {
        if (PLEncounterManager.Instance.PlayerShip != null) {
            PLServer.Instance.photonView.RPC("NetworkBeginWarp_NoPickupMissions", PhotonTargets.All,
                PLEncounterManager.Instance.PlayerShip.ShipID,
                0, PLServer.Instance.GetEstimatedServerMs(), -1);
        }
    }

    private IEnumerator LossCinematicToWarp(int shipID, int warpTargetID, int playerID) {
        if (!LossCinematicVolume.GetIsTriggered()) {
            LossCinematicVolume.photonView.RPC("OnTriggered", PhotonTargets.All);
            if (PhotonNetwork.isMasterClient) {
                PLMissionBase activeMissionWithID = PLServer.Instance.GetActiveMissionWithID(48141);
                if (activeMissionWithID != null) {
                    activeMissionWithID.FailMission();
                }
            }

            yield return new WaitForSeconds(1f);
            while (PLCameraSystem.Instance.IsCameraControlledByCutscene()) {
                yield return new WaitForEndOfFrame();
            }

            PLServer.Instance.photonView.RPC("NetworkBeginWarp_NoPickupMissions", PhotonTargets.All, shipID,
                warpTargetID, PLServer.Instance.GetEstimatedServerMs(), playerID);
        }

        WarpDriveActivationInProgress = false;
        yield break;
    }

    public override void Update() {
        base.Update();
        if (!PlayerInEncounter || !GameInitWithHubID) {
            return;
        }

        if (TheSource == null) {
            TheSource = UnityEngine.Object.FindObjectOfType<PLCrystalBoss>();
        }

        if (InfoBox == null) {
            InfoBox = UnityEngine.Object.FindObjectOfType<PLWastedWingInfoBox>();
        }

        // This runs before the lookup below, so the win cinematic fires one frame after its volume
        // is found at the earliest. The triggered check stops the RPC once the volume reports
        // itself triggered.
        if (TheSource != null && TheSource.IsDead && WinCinematicVolume != null && !WinCinematicVolume.GetIsTriggered()) {
            WinCinematicVolume.photonView.RPC("OnTriggered", PhotonTargets.All);
        }

        if (WinCinematicVolume == null) {
            GameObject gameObject = GameObject.Find("Source_PlayerWin_Cinematic");
            if (gameObject != null) {
                WinCinematicVolume = gameObject.GetComponent<PLCinematicVolume>();
            }
        }

        // Once the loss volume is found, the scene search below is skipped.
        if (LossCinematicVolume != null) {
            return;
        }

        GameObject gameObject2 = GameObject.Find("Source_PlayerLoss_Cinematic");
        if (gameObject2 != null) {
            LossCinematicVolume = gameObject2.GetComponent<PLCinematicVolume>();
        }
    }
}
