// Stand-in for Photon PUN classic: NetworkingPeer (local player, view registry, RPC execution, instantiation, callbacks,
// the remote clients of the local room as the master sees them) and PhotonHandler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public class NetworkingPeer : PhotonPeer
{
    internal readonly PhotonPlayer LocalPlayer = new PhotonPlayer(true, -1, "");
    internal int MasterClientId;
    internal ClientState State = ClientState.PeerCreated;
    internal bool IsInitialConnect;
    internal string AppId, AppVersion;

    readonly Dictionary<int, PhotonView> photonViewList = new Dictionary<int, PhotonView>();
    readonly Dictionary<int, object[]> tempInstantiationData = new Dictionary<int, object[]>();
    readonly Dictionary<Type, List<MethodInfo>> monoRPCMethodsCache = new Dictionary<Type, List<MethodInfo>>();
    int lastUsedViewSubId, lastUsedViewSubIdStatic;
    readonly Dictionary<int, int> lastUsedRemoteViewSubId = new Dictionary<int, int>();   // remote clients' instantiations
    Dictionary<string, int> rpcShortcuts;

    // Regions are listed by the name server, which never answers.
    public List<Region> AvailableRegions { get; }

    // PUN's editor lists every [PunRPC] method name of the project; the index is the shortcut sent instead of the name.
    public Dictionary<string, int> RpcShortcuts
    {
        get
        {
            if (rpcShortcuts == null)
            {
                var names = typeof(PunRPC).Assembly.GetTypes()
                    .SelectMany(t => t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(m => m.IsDefined(typeof(PunRPC), false)).Select(m => m.Name).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToList();
                rpcShortcuts = new Dictionary<string, int>();
                for (int i = 0; i < names.Count; i++) rpcShortcuts[names[i]] = i;
            }
            return rpcShortcuts;
        }
    }

    public void SetApp(string appId, string gameVersion)
    {
        AppId = appId;
        AppVersion = gameVersion;
    }

    /// <summary>
    /// Every argument is ignored and only operation 253 is sent, whereas PUN packs the event code,
    /// content, reliability and options into that RaiseEvent operation.
    /// </summary>
    public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions) => SendOperation(253);

    internal void ChangeLocalID(int newID) => LocalPlayer.ID = newID;

    // What the server sends arrives in the queue the handler dispatches once a frame.
    internal void Receive(Action received)
    {
        PhotonHandler.Ensure();
        ActionQueue.Enqueue(received);
    }

    // ---- connecting: the name server is asked, nobody answers ----

    internal bool ConnectToRegionMaster(CloudRegionCode region)
    {
        // No connection is attempted here, unlike PUN, which contacts the name server: each call
        // queues an ExceptionOnConnect failure followed by OnDisconnected, and the handler
        // dispatches both on a later frame.
        State = ClientState.ConnectingToNameServer;
        IsInitialConnect = true;
        PhotonHandler.Ensure();
        ActionQueue.Enqueue(() =>
        {
            State = ClientState.Disconnected;
            IsInitialConnect = false;
            Debug.LogWarning("ExceptionOnConnect while connecting to the name server of region " + region + ". Check if the server is available.");
            SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
        });
        ActionQueue.Enqueue(OnDisconnected);
        return true;
    }

    public void Disconnect()
    {
        if (State == ClientState.PeerCreated || State == ClientState.Disconnected)
        {
            Debug.LogWarning(string.Format("Can't execute Disconnect() while not connected. Nothing changed. State: {0}", State));
            return;
        }
        State = ClientState.Disconnecting;
        IsInitialConnect = false;
        // PUN asks the server to close the connection; here the queued actions are dropped and
        // only the OnDisconnected callback is queued.
        ActionQueue.Clear();
        PhotonHandler.Ensure();
        ActionQueue.Enqueue(OnDisconnected);
    }

    internal void OnDisconnected()
    {
        State = ClientState.Disconnected;
        IsInitialConnect = false;
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    // PUN calls its callbacks by name on every GameObject that has a MonoBehaviour.
    internal static void SendMonoMessage(string methodName, object parameter = null)
    {
        var objects = new HashSet<GameObject>();
        foreach (UnityEngine.MonoBehaviour mb in Object.FindObjectsOfType<UnityEngine.MonoBehaviour>()) objects.Add(mb.gameObject);
        foreach (GameObject go in objects)
            if (go != null) go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
    }

    // ---- view registry ----

    internal void RegisterPhotonView(PhotonView view)
    {
        if (view.viewID == 0)
        {
            Debug.Log("PhotonView register is ignored, because viewID is 0. No id assigned yet to: " + view);
            return;
        }
        if (photonViewList.TryGetValue(view.viewID, out PhotonView listed) && listed != view && listed != null)
            Debug.LogError(string.Format("PhotonView ID duplicate found: {0}. New: {1} old: {2}. Maybe one wasn't destroyed on scene load?! Check for 'DontDestroyOnLoad'. Destroying old entry, adding new.", view.viewID, view, listed));
        photonViewList[view.viewID] = view;
    }

    internal void LocalCleanPhotonView(PhotonView view)
    {
        if (photonViewList.TryGetValue(view.viewID, out PhotonView listed) && ReferenceEquals(listed, view)) photonViewList.Remove(view.viewID);
    }

    internal PhotonView GetPhotonView(int viewID)
    {
        photonViewList.TryGetValue(viewID, out PhotonView result);
        if (result == null)
            foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
                if (view.viewID == viewID) return view;
        return result;
    }

    internal object[] FetchInstantiationData(int instantiationId)
    {
        if (instantiationId == 0) return null;
        tempInstantiationData.TryGetValue(instantiationId, out object[] data);
        return data;
    }

    // Scene views get owner 0 (ids 1..999), a player's views player*1000 + n.
    internal int AllocateViewID(int ownerId)
    {
        int subId = ownerId == 0 ? lastUsedViewSubIdStatic : ownerId == LocalPlayer.ID ? lastUsedViewSubId : lastUsedRemoteViewSubId.TryGetValue(ownerId, out int last) ? last : 0;
        for (int i = 1; i < PhotonNetwork.MAX_VIEW_IDS; i++)
        {
            subId = (subId + 1) % PhotonNetwork.MAX_VIEW_IDS;
            if (subId == 0) continue;
            int viewId = subId + ownerId * PhotonNetwork.MAX_VIEW_IDS;
            if (photonViewList.ContainsKey(viewId)) continue;
            if (ownerId == 0) lastUsedViewSubIdStatic = subId; else if (ownerId == LocalPlayer.ID) lastUsedViewSubId = subId; else lastUsedRemoteViewSubId[ownerId] = subId;
            return viewId;
        }
        throw new Exception(string.Format("AllocateViewID() failed. User {0} is out of subIds, as all viewIDs are used.", ownerId));
    }

    // ---- instantiation: done locally the way a remote client would do it (for a remote owner, as his event arrives) ----

    internal GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data, bool sceneObject)
    {
        string what = sceneObject ? "InstantiateSceneObject" : "Instantiate";
        if (!PhotonNetwork.connected || !PhotonNetwork.inRoom)
        {
            Debug.LogError("Failed to " + what + " prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + PhotonNetwork.connectionStateDetailed);
            return null;
        }
        if (sceneObject && !owner.IsMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to " + what + " prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to " + what + " prefab:" + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }

        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] viewIDs = views.Select(v => AllocateViewID(sceneObject ? 0 : owner.ID)).ToArray();
        int instantiationId = viewIDs[0];
        for (int i = 0; i < views.Length; i++) SetIds(views[i], viewIDs[i], instantiationId, true);
        tempInstantiationData[instantiationId] = data;
        var go = (GameObject)Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView view in views) SetIds(view, 0, 0, false);
        tempInstantiationData.Remove(instantiationId);

        // PUN also sends an instantiation event so that other clients create the object; here only
        // the local copy is made.
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(owner, PhotonNetwork.time, null), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    static void SetIds(PhotonView view, int viewId, int instantiationId, bool runtimeInstantiated)
    {
        view.viewIdField = viewId;
        view.ownerId = viewId / PhotonNetwork.MAX_VIEW_IDS;
        view.instantiationId = instantiationId;
        view.isRuntimeInstantiated = runtimeInstantiated;
    }

    internal void RemoveInstantiatedGO(GameObject go, bool localOnly)
    {
        if (go == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + go);
            return;
        }
        PhotonView viewZero = views[0];
        if (!localOnly)
        {
            if (!viewZero.isMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + viewZero);
                return;
            }
            if (viewZero.instantiationId < 1)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + viewZero + ". Not Destroying GameObject or PhotonViews!");
                return;
            }
        }
        // Without localOnly, PUN also sends a destroy event to the other clients; this stub only
        // destroys the object locally in both cases.
        foreach (PhotonView view in views) LocalCleanPhotonView(view);
        Object.Destroy(go);
    }

    internal void DestroyAll()
    {
        var instantiated = new HashSet<GameObject>();
        foreach (PhotonView view in photonViewList.Values)
            if (view != null && view.isRuntimeInstantiated) instantiated.Add(view.gameObject);
        // PUN also raises an event telling every client to destroy its instantiated objects; here
        // only local objects are removed.
        foreach (GameObject go in instantiated) RemoveInstantiatedGO(go, true);
        tempInstantiationData.Clear();
        lastUsedViewSubId = lastUsedViewSubIdStatic = 0;
        lastUsedRemoteViewSubId.Clear();
    }

    // ---- RPCs: the targets that include this client run at once; a remote client in the room gets his copy ----

    internal void RPC(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer player, object[] parameters)
    {
        if (view.viewID < 1) Debug.LogError("Illegal view ID:" + view.viewID + " method: " + methodName + " GO:" + view.gameObject.name);
        List<PhotonPlayer> remotes = PhotonNetwork.room != null ? PhotonNetwork.room.RemotePlayers : new List<PhotonPlayer>();
        if (player != null)
        {
            if (player.ID == LocalPlayer.ID) ExecuteRpc(view, methodName, parameters, LocalPlayer);
            else if (remotes.Contains(player)) player.Received.Add(new ReceivedRpc(view.viewID, methodName, parameters, LocalPlayer));
            return;
        }
        // OthersBuffered and AllBufferedViaServer match no case and are dropped, and MasterClient
        // is dropped when another client is master, whereas PUN sends all of these. Buffered
        // targets are also not kept for players who join later.
        switch (target)
        {
            case PhotonTargets.All:
            case PhotonTargets.AllBuffered:
            case PhotonTargets.AllViaServer:   // offline the "server" echo is local
                ExecuteRpc(view, methodName, parameters, LocalPlayer);
                foreach (PhotonPlayer remote in remotes) remote.Received.Add(new ReceivedRpc(view.viewID, methodName, parameters, LocalPlayer));
                break;
            case PhotonTargets.MasterClient:
                if (MasterClientId == LocalPlayer.ID) ExecuteRpc(view, methodName, parameters, LocalPlayer);
                break;
            case PhotonTargets.Others:
                foreach (PhotonPlayer remote in remotes) remote.Received.Add(new ReceivedRpc(view.viewID, methodName, parameters, LocalPlayer));
                break;
        }
    }

    // An RPC a remote client sent reaches this client (the master) if its targets include it.
    internal void RemoteRpc(PhotonPlayer sender, int viewID, string methodName, PhotonTargets target, PhotonPlayer player, object[] parameters)
    {
        if (PhotonNetwork.room == null || !PhotonNetwork.room.RemotePlayers.Contains(sender)) return;
        if (player != null ? player.ID != LocalPlayer.ID : target == PhotonTargets.MasterClient && MasterClientId != LocalPlayer.ID) return;
        PhotonView view = GetPhotonView(viewID);
        if (view == null)
        {
            Debug.LogWarning("Received RPC \"" + methodName + "\" for viewID " + viewID + " but this PhotonView does not exist! Was remote PV. Owner called. By: " + sender.ID);
            return;
        }
        ExecuteRpc(view, methodName, parameters, sender);
    }

    // ---- the remote clients of the local room: joining, instantiating, leaving ----

    internal void OnRemotePlayerJoined(PhotonPlayer player)
    {
        Room room = PhotonNetwork.room;
        if (room == null || room.RemotePlayers.Contains(player)) return;
        room.RemotePlayers.Add(player);
        SendMonoMessage("OnPhotonPlayerConnected", player);
    }

    internal void RemoteInstantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data)
    {
        if (PhotonNetwork.room != null && PhotonNetwork.room.RemotePlayers.Contains(owner)) Instantiate(owner, prefabName, position, rotation, data, false);
    }

    // A client who leaves takes his instantiated objects with him (the room cleans up after leavers), then the master hears of it.
    internal void OnRemotePlayerLeft(PhotonPlayer player)
    {
        Room room = PhotonNetwork.room;
        if (room == null || !room.RemotePlayers.Contains(player)) return;
        var his = new HashSet<GameObject>();
        foreach (PhotonView view in photonViewList.Values)
            if (view != null && view.isRuntimeInstantiated && view.ownerId == player.ID) his.Add(view.gameObject);
        foreach (GameObject go in his) RemoveInstantiatedGO(go, true);
        room.RemotePlayers.Remove(player);
        SendMonoMessage("OnPhotonPlayerDisconnected", player);
    }

    void ExecuteRpc(PhotonView view, string methodName, object[] parameters, PhotonPlayer sender)
    {
        object[] args = parameters ?? new object[0];
        Type[] argTypes = args.Select(a => a?.GetType()).ToArray();
        int receivers = 0, foundMethods = 0;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            Type type = mb.GetType();
            if (!monoRPCMethodsCache.TryGetValue(type, out List<MethodInfo> methods))
                monoRPCMethodsCache[type] = methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.IsDefined(typeof(PunRPC), false)).ToList();
            foreach (MethodInfo method in methods)
            {
                if (method.Name != methodName) continue;
                foundMethods++;
                ParameterInfo[] ps = method.GetParameters();
                object[] callArgs = null;
                if (ps.Length == args.Length)
                {
                    if (CheckTypeMatch(ps, argTypes)) callArgs = args;
                }
                else if (ps.Length - 1 == args.Length)
                {
                    if (CheckTypeMatch(ps, argTypes) && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                    {
                        callArgs = new object[args.Length + 1];
                        args.CopyTo(callArgs, 0);
                        callArgs[args.Length] = new PhotonMessageInfo(sender, PhotonNetwork.time, view);
                    }
                }
                else if (ps.Length == 1 && ps[0].ParameterType.IsArray) callArgs = new object[] { args };
                if (callArgs == null) continue;
                receivers++;
                object result = method.Invoke(mb, callArgs);
                if (method.ReturnType == typeof(IEnumerator)) mb.StartCoroutine((IEnumerator)result);
            }
        }
        if (receivers == 1) return;
        string argsString = string.Join(", ", argTypes.Select(t => t == null ? "null" : t.Name));
        if (receivers == 0 && foundMethods == 0)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + argsString);
        else if (receivers == 0)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + argTypes.Length + " argument(s): " + argsString);
        else
            Debug.LogError("PhotonView with ID " + view.viewID + " has " + receivers + " methods \"" + methodName + "\" that takes " + argTypes.Length + " argument(s): " + argsString + ". Should be just one?");
    }

    static bool CheckTypeMatch(ParameterInfo[] methodParameters, Type[] callParameterTypes)
    {
        for (int i = 0; i < callParameterTypes.Length; i++)
        {
            Type type = methodParameters[i].ParameterType;
            Type given = callParameterTypes[i];
            if (given != null && !type.IsAssignableFrom(given) && !(type.IsEnum && Enum.GetUnderlyingType(type).IsAssignableFrom(given))) return false;
        }
        return true;
    }
}

// PUN's hidden "PhotonMono" object: dispatches what the peer has queued, once a frame.
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
    static PhotonHandler instance;

    internal static void Ensure()
    {
        if (instance != null) return;
        var go = new GameObject("PhotonMono");
        instance = go.AddComponent<PhotonHandler>();
        DontDestroyOnLoad(go);
    }

    void Update()
    {
        // PUN's handler also sends outgoing commands at the send intervals and runs the
        // OnPhotonSerializeView updates; this one only dispatches incoming commands.
        while (PhotonNetwork.isMessageQueueRunning && PhotonNetwork.networkingPeer.DispatchIncomingCommands()) { }
    }
}
