// Part of the Photon stand-in: the test-side controls of the in-process Photon server.
// Rooms, the online switch, dropping the game's connection; RemoteClient plays another player. Engine.Reset clears it
// all.
using System.Collections.Generic;

namespace PhotonStandIn
{
    public static class PhotonServer
    {
        // When false, the game's ConnectUsingSettings ends in OnFailedToConnectToPhoton and its chat Connect fails.
        public static bool Online
        {
            get { return PunServer.Online; }
            set { PunServer.Online = value; }
        }

        // Every room on the server (visible or not), oldest first.
        public static IReadOnlyList<Room> Rooms
        {
            get { return PunServer.Rooms; }
        }

        public static Room FindRoom(string name)
        {
            return PunServer.FindRoom(name);
        }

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
