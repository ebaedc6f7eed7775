// Stand-in for ExitGames.Client.Photon.Chat.ChatClient (Photon Chat): a client of the in-process chat server.
// What the server sends waits in a queue; Service() makes the listener's callbacks, as Photon Chat does.
using System;
using System.Collections.Generic;
using PhotonStandIn;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient : IChatEndpoint
    {
        private readonly IChatClientListener listener;
        private readonly Queue<Action> incoming = new Queue<Action>();
        private int connection;

        /// <summary>
        /// The protocol argument is ignored; Photon Chat uses it to pick the transport of its
        /// connection.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
        }

        public string ChatRegion { get; set; } = "EU";

        public ChatState State { get; private set; } = ChatState.Uninitialized;

        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        public string UserId { get; private set; }

        string IChatEndpoint.ChatUserId
        {
            get { return UserId; }
        }

        /// <summary>
        /// appId and appVersion are ignored, and the state goes from ConnectingToNameServer
        /// straight to ConnectedToFrontEnd, with none of the name-server and authentication states
        /// that Photon Chat passes through.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
            {
                listener.DebugReturn(DebugLevel.WARNING, "ChatClient is busy. Can't connect now. State: " + State);
                return false;
            }
            UserId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
            State = ChatState.ConnectingToNameServer;
            int current = ++connection;
            incoming.Enqueue(() => listener.OnChatStateChange(ChatState.ConnectingToNameServer));
            PunServer.Post(() =>
            {
                if (current != connection)
                {
                    return;
                }
                PunServer.ChatConnect(this);
                incoming.Enqueue(() =>
                {
                    if (current != connection)
                    {
                        return;
                    }
                    State = ChatState.ConnectedToFrontEnd;
                    listener.OnChatStateChange(State);
                    listener.OnConnected();
                });
            });
            return true;
        }

        // Makes the callbacks for everything that has arrived.
        public void Service()
        {
            int count = incoming.Count;
            for (int i = 0; i < count && incoming.Count > 0; i++)
            {
                incoming.Dequeue()();
            }
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting)
            {
                return;
            }
            PunServer.ChatDisconnect(this);
            State = ChatState.Disconnecting;
            int current = ++connection;
            PunServer.Post(() => incoming.Enqueue(() => FinishDisconnect(current)));
        }

        private void FinishDisconnect(int current)
        {
            if (current != connection)
            {
                return;
            }
            State = ChatState.Disconnected;
            listener.OnChatStateChange(State);
            listener.OnDisconnected();
        }

        /// <summary>
        /// encrypt is ignored here; Photon Chat sends the message encrypted to its server when it
        /// is true.
        /// </summary>
        public bool SendPrivateMessage(string target, object message, bool encrypt = false)
        {
            if (!CanChat)
            {
                listener.DebugReturn(DebugLevel.ERROR, "SendPrivateMessage called while not connected to chat. State: " + State);
                return false;
            }
            if (string.IsNullOrEmpty(target) || message == null)
            {
                listener.DebugReturn(DebugLevel.WARNING, "SendPrivateMessage parameters must be non-null and not empty.");
                return false;
            }
            PunServer.SendPrivateMessage(UserId, target, message);
            return true;
        }

        void IChatEndpoint.ReceivePrivateMessage(string sender, object message, string channelName)
        {
            int current = connection;
            PunServer.Post(() => incoming.Enqueue(() =>
            {
                if (current == connection)
                {
                    listener.OnPrivateMessage(sender, message, channelName);
                }
            }));
        }
    }
}
