/*
 * Configs for status-effect damages: a non-generic base shared by all of them, and a generic one
 * that holds the nested effect config.
 */
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Sirenix.Serialization;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages.Base
{
    public abstract class BaseStatusEffectDamageConfig : BaseDamageConfig
    {
    }
    
    public abstract class BaseStatusEffectDamageConfig<T> : BaseStatusEffectDamageConfig where T : BaseStatusEffectConfig
    {
        #region Fields

        /// <summary>
        /// The T config that BaseStatusEffectDamage.Create builds each effect from.
        /// </summary>
        [SerializeField]
        [NestedScriptableObject]
        private T m_effectConfig;

        #endregion

        #region Properties

        public T EffectConfig => m_effectConfig;

        #endregion
    }
}
