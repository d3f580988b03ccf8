// Stand-in for UnityEngine.Random: the engine's shared random number generator.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unlike Unity's Random, this generator's seed cannot be set.
        /// </summary>
        private static readonly System.Random Source = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive < maxExclusive ? Source.Next(minInclusive, maxExclusive) : minInclusive;

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)Source.NextDouble() * (maxInclusive - minInclusive);
    }
}
