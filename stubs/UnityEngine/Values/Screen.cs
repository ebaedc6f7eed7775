// Stand-in for UnityEngine.Screen (Unity engine): a 1080 x 1920 portrait phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
