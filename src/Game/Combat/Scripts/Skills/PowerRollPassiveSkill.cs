/*
 * Passive skill that lowers the owner's roll cooldown multiplier by a formula value. It also sets
 * a power-roll flag on the owner's animation logic when one is registered under the owner's hash.
 * Init applies the reduction at once and again on each initial-stats update. Destroy unsubscribes,
 * clears the flag and adds back the last computed reduction.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class PowerRollPassiveSkill : BasePassiveSkill<PowerRollPassiveSkillConfig>
	{
		private float m_cooldownReduction;
		
		private PlayerAnimationLogic m_animationLogic;
		
		public PowerRollPassiveSkill(PowerRollPassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			OnInitialStatsUpdated(Owner.Value);
			EventBus.WithContext(Owner.Value.GetHashCode()).AddListener<BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED, OnInitialStatsUpdated);

			if (Map<int, PlayerAnimationLogic>.TryGetValue(Owner.Value.GetHashCode(), out m_animationLogic))
			{
				m_animationLogic.IsPowerRoll = true;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			EventBus.WithContext(Owner.Value.GetHashCode()).RemoveListener<BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED, OnInitialStatsUpdated);

			if (Map<int, PlayerAnimationLogic>.TryGetValue(Owner.Value.GetHashCode(), out m_animationLogic))
			{
				m_animationLogic.IsPowerRoll = false;
			}
			
			RevertInitialStats();
		}

		private void OnInitialStatsUpdated(BaseCharacterLogic characterLogic)
		{
			// The value is stored so RevertInitialStats adds back the same amount. For example, a
			// reduction of 0.2 turns a multiplier of 1.0 into 0.8, and reverting gives 1.0 again.
			m_cooldownReduction = SkillUtils.Calculate(this, Config.CooldownReduction);
			Owner.Value.InitialCombatStats[StatKey.RollCooldownMultiplier] -= m_cooldownReduction;
		}
		
		private void RevertInitialStats()
		{
			Owner.Value.InitialCombatStats[StatKey.RollCooldownMultiplier] += m_cooldownReduction;
		}

		public override bool Execute()
		{
			return false;
		}
	}
}
