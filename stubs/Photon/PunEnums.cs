// Stand-in for the PUN 1 enums ConnectionState, DisconnectCause, PhotonTargets, LobbyType and MatchmakingMode (Photon Unity Networking).
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting
}

public enum DisconnectCause
{
    DisconnectByClientTimeout = 1040,
    DisconnectByServerTimeout = 1041
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient
}

public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2
}

public enum MatchmakingMode : byte
{
    FillRoom = 0
}
