/*
 * Behavior-tree action that deals a fixed m_damage to a BaseDamageable looked up once, in OnAwake,
 * on the shared target object or the default object. It succeeds each time it runs and fails if no
 * such component was found.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	using Action = BehaviorDesigner.Runtime.Tasks.Action;
	
	public class DealDamage : Action
	{
		[SerializeField] private float m_damage;
		[SerializeField] private SharedGameObject m_target;
		
		BaseDamageable m_damageable;
		
		public override void OnAwake()
		{
			base.OnAwake();
			
			m_damageable = GetDefaultGameObject(m_target.Value).GetComponent<BaseDamageable>();
		}

		public override TaskStatus OnUpdate()
		{
			if (m_damageable == null)
			{
				return TaskStatus.Failure;
			}
			
			m_damageable.Damage(m_damage);
			
			return TaskStatus.Success;
		}
	}
}
