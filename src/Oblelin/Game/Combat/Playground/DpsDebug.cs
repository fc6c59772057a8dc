/*
 * Subscribes to the damageable's receive-damage event in OnEnable and unsubscribes in OnDisable,
 * both on that damageable's event-bus context. Damage therefore only grows while the component is
 * enabled, and ResetData starts a new count.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using UnityEngine;

namespace Oblelin.Game.Combat.Playground
{
    /// <summary>
    /// Adds up the damage the damageable on this object receives, for the playground's DPS read-out.
    /// </summary>
    public class DpsDebug : MonoBehaviour
    {
        [SerializeField] private BaseDamageable m_damageable;

        public float Damage { get; private set; }

        public void ResetData()
        {
            Damage = 0f;
        }

        private void OnEnable()
        {
            // Without a serialized reference it falls back to the nearest damageable on this
            // object or a parent; if none exists nothing subscribes and Damage stays 0.
            if (m_damageable == null)
            {
                m_damageable = GetComponentInParent<BaseDamageable>();
            }
            if (m_damageable != null)
            {
                EventBus.WithContext(m_damageable).AddListener<BaseDamageEventArgs>(DamageEvent.RECEIVE_DAMAGE_EVENT, OnDamage);
            }
        }

        private void OnDisable()
        {
            if (m_damageable != null)
            {
                // Must use the same context and handler as OnEnable so the listener is actually
                // removed.
                EventBus.WithContext(m_damageable).RemoveListener<BaseDamageEventArgs>(DamageEvent.RECEIVE_DAMAGE_EVENT, OnDamage);
            }
        }

        private void OnDamage(BaseDamageEventArgs args)
        {
            // Sums raw amounts, so 10 then 15 gives 25.
            Damage += args.Damage;
        }
    }
}
