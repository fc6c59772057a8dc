// Stand-in for DG.Tweening.DOTween: creates tweens of values through a getter and a setter, and sequences.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has To overloads only for float, int, Vector2 and Vector3, while DOTween has
    /// others too, such as one for Color.
    /// </summary>
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(() => getter(), v => setter(v), endValue, duration, TweenMath.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int, int, NoOptions>(() => getter(), v => setter(v), endValue, duration, TweenMath.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<Vector2, Vector2, NoOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2, Vector2, NoOptions>(() => getter(), v => setter(v), endValue, duration, TweenMath.Lerp, TweenMath.Add);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, NoOptions>(() => getter(), v => setter(v), endValue, duration, TweenMath.Lerp, TweenMath.Add);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }
}
