/*
 * Caches the BaseDamageable in OnAwake and copies its Health into a shared float on every tick,
 * always succeeding.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class GetHealth : BehaviorDesigner.Runtime.Tasks.Action
	{
		[SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_health;
		private BaseDamageable m_damageable;
		
		public override void OnAwake()
		{
			base.OnAwake();
			m_damageable = GetComponent<BaseDamageable>();
		}

		public override TaskStatus OnUpdate()
		{
			m_health.Value = m_damageable.Health;
			return TaskStatus.Success;
		}
	}
}
