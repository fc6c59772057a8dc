/*
 * Fades a UI Graphic's alpha with DOTween when a UI event selects an AlphaTween entry. Apply
 * completes any running tween, then either sets alpha directly or builds a fade through
 * BuildTweenFromData, which applies the shared TweenParameter settings. Non-instant fades are
 * added to the animation process so callers can wait for them. GetTweenForEvent builds the same
 * tween for an event outside Apply, without keeping it in m_currentTween.
 */
using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class AlphaTween : ReactorData
    {
        [FormerlySerializedAs("Alpha")]
        [SerializeField] private float m_alpha;
        [FormerlySerializedAs("Parameter")]
        [SerializeField] private TweenParameter m_parameter;

        [Range(0, 1)]
        [SerializeField] private float m_originAlpha;

        public float Alpha => m_alpha;
        public float OriginAlpha => m_originAlpha;
        public TweenParameter Parameter => m_parameter;
    }

    [AddComponentMenu("UI/Reactors/AlphaReactor")]
    public class AlphaReactor : UIEventReactor<AlphaTween, Graphic>, ITweenReactor
    {
        /// <summary>
        /// Tween started by the last Apply. Kill(true) completes it before a new one starts and
        /// when the component is disabled, so the graphic ends at that tween's final alpha.
        /// </summary>
        private Tween m_currentTween;

        private Tween BuildTweenFromData(AlphaTween data)
        {
            Tween tween = null;
            // Looping fades restart from OriginAlpha, so every cycle runs from the same value
            // rather than from the current alpha.
            if (data.Parameter.UseLoop)
            {
                var color = Target.color;
                color.a = data.OriginAlpha;
                Target.color = color;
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
            // A zero duration with a zero delay counts as instant. For example, Duration 0 and
            // Delay 0 set alpha at once even when the event itself was not instant.
            instant = instant || (Mathf.Approximately(data.Parameter.Duration, 0) && Mathf.Approximately(data.Parameter.Delay, 0));
            if (instant)
            {
                // In the instant case a looping entry still starts its tween, but the tween is not
                // added to the process, so the caller does not wait on it.
                if (data.Parameter.UseLoop)
                {
                    var color = Target.color;
                    color.a = data.OriginAlpha;
                    Target.color = color;
                    m_currentTween = BuildTweenFromData(data);
                }
                else
                {
                    var color = Target.color;
                    color.a = data.Alpha;
                    Target.color = color;
                }
            }
            else
            {
                m_currentTween = BuildTweenFromData(data);
                // The process holds a completion wait tied to the cancellation token, so a
                // cancelled sequence stops waiting on this fade.
                process.Add(m_currentTween.WaitForCompletion(cancellationToken));
            }
        }

        public Tween GetTweenForEvent(UIEventData evtData)
        {
            return BuildTweenFromData(GetDataForEvent(evtData));
        }
    }
}
