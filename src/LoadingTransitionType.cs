/// <summary>
/// Lists the two loading transition styles: FADE_IMAGE and FADE_IN_OUT.
/// </summary>
public enum LoadingTransitionType
{
    FADE_IMAGE,
    FADE_IN_OUT
}
