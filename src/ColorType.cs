/// <summary>
/// Five colors plus ANY; the values run from RED = 0 to ANY = 5.
/// </summary>
public enum ColorType
{
    RED,
    GREEN,
    BLUE,
    PURPLE,
    YELLOW,
    ANY
}
