// Stand-in for Photon.PunBehaviour (Photon Unity Networking 1): a MonoBehaviour with empty virtual PUN callbacks.
// PUN's Photon.MonoBehaviour base is left out: src never names it, and with `using Photon;` it would make
// `MonoBehaviour` ambiguous in files that also use UnityEngine (C_GameManager).
namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }

        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
        }

        public virtual void OnDisconnectedFromPhoton()
        {
        }

        public virtual void OnConnectionFail(DisconnectCause cause)
        {
        }

        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
        }

        public virtual void OnUpdatedFriendList()
        {
        }
    }
}
