// Stand-in for TypedLobby (Photon Unity Networking 1): a lobby's name and type; an empty name is the default lobby.
public class TypedLobby
{
    public string Name;
    public LobbyType Type;

    public TypedLobby()
    {
        Name = string.Empty;
        Type = LobbyType.Default;
    }

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }

    public bool IsDefault
    {
        get { return string.IsNullOrEmpty(Name); }
    }

    public override string ToString()
    {
        return "lobby '" + Name + "'[" + Type + "]";
    }
}
