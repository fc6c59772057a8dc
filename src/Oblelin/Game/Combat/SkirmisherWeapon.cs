/*
 * Gives a skirmisher creature a self-explosion: Init attaches an explosion damage dealer to the
 * owner's object, and Enable, Disable and Destroy do nothing. Explode spawns an explosion field at
 * the owner's position plus an offset, sets its masks and handler, enables it and posts the
 * explode event on it. It then deals damage directly to each collider within the configured radius
 * that matches the layer mask.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.Combat
{
	public class SkirmisherWeapon : BaseWeapon<SkirmisherWeaponConfig>
	{
		private BaseDamageDealer m_explosionDamageDealer;

		public SkirmisherWeapon(SkirmisherWeaponConfig config) : base(config) { }

		public override void Destroy() { }
		public override void Disable() { }
		public override void Enable() { }

		public override void Init()
		{
			var player = Owner.Value;
			// Created once on the owner's object; Explode reuses it.
			m_explosionDamageDealer = Config.ExplosionDamageDealerConfig.Create(player.gameObject);
		}

		public void Explode()
		{
			var explosionFieldSource = Config.ExplosionFieldSourceConfig.Create();
			explosionFieldSource.Owner = Owner;

			explosionFieldSource.LayerMask = LayerMask;
			explosionFieldSource.TargetMask = TargetMask;
			explosionFieldSource.transform.position = Owner.Value.transform.position + Config.VFXOffset;
			explosionFieldSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
		
			explosionFieldSource.Init();
			explosionFieldSource.Enable();

			// The handler is read from the owner on every explosion, so current damage settings
			// apply.
			m_explosionDamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
			Config.ExplodeEvent.Post(explosionFieldSource.gameObject);
			// Each collider found counts as a separate target, and the owner's position is passed
			// as the hit point.
			var colliders = Physics.OverlapSphere(Owner.Value.transform.position, Config.ExplosionRadius, LayerMask);
			for (int i = 0; i < colliders.Length; i++)
			{
				m_explosionDamageDealer.DealTo(colliders[i], this, Owner.Value.transform.position);
			}
		}
	}
}
