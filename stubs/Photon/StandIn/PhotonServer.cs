// Part of the Photon stand-in: the test-side controls of the in-process Photon server.
// Chat presence, dropping the game's connection; RemoteClient plays another player. Engine.Reset clears it all.
namespace PhotonStandIn
{
    public static class PhotonServer
    {
        // Whether a chat client of that user is connected.
        public static bool IsChatOnline(string userId)
        {
            return PunServer.IsChatOnline(userId);
        }

        // On the next frame the game's client loses its connection: it leaves its room (the others see it go) and
        // gets OnConnectionFail(cause) then OnDisconnectedFromPhoton.
        public static void DropLocalClient(DisconnectCause cause = DisconnectCause.DisconnectByServerTimeout)
        {
            PunServer.Post(() => PunServer.Local.Drop(cause));
        }
    }
}
