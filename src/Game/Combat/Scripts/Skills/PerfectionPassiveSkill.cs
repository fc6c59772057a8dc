/*
 * Passive skill that attaches a configured damage affect to the damage the owner deals, and heals
 * the owner on critical hits outside cooldown. Init attaches the affect and subscribes to the
 * owner's deal-damage event. Destroy detaches the same stored instance and unsubscribes.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;

namespace Game.Combat.Scripts.Skills
{
	public class PerfectionPassiveSkill : BasePassiveSkill<PerfectionPassiveSkillConfig>
	{
		private BaseDamageAffect m_affect;

		public PerfectionPassiveSkill(PerfectionPassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			m_affect = Config.Affect.GetCopy();
			Owner.Value.Damageable.AttachDealingAffect(m_affect);
			EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Perfection);
		}

		public override void Destroy()
		{
			base.Destroy();
			Owner.Value.Damageable.DeattachDealingAffect(m_affect);
			EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Perfection);
		}

		private void Perfection(BaseDamageEventArgs args)
		{
			if (IsCooldown)
			{
				return;
			}

			// Non-critical hits return before the cooldown resets, so they do not use up the
			// window.
			if (!args.Critical)
			{
				return;
			}

			// The formula gives a fraction of max health: for example, 0.1 with max health 500
			// heals 50.
			float healAmount = SkillUtils.Calculate(this, Config.HealingFormula) * Owner.Value.HealthLogic.MaxValue;
			Owner.Value.Damageable.Heal(healAmount);
			ResetCooldown();
		}

		public override bool Execute()
		{
			return false;
		}
	}
}
