/*
 * Holds inspector-tuned AI targeting values: a detection angle clamped to 0–360 with a default of
 * 360, an aggro range of 10 and an aggro-lost range of 20. When an entity is built, it copies them
 * into a new AICombatSettingsComponent on that entity.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Character
{
	public class AICombatSettingsConfig : IEntityComponentConfig
	{
		public float TargetDetectionAngle => m_targetDetectionAngle;
		public float AggroRange => m_aggroRange;
		public float AggroLostRange => m_aggroLostRange;

		[SerializeField, Range(0.0f, 360.0f)]
		private float m_targetDetectionAngle = 360.0f;
		[SerializeField]
		private float m_aggroRange = 10f;
		[SerializeField]
		private float m_aggroLostRange = 20f;

		public void AddComponentData(EntityManager entityManager, Entity entity)
		{
			entityManager.AddComponentData(entity, new AICombatSettingsComponent()
			{
				AggroLostRange = m_aggroLostRange,
				AggroRange = m_aggroRange,
				TargetDetectionAngle = m_targetDetectionAngle
			});
		}
	}
}
