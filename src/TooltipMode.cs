/// <summary>
/// Two directions a tooltip can be laid out in: top-down or bottom-up.
/// </summary>
public enum TooltipMode
{
    TOP_DOWN,
    BOTTOM_UP
}
