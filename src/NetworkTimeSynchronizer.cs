/*
 * Shares the battle clock over Photon: the writing side sends gameTime and the reading side
 * overwrites its own with it, only once timeStarted is set. Without a connection, Start destroys
 * the object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class NetworkTimeSynchronizer : MonoBehaviour {

    [SerializeField]
    private C_Battle battleController;

    private void Start()
    {
        if (PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            Destroy(this.gameObject);
            return;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (!battleController.timeStarted)
            return;

        if(stream.isWriting)
        {
            stream.SendNext(battleController.gameTime);
        }
        else
        {
            battleController.gameTime = (float)stream.ReceiveNext();
        }
    }
}
