/*
 * Asset config for DisallowStatusEffectDamage, holding the nested disallow effect config.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    /// <summary>
    /// The menu path becomes Weapons/Damages/DisallowStatusEffectDamageConfig, because
    /// nameof(Damages) yields the namespace's last segment.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(DisallowStatusEffectDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(DisallowStatusEffectDamageConfig))]
    public class DisallowStatusEffectDamageConfig : BaseStatusEffectDamageConfig<DisallowStatusEffectConfig>
    {
        #region Methods

        /// <summary>
        /// Each call returns a new DisallowStatusEffectDamage over this config; source is not read.
        /// </summary>
        public override BaseDamage Create(IDamageSource source)
            => new DisallowStatusEffectDamage(this);
        #endregion
    }
}
