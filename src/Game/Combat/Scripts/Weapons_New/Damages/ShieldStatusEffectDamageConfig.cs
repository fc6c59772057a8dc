/*
 * Asset config for ShieldStatusEffectDamage; its nested effect config supplies the attribute
 * formula, status type and group that the damage reads.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using CharacterAttribute = Oblelin.Game.Character.CharacterAttribute;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(ShieldStatusEffectDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(ShieldStatusEffectDamageConfig))]
    public class ShieldStatusEffectDamageConfig : BaseStatusEffectDamageConfig<ShieldStatusEffectConfig>
    {
        #region Methods

        /// <summary>
        /// Each call builds a new ShieldStatusEffectDamage over this config, ignoring source.
        /// </summary>
        public override BaseDamage Create(IDamageSource source)
            => new ShieldStatusEffectDamage(this);
        #endregion
    }
}
