/*
 * Tracks active status effects for the damageables it is registered with. It keeps one HashSet of
 * live effects per StatusEffectType value, plus a flag mask kept in step with which sets are
 * non-empty. After RegisterDamageable, activation and detachment events update the sets.
 * STATUS_STATE_ACTIVE or STATUS_STATE_INACTIVE is dispatched only when a type's set goes from
 * empty to non-empty or back.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.Damages;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    public class StatusEffectsData : IStatusEffectTypeProvider
    {
        /// <summary>
        /// Every defined StatusEffectType value, gathered once so each instance can give each type
        /// its own set.
        /// </summary>
        private static readonly StatusEffectType[] EFFECTS;
        
        /// <summary>
        /// Only fire and poison damage map to a status type.
        /// </summary>
        private static readonly Dictionary<DamageType, StatusEffectType> TYPE_CAST_DICT = new()
        {
            {DamageType.Fire, StatusEffectType.BURNING},
            {DamageType.Poison, StatusEffectType.POISONED}
        };

        static StatusEffectsData()
        {
            EFFECTS = System.Enum.GetValues(typeof(StatusEffectType)).Cast<StatusEffectType>().ToArray();
        }
        
        /// <summary>
        /// Returns false and NONE for any damage type outside the table; Fire gives BURNING and
        /// Poison gives POISONED.
        /// </summary>
        public static bool TryCastDamageTypeToStatusEffectType(DamageType damageType, out StatusEffectType statusEffectType)
        {
            statusEffectType = StatusEffectType.NONE;
            if (TYPE_CAST_DICT.TryGetValue(damageType, out StatusEffectType value))
            {
                statusEffectType = value;
                return true;
            }
            
            return false;
        }

        private StatusEffectType m_statusEffectFlags;

        /// <summary>
        /// Keys are the named enum values, so a combined flag value counts as unknown to the
        /// lookups below unless the enum names it.
        /// </summary>
        private Dictionary<StatusEffectType, HashSet<IStatusEffect>> m_dict = new();

        public StatusEffectsData()
        {
            foreach (StatusEffectType effect in EFFECTS)
            {
                m_dict.Add(effect, new HashSet<IStatusEffect>());
            }
        }

        public StatusEffectType GetFlags()
        {
            return m_statusEffectFlags;
        }

        public bool HasFlag(StatusEffectType type)
        {
            return GetFlags().HasFlag(type);
        }

        public bool HasAny(StatusEffectType types)
        {
            // True when types shares at least one bit with the mask, so passing several types asks
            // whether any of them is active.
            return (m_statusEffectFlags & types) != 0;
        }

        public bool IsStatusEffectType(StatusEffectType effect)
        {
            return m_dict.ContainsKey(effect);
        }

        public bool Contains(StatusEffectType effect)
        {
            return IsStatusEffectType(effect) 
                   && m_dict[effect].Count > 0;
        }

        public bool NotContains(StatusEffectType effect)
        {
            return !Contains(effect);
        }

        public bool TryGet(StatusEffectType type, out IStatusEffect statusEffect)
        {
            if (!IsStatusEffectType(type) || m_dict[type].Count == 0)
            {
                statusEffect = null;
                return false;
            }

            // With several effects of one type, the one returned follows HashSet enumeration order
            // and is not guaranteed to be the first activated.
            statusEffect = m_dict[type].FirstOrDefault();
            return true;
        }

        /// <summary>
        /// Subscribes both handlers in the damageable's event context; UnregisterDamageable removes
        /// the same pair, and until then this instance keeps receiving that damageable's events.
        /// </summary>
        public void RegisterDamageable(BaseDamageable damageable)
        {
            EventBus.WithContext(damageable).AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnStatusEffectActivated);
            EventBus.WithContext(damageable).AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_DEATTACHED, OnStatusEffectDeattached);
        }
        
        public void UnregisterDamageable(BaseDamageable damageable)
        {
            EventBus.WithContext(damageable).RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnStatusEffectActivated);
            EventBus.WithContext(damageable).RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_DEATTACHED, OnStatusEffectDeattached);
        }

        private void OnStatusEffectActivated(BaseStatusEffectEventArgs args)
        {
            StatusEffectType effect = args.StatusEffectType;

            IStatusEffect statusEffect = args.StatusEffect;

            if (!IsStatusEffectType(effect))
            {
                return;
            }

            // Checked before Add. A second effect of a type, or the same effect again (which
            // HashSet ignores), leaves the mask alone and dispatches nothing.
            bool wasEmpty = m_dict[effect].Count == 0;

            m_dict[effect].Add(statusEffect);

            if (!wasEmpty)
            {
                return;
            }

            m_statusEffectFlags |= effect;

            EventBus.WithContext(args.BaseDamageable).Dispatch<StatusEffectType>(StatusEffectEvents.STATUS_STATE_ACTIVE, effect);
        }
        
        private void OnStatusEffectDeattached(BaseStatusEffectEventArgs args)
        {
            StatusEffectType effect = args.StatusEffectType;

            IStatusEffect statusEffect = args.StatusEffect;

            if (!IsStatusEffectType(effect))
            {
                return;
            }
            
            // Skips effects never recorded, so an extra detach cannot clear the bit. Matching uses
            // the set's equality, so TriggerStatusEffect matches by action type.
            if (!m_dict[effect].Contains(statusEffect))
            {
                return;
            }

            m_dict[effect].Remove(statusEffect);

            // Example: with slow effects A and B active, detaching A leaves one and returns here;
            // detaching B empties the set, clears the SLOW bit and dispatches
            // STATUS_STATE_INACTIVE.
            if (m_dict[effect].Count != 0)
            {
                return;
            }
            
            m_statusEffectFlags &= ~effect;
            
            EventBus.WithContext(args.BaseDamageable).Dispatch<StatusEffectType>(StatusEffectEvents.STATUS_STATE_INACTIVE, effect);
        }
    }
}
