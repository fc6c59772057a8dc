// Stand-in for DG.Tweening.DOTweenModuleUI: DO... tweens of UI graphics, canvas groups, images, rect transforms, scroll rects and sliders.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, NoOptions>(() => target.color, v => target.color = v, endValue, duration, TweenMath.Lerp, null) { m_Target = target };
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }

        public static Sequence DOGradientColor(this Image target, Gradient gradient, float duration)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.m_Target = target;
            GradientColorKey[] keys = gradient.colorKeys;
            float previous = 0f;
            for (int i = 0; i < keys.Length; i++)
            {
                if (i == 0 && keys[i].time <= 0f)
                {
                    target.color = keys[i].color;
                    continue;
                }
                // Each step lasts duration times the gap between key times, so the last key's time
                // bounds the total. For example, keys at 0, 0.5 and 0.8 with duration 2 give steps
                // of 1 and 0.6 seconds, 1.6 in all. DOTween instead stretches the last step to
                // fill the whole 2 seconds.
                sequence.Append(target.DOColor(keys[i].color, duration * (keys[i].time - previous)).SetEase(Ease.Linear));
                previous = keys[i].time;
            }
            return sequence;
        }

        /// <summary>
        /// The snapping argument is ignored here, as it is in DOAnchorPos3D, DOPunchAnchorPos,
        /// DOVerticalNormalizedPos and DOValue; DOTween rounds the tweened values to whole numbers
        /// when it is true.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, NoOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, NoOptions>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, TweenMath.Lerp, TweenMath.Add) { m_Target = target };
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Vector(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, NoOptions> DOPivot(this RectTransform target, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2, Vector2, NoOptions>(() => target.pivot, v => target.pivot = v, endValue, duration, TweenMath.Lerp, TweenMath.Add) { m_Target = target };
        }

        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector2 start = default;
            return ShortcutExtensions.Progress(target, duration, () => start = target.anchoredPosition,
                t => target.anchoredPosition = start + punch * ShortcutExtensions.Punch(t, vibrato, elasticity));
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10)
        {
            Vector2 start = default;
            Vector2[] points = null;
            return ShortcutExtensions.Progress(target, duration, () =>
            {
                start = target.anchoredPosition;
                points = new Vector2[Mathf.Max(2, Mathf.RoundToInt(vibrato * duration)) + 1];
                for (int i = 1; i < points.Length - 1; i++)
                {
                    float fade = strength * (1f - (float)i / (points.Length - 1));
                    points[i] = new Vector2(Random.Range(-fade, fade), Random.Range(-fade, fade));
                }
            }, t =>
            {
                float at = t * (points.Length - 1);
                int i = Mathf.Min((int)at, points.Length - 2);
                target.anchoredPosition = start + Vector2.Lerp(points[i], points[i + 1], at - i);
            });
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Float(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Float(target, () => target.value, v => target.value = v, endValue, duration);
        }
    }
}
