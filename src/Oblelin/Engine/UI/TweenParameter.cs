using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Timing of a UI tween: duration, delay, ease and optional loops. A loop count of -1 loops for
    /// ever.
    /// </summary>
    [Serializable]
    public class TweenParameter
    {
        [SerializeField] private float m_duration;
        [SerializeField] private float m_delay;
        [SerializeField] private Ease m_ease = Ease.OutQuad;
        [SerializeField] private bool m_useLoop;
        [SerializeField] private int m_loop = -1;
        [SerializeField] private LoopType m_loopType;

        public float Duration => m_duration;
        public float Delay => m_delay;
        public bool UseLoop => m_useLoop;
        public int Loop => m_loop;

        /// <summary>
        /// Sets delay, ease and, when looping, the loops on the tween; returns the same tween.
        /// </summary>
        public Tween ApplyTo(Tween tween)
        {
            tween.SetDelay(m_delay).SetEase(m_ease);
            if (m_useLoop)
            {
                tween.SetLoops(m_loop, m_loopType);
            }

            return tween;
        }
    }
}
