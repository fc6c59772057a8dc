/*
 * Passive skill that runs when the owner's damageable raises a damage-affected-ignored event. It
 * shortens the cooldown of every active skill the owner has, then restarts its own cooldown. The
 * owner's active-skill logic is looked up once at Init by the owner's hash. If none is registered
 * then, the skill never acts.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using General.DataStructures;

namespace Game.Combat.Scripts.Skills
{
	public class RollForInitiativePassiveSkill : BasePassiveSkill<RollForInitiativePassiveSkillConfig>
	{
		private BaseActiveSkillLogic m_activeSkillsLogic;

		/// <summary>
		/// Records whether the Init lookup succeeded, so the handler can return before touching the
		/// unset reference.
		/// </summary>
		private bool m_hasActiveSkillLogic;
		
		public RollForInitiativePassiveSkill(RollForInitiativePassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			
			if (Map<int, BaseActiveSkillLogic>.Contains(Owner.Value.GetHashCode()))
			{
				m_activeSkillsLogic = Map<int, BaseActiveSkillLogic>.Get(Owner.Value.GetHashCode());
				m_hasActiveSkillLogic = true;
			}

			EventBus.WithContext(Owner.Value.Damageable).AddListener<AffectedDamageEventArgs>(DamageEvent.DAMAGE_AFFECTED_IGNORED, RollForInitiative);
		}
		
		public override void Destroy()
		{
			base.Destroy();
			EventBus.WithContext(Owner.Value.Damageable).RemoveListener<AffectedDamageEventArgs>(DamageEvent.DAMAGE_AFFECTED_IGNORED, RollForInitiative);
		}
		
		public override bool Execute()
		{
			return false;
		}
		
		private void RollForInitiative(AffectedDamageEventArgs args)
		{
			if (IsCooldown || !m_hasActiveSkillLogic)
			{
				return;
			}
			
			// The same bonus goes to each active skill; for example, a bonus of 2 cuts each of
			// three active cooldowns by 2.
			float cooldownBonus = SkillUtils.Calculate(this, Config.CooldownBonusFormula);
			ReduceActiveSkillCooldown(cooldownBonus);
			
			ResetCooldown();
		}
		
		private void ReduceActiveSkillCooldown(float bonus)
		{
			var skills = m_activeSkillsLogic.GetSkills();
			for (var i = 0; i < skills.Count; i++)
			{
				skills[i].ReduceCooldown(bonus);
			}
		}
	}
}
