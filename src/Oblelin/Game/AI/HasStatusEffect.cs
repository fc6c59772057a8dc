/*
 * Conditional that succeeds when the damageable's StatusEffectTypeProvider finds an entry for the
 * configured status effect type.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class HasStatusEffect : CharacterConditional<BaseCharacterLogic>
	{
		[SerializeField]
		private StatusEffectType m_statusEffectType;
		private BaseDamageable m_damageable;

		public override void OnAwake()
		{
			base.OnAwake();
			// Cached once on awake, so a later change of Character.Damageable is not seen.
			m_damageable = Character.Damageable;
		}
		
		public override TaskStatus OnUpdate()
		{
			// Only whether TryGet finds an entry matters; the value it returns is discarded.
			if (m_damageable.StatusEffectTypeProvider.TryGet(m_statusEffectType, out var ignored))
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}
	}
}
