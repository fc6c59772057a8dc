/*
 * Passive skill that listens for status effects activated in the owner's event context. When a
 * burning effect activates and the skill is off cooldown, it rolls a chance from a formula. On
 * success, it applies a pooled damage dealer to the affected damageable, releases the dealer and
 * restarts the cooldown.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.RandomUtils;

namespace Game.Combat.Scripts.Skills
{
    public class PanicPassiveSkill : BasePassiveSkill<PanicPassiveSkillConfig>
    {
        public PanicPassiveSkill(PanicPassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            // The listener is scoped to the owner's context, so only events posted with that
            // context reach Panic.
            EventBus.WithContext(Owner).AddListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, Panic);
        }

        public override void Destroy()
        {
            base.Destroy();
            EventBus.WithContext(Owner).RemoveListener<BaseStatusEffectEventArgs>(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, Panic);
        }

        public override bool Execute()
        {
            return false;
        }

        private void Panic(BaseStatusEffectEventArgs args)
        {
            if (IsCooldown)
            {
                return;
            }

            // Other effect types are ignored without using the cooldown.
            if (args.StatusEffectType != StatusEffectType.BURNING)
            {
                return;
            }

            var chance = SkillUtils.Calculate(this, Config.ChanceFormula);
            // A failed roll leaves the cooldown untouched, so the next burning activation rolls
            // again.
            if (!RandomExecuteUtils.ShouldExecute(chance))
            {
                return;
            }

            var target = args.BaseDamageable;
            var damageDealer =
                ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
            damageDealer.DamageHandler = GetSkillDamageHandler();
            // The hit position is the owner's position, not the target's.
            damageDealer.DealTo(target, this, Owner.Value.transform.position,
                target.DamageAffects);
            damageDealer.Release();

            ResetCooldown();
        }
    }
}
