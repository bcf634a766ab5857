// Stand-in for UnityEngine's Random (Unity is not here): a seedable xorshift128 generator with a fixed
// default seed (reseeded on Engine.Reset), float Range inclusive, int Range with an exclusive max.
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        [Serializable]
        public partial struct State
        {
            internal uint s0, s1, s2, s3;
        }

        public const int DefaultSeed = 12345;
        static State s;

        static Random()
        {
            InitState(DefaultSeed);
            Engine.OnReset += () => InitState(DefaultSeed);
        }

        public static void InitState(int seed)
        {
            uint x = (uint)seed;
            s.s0 = x;
            s.s1 = x = x * 1812433253u + 1u;
            s.s2 = x = x * 1812433253u + 1u;
            s.s3 = x * 1812433253u + 1u;
            if ((s.s0 | s.s1 | s.s2 | s.s3) == 0) s.s0 = 1;
        }

        static uint Next()
        {
            uint t = s.s0 ^ (s.s0 << 11);
            s.s0 = s.s1; s.s1 = s.s2; s.s2 = s.s3;
            s.s3 = s.s3 ^ (s.s3 >> 19) ^ t ^ (t >> 8);
            return s.s3;
        }

        // Uniform in [0,1], both ends included, as Unity's.
        public static float value => (Next() & 0x7FFFFFu) / 8388607f;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(Next() % (ulong)((long)maxExclusive - minInclusive)));
            if (minInclusive > maxExclusive) return (int)(minInclusive - (long)(Next() % (ulong)((long)minInclusive - maxExclusive)));
            return minInclusive;
        }
    }
}
