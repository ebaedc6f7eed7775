// Stand-in for ExitGames.Client.Photon.Chat.ChatState (Photon Chat): where a ChatClient's connection stands.
namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToNameServer,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }
}
