// Stand-in for the Unity engine (not Unity's code): Random, one seeded generator for the whole game.

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static void InitState(int seed)
        {
            _rng = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return _rng.Next(0x1000001) / (float)0x1000000; }
        }

        // min..max, max excluded (min when they are equal).
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return min + _rng.Next(max - min);
            }
            if (max < min)
            {
                return min - _rng.Next(min - max);
            }
            return min;
        }

        // min..max, both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
