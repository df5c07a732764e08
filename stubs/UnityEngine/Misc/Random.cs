// Stands in for UnityEngine.Random: the engine's shared random number source.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random source = new System.Random();

        /// <summary>Starts the sequence again from a seed (the tests' runs repeat).</summary>
        public static void InitState(int seed)
        {
            source = new System.Random(seed);
        }

        /// <summary>Integer in [min, max); min when they are equal; (max, min] when max is smaller.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return source.Next(min, max);
            }
            return source.Next(max + 1, min + 1);
        }

        /// <summary>Float between min and max.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)(source.NextDouble() * (max - min));
        }
    }
}
