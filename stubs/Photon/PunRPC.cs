// Stand-in for the PunRPC attribute (Photon Unity Networking 1): marks a method that PhotonView.RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
