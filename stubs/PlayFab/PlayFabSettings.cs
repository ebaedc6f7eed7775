// Stand-in for PlayFab.PlayFabSettings (PlayFab Unity SDK): the title settings the game sets.
namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }
}
