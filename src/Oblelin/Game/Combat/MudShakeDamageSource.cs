/*
 * Champion charger's mud-shake area. While it is enabled, a coroutine damages each tracked
 * damageable every DamageRate seconds. Collisions add damageables to the tracked set and trigger
 * exits remove them. The player's first entry and the player's exit dispatch start and end events
 * carrying the owner's GameObject. Enable and Disable also start and end the owner's shake.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Game.AI;
using General.DataStructures;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Combat
{
    public static class ChargerMudEvents
    {
        public static readonly EventBusEvent<GameObject> SHAKE_MUD_START = new EventBusEvent<GameObject>();
        public static readonly EventBusEvent<GameObject> SHAKE_MUD_END = new EventBusEvent<GameObject>();
    }

    public class MudShakeDamageSource : ColliderDamageSource<MudShakeDamageSourceConfig>
    {
        /// <summary>
        /// Damageables currently inside the area, resolved from colliders through the Map lookup.
        /// Because it is a set, a damageable reached by several colliders is tracked once.
        /// </summary>
        readonly HashSet<BaseDamageable> m_damageables = new HashSet<BaseDamageable>();

        bool m_dealDamage;
        /// <summary>
        /// True after SHAKE_MUD_START has been sent without a matching end event, so Disable can
        /// send the end event.
        /// </summary>
        bool m_playerInZone;
        Coroutine m_damageLoop;
        ChargerCharacterLogic m_charger;

        public override void Destroy()
        {
        }

        public override void Init()
        {
            base.Init();
            m_charger = Owner.Value as ChargerCharacterLogic;
        }

        /// <summary>
        /// Resets the player flag and the set, then restarts the damage loop. Any loop still
        /// running is stopped first, so only one loop runs.
        /// </summary>
        public override void Enable()
        {
            m_playerInZone = false;
            m_damageables.Clear();
            base.Enable();
            m_dealDamage = true;
            if (m_damageLoop != null)
                StopCoroutine(m_damageLoop);
            m_damageLoop = StartCoroutine(DamageLoop());
            m_charger.StartShake();
        }

        public override void Disable()
        {
            base.Disable();
            // Clearing the flag ends the coroutine at its next wake, after the current wait. The
            // coroutine is not stopped here.
            m_dealDamage = false;
            if (m_playerInZone)
            {
                EventBus.Dispatch(ChargerMudEvents.SHAKE_MUD_END, Owner.Value.gameObject);
                m_playerInZone = false;
            }
            m_charger.EndShake();
        }

        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            // Colliders with no mapped damageable, and damageables already tracked, are ignored.
            if (!Map<Collider, BaseDamageable>.TryGetValue(collider, out BaseDamageable damageable) || m_damageables.Contains(damageable))
            {
                return;
            }

            if (!m_playerInZone && damageable.CompareTag("Player"))
            {
                EventBus.Dispatch(ChargerMudEvents.SHAKE_MUD_START, Owner.Value.gameObject);
                m_playerInZone = true;
            }

            m_damageables.Add(damageable);
        }

        /// <summary>
        /// Unity trigger callback. It removes the damageable and, if it is the player, sends the
        /// end event.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            if (Map<Collider, BaseDamageable>.TryGetValue(other, out BaseDamageable damageable) && m_damageables.Contains(damageable))
            {
                m_damageables.Remove(damageable);
                if (m_playerInZone && damageable.CompareTag("Player"))
                {
                    EventBus.Dispatch(ChargerMudEvents.SHAKE_MUD_END, Owner.Value.gameObject);
                    m_playerInZone = false;
                }
            }
        }

        IEnumerator DamageLoop()
        {
            while (m_dealDamage)
            {
                foreach (var damageable in m_damageables)
                {
                    // Unity's null comparison skips damageables destroyed while still in the set.
                    if (damageable != null)
                        DamageDealer.DealTo(damageable, this, damageable.transform.position, damageable.DamageAffects);
                }
                // Damage runs at the start of each pass; for example, a DamageRate of 0.5 hits
                // each tracked damageable about twice a second.
                yield return new WaitForSeconds(Config.DamageRate);
            }
        }
    }
}
