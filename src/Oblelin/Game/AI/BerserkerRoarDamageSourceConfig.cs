/*
 * Asset for the roar damage source. It holds the friendly layer and target masks used for the
 * roar's friendly pass, and a radius of 15 by default that the source copies in its Init. Create
 * adds a BerserkerRoarDamageSource to the GameObject and links it back to this asset.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;


namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "BerserkerRoarDamageSourceConfig", menuName = "Weapons/DamageSources/Creatures/BerserkerRoarDamageSourceConfig")]
	public class BerserkerRoarDamageSourceConfig : BaseDamageSourceConfig
	{
		[SerializeField]
		private LayerMask m_friendlyLayerMask;
		public LayerMask FriendlyLayerMask => m_friendlyLayerMask;
		
		[SerializeField]
		private TargetBitMask m_friendlyTargetBitMask;
		public TargetBitMask FriendlyTargetBitMask => m_friendlyTargetBitMask;
		
		[SerializeField]
		private float m_radius = 15f;
		public float Radius => m_radius;

		public override BaseDamageSource Create(GameObject gameObject)
		{
			BerserkerRoarDamageSource damageSource = gameObject.AddComponent<BerserkerRoarDamageSource>();
			damageSource.Config = this;

			return damageSource;
		}
	}
}
