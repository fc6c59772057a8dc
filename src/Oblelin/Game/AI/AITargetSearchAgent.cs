/*
 * Finds live damageable targets around this object, registers each one with a threat manager and
 * reports whether any were found. When player distance gating is on and a player exists, the whole
 * search is skipped if that player is farther away than the maximum distance.
 */
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.AI
{
    public class AITargetSearchAgent : MonoBehaviour
    {
        [SerializeField] private DamageableSearch m_damageableSearch = default;
        [SerializeField] private float m_searchRadius = 10f;
        [SerializeField] private float m_searchAngle = 360f;
        [SerializeField] private ThreatManager m_threatManager = default;
        [SerializeField] private bool m_enableThreatCollider = true;

        [SerializeField] private bool m_usePlayerDistance = true;
        [SerializeField] private float m_maxPlayerDistance = 30f;
        
        public bool SearchTargetsInRange()
        {
            if (m_usePlayerDistance)
            {
                if (Singleton<GameData>.Instance.TryGetPlayer(out var player))
                {
                    // Squared distances avoid a square root: with a maximum of 30 the threshold is
                    // 900, so a player 31 units away (961) stops the search.
                    if ((player.transform.position - transform.position).sqrMagnitude > m_maxPlayerDistance * m_maxPlayerDistance)
                    {
                        return false;
                    }
                }
            }
            var targets = m_damageableSearch.GetTargets(transform.position, m_searchAngle, m_searchRadius);
            int validTargetCount = 0;
            for (int i = 0; i < targets.Count; i++)
            {
                var targetDamagable = targets[i];
                // Dead targets neither count toward the result nor receive threat.
                if (!targetDamagable.IsDead)
                {
                    validTargetCount++;
                    m_threatManager.AddAggroRangeThreat(targetDamagable, m_enableThreatCollider);
                }
            }
            return validTargetCount > 0;
        }
    }
}
