// Stand-in for Photon PUN classic: PhotonView (view id, ownership, RPC entry points) and Photon.MonoBehaviour.
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        PhotonView pvCache;

        public PhotonView photonView
        {
            get
            {
                if (pvCache == null) pvCache = PhotonView.Get(this);
                return pvCache;
            }
        }
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    // Serialized like PUN's, so Object.Instantiate carries the ids set on a prefab over to its copy.
    [SerializeField] internal int viewIdField;
    public int ownerId;
    public int instantiationId;
    public bool isRuntimeInstantiated;
    public ViewSynchronization synchronization;
    public List<Component> ObservedComponents = new List<Component>();
    object[] instantiationDataField;
    bool didAwake;

    // Set by the editor for scene views (1..999); PhotonNetwork.Instantiate allocates them for instantiated ones.
    public int viewID
    {
        get => viewIdField;
        set
        {
            bool mustRegister = didAwake && viewIdField == 0;
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
            viewIdField = value;
            if (mustRegister) PhotonNetwork.networkingPeer.RegisterPhotonView(this);
        }
    }

    public bool isSceneView => viewIdField / PhotonNetwork.MAX_VIEW_IDS == 0;
    public PhotonPlayer owner => PhotonPlayer.Find(ownerId);
    bool isOwnerActive => ownerId != 0 && PhotonPlayer.Find(ownerId) != null;
    public bool isMine => ownerId == PhotonNetwork.player.ID || (!isOwnerActive && PhotonNetwork.isMasterClient);

    public object[] instantiationData
    {
        get
        {
            if (!didAwake) instantiationDataField = PhotonNetwork.networkingPeer.FetchInstantiationData(instantiationId);
            return instantiationDataField;
        }
    }

    protected internal void Awake()
    {
        if (viewIdField != 0)
        {
            PhotonNetwork.networkingPeer.RegisterPhotonView(this);
            instantiationDataField = PhotonNetwork.networkingPeer.FetchInstantiationData(instantiationId);
        }
        didAwake = true;
    }

    protected internal void OnDestroy() => PhotonNetwork.networkingPeer.LocalCleanPhotonView(this);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) => PhotonNetwork.RPC(this, methodName, target, parameters);
    /// <summary>
    /// Both RpcSecure overloads ignore encrypt in this stub and send a plain RPC, unlike PUN, which
    /// passes the flag on to PhotonNetwork.RPC so the call goes out encrypted.
    /// </summary>
    public void RpcSecure(string methodName, PhotonTargets target, bool encrypt, params object[] parameters) => PhotonNetwork.RPC(this, methodName, target, parameters);
    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) => PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);
    public void RpcSecure(string methodName, PhotonPlayer targetPlayer, bool encrypt, params object[] parameters) => PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);

    public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();
    public static PhotonView Find(int viewID) => PhotonNetwork.networkingPeer.GetPhotonView(viewID);
}
