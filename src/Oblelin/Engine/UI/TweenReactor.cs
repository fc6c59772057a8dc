using System.Threading;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Plays the tween of the state chosen by each event; an instant event jumps to the state's end
    /// through ApplyInstant. Starting a tween kills the previous one at its end.
    /// </summary>
    public abstract class TweenReactor<TData, TTarget> : UIEventReactor<TData, TTarget>
        where TData : TweenReactorData<TTarget>
        where TTarget : Component
    {
        private Tween m_currentTween;

        protected abstract void ApplyInstant(TData data);

        protected override void OnDisable()
        {
            base.OnDisable();
            m_currentTween?.Kill(true);
            m_currentTween = null;
        }

        protected override void Apply(TData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            m_currentTween?.Kill(true);
            m_currentTween = null;
            if (instant)
            {
                ApplyInstant(data);
                return;
            }

            m_currentTween = data.Get(Target);
            // An endless loop never completes, so the process does not wait for it.
            if (!float.IsPositiveInfinity(m_currentTween.Duration()))
            {
                process.Add(m_currentTween.WaitForCompletion(cancellationToken, true));
            }
        }

        public Tween GetTweenForEvent(UIEventData evtData)
        {
            return GetDataForEvent(evtData).Get(Target);
        }
    }
}
