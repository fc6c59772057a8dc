/*
 * Buff config asset for shields: it pairs an attribute with a formula through AttributeFormula and
 * creates ShieldStatusEffect instances bound to itself.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    [CreateAssetMenu(fileName = "ShieldStatusEffectConfig", menuName = "Skills/StatusEffects/ShieldStatusEffectConfig", order = 0)]
    public class ShieldStatusEffectConfig : BaseBuffStatusEffectConfig
    {
        /// <summary>
        /// Defaults to SHIELD for new assets but stays serialized, so an asset can store another
        /// type.
        /// </summary>
        [SerializeField] 
        private StatusEffectType m_statusEffectType = StatusEffectType.SHIELD;
        
        [SerializeField]
        private AttributeFormula m_attributeFormula;

        public override StatusEffectType StatusEffectType
            => m_statusEffectType;

        public AttributeFormula AttributeFormula => m_attributeFormula;

        public override BaseStatusEffect Create()
        {
            return new ShieldStatusEffect(this);
        }
    }
}
