/*
 * A serializable resource value that regenerates over time up to a cap. The setters only keep
 * values non-negative, and Update applies the upper bound.
 */
namespace Game.General.Scripts.Player.Base
{
    using System;
    using UnityEngine;

    [Serializable]
    public abstract class BaseLimiterLogic
    {
        [SerializeField] private float m_value;
        [SerializeField] private float m_regeneration;
        [SerializeField] private float m_maxValue;

        public float Value
        {
            get => m_value;
            set => m_value = Mathf.Clamp(value, 0, float.MaxValue);
        }

        public float Regeneration
        {
            get => m_regeneration;
            set => m_regeneration = value;
        }

        public float MaxValue
        {
            get => m_maxValue;
            set => m_maxValue = Mathf.Clamp(value, 0, float.MaxValue);
        }

        public virtual void Update(float deltaTime)
        {
            // Example: value 5, regeneration 2, delta 0.5 and max 5.5 give 6, which is clamped to
            // 5.5. Negative regeneration drains the value toward 0.
            float result = Value + Regeneration * deltaTime;
            Value = Mathf.Clamp(result, 0, MaxValue);
        }
    }
}
