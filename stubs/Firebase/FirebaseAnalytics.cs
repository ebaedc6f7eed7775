// Stand-in for Firebase.Analytics.FirebaseAnalytics (Firebase Unity SDK): logged events go nowhere.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        public static void LogEvent(string name)
        {
        }
    }
}
