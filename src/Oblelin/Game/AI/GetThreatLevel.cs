/*
 * Caches this object's ThreatManager in OnAwake and copies its maximum threat level into a shared
 * float each tick.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class GetThreatLevel : BehaviorDesigner.Runtime.Tasks.Action
	{
		[SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_threatLevel;

		private ThreatManager m_threatManager;

		public override void OnAwake()
		{
			m_threatManager = GetComponent<ThreatManager>();
		}

		public override TaskStatus OnUpdate()
		{
			m_threatLevel.Value = m_threatManager.GetMaxThreatLevel();
			return TaskStatus.Success;
		}
	}
}
