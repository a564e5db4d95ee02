// Stand-in for UnityEngine.Random (Unity 5 engine, absent here): seeded System.Random (seed 0).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random(0);

        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? rng.Next(max + 1, min + 1) : min;

        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next() / (double)(int.MaxValue - 1));
    }
}
