// Stand-in for Photon PUN classic: RoomInfo, Room (the offline room, which remote players added through
// UnityEngine.StandIn.RemoteClients may join) and RoomOptions.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
    public Hashtable CustomProperties { get; } = new Hashtable();
    public Hashtable customProperties => CustomProperties;
    public string Name { get; protected set; }
    public string name => Name;
    public byte MaxPlayers { get; protected set; }
    public int maxPlayers => MaxPlayers;
}

public class Room : RoomInfo
{
    internal Room(string roomName, RoomOptions options)
    {
        options = options ?? new RoomOptions();
        Name = roomName;
        MaxPlayers = (byte)options.maxPlayers;
        Merge(options.customRoomProperties);
    }

    // The other clients in the room, as the master sees them; actor numbers count on from the master's 1.
    internal readonly List<PhotonPlayer> RemotePlayers = new List<PhotonPlayer>();
    internal int LastActorNumber = 1;

    public int PlayerCount => PhotonNetwork.playerList.Length;
    public int playerCount => PlayerCount;
    public bool isLocalClientInside { get; set; }

    // Offline there is no server to ask: the properties are merged at once and the change is announced, as PUN does.
    public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return false;
        Hashtable changed = Merge(propertiesToSet);
        NetworkingPeer.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed);
        return true;
    }

    // Only string keys are custom properties; a null value removes the key.
    Hashtable Merge(Hashtable properties)
    {
        var stringKeyed = new Hashtable();
        if (properties == null) return stringKeyed;
        foreach (var pair in properties)
            if (pair.Key is string key)
            {
                stringKeyed[key] = pair.Value;
                if (pair.Value == null) CustomProperties.Remove(key); else CustomProperties[key] = pair.Value;
            }
        return stringKeyed;
    }
}

public class RoomOptions
{
    byte maxPlayersField;

    public bool isVisible = true;
    public bool isOpen = true;
    public int maxPlayers { get => maxPlayersField; set => maxPlayersField = (byte)value; }
    public Hashtable CustomRoomProperties { get; set; }
    public Hashtable customRoomProperties { get => CustomRoomProperties; set => CustomRoomProperties = value; }
    public string[] customRoomPropertiesForLobby = new string[0];
}
