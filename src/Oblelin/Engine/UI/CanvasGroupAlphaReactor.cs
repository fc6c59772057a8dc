/*
 * Fades a CanvasGroup's alpha with DOTween, using the same AlphaTween data as the Graphic alpha
 * reactor. Apply completes any running tween. Instant non-looping entries set alpha directly.
 * Other entries build a tween that restarts from OriginAlpha when looping, and only non-instant
 * tweens are added to the animation process.
 */
using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [AddComponentMenu("UI/Reactors/CanvasGroup Alpha Reactor")]
    public class CanvasGroupAlphaReactor : UIEventReactor<AlphaTween, CanvasGroup>, ITweenReactor
    {
        /// <summary>
        /// Last tween started by Apply. It is completed before a new one starts and on disable.
        /// </summary>
        private Tween m_currentTween;

        private Tween BuildTweenFromData(AlphaTween data)
        {
            Tween tween = null;
            if (data.Parameter.UseLoop)
            {
                Target.alpha = data.OriginAlpha;
            }
            tween = Target.DOFade(data.Alpha, data.Parameter.Duration);
            data.Parameter.ApplyTo(tween);
            return tween;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_currentTween?.Kill(true);
            m_currentTween = null;
        }

        protected override void Apply(AlphaTween data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            m_currentTween?.Kill(true);
            // Zero duration with zero delay counts as instant, even for a non-instant event.
            instant = instant || (Mathf.Approximately(data.Parameter.Duration, 0) && Mathf.Approximately(data.Parameter.Delay, 0));
            if (instant)
            {
                if (data.Parameter.UseLoop)
                {
                    // Here BuildTweenFromData alone resets alpha to OriginAlpha before the looping
                    // tween starts. The tween is kept but not waited on.
                    m_currentTween = BuildTweenFromData(data);
                }
                else
                {
                    Target.alpha = data.Alpha;
                }
            }
            else
            {
                m_currentTween = BuildTweenFromData(data);
                process.Add(m_currentTween.WaitForCompletion(cancellationToken));
            }
        }

        public Tween GetTweenForEvent(UIEventData evtData)
        {
            return BuildTweenFromData(GetDataForEvent(evtData));
        }
    }
}
