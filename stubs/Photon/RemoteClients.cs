// Stand-in for Photon PUN classic: the control surface through which other clients join the local room, as the master
// client sees them. No server and no remote game run: a remote client is what reaches the master of him — his joining
// (OnPhotonPlayerConnected), the RPCs and instantiations his client sends, and his leaving (OnPhotonPlayerDisconnected,
// his objects cleaned up) — each arriving in the message queue the handler dispatches once a frame, in the order sent.
// What the master sends him is kept for him to read (RemoteClients.Received). The local room is PUN's offline room
// (PhotonNetwork.offlineMode stays on, the local player its master client).
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class RemoteClients
    {
        static NetworkingPeer Peer => PhotonNetwork.networkingPeer;

        // A client named name joins the local room: he gets the next actor number, and the master hears of him.
        public static PhotonPlayer Join(string name)
        {
            Room room = PhotonNetwork.room;
            if (room == null) throw new InvalidOperationException("there is no local room to join");
            var player = new PhotonPlayer(false, ++room.LastActorNumber, name);
            Peer.Receive(() => Peer.OnRemotePlayerJoined(player));
            return player;
        }

        // His client calls photonView.RPC(methodName, target, parameters) on the view of viewID (or on targetPlayer).
        public static void Rpc(PhotonPlayer from, int viewID, string methodName, PhotonTargets target, params object[] parameters) =>
            Peer.Receive(() => Peer.RemoteRpc(from, viewID, methodName, target, null, parameters));

        public static void Rpc(PhotonPlayer from, int viewID, string methodName, PhotonPlayer targetPlayer, params object[] parameters) =>
            Peer.Receive(() => Peer.RemoteRpc(from, viewID, methodName, PhotonTargets.Others, targetPlayer, parameters));

        // His client calls PhotonNetwork.Instantiate: the object is built here, owned by him.
        public static void Instantiate(PhotonPlayer from, string prefabName, Vector3 position, Quaternion rotation, object[] data = null) =>
            Peer.Receive(() => Peer.RemoteInstantiate(from, prefabName, position, rotation, data));

        // His client leaves the room.
        public static void Leave(PhotonPlayer player) => Peer.Receive(() => Peer.OnRemotePlayerLeft(player));

        // Whether he is in the local room now.
        public static bool InRoom(PhotonPlayer player) => PhotonNetwork.room != null && PhotonNetwork.room.RemotePlayers.Contains(player);

        // The RPCs the master sent him so far.
        public static IReadOnlyList<ReceivedRpc> Received(PhotonPlayer player) => player.Received;
    }
}
