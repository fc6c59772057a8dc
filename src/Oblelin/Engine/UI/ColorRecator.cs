/*
 * Tweens a UI Graphic's color with DOTween when a UI event selects a ColorTween entry. Apply
 * completes any running tween. Instant non-looping entries set the color directly. Everything else
 * builds a tween through BuildTweenFromData, which restarts looping tweens from OriginColor.
 */
using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class ColorTween : ReactorData
    {
        [FormerlySerializedAs("Color")]
        [SerializeField] private Color m_color;
        [FormerlySerializedAs("Parameter")]
        [SerializeField] private TweenParameter m_parameter;

        [SerializeField] private Color m_originColor;

        public Color Color => m_color;

        public TweenParameter Parameter => m_parameter;

        public Color OriginColor => m_originColor;
    }

    [AddComponentMenu("UI/Reactors/ColorReactor")]
    public class ColorReactor : UIEventReactor<ColorTween, Graphic>, ITweenReactor
    {

        /// <summary>
        /// Last tween started by Apply. It is completed before a new one starts and when the
        /// component is disabled.
        /// </summary>
        private Tween m_currentTween;

        protected override void OnDisable()
        {
            base.OnDisable();
            m_currentTween?.Kill(true);
            m_currentTween = null;
        }

        private Tween BuildTweenFromData(ColorTween data)
        {
            if (data.Parameter.UseLoop)
            {
                Target.color = data.OriginColor;
            }
            var tween = Target.DOColor(data.Color, data.Parameter.Duration);
            data.Parameter.ApplyTo(tween);
            return tween;
        }

        protected override void Apply(ColorTween data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            m_currentTween?.Kill(true);
            instant = instant || (Mathf.Approximately(data.Parameter.Duration, 0) && Mathf.Approximately(data.Parameter.Delay, 0));
            // Instant looping entries fall through and still start their tween, so the loop keeps
            // running.
            if (instant && !data.Parameter.UseLoop)
            {
                Target.color = data.Color;
                return;
            }

            m_currentTween = BuildTweenFromData(data);
            // A looping entry with Loop -1 repeats without end in DOTween, so it is not added to
            // the process and nothing waits on it. Finite loops and plain tweens are waited on.
            if (!data.Parameter.UseLoop || data.Parameter.Loop != -1)
            {
                process.Add(m_currentTween.WaitForCompletion(cancellationToken));
            }
        }

        public Tween GetTweenForEvent(UIEventData evtData)
        {
           // The tween built here is not stored in m_currentTween, so Apply and OnDisable do not
           // kill it.
           return this.BuildTweenFromData(this.GetDataForEvent(evtData));
        }
    }
}
