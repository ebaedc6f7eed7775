// Stand-in for AuthenticationValues and CustomAuthenticationType (Photon Unity Networking 1): who the client says it is.
public enum CustomAuthenticationType : byte
{
    Custom = 0,
    None = byte.MaxValue
}

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType { get; set; } = CustomAuthenticationType.None;
    public string AuthGetParameters { get; set; }
    public string UserId { get; set; }

    public AuthenticationValues()
    {
    }

    public virtual void AddAuthParameter(string key, string value)
    {
        string and = string.IsNullOrEmpty(AuthGetParameters) ? string.Empty : "&";
        // A null value becomes empty here; PUN passes it to Uri.EscapeDataString, which throws on
        // null.
        AuthGetParameters = AuthGetParameters + and + System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value ?? string.Empty);
    }

    public override string ToString()
    {
        return "AuthenticationValues UserId: " + UserId + ", AuthType: " + AuthType + ", GetParameters: " + AuthGetParameters;
    }
}
