/*
 * Asset config for TriggerStatusEffectDamage, holding the nested trigger effect config.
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
    /// CreateAssetMenu places this config under Weapons/Damages in the create menu.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(TriggerStatusEffectDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(TriggerStatusEffectDamageConfig))]
    public class TriggerStatusEffectDamageConfig : BaseStatusEffectDamageConfig<TriggerStatusEffectConfig>
    {
        #region Methods

        /// <summary>
        /// Returns a new TriggerStatusEffectDamage around this config; the source argument is
        /// unused.
        /// </summary>
        public override BaseDamage Create(IDamageSource source)
            => new TriggerStatusEffectDamage(this);
        #endregion
    }
}
