// Stand-in for PhotonView and ViewSynchronization (Photon Unity Networking 1): a networked object's id, owner and RPCs.
// View data sets the serialized fields: "viewIdField" (the scene's view id, same on every client), "ownerId" (0: the
// room's master client owns it), "synchronization" (anything but Off streams the observed components),
// "ObservedComponents" (none listed: every component of the object with OnPhotonSerializeView).
using System.Collections.Generic;
using PhotonStandIn;
using UnityEngine;

public enum ViewSynchronization
{
    Off,
    UnreliableOnChange
}

public class PhotonView : MonoBehaviour
{
    [SerializeField]
    private int viewIdField;

    public int ownerId;

    public ViewSynchronization synchronization = ViewSynchronization.UnreliableOnChange;

    public List<Component> ObservedComponents = new List<Component>();

    public int viewID
    {
        get { return viewIdField; }
        set { viewIdField = value; }
    }

    // The owner's client controls the view; a view whose owner is not in the room belongs to the master client.
    public bool isMine
    {
        get
        {
            LocalPeer local = PunServer.Local;
            Room room = local.Room;
            if (room == null)
            {
                return false;
            }
            if (ownerId != 0 && room.HasActor(ownerId))
            {
                return ownerId == local.Player.ID;
            }
            return local.IsMasterClient;
        }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PunServer.Local.SendRpc(this, methodName, target, parameters);
    }

    public void TransferOwnership(PhotonPlayer newOwner)
    {
        ownerId = newOwner == null ? 0 : newOwner.ID;
        PunServer.Local.TransferOwnership(this, newOwner);
    }

    public override string ToString()
    {
        return string.Format("View ({0}) {1} (owner: {2})", viewID, gameObject != null ? gameObject.name : "GO==null", ownerId);
    }
}
