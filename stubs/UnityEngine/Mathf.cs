// Stand-in for the Unity engine: Mathf (float maths).
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;

        public static float Abs(float f) => System.Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
        public static float Atan2(float y, float x) => (float)System.Math.Atan2(y, x);
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
        public static int CeilToInt(float f) => (int)System.Math.Ceiling(f);
        public static int FloorToInt(float f) => (int)System.Math.Floor(f);
        public static float Clamp01(float value) => value < 0f ? 0f : (value > 1f ? 1f : value);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }
}
