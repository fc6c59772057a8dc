using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;

using UnityEngine;


namespace Oblelin.Game.AI
{
	/// <summary>
	/// Configuration class for <see cref="SphereAnomalyWhip"/> that defines hitbox dimensions and visual effects
	/// for the Sphere Anomaly's whip attack. This configuration is used to create and customize
	/// <see cref="SphereAnomalyWhip"/> instances as damage sources.
	/// </summary>
	[CreateAssetMenu(fileName = "SphereAnomalyWhipConfig", menuName = "Weapons/Creatures/SphereAnomalyWhipConfig",
		order = 0)]
	public class SphereAnomalyWhipConfig : BaseDamageSourceConfig
	{
		/// <summary>
		/// The dimensions of the hitbox used for detecting collisions during the whip attack.
		/// Represents the size of the attack area in 3D space.
		/// </summary>
		[SerializeField] private Vector3 m_hitBoxScale = new Vector3(0.7f, 2f, 5f);

		/// <summary>
		/// The visual effect component that plays when the whip impacts a valid target.
		/// This effect is managed internally and handles its own lifetime.
		/// </summary>
		[SerializeField] private SelfManagedVfx m_impactVFX;


		/// <summary>
		/// Gets the dimensions of the hitbox used for the whip's attack area.
		/// </summary>
		public Vector3 HitBoxScale => m_hitBoxScale;

		/// <summary>
		/// Gets the visual effect that plays when the whip successfully hits a target.
		/// </summary>
		public SelfManagedVfx ImpactVFX => m_impactVFX;

		/// <summary>
		/// Creates a new instance of <see cref="SphereAnomalyWhip"/> as a component of the specified GameObject.
		/// Initializes the whip with this configuration and returns it as a <see cref="BaseDamageSource"/>.
		/// </summary>
		/// <param name="gameObject">The GameObject to add the whip component to.</param>
		/// <returns>A new instance of <see cref="SphereAnomalyWhip"/> configured with this configuration.</returns>
		public override BaseDamageSource Create(GameObject gameObject)
		{
			// The caller must still assign Owner and DamageDealer and call Init before Whip is
			// used.
			var whip = gameObject.AddComponent<SphereAnomalyWhip>();
			whip.Config = this;
			return whip;
		}
	}
}
