// Stand-in for the Unity engine: Random (System.Random underneath; InitState makes it repeatable).
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        static System.Random s_Random = new System.Random();

        /// <summary>
        /// A given seed yields a different sequence here than in Unity, whose generator is
        /// Xorshift128 rather than System.Random.
        /// </summary>
        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        // A float in [0, 1], both ends included.
        public static float value { get { return s_Random.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // max excluded; equal bounds give min; with max < min the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
                return (int)s_Random.NextInt64(minInclusive, maxExclusive);
            if (minInclusive > maxExclusive)
                return (int)(minInclusive - s_Random.NextInt64(0, (long)minInclusive - maxExclusive));
            return minInclusive;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = (float)(s_Random.NextDouble() * 2.0 - 1.0);
                float phi = (float)(s_Random.NextDouble() * 2.0 * Math.PI);
                float r = (float)Math.Sqrt(1f - z * z);
                return new Vector3(r * (float)Math.Cos(phi), r * (float)Math.Sin(phi), z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(s_Random.NextDouble(), 1.0 / 3.0); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float phi = (float)(s_Random.NextDouble() * 2.0 * Math.PI);
                float r = (float)Math.Sqrt(s_Random.NextDouble());
                return new Vector2(r * (float)Math.Cos(phi), r * (float)Math.Sin(phi));
            }
        }
    }
}
