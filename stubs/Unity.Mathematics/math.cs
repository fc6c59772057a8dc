// Stand-in for Unity.Mathematics.math: the scalar, vector and quaternion functions the game calls.
using System;

namespace Unity.Mathematics
{
    public static class math
    {
        public const float PI = 3.14159265358979323846f;

        public static int min(int a, int b) => a < b ? a : b;
        public static uint min(uint a, uint b) => a < b ? a : b;
        public static long min(long a, long b) => a < b ? a : b;
        public static ulong min(ulong a, ulong b) => a < b ? a : b;
        /// <summary>
        /// When b is NaN the float and double min here return NaN, unlike Unity.Mathematics, which
        /// returns a in that case; a NaN a gives b in both.
        /// </summary>
        public static float min(float a, float b) => a < b ? a : b;
        public static double min(double a, double b) => a < b ? a : b;
        public static int2 min(int2 a, int2 b) => new int2(min(a.x, b.x), min(a.y, b.y));
        public static float2 min(float2 a, float2 b) => new float2(min(a.x, b.x), min(a.y, b.y));
        public static float3 min(float3 a, float3 b) => new float3(min(a.x, b.x), min(a.y, b.y), min(a.z, b.z));

        public static int max(int a, int b) => a > b ? a : b;
        public static uint max(uint a, uint b) => a > b ? a : b;
        public static long max(long a, long b) => a > b ? a : b;
        public static ulong max(ulong a, ulong b) => a > b ? a : b;
        /// <summary>
        /// Likewise max returns NaN when b is NaN, where Unity.Mathematics returns a: max(1f,
        /// float.NaN) is NaN here and 1 there.
        /// </summary>
        public static float max(float a, float b) => a > b ? a : b;
        public static double max(double a, double b) => a > b ? a : b;
        public static int2 max(int2 a, int2 b) => new int2(max(a.x, b.x), max(a.y, b.y));
        public static float2 max(float2 a, float2 b) => new float2(max(a.x, b.x), max(a.y, b.y));
        public static float3 max(float3 a, float3 b) => new float3(max(a.x, b.x), max(a.y, b.y), max(a.z, b.z));

        public static int clamp(int x, int a, int b) => max(a, min(b, x));
        public static float clamp(float x, float a, float b) => max(a, min(b, x));
        public static double clamp(double x, double a, double b) => max(a, min(b, x));
        public static int2 clamp(int2 x, int2 a, int2 b) => max(a, min(b, x));
        public static float3 clamp(float3 x, float3 a, float3 b) => max(a, min(b, x));

        public static int abs(int x) => x < 0 ? -x : x;
        public static long abs(long x) => x < 0 ? -x : x;
        public static float abs(float x) => Math.Abs(x);
        public static double abs(double x) => Math.Abs(x);
        public static int2 abs(int2 x) => new int2(abs(x.x), abs(x.y));
        public static float3 abs(float3 x) => new float3(abs(x.x), abs(x.y), abs(x.z));

        public static int sign(int x) => x > 0 ? 1 : x < 0 ? -1 : 0;
        public static float sign(float x) => x > 0f ? 1f : x < 0f ? -1f : 0f;
        public static int2 sign(int2 x) => new int2(sign(x.x), sign(x.y));

        public static float round(float x) => MathF.Round(x, MidpointRounding.ToEven);
        public static double round(double x) => Math.Round(x, MidpointRounding.ToEven);
        public static float3 round(float3 x) => new float3(round(x.x), round(x.y), round(x.z));

        public static float floor(float x) => MathF.Floor(x);
        public static double floor(double x) => Math.Floor(x);
        public static float3 floor(float3 x) => new float3(floor(x.x), floor(x.y), floor(x.z));

        public static float ceil(float x) => MathF.Ceiling(x);
        public static double ceil(double x) => Math.Ceiling(x);

        public static float sqrt(float x) => MathF.Sqrt(x);
        public static double sqrt(double x) => Math.Sqrt(x);

        public static float pow(float x, float y) => MathF.Pow(x, y);
        public static double pow(double x, double y) => Math.Pow(x, y);

        public static float log(float x) => MathF.Log(x);
        public static double log(double x) => Math.Log(x);

        public static float dot(float2 a, float2 b) => a.x * b.x + a.y * b.y;
        public static float dot(float3 a, float3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static float lengthsq(float2 x) => dot(x, x);
        public static float lengthsq(float3 x) => dot(x, x);
        public static float length(float2 x) => sqrt(dot(x, x));
        public static float length(float3 x) => sqrt(dot(x, x));
        public static float distancesq(float2 a, float2 b) => lengthsq(b - a);
        public static float distancesq(float3 a, float3 b) => lengthsq(b - a);

        public static float2 normalize(float2 x) => x * (1f / length(x));
        public static float3 normalize(float3 x) => x * (1f / length(x));

        public static float3 normalizesafe(float3 x, float3 defaultvalue = default)
        {
            float len = lengthsq(x);
            return len > 1.17549435e-38f ? x * (1f / sqrt(len)) : defaultvalue;
        }

        public static bool any(bool2 x) => x.x || x.y;
        public static bool any(bool3 x) => x.x || x.y || x.z;
        public static bool all(bool2 x) => x.x && x.y;
        public static bool all(bool3 x) => x.x && x.y && x.z;

        public static quaternion mul(quaternion a, quaternion b)
        {
            float4 p = a.value;
            float4 q = b.value;
            return new quaternion(
                p.w * q.x + p.x * q.w + p.y * q.z - p.z * q.y,
                p.w * q.y - p.x * q.z + p.y * q.w + p.z * q.x,
                p.w * q.z + p.x * q.y - p.y * q.x + p.z * q.w,
                p.w * q.w - p.x * q.x - p.y * q.y - p.z * q.z);
        }

        public static float3 mul(quaternion q, float3 v) => rotate(q, v);

        public static float3 rotate(quaternion q, float3 v)
        {
            float4 r = q.value;
            var u = new float3(r.x, r.y, r.z);
            float3 t = 2f * cross(u, v);
            return v + r.w * t + cross(u, t);
        }

        public static quaternion inverse(quaternion q)
        {
            float4 r = q.value;
            float n = 1f / (r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
            return new quaternion(-r.x * n, -r.y * n, -r.z * n, r.w * n);
        }

        private static float3 cross(float3 a, float3 b) => new float3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
}
