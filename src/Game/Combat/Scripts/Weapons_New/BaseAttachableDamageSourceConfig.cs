/*
 * Base config for damage sources that attach to a damageable, which subclasses create from that
 * damageable and an existing damage source.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.DamageSources;

namespace Game.Combat.Scripts.Weapons_New {
	public abstract class BaseAttachableDamageSourceConfig : BaseDamageSourceConfig {
		public abstract IAttachableDamageSource Create(BaseDamageable damageable, IDamageSource source);
	}
}
