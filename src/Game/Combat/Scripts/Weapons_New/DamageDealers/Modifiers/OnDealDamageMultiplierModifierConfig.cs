/*
 * Asset for OnDealDamageMultiplierModifier. Create builds the wrapped dealer from the nested
 * executor config on the same GameObject, then adds the modifier and links the two.
 * CollectDamageConfigs passes the query on to that nested config.
 */
using System.Collections.Generic;
using Oblelin.Engine.AnimationCurves;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Modifiers
{
    [CreateAssetMenu(fileName = "OnDealDamageMultiplierModifierConfig", menuName = "Weapons/DamageDealers/Modifiers/OnDealDamageMultiplierModifierConfig")]
    public class OnDealDamageMultiplierModifierConfig : BaseDamageDealerModifierConfig
    {
        /// <summary>
        /// At least 1; once it exceeds 1, the modifier divides by this value less one, so the curve
        /// reaches its end on the last counted deal.
        /// </summary>
        [Min(1f)][SerializeField] private int m_maxDealToCount = 1;
        [NestedScriptableObject]
        [SerializeField] private BaseDamageDealerExecutorConfig m_damageDealerConfig;
        /// <summary>
        /// Sampled by the modifier to get the multiplier for each deal.
        /// </summary>
        [SerializeField] private NormalizedCurve m_multiplierFactorCurve;
        
        public AnimationCurve MultiplierFactorCurve => m_multiplierFactorCurve;
        public int MaxDealToCount => m_maxDealToCount;

        public override BaseDamageDealer Create(GameObject gameObject)
        {
            OnDealDamageMultiplierModifier component = gameObject.AddComponent<OnDealDamageMultiplierModifier>();
            component.DamageDealer = m_damageDealerConfig.Create(gameObject);
            component.Config = this;
            return component;
        }

        public override void CollectDamageConfigs<T>(ref List<T> configs)
        {
            // UnityEngine.Object's bool conversion makes this true for a missing or destroyed
            // config, and then nothing is added to configs.
            if (m_damageDealerConfig == false)
            {
                return;
            }
            
            m_damageDealerConfig.CollectDamageConfigs(ref configs);
        }
    }
}
