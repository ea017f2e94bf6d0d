// Stand-in for the Unity engine's Random (UnityEngine): seeded ranges with Unity's bounds.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // [0, 1], both ends included as in Unity.
        public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}
