/*
 * Buff config asset whose only own setting is a serialized status type. Create wraps it in a new
 * TypeStatusEffect, which copies that type, while group and duration come from the base classes.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    [CreateAssetMenu(fileName = "TypeStatusEffectConfig", menuName = "Skills/StatusEffects/TypeStatusEffectConfig", order = 0)]
    public class TypeStatusEffectConfig : BaseBuffStatusEffectConfig
    {
        [SerializeField] 
        private StatusEffectType m_statusEffectType;

        public override StatusEffectType StatusEffectType => m_statusEffectType;

        public override BaseStatusEffect Create()
        {
            return new TypeStatusEffect(this);
        }
    }
}
