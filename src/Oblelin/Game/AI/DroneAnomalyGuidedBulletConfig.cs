/*
 * Extends the proxy bullet config with impact effects, Wwise hit and fly events, the AOE prefab
 * and its configs, and steering tuning for the guided bullet. Create adds a
 * DroneAnomalyGuidedBullet to the given object and binds this config to it.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "DroneAnomalyGuidedBulletConfig", menuName = "Weapons/DamageSources/Projectiles/DroneAnomalyGuidedBulletConfig")]
	public class DroneAnomalyGuidedBulletConfig : ProxyBulletConfig
	{
		[SerializeField] private float m_impactEffectLifeTime = 1.0f;
		[SerializeField] private SelfManagedVfxNullable m_impactVFX;
		
		[SerializeField] private AK.Wwise.Event m_hitEvent;
		[SerializeField] private AK.Wwise.Event m_flyEvent;

		/// <summary>
		/// The blast's source config, dealer config and prefab are used together in the bullet's
		/// Impact.
		/// </summary>
		[SerializeField] private DroneAnomalyBulletAOEConfig m_aoeConfig;
		[SerializeField] private BaseDamageDealerConfig m_aoeDamageDealerConfig;
		[SerializeField] private GameObject m_aoe;
		/// <summary>
		/// Initial speed given to the bullet toward its ascent waypoint when it is enabled.
		/// </summary>
		[SerializeField] private float m_initialForce = 10.0f;
		/// <summary>
		/// Upper limit on how much the velocity can change in a single frame.
		/// </summary>
		[SerializeField] private float m_force = 5.0f;
		[SerializeField] private float m_radiusAroundTarget = 2.0f;
		/// <summary>
		/// Lower bound on the launch-to-target distance that scales the ascent waypoint.
		/// </summary>
		[SerializeField] private float m_minDistance = 5.0f;
		
		public float Force => m_force;
		public float IntialForce => m_initialForce;
		public SelfManagedVfxNullable ImpactVFX => m_impactVFX;
		public float ImpactEffectLifeTime => m_impactEffectLifeTime;
		public float RadiusAroundTarget => m_radiusAroundTarget;
		
		public DroneAnomalyBulletAOEConfig AOEConfig => m_aoeConfig;
		public BaseDamageDealerConfig AOEDamageDealerConfig => m_aoeDamageDealerConfig;
		public AK.Wwise.Event HitEvent => m_hitEvent;
		public AK.Wwise.Event FlyEvent => m_flyEvent;
		public GameObject AOE => m_aoe;
		public float MinDistance => m_minDistance;
		
		public override BaseDamageSource Create(GameObject gameObject)
		{
			var damageSource = gameObject.AddComponent<DroneAnomalyGuidedBullet>();
			damageSource.Config = this;
			return damageSource;
		}
	}
}
