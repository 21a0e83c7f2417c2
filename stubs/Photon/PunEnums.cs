// Stand-in for Photon PUN classic: its enums and small option types (PhotonTargets, states, causes, regions, PunRPC, ErrorCode, ...).
using System;

public enum PhotonTargets { All = 0, Others = 1, MasterClient = 2, AllBuffered = 3, AllViaServer = 5 }

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

public enum ClientState { PeerCreated, ConnectingToNameServer, ConnectedToMaster, Joined, Disconnecting, Disconnected }

public enum DisconnectCause { ExceptionOnConnect = 1023, DisconnectByClientTimeout = 1040 }

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, ru = 11 }

public class Region
{
    public CloudRegionCode Code;
    public int Ping;
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class ErrorCode { }

public class RaiseEventOptions { }

public class TypedLobby { }
