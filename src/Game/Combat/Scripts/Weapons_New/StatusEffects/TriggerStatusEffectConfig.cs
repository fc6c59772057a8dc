/*
 * Debuff config asset naming a trigger action and a serialized status type; Create returns a new
 * TriggerStatusEffect that copies the action from this asset.
 */
using Oblelin.Engine.Events;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    [CreateAssetMenu(fileName = "TriggerStatusEffectConfig", menuName = "Skills/StatusEffects/TriggerStatusEffectConfig", order = 0)]
    public class TriggerStatusEffectConfig : BaseDebuffStatusEffectConfig
    {
        [SerializeField] 
        private StatusEffectType m_statusEffectType;

        [SerializeField] 
        private TriggerActionType m_status;
        
        public TriggerActionType Status => m_status;
        
        public override StatusEffectType StatusEffectType => m_statusEffectType;

        /// <summary>
        /// Derives the status type from the action: KNOCKBACK maps to StatusEffectType.KNOCKBACK
        /// and every other action to NONE.
        /// </summary>
        private void OnActionTypeChanged()
        {
            m_statusEffectType = m_status == TriggerActionType.KNOCKBACK 
                ? StatusEffectType.KNOCKBACK 
                : StatusEffectType.NONE;
        }

        public override BaseStatusEffect Create()
        {
            return new TriggerStatusEffect(this);
        }
    }
}
