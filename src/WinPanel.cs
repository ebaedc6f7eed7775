/// <summary>
/// Win screen of the old level flow, the counterpart of LosePanel; the test script SomewhereInCode
/// opens it.
/// </summary>
public class WinPanel : BasePanel
{
}
