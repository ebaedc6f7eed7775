/// <summary>
/// Tells a guest login apart from a login through a social account.
/// </summary>
public enum LoginType
{
    GUEST_LOGIN,
    SOCIAL_LOGIN
}
