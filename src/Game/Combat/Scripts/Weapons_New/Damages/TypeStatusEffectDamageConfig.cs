/*
 * Asset config for TypeStatusEffectDamage, holding the nested type effect config it builds effects
 * from.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Sirenix.Serialization;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(TypeStatusEffectDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(TypeStatusEffectDamageConfig))]
    public class TypeStatusEffectDamageConfig : BaseStatusEffectDamageConfig<TypeStatusEffectConfig>
    {
        #region Methods

        /// <summary>
        /// Returns a new TypeStatusEffectDamage over this config; source is not read.
        /// </summary>
        public override BaseDamage Create(IDamageSource source) 
            => new TypeStatusEffectDamage(this);

        #endregion
    }
}
