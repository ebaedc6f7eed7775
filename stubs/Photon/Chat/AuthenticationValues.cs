// Stand-in for ExitGames.Client.Photon.Chat.AuthenticationValues (Photon Chat): the user id a ChatClient connects as.
namespace ExitGames.Client.Photon.Chat
{
    public class AuthenticationValues
    {
        public AuthenticationValues()
        {
        }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }

        public override string ToString()
        {
            return "AuthenticationValues UserId: " + UserId;
        }
    }
}
