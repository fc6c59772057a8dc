/*
 * Keyboard-driven test enemy. Awake copies the health from the enemy stats into the damageable.
 * Releasing space runs a target search for player receivers using the detection angle and radius.
 * Releasing enter repeats the search with the attack angle and radius and deals instant damage to
 * every receiver found.
 */
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.AI
{
    [RequireComponent(typeof(EnemyStats))]
    [RequireComponent(typeof(TargetSearch))]
    [RequireComponent(typeof(DebugInstantDamageDealer))]
    [RequireComponent(typeof(BaseDamageable))]
    [RequireComponent(typeof(TargetSearchDebugRenderer))]
    public class DebugEnemy : MonoBehaviour
    {
        private EnemyStats m_enemyStats;
        private BaseDamageable m_damageable;
        private DebugInstantDamageDealer m_damageDealer;

        private TargetSearch m_targetSearch;

        private void Awake()
        {
            m_enemyStats = GetComponent<EnemyStats>();
            m_damageable = GetComponent<BaseDamageable>();
            m_damageDealer = GetComponent<DebugInstantDamageDealer>();
            m_targetSearch = GetComponent<TargetSearch>();

            m_damageable.Health = m_enemyStats.Health;
        }
        
        void Update()
        {
            if (Keyboard.current.spaceKey.wasReleasedThisFrame)
            {
                // The Range stats are angles limited to 0 to 360 degrees, which is why they go
                // into ViewAngle while the Radius stats set the distance.
                m_targetSearch.ViewAngle = m_enemyStats.TargetDetectionRange;
                m_targetSearch.ViewRadius = m_enemyStats.TargetDetectionRadius;
                m_targetSearch.GetTargets<PlayerDamageReceiver>();    
            }
            
            if (Keyboard.current.enterKey.wasReleasedThisFrame)
            {
                m_targetSearch.ViewAngle = m_enemyStats.AttackRange;
                m_targetSearch.ViewRadius = m_enemyStats.AttackRadius;
                var list = m_targetSearch.GetTargets<PlayerDamageReceiver>();
                foreach (var receiver in list)
                {
                    // Damage is dealt with default stats and no owner, so only the damages
                    // attached to the dealer decide the outcome.
                    m_damageDealer.DealTo(receiver, new DamageStats(), null);
                }            
            }
        }
    }
}
