/*
 * A damageable whose collider and health limiter are assigned in the inspector.
 */
using Oblelin.Game.AI;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    public class DefaultDamageable : BaseDamageable
    {
        [SerializeField] private Collider m_collider;
        [SerializeField] private HealthLimiterLogic m_healthLimiter;
        
        public override HealthLimiterLogic HealthLogic { get => m_healthLimiter; set => m_healthLimiter = value; }
        /// <summary>
        /// The setter throws away assigned values, so only the serialized collider is returned.
        /// </summary>
        public override Collider Collider { get => m_collider; protected set { } }
    }
}
