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

    public static PhotonPlayer Find(int ID)
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
            if (player.ID == ID) return player;
        return null;
    }

    public override string ToString() => string.Format("#{0:00} '{1}'{2}", ID, NickName, IsMasterClient ? "(master)" : "");
}
