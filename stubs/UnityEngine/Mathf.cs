// Stand-in for the Unity engine (not Unity's code): Mathf, float maths helpers and the noise function.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Atan(float f) { return (float)Math.Atan(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static int Max(int a, int b) { return a > b ? a : b; }

        // Halves round to the even neighbour.
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        // Smooth 2D gradient noise in [0, 1]: a unit gradient at each whole-number lattice point
        // (picked by hashing the point), blended with a quintic fade. Same input, same value.
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor((double)x);
            double fy = Math.Floor((double)y);
            int ix = (int)fx;
            int iy = (int)fy;
            double dx = x - fx;
            double dy = y - fy;
            double n00 = Corner(ix, iy, dx, dy);
            double n10 = Corner(ix + 1, iy, dx - 1, dy);
            double n01 = Corner(ix, iy + 1, dx, dy - 1);
            double n11 = Corner(ix + 1, iy + 1, dx - 1, dy - 1);
            double u = Fade(dx);
            double v = Fade(dy);
            double a = n00 + (n10 - n00) * u;
            double b = n01 + (n11 - n01) * u;
            double n = a + (b - a) * v;
            // Clamped to [0, 1] here, while Unity's PerlinNoise can return slightly below 0 or
            // above 1, and this hashed lattice gives values other than Unity's for the same input.
            return Clamp01((float)(0.5 + n * 0.7071));
        }

        private static double Fade(double t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        private static double Corner(int ix, int iy, double dx, double dy)
        {
            uint h = (uint)ix * 0x8DA6B343u ^ (uint)iy * 0xD8163841u;
            h ^= h >> 15;
            h *= 0x2C1B3C6Du;
            h ^= h >> 12;
            h *= 0x297A2D39u;
            h ^= h >> 15;
            const double r = 0.70710678118654752;
            switch (h & 7)
            {
                case 0: return dx;
                case 1: return -dx;
                case 2: return dy;
                case 3: return -dy;
                case 4: return r * (dx + dy);
                case 5: return r * (-dx + dy);
                case 6: return r * (dx - dy);
                default: return r * (-dx - dy);
            }
        }
    }
}
