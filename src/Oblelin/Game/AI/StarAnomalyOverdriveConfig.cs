using Game.Combat.Scripts.Weapons_New.DamageSources;

using UnityEngine;


namespace Oblelin.Game.AI
{
	/// <summary>
	/// The attribute is placed ahead of the doc comment, so tools may not attach that summary to
	/// the class.
	/// </summary>
	[CreateAssetMenu(fileName = "StarAnomalyOverdriveDamageSourceConfig", menuName = "Weapons/DamageSources/Anomalies/StarAnomalyOverdriveDamageSourceConfig", order = 0)]
	/// <summary>
	/// Configuration for Star Anomaly's overdrive damage source that uses a circular collision area.
	/// Determines damage radius and duration characteristics of the star's powerful overdrive attack.
	/// </summary>
	public class StarAnomalyOverdriveConfig : BaseDamageSourceConfig
	{
		/// <summary>
		/// Length of time that the overdrive attack remains active, affecting how long targets can be hit.
		/// </summary>
		[SerializeField] private float m_duration = 1f;
		/// <summary>
		/// Radius of the circular damage area around the star that determines targets on which the overdrive attack can hit.
		/// </summary>
		[SerializeField] private float m_radius = 3f;
		/// <summary>
		/// Gets the length of time the overdrive attack remains active.
		/// </summary>
		public float Duration => m_duration;

		/// <summary>
		/// Gets the circular radius of the overdrive's attack area.
		/// </summary>
		public float Radius => m_radius;
		/// <summary>
		/// Creates a new star anomaly overdrive damage source and attaches it to the specified GameObject.
		/// </summary>
		/// <param name="gameObject">The GameObject to add the damage source component to.</param>
		/// <returns>The newly created StarAnomalyOverdriveDamageSource component.</returns>
		public override BaseDamageSource Create(GameObject gameObject)
		{
			// The overdrive model must supply the SphereCollider that Init resizes.
			var bullet = gameObject.AddComponent<StarAnomalyOverdriveDamageSource>();
			bullet.Config = this;
			return bullet;
		}
	}
}
