/*
 * A component that, while enabled, registers its collider in two global collider-keyed maps: one
 * to the owning damageable and one to its list of damage affects. Both entries are removed on
 * disable. Area dealers such as SectorDamageDealer use the first map to resolve overlapped
 * colliders to targets.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using General.DataStructures;
using UnityEngine;

namespace Game.AI.Scripts
{
    [RequireComponent(typeof(Collider))]
    [DisallowMultipleComponent]
    public class DamageAffectProxy : MonoBehaviour
    {
        [SerializeField] private BaseDamageable m_damageable;
        [SerializeField] private Collider m_collider;

        [SerializeReference] private List<BaseDamageAffect> m_affects = new List<BaseDamageAffect>();
        public Collider Collider => m_collider;

        protected virtual void OnEnable()
        {
            Map<Collider, BaseDamageable>.Add(m_collider, m_damageable);
            Map<Collider, IReadOnlyList<BaseDamageAffect>>.Add(m_collider, m_affects);
        }

        protected virtual void OnDisable()
        {
            Map<Collider, BaseDamageable>.Remove(m_collider);
            Map<Collider, IReadOnlyList<BaseDamageAffect>>.Remove(m_collider);
        }
    }
}
