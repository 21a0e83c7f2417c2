// Stand-in for Photon PUN classic: PhotonNetwork — offline mode with a local room, online connects that find no server.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    internal const int MAX_VIEW_IDS = 1000;
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    static bool isOfflineMode;
    static Room offlineModeRoom;
    static int sendInterval = 50, sendIntervalOnSerialize = 100;

    public static bool isMessageQueueRunning = true;
    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
    public static bool UseAlternativeUdpPorts;

    // ---- state ----

    public static bool offlineMode
    {
        get => isOfflineMode;
        set
        {
            if (value == isOfflineMode) return;
            if (value && connected)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            if (networkingPeer.State != ClientState.PeerCreated && networkingPeer.State != ClientState.Disconnected) networkingPeer.Disconnect();
            isOfflineMode = value;
            networkingPeer.ChangeLocalID(-1);
            if (isOfflineMode) NetworkingPeer.SendMonoMessage("OnConnectedToMaster");
            else offlineModeRoom = null;
        }
    }

    public static PhotonPlayer player => networkingPeer.LocalPlayer;
    public static PhotonPlayer[] playerList
    {
        get
        {
            if (room == null) return new PhotonPlayer[0];
            var all = new PhotonPlayer[room.RemotePlayers.Count + 1];
            all[0] = player;
            room.RemotePlayers.CopyTo(all, 1);
            return all;
        }
    }
    public static Room room => offlineModeRoom;
    public static bool inRoom => connectionStateDetailed == ClientState.Joined;
    public static bool insideLobby => false;   // a lobby lives on a master server, which is never reached
    public static bool isMasterClient => offlineMode || networkingPeer.MasterClientId == player.ID;
    public static bool isNonMasterClientInRoom => !isMasterClient && room != null;

    public static ClientState connectionStateDetailed =>
        offlineMode ? (offlineModeRoom != null ? ClientState.Joined : ClientState.ConnectedToMaster) : networkingPeer.State;

    public static ConnectionState connectionState
    {
        get
        {
            if (offlineMode) return ConnectionState.Connected;
            switch (networkingPeer.State)
            {
                case ClientState.ConnectingToNameServer: return ConnectionState.Connecting;
                case ClientState.Disconnecting: return ConnectionState.Disconnecting;
                default: return ConnectionState.Disconnected;
            }
        }
    }

    public static bool connected => connectionState == ConnectionState.Connected;
    public static bool connectedAndReady => connected;
    public static bool connecting => networkingPeer.IsInitialConnect && !offlineMode;

    public static double time => offlineMode ? Time.time : (uint)networkingPeer.ServerTimeInMilliSeconds / 1000.0;
    public static int GetPing() => networkingPeer.RoundTripTime;

    public static int sendRate
    {
        get => 1000 / sendInterval;
        set
        {
            sendInterval = 1000 / value;
            if (value < sendRateOnSerialize) sendRateOnSerialize = value;
        }
    }

    public static int sendRateOnSerialize
    {
        get => 1000 / sendIntervalOnSerialize;
        set
        {
            if (value > sendRate)
            {
                Debug.LogError("Error: Can not set the OnSerialize rate higher than the overall SendRate.");
                value = sendRate;
            }
            sendIntervalOnSerialize = 1000 / value;
        }
    }

    public static int MaxResendsBeforeDisconnect
    {
        get => networkingPeer.SentCountAllowance;
        set => networkingPeer.SentCountAllowance = Mathf.Clamp(value, 3, 10);
    }

    public static bool CrcCheckEnabled
    {
        get => networkingPeer.CrcEnabled;
        set
        {
            if (!connected && !connecting) networkingPeer.CrcEnabled = value;
            else Debug.Log("Can't change CrcCheckEnabled while being connected. CrcCheckEnabled stays " + networkingPeer.CrcEnabled);
        }
    }

    // ---- connection ----

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion, string cluster = null)
    {
        if (networkingPeer.State != ClientState.PeerCreated && networkingPeer.State != ClientState.Disconnected)
        {
            Debug.LogWarning("ConnectToRegion() failed. Can only connect while in state 'Disconnected'. Current state: " + networkingPeer.State);
            return false;
        }
        if (offlineMode)
        {
            offlineMode = false;
            Debug.LogWarning("ConnectToRegion() disabled the offline mode. No longer offline.");
        }
        networkingPeer.SetApp(networkingPeer.AppId, gameVersion);
        return networkingPeer.ConnectToRegionMaster(region);
    }

    public static void Disconnect()
    {
        if (offlineMode)
        {
            offlineMode = false;
            networkingPeer.OnDisconnected();
            return;
        }
        networkingPeer.Disconnect();
    }

    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (!VerifyCanUseNetwork()) return false;
        if (!player.IsMasterClient)
        {
            Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
            return false;
        }
        if (kickPlayer == null)
        {
            Debug.LogError("CloseConnection: No such player connected!");
            return false;
        }
        // A remote client in the local room gets the close-connection event and leaves; the room then tells the master.
        if (room != null && room.RemotePlayers.Contains(kickPlayer))
        {
            networkingPeer.Receive(() => networkingPeer.OnRemotePlayerLeft(kickPlayer));
            return true;
        }
        // The empty options, together with OpRaiseEvent ignoring its arguments, mean no player is
        // targeted, whereas PUN sends this event only to kickPlayer.
        return networkingPeer.OpRaiseEvent(203, null, true, new RaiseEventOptions());
    }

    static bool VerifyCanUseNetwork()
    {
        if (connected) return true;
        Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
        return false;
    }

    // ---- rooms ----

    public static bool JoinLobby() => connected && networkingPeer.SendOperation(229);

    /// <summary>
    /// Always empty, whereas PUN returns the room list it cached from the lobby.
    /// </summary>
    public static RoomInfo[] GetRoomList() => new RoomInfo[0];

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => EnterRoom("CreateRoom", roomName, roomOptions);

    public static bool JoinRoom(string roomName) => EnterRoom("JoinRoom", roomName, null);

    static bool EnterRoom(string what, string roomName, RoomOptions roomOptions)
    {
        // Online, PUN sends a create or join operation to the master server; here this always
        // fails. CreateRoom's TypedLobby is also ignored.
        if (!offlineMode)
        {
            Debug.LogError(what + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        if (offlineModeRoom != null)
        {
            Debug.LogError(what + " failed. In offline mode you still have to leave a room to enter another.");
            return false;
        }
        offlineModeRoom = new Room(roomName, roomOptions) { isLocalClientInside = true };
        networkingPeer.ChangeLocalID(1);
        networkingPeer.MasterClientId = 1;
        NetworkingPeer.SendMonoMessage("OnCreatedRoom");
        NetworkingPeer.SendMonoMessage("OnJoinedRoom");
        return true;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!offlineMode)
        {
            if (room == null) Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + connectionStateDetailed);
            return networkingPeer.SendOperation(254);
        }
        if (offlineModeRoom != null) offlineModeRoom.isLocalClientInside = false;
        offlineModeRoom = null;
        NetworkingPeer.SendMonoMessage("OnLeftRoom");
        return true;
    }

    public static void LoadLevel(int levelNumber)
    {
        isMessageQueueRunning = false;
        SceneManager.LoadScene(levelNumber);
    }

    public static AsyncOperation LoadLevelAsync(int levelNumber)
    {
        isMessageQueueRunning = false;
        return SceneManager.LoadSceneAsync(levelNumber, LoadSceneMode.Single);
    }

    // ---- networked objects ----

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) =>
        networkingPeer.Instantiate(player, prefabName, position, rotation, null, false);

    /// <summary>
    /// The group argument is ignored, whereas PUN sends it with the instantiation so the object
    /// belongs to that interest group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data) =>
        networkingPeer.Instantiate(player, prefabName, position, rotation, data, false);

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data) =>
        networkingPeer.Instantiate(player, prefabName, position, rotation, data, true);

    public static void Destroy(PhotonView targetView)
    {
        if (targetView != null) networkingPeer.RemoveInstantiatedGO(targetView.gameObject, !inRoom);
        else Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
    }

    public static void Destroy(GameObject targetGo) => networkingPeer.RemoveInstantiatedGO(targetGo, !inRoom);

    public static void DestroyAll()
    {
        if (isMasterClient) networkingPeer.DestroyAll();
        else Debug.LogError("Couldn't call DestroyAll() as only the master client is allowed to call this.");
    }

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (!VerifyCanUseNetwork()) return;
        if (room == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        networkingPeer.RPC(view, methodName, target, null, parameters);
    }

    internal static void RPC(PhotonView view, string methodName, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (!VerifyCanUseNetwork()) return;
        if (room == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        if (targetPlayer == null) Debug.LogError("RPC can't be sent to target PhotonPlayer being null! Did you mean \"" + methodName + "\" to send to all?");
        networkingPeer.RPC(view, methodName, PhotonTargets.Others, targetPlayer, parameters);
    }
}
