// Stand-in for UnityEngine.Random (Unity 4): a seedable random source (System.Random underneath).
// Range(int, int) excludes max, Range(float, float) and value include it. Engine.Reset() calls
// ResetState(), which reseeds with 0 so runs repeat.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        static int s_Seed;
        static System.Random s_Rng = new System.Random(0);

        Random()
        {
        }

        // Setting the seed restarts the sequence.
        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_Rng = new System.Random(value);
            }
        }

        internal static void ResetState()
        {
            seed = 0;
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (float)(s_Rng.Next() / (double)(int.MaxValue - 1)); }
        }

        // min..max, both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min..max-1; min when they are equal; with max < min, max+1..min.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return s_Rng.Next(min, max);
            }
            if (min == max)
            {
                return min;
            }
            return s_Rng.Next(max + 1, min + 1);
        }
    }
}
