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

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = insideUnitSphere;
                    float sqr = v.sqrMagnitude;
                    if (sqr > 1E-4f)
                    {
                        return v / (float)Math.Sqrt(sqr);
                    }
                }
            }
        }

        // A uniformly distributed rotation.
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Rng.NextDouble();
                double u2 = s_Rng.NextDouble() * 2.0 * Math.PI;
                double u3 = s_Rng.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Quaternion rotationUniform
        {
            get { return rotation; }
        }
    }
}
