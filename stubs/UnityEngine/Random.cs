// Stand-in for the Unity engine: Random (one shared generator).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // Minimum included, maximum excluded; with max < min the range is (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return max > min ? min + generator.Next(max - min) : min - generator.Next(min - max);
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (float)(generator.Next() / (double)(int.MaxValue - 1)) * (max - min);
        }
    }
}
