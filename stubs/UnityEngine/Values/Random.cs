// Stand-in for UnityEngine.Random (Unity engine).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Seeded xorshift128 generator. Every run starts from the same seed (and goes back to it on
    /// Engine.Reset), so a run is repeatable; InitState picks another seed.
    /// </summary>
    public static class Random
    {
        private const int DefaultSeed = 0;

        private static uint s0;
        private static uint s1;
        private static uint s2;
        private static uint s3;

        static Random()
        {
            InitState(DefaultSeed);
            UnityEngine.StandIn.Engine.Resetting += () => InitState(DefaultSeed);
        }

        public static void InitState(int seed)
        {
            // Spread the seed over the four state words with a linear congruential step.
            uint v = unchecked((uint)seed);
            s0 = v;
            s1 = v = unchecked(1812433253u * v + 1u);
            s2 = v = unchecked(1812433253u * v + 1u);
            s3 = unchecked(1812433253u * v + 1u);
            if ((s0 | s1 | s2 | s3) == 0u)
            {
                s3 = 1u;
            }
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => NextUInt() / (float)uint.MaxValue;

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            float t = value;
            return min + (max - min) * t;
        }

        /// <summary>An int in [min, max) (or (max, min] when max &lt; min); min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                ulong span = (ulong)((long)max - min);
                return (int)(min + (long)(NextUInt() % span));
            }
            ulong back = (ulong)((long)min - max);
            return (int)(min - (long)(NextUInt() % back));
        }

        /// <summary>A point inside the circle of radius 1, uniform over its area.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * Mathf.PI;
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }
    }
}
