/*
 * Base config for executor damage dealers. It holds the damage configs they apply and a list of
 * affect type names to ignore, which are resolved into a Type set after each deserialization for
 * fast lookup.
 */
using System;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Base
{
    public abstract class BaseDamageDealerExecutorConfig : BaseDamageDealerConfig
    {
        [SerializeField]
        [NestedScriptableObject]
        private BaseDamageConfig[] m_damageConfigs = Array.Empty<BaseDamageConfig>();
        
        [SerializeField] private string[] m_ignoreAffectTypes = Array.Empty<string>();

        private HashSet<Type> m_ignoreAffectTypeSet;

        public BaseDamageConfig[] DamageConfigs => m_damageConfigs;
        public HashSet<Type> IgnoreAffectTypeSet => m_ignoreAffectTypeSet;

        public override void CollectDamageConfigs<T>(ref List<T> configs)
        {
            // Null or destroyed entries (through Unity's bool conversion) and configs that are not
            // of type T are skipped; matches are appended to the caller's list.
            for (int i = 0; i < DamageConfigs.Length; i++)
            {
                if (!DamageConfigs[i])
                {
                    continue;
                }

                if (!(DamageConfigs[i] is T typedConfig))
                {
                    continue;
                }

                configs.Add(typedConfig);
            }
        }

        public override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();
            
            // The set is rebuilt from scratch on every deserialization, so it follows the
            // serialized names as loaded.
            m_ignoreAffectTypeSet = new HashSet<Type>();
            for (int i = 0; i < m_ignoreAffectTypes.Length; i++)
            {
                Type type = Type.GetType(m_ignoreAffectTypes[i]);
                m_ignoreAffectTypeSet.Add(type);
            }
        }
    }
}
