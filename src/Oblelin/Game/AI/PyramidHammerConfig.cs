/*
 * Asset with the settings for the expanding hammer shockwave: ring radius and width, AOE delay,
 * lifetime, impact height, and the lightning, AOE and hit effects. It also holds the pooled model
 * prefab and how many models to pre-create. CreateExecutor returns a PyramidHammerExecutor bound
 * to this asset.
 */
using System;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "PyramidHammerConfig", menuName = "Weapons/DamageSources/Creatures/PyramidHammerConfig")]
	public class PyramidHammerConfig : BaseDamageSourceConfig
	{
		[SerializeField] private PyramidHammerModelNullable m_model;

		public float Radius => m_radius;
		public SelfManagedVfxNullable LightningVFX => m_lightningVFX;
		public SelfManagedVfxNullable AoeVFX => m_aoeVFX;
		public SelfManagedVfxNullable HitVFX => m_hitVFX;
		public float LifeTime => m_lifeTime;
		public float AOEDelay => m_aoeDelay;
		public float RingSize => m_ringSize;
		public float ImpactHeight => m_impactHeight;
		public PyramidHammerModelNullable Model => m_model;

		public override IDamageSourceExecutor CreateExecutor()
		{
			return new PyramidHammerExecutor(this);
		}

		[Serializable]
		public class PyramidHammerModelNullable : ObjectNullable<PyramidHammerModel>
		{
			[SerializeField]
			[Min(0)]
			private int m_population;
			public int Population => m_population;
		}
		
		[SerializeField] private float m_radius = 3;
		[SerializeField] private float m_aoeDelay = 0.17f;
		[SerializeField] private float m_ringSize = .2f;
		[SerializeField] private float m_impactHeight = .9f;
		/// <summary>
		/// Defaults to 0, so the asset supplies it. The model grows the ring over this many seconds
		/// and then releases itself.
		/// </summary>
		[SerializeField] private float m_lifeTime;
		[SerializeField] private SelfManagedVfxNullable m_lightningVFX;
		[SerializeField] private SelfManagedVfxNullable m_aoeVFX;
		[SerializeField] private SelfManagedVfxNullable m_hitVFX;
	}
}
