// Stand-in for DG.Tweening.Core.Easing.EaseManager: the easing equations.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        private const float PI_OVER_2 = (float)(Math.PI / 2);
        private const float TWO_PI = (float)(Math.PI * 2);
        private const float OVERSHOOT = 1.70158f;

        public static EaseFunction ToEaseFunction(Ease ease)
        {
            return (time, duration, overshootOrAmplitude, period) => Evaluate(ease, time, duration, overshootOrAmplitude, period);
        }

        internal static float Evaluate(Ease ease, float time, float duration)
        {
            return Evaluate(ease, time, duration, OVERSHOOT, 0f);
        }

        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float t = time / duration;
            switch (easeType)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * PI_OVER_2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * PI_OVER_2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad:
                    return Power(t, 2);
                case Ease.InOutQuad:
                    return InOutPower(t, 2);
                case Ease.InCubic:
                    return Power(t, 3);
                case Ease.OutCubic:
                    return 1f - Power(1f - t, 3);
                case Ease.InOutCubic:
                    return InOutPower(t, 3);
                case Ease.InQuart:
                    return Power(t, 4);
                case Ease.OutQuart:
                    return 1f - Power(1f - t, 4);
                case Ease.InOutQuart:
                    return InOutPower(t, 4);
                case Ease.InQuint:
                    return Power(t, 5);
                case Ease.OutQuint:
                    return 1f - Power(1f - t, 5);
                case Ease.InOutQuint:
                    return InOutPower(t, 5);
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                        : ((float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.InElastic:
                case Ease.OutElastic:
                case Ease.InOutElastic:
                    return Elastic(easeType, t, overshootOrAmplitude, period);
                case Ease.InBack:
                    return t * t * ((overshootOrAmplitude + 1f) * t - overshootOrAmplitude);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((overshootOrAmplitude + 1f) * t + overshootOrAmplitude) + 1f;
                case Ease.InOutBack:
                    float s = overshootOrAmplitude * 1.525f;
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * (t * t * ((s + 1f) * t - s));
                    }
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : OutBounce(2f * t - 1f) * 0.5f + 0.5f;
                // Any ease without its own case, OutQuad among them, gets the OutQuad curve here,
                // whereas DOTween gives the Flash eases their own curves.
                default:
                    return -t * (t - 2f);
            }
        }

        private static float Power(float t, int n)
        {
            float r = 1f;
            for (int i = 0; i < n; i++)
            {
                r *= t;
            }
            return r;
        }

        private static float InOutPower(float t, int n)
        {
            return t < 0.5f ? Power(2f, n - 1) * Power(t, n) : 1f - Power(2f - 2f * t, n) / 2f;
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        private static float Elastic(Ease ease, float t, float amplitude, float period)
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            float p = period > 0f ? period : ease == Ease.InOutElastic ? 0.45f : 0.3f;
            float a = amplitude;
            float s;
            if (a < 1f)
            {
                a = 1f;
                s = p / 4f;
            }
            else
            {
                s = p / TWO_PI * (float)Math.Asin(1f / a);
            }
            switch (ease)
            {
                case Ease.InElastic:
                    t -= 1f;
                    return -(a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s) * TWO_PI / p));
                case Ease.OutElastic:
                    return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TWO_PI / p) + 1f;
                default:
                    t = t * 2f - 1f;
                    float w = (float)Math.Sin((t - s) * TWO_PI / p);
                    return t < 0f ? -0.5f * a * (float)Math.Pow(2, 10 * t) * w : a * (float)Math.Pow(2, -10 * t) * w * 0.5f + 1f;
            }
        }
    }
}
