// Stand-in for part of Unity's scripting API: Mathf and Random.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static readonly float Epsilon = float.Epsilon;
        public const float Deg2Rad = PI * 2f / 360f;
        public const float Rad2Deg = 1f / Deg2Rad;

        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        // One step of a critically damped spring that settles on target in about smoothTime: the exact
        // solution of the spring over deltaTime. A step that would reach or pass the target ends on
        // it, at rest.
        internal static float Spring(float current, float target, ref float velocity, float smoothTime, float deltaTime)
        {
            double rate = 2.0 / smoothTime, offset = current - target, lead = velocity + rate * offset;
            double decay = Math.Exp(-rate * deltaTime), next = (offset + lead * deltaTime) * decay;
            if (offset != 0.0 && next * offset <= 0.0)
            {
                velocity = 0f;
                return target;
            }
            velocity = (float)((velocity - rate * lead * deltaTime) * decay);
            return target + (float)next;
        }

        static readonly int[] perm = BuildPerm();
        static int[] BuildPerm()
        {
            int[] p = new int[512];
            var rng = new System.Random(1337);
            for (int i = 0; i < 256; i++) p[i] = i;
            for (int i = 255; i > 0; i--) { int j = rng.Next(i + 1); (p[i], p[j]) = (p[j], p[i]); }
            for (int i = 0; i < 256; i++) p[i + 256] = p[i];
            return p;
        }
        static double Fade(double t) => t * t * t * (t * (t * 6 - 15) + 10);
        static double Grad(int h, double x, double y)
        {
            switch (h & 7)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                case 3: return -x - y;
                case 4: return x;
                case 5: return -x;
                case 6: return y;
                default: return -y;
            }
        }
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor(x), fy = Math.Floor(y);
            int xi = (int)((long)fx & 255), yi = (int)((long)fy & 255);
            double dx = x - fx, dy = y - fy, u = Fade(dx), v = Fade(dy);
            int a = perm[xi] + yi, b = perm[xi + 1] + yi;
            double x1 = Lerp(Grad(perm[a], dx, dy), Grad(perm[b], dx - 1, dy), u);
            double x2 = Lerp(Grad(perm[a + 1], dx, dy - 1), Grad(perm[b + 1], dx - 1, dy - 1), u);
            return (float)((Lerp(x1, x2, v) + 1.0) * 0.5);
        }
        static double Lerp(double a, double b, double t) => a + (b - a) * t;
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from a fixed seed, so every run and every ResetState gives the same
        /// sequence. Unity seeds its generator differently each run unless Random.InitState is
        /// called.
        /// </summary>
        const int DefaultSeed = 0;
        static System.Random rng = new System.Random(DefaultSeed);

        internal static void ResetState() { rng = new System.Random(DefaultSeed); }

        public static float value => rng.Next(0, 16777217) / 16777216f;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(rng.NextDouble() * ((long)maxExclusive - minInclusive)));
            if (minInclusive > maxExclusive) return (int)(minInclusive - (long)(rng.NextDouble() * ((long)minInclusive - maxExclusive)));
            return minInclusive;
        }
    }
}
