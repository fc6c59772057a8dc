/*
 * Read-only inspector settings an enemy uses to search for and attack targets: which targets and
 * physics layers to search, plus radius and angle pairs for detection and for attacks.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class EnemyStats : BaseCharacterStats
    {
        [SerializeField] private TargetBitMask m_searchMask;
        [SerializeField] private LayerMask m_searchLayerMask;
        [SerializeField] private float m_attackRadius;
        /// <summary>
        /// Range fields are angles in degrees, capped at 360 for a full circle.
        /// </summary>
        [SerializeField, Range(0, 360)] private float m_attackRange;
        [SerializeField] private float m_targetDetectionRadius;
        [SerializeField, Range(0, 360)] private float m_targetDetectionRange;

        public float AttackRadius => m_attackRadius;
        public float AttackRange => m_attackRange;
        public float TargetDetectionRadius => m_targetDetectionRadius;
        public float TargetDetectionRange => m_targetDetectionRange;
        public TargetBitMask SearchMask => m_searchMask;
        public LayerMask SearchLayerMask => m_searchLayerMask;
    }
}
