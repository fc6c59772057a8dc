/*
 * Passive skill that runs on each roll end event. Unless it is on cooldown, it pops a pooled
 * damage dealer from config, applies it to the owner's own damageable at the owner's position,
 * releases it and restarts the cooldown. Init sets the masks and subscribes, and Destroy
 * unsubscribes.
 */
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player;

namespace Game.Combat.Scripts.Skills
{
    public class FoundationPassiveSkill : BasePassiveSkill<FoundationPassiveSkillConfig>
    {
        public FoundationPassiveSkill(FoundationPassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            // The masks come from config and are set before the listener is added, so the first
            // roll already uses them.
            LayerMask = Config.SkillLayers;
            TargetMask = Config.SkillTargetMask;
            EventBus.AddListener(RollEvents.END, Foundation);
        }

        public override void Destroy()
        {
            base.Destroy();
            EventBus.RemoveListener(RollEvents.END, Foundation);
        }

        public override bool Execute()
        {
            return false;
        }

        private void Foundation()
        {
            if (IsCooldown)
            {
                return;
            }

            // The skill targets its own owner, not other damageables.
            var ownerDamageable = Owner.Value.Damageable;
            var damageDealer =
                ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
            damageDealer.DamageHandler = GetSkillDamageHandler();
            damageDealer.DealTo(ownerDamageable, this, Owner.Value.transform.position,
                ownerDamageable.DamageAffects);
            // The pooled dealer is returned right after a single use.
            damageDealer.Release();
            ResetCooldown();
        }
    }
}
