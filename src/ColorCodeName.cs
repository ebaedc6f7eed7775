/// <summary>
/// Five named color codes, ordered differently from ColorType and without ANY.
/// </summary>
public enum ColorCodeName
{
    BLUE,
    GREEN,
    PURPLE,
    RED,
    YELLOW
}
