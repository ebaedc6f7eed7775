// Stand-in for UnityEngine.Handheld (Unity engine).
namespace UnityEngine
{
    public static class Handheld
    {
        /// <summary>No motor here: does nothing.</summary>
        public static void Vibrate()
        {
        }
    }
}
