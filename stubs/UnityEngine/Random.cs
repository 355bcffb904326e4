// Stands in for UnityEngine.Random: xorshift128 numbers from a fixed default seed, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        public const int DefaultSeed = 12345;

        static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(DefaultSeed);
        }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // A float in [0, 1], both ends included.
        public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

        // min inclusive, max inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min inclusive, max exclusive; min when they are equal.
        public static int Range(int min, int max)
        {
            if (min < max)
                return (int)(min + (long)(Next() % (uint)((long)max - min)));
            if (min > max)
                return (int)(min - (long)(Next() % (uint)((long)min - max)));
            return min;
        }
    }
}
