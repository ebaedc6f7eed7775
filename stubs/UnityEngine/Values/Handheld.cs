// Stand-in for UnityEngine.Handheld (Unity engine).
namespace UnityEngine
{
    public static class Handheld
    {
        /// <summary>No motor here: counts the call in UnityEngine.StandIn.Device.Vibrations.</summary>
        public static void Vibrate()
        {
            StandIn.Device.Vibrations++;
        }
    }
}
