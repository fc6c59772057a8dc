/*
 * Asset config for CombatStatsStatusEffectDamage; its nested effect config lists the stat entries,
 * status type and group that the damage reads.
 */
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(CombatStatsStatusEffectDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(CombatStatsStatusEffectDamageConfig))]
    public class CombatStatsStatusEffectDamageConfig : BaseStatusEffectDamageConfig<CombatStatsStatusEffectConfig>
    {
        #region Methods

        /// <summary>
        /// Ignores source and returns a new damage bound to this config.
        /// </summary>
        public override BaseDamage Create(IDamageSource source)
            => new CombatStatsStatusEffectDamage(this);
        #endregion
    }
}
