// Stand-in helper for DOTween's plug-ins: interpolation of the value types tweens move.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenMath
    {
        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static int Lerp(int a, int b, float t)
        {
            return (int)Math.Round(a + (b - a) * (double)t);
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2 { x = Lerp(a.x, b.x, t), y = Lerp(a.y, b.y, t) };
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3 { x = Lerp(a.x, b.x, t), y = Lerp(a.y, b.y, t), z = Lerp(a.z, b.z, t) };
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color { r = Lerp(a.r, b.r, t), g = Lerp(a.g, b.g, t), b = Lerp(a.b, b.b, t), a = Lerp(a.a, b.a, t) };
        }

        internal static Vector2 Add(Vector2 a, Vector2 b)
        {
            return new Vector2 { x = a.x + b.x, y = a.y + b.y };
        }

        internal static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3 { x = a.x + b.x, y = a.y + b.y, z = a.z + b.z };
        }
    }
}
