/*
 * Applies a status effect that changes the target's combat stats. For each stat entry in the
 * effect config, it computes a value from that entry's attribute formula and files it under either
 * additive values or multipliers. It then derives the effect's duration, detaches any effect
 * placed by the same config and owner, and initializes and attaches the new one.
 */
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Sirenix.OdinInspector;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class CombatStatsStatusEffectDamage : BaseStatusEffectDamage<CombatStatsStatusEffectConfig, CombatStatsStatusEffect>
    {
        #region Constructors

        public CombatStatsStatusEffectDamage(CombatStatsStatusEffectDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            var damageable = damageHandler.Damageable;
            var damageSource = damageHandler.DamageSource;
            var effect = Create(damageSource);

            foreach (var statData in Config.EffectConfig.StatsDataList)
            {
                // Each entry gets a fresh copy that starts from default damage before its own
                // formula and attribute are applied.
                var multiplier = damageHandler.Copy().ApplyDamageDefault()
                    .ApplyAttributeFormula(statData.MultiplierFormula, statData.Attribute)
                    .CalculateAttributeFormula();
                    
                var stat = new CombatStatsComponent
                {
                    [statData.Stat] = multiplier,
                };
                // An entry whose type matches neither case is skipped and adds nothing to the
                // effect.
                switch (statData.Type)
                {
                    case StatDataType.Value:
                        effect.Value.Add(stat);
                        break;
                    case StatDataType.Multiplier:
                        effect.Multiplier.Add(stat);
                        break;
                }
            }
            
            var handler = damageHandler.Copy();
            // The effect's starting Duration feeds CalculateStatusEffectDuration together with the
            // status type, group type and target.
            var duration = handler.ApplyDamage(effect.Duration)
                .ApplyStatusEffectType(Config.EffectConfig.StatusEffectType)
                .ApplyStatusEffectGroupType(Config.EffectConfig.GroupType)
                .ApplyDamageable(damageHandler.Damageable)
                .CalculateStatusEffectDuration();

            effect.Duration = duration;

            // Keyed by config instance ID and owner hash, so a repeat hit from the same config and
            // owner detaches the earlier effect before the new one attaches.
            if (damageable.CombatStatsStatusEffects.TryGet(Config.EffectConfig.GetInstanceID(), damageSource.Owner.GetHashCode(),
                    out var currentStatusEffect))
            {
                damageable.Deattach(currentStatusEffect);
            }

            effect.Init();
            damageable.Attach(handler, effect);
            // The copy is pooled only after Attach has taken it.
            DamageHandlerPool.DestroyPush(handler);
        }
        #endregion
    }
}
