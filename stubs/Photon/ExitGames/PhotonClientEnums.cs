// Stand-in for ExitGames.Client.Photon.ConnectionProtocol and DebugLevel (Photon client library).
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0
    }

    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2
    }
}
