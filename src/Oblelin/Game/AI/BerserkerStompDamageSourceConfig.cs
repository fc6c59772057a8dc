/*
 * Asset for the stomp damage source, holding the curve that maps a stomp count to a damage
 * multiplier. Create adds a BerserkerStompDamageSource to the GameObject and links it back to this
 * asset.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;


namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "BerserkerStompDamageSourceConfig", menuName = "Weapons/DamageSources/Creatures/BerserkerStompDamageSourceConfig")]
	public class BerserkerStompDamageSourceConfig : BaseDamageSourceConfig
	{
		[SerializeField]
		private AnimationCurve m_stompMultiplierCurve;
		public AnimationCurve StompMultiplierCuve => m_stompMultiplierCurve;

		public override BaseDamageSource Create(GameObject gameObject)
		{
			BerserkerStompDamageSource damageSource = gameObject.AddComponent<BerserkerStompDamageSource>();
			damageSource.Config = this;

			return damageSource;
		}
	}
}
