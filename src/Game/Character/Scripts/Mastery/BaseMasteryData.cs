/*
 * Holds one mastery kind's stored points plus the parameters of a power curve, level =
 * floor((points / X)^(1 / Y)), with GetPoints as its inverse, X * level^Y. Subclasses define the
 * multiplier. Clone is shallow, which is a full copy here because every field is a value type.
 */
using System;
using UnityEngine;

namespace Game.Character.Scripts.Mastery
{
    [Serializable]
    public abstract class BaseMasteryData<T> : ICloneable where T : Enum
    {
        [DisplayOnly] [SerializeField] private T m_masteryType;

        [SerializeField] private float m_masteryPoints;

        /// <summary>
        /// Min keeps inspector values above zero, as the constructor defaults already are, so
        /// dividing by X and by Y stays finite.
        /// </summary>
        [Min(DEFAULT_VALUE)] [SerializeField] private float m_x;
        [Min(DEFAULT_VALUE)] [SerializeField] private float m_y;
        [Min(DEFAULT_VALUE)] [SerializeField] private float m_factorA;
        [Min(DEFAULT_VALUE)] [SerializeField] private float m_factorX;
        [Min(DEFAULT_VALUE)] [SerializeField] private float m_factorY;

        /// <summary>
        /// Tiny positive value used both as the inspector minimum and as the constructor default.
        /// </summary>
        private const float DEFAULT_VALUE = 0.0000001f;

        public T MasteryType
        {
            get => m_masteryType;
            set => m_masteryType = value;
        }

        public float MasteryPoints
        {
            get => m_masteryPoints;
            set => m_masteryPoints = value;
        }

        public float X => m_x;
        public float Y => m_y;
        public float FactorA => m_factorA;
        public float FactorX => m_factorX;
        public float FactorY => m_factorY;

        protected BaseMasteryData()
        {
            m_x = DEFAULT_VALUE;
            m_y = DEFAULT_VALUE;
            m_factorA = DEFAULT_VALUE;
            m_factorX = DEFAULT_VALUE;
            m_factorY = DEFAULT_VALUE;
        }

        public int GetLevel()
        {
            // With X 10 and Y 2, 90 points give floor(sqrt(9)) = 3 and 80 points give floor(2.83)
            // = 2.
            return Mathf.FloorToInt(Mathf.Pow(MasteryPoints / X, 1 / Y));
        }

        public int GetLevel(float masteryPoints)
        {
            return Mathf.FloorToInt(Mathf.Pow(masteryPoints / X, 1 / Y));
        }

        public abstract float GetMultiplier();

        // Must match inverse GetLevel
        public float GetPoints(float level)
        {
            // With X 10 and Y 2, level 3 returns 90, so GetLevel(GetPoints(n)) gives back n, up to
            // float rounding.
            return X * Mathf.Pow(level, Y);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
