/*
 * Asset for RandomCanceledModifier. Create builds the wrapped dealer from the nested executor
 * config on the same GameObject, then adds the modifier and links the two. CollectDamageConfigs
 * forwards to the nested config.
 */
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Modifiers
{
    [CreateAssetMenu(fileName = "RandomCanceledDamageModifierConfig", menuName = "Weapons/DamageDealers/Modifiers/RandomCanceledDamageModifierConfig")]
    public class RandomCanceledModifierConfig : BaseDamageDealerModifierConfig
    {
        [NestedScriptableObject]
        [SerializeField] private BaseDamageDealerExecutorConfig m_damageDealerConfig;
        /// <summary>
        /// Formula whose result the modifier uses as the chance that a call goes through.
        /// </summary>
        [SerializeField] private AttributeFormula m_attributeFormula;

        public AttributeFormula AttributeFormula => m_attributeFormula;
        
        public override BaseDamageDealer Create(GameObject gameObject)
        {
            RandomCanceledModifier component = gameObject.AddComponent<RandomCanceledModifier>();
            component.DamageDealer = m_damageDealerConfig.Create(gameObject);
            component.Config = this;
            return component;
        }

        public override void CollectDamageConfigs<T>(ref List<T> configs)
        {
            // UnityEngine.Object's bool conversion makes this true when the nested config is
            // missing or destroyed, and then nothing is collected.
            if (m_damageDealerConfig == false)
            {
                return;
            }
            
            m_damageDealerConfig.CollectDamageConfigs(ref configs);
        }
    }
}
