// Stand-in for UnityEngine: Random, one seeded generator shared by the game (InitState makes a run repeatable).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object Sync = new object();
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int newSeed)
        {
            lock (Sync)
            {
                s_Seed = newSeed;
                s_Rng = new System.Random(newSeed);
            }
        }

        // A float in [minInclusive, maxInclusive].
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t;
            lock (Sync)
            {
                t = s_Rng.NextDouble();
            }
            return (float)(minInclusive + (maxInclusive - minInclusive) * t);
        }

        // An int in [minInclusive, maxExclusive); min itself when the range is empty; (max, min] when reversed.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            lock (Sync)
            {
                if (minInclusive < maxExclusive)
                {
                    return (int)(minInclusive + (long)(s_Rng.NextDouble() * ((long)maxExclusive - minInclusive)));
                }
                return (int)(maxExclusive + 1 + (long)(s_Rng.NextDouble() * ((long)minInclusive - maxExclusive)));
            }
        }

        // A point uniformly inside the circle of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle;
                double radius;
                lock (Sync)
                {
                    angle = s_Rng.NextDouble() * Math.PI * 2.0;
                    radius = Math.Sqrt(s_Rng.NextDouble());
                }
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
