// Stand-in for Photon PUN classic: PhotonPlayer (with the SteamID/Verified fields of this game's PUN build).
public class PhotonPlayer
{
    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        NickName = name;
    }

    public bool isLocal { get; }
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public bool IsMasterClient => PhotonNetwork.networkingPeer.MasterClientId == ID;
    public bool isMasterClient => IsMasterClient;

    public Steamworks.CSteamID SteamID;
    public bool Verified;

    // For a remote client of the local room: the RPCs this client sent him, in order (his own client isn't here to run them).
    internal readonly System.Collections.Generic.List<ReceivedRpc> Received = new System.Collections.Generic.List<ReceivedRpc>();

    public static PhotonPlayer Find(int ID)
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
            if (player.ID == ID) return player;
        return null;
    }

    public override string ToString() => string.Format("#{0:00} '{1}'{2}", ID, NickName, IsMasterClient ? "(master)" : "");
}

// An RPC as a remote client receives it: the view it is for, the method's name, its arguments and who sent it.
public class ReceivedRpc
{
    public ReceivedRpc(int viewID, string methodName, object[] parameters, PhotonPlayer sender)
    {
        ViewID = viewID;
        MethodName = methodName;
        Parameters = parameters ?? new object[0];
        Sender = sender;
    }

    public int ViewID { get; }
    public string MethodName { get; }
    public object[] Parameters { get; }
    public PhotonPlayer Sender { get; }

    public override string ToString() => MethodName + "(" + string.Join(", ", Parameters) + ") on view " + ViewID;
}
