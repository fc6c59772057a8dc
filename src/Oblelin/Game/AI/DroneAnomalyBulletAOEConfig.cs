/*
 * Asset holding an AOE blast's effects, Wwise explosion event and two phase durations, both 0.5
 * seconds by default. Create adds a DroneAnomalyBulletAOE component to the given object and binds
 * this config to it.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "DroneBulletAOEConfig", menuName = "Weapons/DamageSources/Projectiles/DroneBulletAOEConfig")]
	public class DroneAnomalyBulletAOEConfig : BaseDamageSourceConfig
	{
		[SerializeField] private SelfManagedVfxNullable m_warningVFX;
		/// <summary>
		/// Seconds between the warning effect and the collider switching on.
		/// </summary>
		[SerializeField] private float m_warningTime = 0.5f;
		[SerializeField] private SelfManagedVfxNullable m_explosionVFX;
		/// <summary>
		/// Seconds the collider stays active before the object is destroyed.
		/// </summary>
		[SerializeField] private float m_explosionTime = 0.5f;
	
		[SerializeField] private AK.Wwise.Event m_explosionEvent;
	
		public SelfManagedVfxNullable WarningVFX => m_warningVFX;
		public SelfManagedVfxNullable ExplosionVFX => m_explosionVFX;
		public float WarningTime => m_warningTime;
		public float ExplosionTime => m_explosionTime;
		public AK.Wwise.Event ExplosionEvent => m_explosionEvent;
	
		public override BaseDamageSource Create(GameObject gameObject)
		{
			var damageSource = gameObject.AddComponent<DroneAnomalyBulletAOE>();
			damageSource.Config = this;
			return damageSource;
		}
	}
}
