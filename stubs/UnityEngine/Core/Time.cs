// Stand-in for UnityEngine.Time (Unity engine): game time that follows the stand-in's fixed 1/30 s frames.
namespace UnityEngine
{
    public static class Time
    {
        // Kept as doubles so long runs stay exact enough; the engine loop advances them.
        internal static double standInTime;
        internal static double standInUnscaledTime;
        internal static double standInFixedTime;
        internal static float standInDeltaTime;
        internal static float standInUnscaledDeltaTime;
        internal static int standInFrameCount;
        internal static bool standInInFixedStep;
        private static float scale = 1f;
        private static float fixedStep = 0.02f;

        internal static void StandInReset()
        {
            standInTime = 0;
            standInUnscaledTime = 0;
            standInFixedTime = 0;
            standInDeltaTime = 0f;
            standInUnscaledDeltaTime = 0f;
            standInFrameCount = 0;
            standInInFixedStep = false;
            scale = 1f;
            fixedStep = 0.02f;
        }

        public static float deltaTime
        {
            get { return standInInFixedStep ? fixedStep : standInDeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return standInUnscaledDeltaTime; }
        }

        public static float time
        {
            get { return standInInFixedStep ? (float)standInFixedTime : (float)standInTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)standInUnscaledTime; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedStep; }
            set { fixedStep = value > 0f ? value : fixedStep; }
        }

        public static int frameCount
        {
            get { return standInFrameCount; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
    }
}
