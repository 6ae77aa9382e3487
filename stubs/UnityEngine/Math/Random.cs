// Stand-in for the Unity engine's API (UnityEngine.Random): random numbers from System.Random.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unlike Unity's generator, this one takes no seed, so its sequence cannot be replayed.
        /// </summary>
        private static System.Random s_Rng = new System.Random();

        public static float value { get { return s_Rng.Next(16777217) / 16777216f; } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return (int)(minInclusive + s_Rng.NextInt64((long)maxExclusive - minInclusive));
            }
            if (maxExclusive < minInclusive)
            {
                return (int)(minInclusive - s_Rng.NextInt64((long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }
    }
}
