/*
 * Asset that builds a DamageDealerSequence. Create adds the sequence component and one child
 * dealer per non-null config, all on the same GameObject and in config order. CollectDamageConfigs
 * recurses into each child config, so damage configs from nested sequences are gathered as well.
 */
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Base
{
    [CreateAssetMenu(fileName = "DamageDealerSequenceConfig", menuName = "Weapons/DamageDealers/Sequence/DamageDealerSequenceConfig")]
    public class DamageDealerSequenceConfig : BaseDamageDealerConfig
    {
        [NestedScriptableObject]
        [SerializeField] private BaseDamageDealerConfig[] m_configs;

        public override BaseDamageDealer Create(GameObject gameObject)
        {
            DamageDealerSequence sequence = gameObject.AddComponent<DamageDealerSequence>();
            List<BaseDamageDealer> children = new List<BaseDamageDealer>(m_configs.Length);
            for (int i = 0; i < m_configs.Length; i++)
            {
                BaseDamageDealerConfig dealerConfig = m_configs[i];
                // Null or destroyed slots are skipped, so the children array can be shorter than
                // m_configs.
                if (!dealerConfig)
                {
                    continue;
                }

                children.Add(dealerConfig.Create(gameObject));
            }

            sequence.SetChildren(children.ToArray());

            return sequence;
        }

        public override void CollectDamageConfigs<T>(ref List<T> configs)
        {
            for (int i = 0; i < m_configs.Length; i++)
            {
                if (!m_configs[i])
                {
                    continue;
                }
                
                m_configs[i].CollectDamageConfigs(ref configs);
            }
        }

        /// <summary>
        /// Only defers to the base; the sequence has no derived data to rebuild.
        /// </summary>
        public override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();
        }
    }
}
