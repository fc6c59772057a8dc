/*
 * Adds a chainable DOTween extension that hands the tween to a TweenParameter's ApplyTo and
 * returns its result.
 */
using DG.Tweening;

namespace Oblelin.Engine.UI
{
    public static class DOTweenExtensions
    {
        public static Tween ApplyParameter(this Tween tween, TweenParameter parameter)
            => parameter.ApplyTo(tween);
    }
}
