// Part of the Photon stand-in: what a test's RemoteClient received (an RPC, a private chat message).
namespace PhotonStandIn
{
    public sealed class RpcRecord
    {
        internal RpcRecord(PhotonPlayer sender, int viewId, string methodName, object[] args)
        {
            Sender = sender;
            ViewId = viewId;
            MethodName = methodName;
            Args = args;
        }

        public PhotonPlayer Sender { get; private set; }
        public int ViewId { get; private set; }
        public string MethodName { get; private set; }
        public object[] Args { get; private set; }

        public override string ToString()
        {
            return MethodName + "(" + string.Join(", ", System.Array.ConvertAll(Args, a => a == null ? "null" : a.ToString())) + ") on view " + ViewId + " from " + Sender;
        }
    }

    public sealed class ChatMessageRecord
    {
        internal ChatMessageRecord(string sender, object message, string channelName)
        {
            Sender = sender;
            Message = message;
            ChannelName = channelName;
        }

        public string Sender { get; private set; }
        public object Message { get; private set; }
        public string ChannelName { get; private set; }

        public override string ToString()
        {
            return Sender + "<=[" + ChannelName + "]" + Message;
        }
    }
}
