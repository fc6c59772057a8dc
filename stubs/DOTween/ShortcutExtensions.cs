// Stand-in for DG.Tweening.ShortcutExtensions: DO... tweens of transforms and materials, and DOKill.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, as it is in every method below that takes it; in DOTween, true
        /// rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.y, v =>
            {
                Vector3 p = target.position;
                p.y = v;
                target.position = p;
            }, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Quaternion, Vector3, NoOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static TweenerCore<Quaternion, Vector3, NoOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = default;
            return Progress(target, duration, () => start = target.localScale, t => target.localScale = start + punch * Punch(t, vibrato, elasticity));
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            return Progress(target, duration, () => applied = Vector3.zero, t =>
            {
                Vector3 now = byValue * t;
                target.localPosition += now - applied;
                applied = now;
            });
        }

        public static Tweener DOBlendablePunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 applied = Vector3.zero;
            return Progress(target, duration, () => applied = Vector3.zero, t =>
            {
                Vector3 now = punch * Punch(t, vibrato, elasticity);
                target.rotation = target.rotation * Quaternion.Euler(now - applied);
                applied = now;
            });
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            // There is no check here that the material has the property; DOTween logs a warning
            // and returns null when it lacks one.
            return Float(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        internal static TweenerCore<float, float, FloatOptions> Float(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, TweenMath.Lerp, (a, b) => a + b) { m_Target = target };
        }

        internal static TweenerCore<Vector3, Vector3, NoOptions> Vector(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, NoOptions>(getter, setter, endValue, duration, TweenMath.Lerp, TweenMath.Add) { m_Target = target };
        }

        internal static Tweener Progress(object target, float duration, Action startup, Action<float> apply)
        {
            return Float(target, () =>
            {
                startup();
                return 0f;
            }, apply, 1f, duration).SetEase(Ease.Linear);
        }

        internal static float Punch(float t, int vibrato, float elasticity)
        {
            if (t >= 1f)
            {
                return 0f;
            }
            float wave = Mathf.Sin(t * Math.Max(vibrato, 1) * Mathf.PI);
            return (wave < 0f ? wave * elasticity : wave) * (1f - t);
        }

        private static TweenerCore<Quaternion, Vector3, NoOptions> Rotation(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Func<Vector3, Vector3, float, Vector3> lerp = TweenMath.Lerp;
            if (mode == RotateMode.Fast)
            {
                lerp = (a, b, t) => a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z)) * t;
            }
            return new TweenerCore<Quaternion, Vector3, NoOptions>(getter, setter, endValue, duration, lerp, TweenMath.Add) { m_Target = target };
        }
    }
}
