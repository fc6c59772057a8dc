/*
 * Applies a status effect from the config to the skill's own owner each time it executes.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Damages.Base;

namespace Game.Combat.Scripts.Skills
{
    public class CombatStatsPassiveSkill : BasePassiveSkill<CombatStatsPassiveSkillConfig>
    {
        public CombatStatsPassiveSkill(CombatStatsPassiveSkillConfig config) : base(config)
        {
        }

        public override bool Execute()
        {
            // The effect is built for this skill, then applied through a handler aimed at the
            // owner's damageable at its current position. The handler goes back to the pool
            // afterwards. Returning false ends the skill after this single call.
            var effectDamage = Config.EffectDamageConfig.Create(this);
            var receiver = Owner.Value.Damageable;
            var receiverPoint = receiver.transform.position;
            var skillDamageHandler = Owner.Value.GetDamageHandler().ApplyDealTo(this, receiver, receiverPoint);
            effectDamage.Apply(skillDamageHandler);
            DamageHandlerPool.DestroyPush(skillDamageHandler);
            ResetCooldown();
            
            return false;
        }
    }
}
