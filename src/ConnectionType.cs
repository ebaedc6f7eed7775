/// <summary>
/// Three connection modes: Start, Friendly and Reconnect.
/// </summary>
public enum ConnectionType
{
    Start,
    Friendly,
    Reconnect
}
