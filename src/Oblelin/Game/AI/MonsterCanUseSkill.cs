/*
 * Conditional that asks this object's AIFunctionAgent whether the skill with id m_skillId can be
 * used.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat.HyperCube;
using UnityEngine;

namespace Oblelin.Game.AI {

	[TaskCategory("Monster/Skills")]
	public class MonsterCanUseSkill : Conditional
	{
		[SerializeField]
		private string m_skillId;

		private AIFunctionAgent m_aiFuncAgent;

		public override void OnAwake()
		{
			m_aiFuncAgent = GetComponent<AIFunctionAgent>();
		}

		public override TaskStatus OnUpdate()
		{
			// A missing agent fails instead of throwing.
			if (m_aiFuncAgent == null) return TaskStatus.Failure;

			if (m_aiFuncAgent.CanUseSkill(m_skillId))
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
