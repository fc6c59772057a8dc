/*
 * Shows an integer through a serialized TextTarget, either at once or as an animated count queued
 * on a caller's animation process.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [Serializable]
    public class IntegerTextTarget
    {
        [SerializeField]
        private TextTarget m_textValue;

        [SerializeField]
        private float m_stepDuration;

        private int m_current = 0;

        public void SetEnable(bool enable) => m_textValue.SetEnable(enable);
        public void ResetColor() => m_textValue.ResetColor();
        public void SetColor(Color color) => m_textValue.SetColor(color);

        public void Set(int value, IAnimationProcess process, bool instant = false)
        {
            if(instant)
            {
                m_textValue.Set(value);
            }
            else
            {
                // The tween counts from the last animated value; m_current takes the new value as
                // soon as the tween is queued, while instant sets leave it unchanged.
                process.Add(m_textValue.IncrementalSet(m_current, value, m_stepDuration));
                m_current = value;
            }
        }
        public void SetInstant(int value) => m_textValue.Set(value);
    }
}
