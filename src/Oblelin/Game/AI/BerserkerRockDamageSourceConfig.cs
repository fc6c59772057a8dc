/*
 * Asset for the berserker's thrown rock. Speed and TrajectoryHeight drive the aimed and arc throws
 * in BerserkerRockDamageSource. AOEPrefab and AOELifetime define the landing marker. The delay
 * range, rock count, cone angle, cone distances and rock radius are exposed for other code to
 * read. Create builds the source through the base generic helper, using this config's types.
 */
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using UnityEngine;


namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "BerserkerRockDamageSourceConfig", menuName = "Weapons/DamageSources/Explosive/BerserkerRockDamageSourceConfig")]
	public class BerserkerRockDamageSourceConfig : BaseExplosiveConfig
	{
		[SerializeField]
		private float m_speed = 5f;
		public float Speed => m_speed;
		
		[SerializeField]
		private float m_trajectoryHeight = 2f;
		public float TrajectoryHeight => m_trajectoryHeight;
		
		[SerializeField]
		private RangeFloat m_rockDelay;
		public RangeFloat RockDelay => m_rockDelay;

		[SerializeField]
		private int m_rockCount = 1;
		public int RockCount => m_rockCount;
		
		[SerializeField]
		private GameObject m_aoePrefab;
		public GameObject AOEPrefab => m_aoePrefab;
		
		[SerializeField]
		private float m_aoeLifeTime = 1.0f;
		public float AOELifetime => m_aoeLifeTime;
		
		[SerializeField]
		private float m_angle = 45f;
		public float Angle => m_angle;
		
		[SerializeField]
		private float m_coneMinDistance = 4f;
		public float ConeMinDistance => m_coneMinDistance;

		[SerializeField]
		private float m_coneMaxDistance = 4f;
		public float ConeMaxDistance => m_coneMaxDistance;

		[SerializeField]
		private float m_rockRadius = 1f;
		public float RockRadius => m_rockRadius;

		protected override BaseDamageSource Create(ExplosiveModel model)
		{
			return Create<BerserkerRockDamageSource, BerserkerRockDamageSourceConfig>(model);
		}
	}
}
