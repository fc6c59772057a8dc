/*
 * Debuff config asset naming the action type its effect holds, plus a serialized status type;
 * Create returns a new DisallowStatusEffect bound to this asset.
 */
using Oblelin.Engine.Events;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    [CreateAssetMenu(fileName = "DisallowStatusEffectConfig", menuName = "Skills/StatusEffects/DisallowStatusEffectConfig", order = 0)]
    public class DisallowStatusEffectConfig : BaseDebuffStatusEffectConfig
    {
        [SerializeField] 
        private StatusEffectType m_statusEffectType;

        [SerializeField] 
        private ActionType m_status;
        
        public ActionType Status => m_status;
        
        public override StatusEffectType StatusEffectType => m_statusEffectType;

        /// <summary>
        /// Derives the status type from the action, overwriting whatever was serialized: STUN maps
        /// to StatusEffectType.STUN and every other action to NONE.
        /// </summary>
        private void OnActionTypeChanged()
        {
            m_statusEffectType = m_status == ActionType.STUN ? StatusEffectType.STUN : StatusEffectType.NONE;
        }

        public override BaseStatusEffect Create()
        {
            return new DisallowStatusEffect(this);
        }
    }
}
