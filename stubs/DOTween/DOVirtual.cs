// Stand-in for DG.Tweening.DOVirtual: eased values computed without a tween.
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * EaseManager.Evaluate(easeType, lifetimePercentage, 1f);
        }
    }
}
