/*
 * Heals each damageable in a trigger area by a fraction of its own maximum health, and posts a
 * sound event and an optional pooled effect on each. The fraction is computed once per Run from
 * the trigger's damage handler and a formula, so all targets in one pass share it.
 */
using System;
using UnityEngine;
using Game.Combat.Scripts.Skills;
using Oblelin.Game.AI;
using AK.Wwise;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class AreaHealTriggerAction : BaseTriggerAction
    {
        [SerializeField] private AttributeFormula m_healPercentage;
        [SerializeField] private TriggerAreaComponent m_areaComponent;
        [SerializeField] private SelfManagedVfxNullable m_healVisualEffect;
        [SerializeField] private AK.Wwise.Event m_healEvent;

        public override bool Run(Trigger trigger)
        {
            var percentage = SkillUtils.Calculate(trigger.GetDamageHandler(), m_healPercentage);
            for (int count = m_areaComponent.Damageables.Count, i = 0; i < count; i++)
            {
                var damageable = m_areaComponent.Damageables[i];
                CombatHealOverTimeLogic(damageable, percentage);
            }
            
            return false;
        }

        private void CombatHealOverTimeLogic(BaseDamageable damageable, float percentage)
        {
            // The sound is posted even when no valid visual effect is set.
            m_healEvent.Post(damageable.gameObject);
            if (m_healVisualEffect.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_healVisualEffect).Pop().Play(damageable.transform);
            }
            // The value is a fraction, not 0 to 100. Example: percentage 0.25 with MaxValue 400
            // heals 100.
            damageable.Heal(percentage * damageable.HealthLogic.MaxValue);
        }
    }
}
