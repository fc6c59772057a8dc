/*
 * Serializable inspector block of min/max pairs for explosion damage, radius, force and upwards
 * modifier, exposed only through getters; damage configs pass it to handlers through
 * ApplyExplosionData.
 */
using System;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [Serializable]
    public class ExplosionData
    {
        #region Fields

        /// <summary>
        /// Defaults give damage 1 to 10 and radius 1 to 2, while force and upwards modifier start
        /// at 0; Min(0) keeps every value non-negative in the inspector.
        /// </summary>
        [Min(0)] [SerializeField] private float m_minDamage = 1;
        [Min(0)] [SerializeField] private float m_maxDamage = 10;
        [Min(0)] [SerializeField] private float m_minRadius = 1;
        [Min(0)] [SerializeField] private float m_maxRadius = 2;
        [Min(0)] [SerializeField] private float m_minForce;
        [Min(0)] [SerializeField] private float m_maxForce;
        [Min(0)] [SerializeField] private float m_minUpwardsModifier;
        [Min(0)] [SerializeField] private float m_maxUpwardsModifier;
    
        #endregion

        #region Properties

        public float MinForce => m_minForce;
        public float MaxForce => m_maxForce;
        public float MinRadius => m_minRadius;
        public float MaxRadius => m_maxRadius;
        public float MinUpwardsModifier => m_minUpwardsModifier;
        public float MaxUpwardsModifier => m_maxUpwardsModifier;
        public float MinDamage => m_minDamage;
        public float MaxDamage => m_maxDamage;

        #endregion
    }
}
