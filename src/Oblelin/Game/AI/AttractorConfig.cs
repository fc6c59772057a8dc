/*
 * Holds designer-set tuning for an attractor damage source: pull radius, lifetime, force with its
 * curve over time, drag exponent, a pooled model reference and the overlap layer mask.
 * AttractorModel reads these values every frame while pulling targets. CreateExecutor hands this
 * asset to a new AttractorExecutor, which spawns the models.
 */
using System;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "AttractorConfig",
		menuName = "Weapons/DamageSources/AttractorConfig")]
	public class AttractorConfig : BaseDamageSourceConfig
	{
		/// <summary>
		/// Model reference for the pool, with a non-negative population value stored beside it.
		/// </summary>
		[Serializable]
		public class AttractorNullable : ObjectNullable<AttractorModel>
		{
			[SerializeField] [Min(0)] private int m_population;
			public int Population => m_population;
		}

		[SerializeField] private float m_radius = 20f;
		[SerializeField] private float m_duration = 0.5f;
		[SerializeField] private float m_force = 20f;
		/// <summary>
		/// Exponent in AttractorModel's distance damping: at half the radius, a value of 0.1 keeps
		/// only about 7% of a step.
		/// </summary>
		[SerializeField] private float m_drag = 0.1f;
		/// <summary>
		/// Sampled with each target's pull time divided by Duration, clamped to 0..1.
		/// </summary>
		[SerializeField] private AnimationCurve m_forceCurve;
		[SerializeField] private AttractorNullable m_model;
		[SerializeField] private LayerMask m_mask;

		public float Radius => m_radius;
		public float Duration => m_duration;
		public float Force => m_force;

		public AnimationCurve ForceCurve => m_forceCurve;
		public AttractorNullable Model => m_model;
		public float Drag => m_drag;
		public LayerMask Mask => m_mask;


		public override BaseDamageSource Create(GameObject gameObject)
		{
			throw new NotImplementedException();
		}

		public override IDamageSourceExecutor CreateExecutor()
		{
			return new AttractorExecutor(this);
		}
	}
}
