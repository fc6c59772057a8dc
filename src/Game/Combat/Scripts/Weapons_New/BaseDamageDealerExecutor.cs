/*
 * Damage dealer that runs every damage config from its executor config against a target.
 * Damageables of the BaseDDamageable kind get one explosion instead. Its values are the largest
 * min and max across the explosion configs, rolled at random. Other targets are checked for mask
 * and death. They are then hit through a copy of the dealer's DamageHandler with dealing and
 * receiving affects applied. Each config is applied in turn until the target dies.
 */
using Oblelin.Game.AI;
using Fracturing;
using UnityEngine;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using System.Collections.Generic;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Base;

namespace Game.Combat.Scripts.Weapons_New {
	public abstract class BaseDamageDealerExecutor<T> : BaseDamageDealer<T>
		where T : BaseDamageDealerExecutorConfig {
		/// <summary>
		/// Static fields of a generic class exist once for each closed type T, so every executor
		/// with the same config type shares this buffer and hit set.
		/// </summary>
		protected static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(MAX_COLLISION_COUNT);
		protected static readonly HashSet<BaseDamageable> HITS = new HashSet<BaseDamageable>();

		/// <summary>
		/// A const is fixed when compiled, so the static initializer above can use it even though
		/// it is declared later.
		/// </summary>
		private const int MAX_COLLISION_COUNT = 32;

		/// <summary>
		/// Damage, force, radius and upwards modifier take the largest min and max over all
		/// explosion configs. With no explosion configs every value is 0. Example: ranges 10–20
		/// and 15–18 give a damage roll between 15 and 20.
		/// </summary>
		protected (float damage, float force, float radius, float upwardsModifier) CollectExplosionData() {
			var configs = Config.DamageConfigs;
			float minDamage = 0.0F, maxDamage = 0.0F;
			float minForce = 0.0F, maxForce = 0.0F;
			float minRadius = 0.0F, maxRadius = 0.0F;
			float minUpwardsModifier = 0.0F, maxUpwardsModifier = 0.0F;

			for (var i = 0; i < configs.Length; i++) {
				if (configs[i] is BaseExplosionDamageConfig explosionDamageConfig) {
					minDamage = Mathf.Max(minDamage, explosionDamageConfig.ExplosionData.MinDamage);
					maxDamage = Mathf.Max(maxDamage, explosionDamageConfig.ExplosionData.MaxDamage);

					minForce = Mathf.Max(minForce, explosionDamageConfig.ExplosionData.MinForce);
					maxForce = Mathf.Max(maxForce, explosionDamageConfig.ExplosionData.MaxForce);

					minRadius = Mathf.Max(minRadius, explosionDamageConfig.ExplosionData.MinRadius);
					maxRadius = Mathf.Max(maxRadius, explosionDamageConfig.ExplosionData.MaxRadius);

					minUpwardsModifier = Mathf.Max(minUpwardsModifier, explosionDamageConfig.ExplosionData.MinUpwardsModifier);
					maxUpwardsModifier = Mathf.Max(maxUpwardsModifier, explosionDamageConfig.ExplosionData.MaxUpwardsModifier);
				}
			}

			// Each of the four values is rolled on its own; with no explosion configs every range
			// is 0 to 0, so the result is all zeros.
			return new
			(
				Random.Range(minDamage, maxDamage),
				Random.Range(minForce, maxForce),
				Random.Range(minRadius, maxRadius),
				Random.Range(minUpwardsModifier, maxUpwardsModifier)
			);
		}

		/// <summary>
		/// Damageables of the BaseDDamageable kind get a mask check but no death check, and the
		/// explosion lands only if the rolled damage and radius are both above 0. That branch
		/// returns FAILURE_NO_DAMAGEABLE whether or not damage landed. Other targets use the
		/// affects registered for the collider, not the damageable's DamageAffects.
		/// </summary>
		public override Result DealTo(Collider to, IDamageSource source, Vector3 hitPoint) {
			if (!CanDeal(to, out var result)) {
				return result;
			}

			var damageable = GetDamageable(to);
			if (damageable is BaseDDamageable dDamageable) {
				if (!CanDeal(source.TargetMask, damageable.TargetMask)) {
					return Result.FAILURE_TARGET_MASK;
				}

				var collider = Map<Collider, DCollider>.Get(to);
				var explosionData = CollectExplosionData();
				if (explosionData.damage > 0.0F && explosionData.radius > 0.0F) {
					dDamageable.Damage(collider, hitPoint, explosionData.damage, explosionData.force, explosionData.radius, explosionData.upwardsModifier);
				}

				return Result.FAILURE_NO_DAMAGEABLE;
			}
			else {
				var affects = GetAffects(to);
				return Deal(damageable, source, hitPoint, affects);
			}
		}

		/// <summary>
		/// The dealer's handler is copied, so the chained calls change only the copy and the
		/// original stays ready for the next hit. The copy goes back to the pool on both the
		/// ignored path and the success path. Example: with three configs and a target that dies
		/// from the first, the second and third are skipped.
		/// </summary>
		private Result Deal(BaseDamageable to, IDamageSource source, Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects) {
			if (!CanDeal(source.TargetMask, to.TargetMask)) {
				return Result.FAILURE_TARGET_MASK;
			}

			if (CheckDead(to)) {
				return Result.FAILURE_IS_DEAD;
			}

			var handler = DamageHandler.Copy();
			handler
				.ApplyDealTo(source, to, hitPoint)
				.ActivateDealingAffects(Config.IgnoreAffectTypeSet)
				.ActivateReceivingAffects(affects, Config.IgnoreAffectTypeSet);

			if (handler.IsIgnored) {
				DamageHandlerPool.DestroyPush(handler);
				return Result.FAILURE_DAMAGE_IGNORED;
			}

			var configs = Config.DamageConfigs;
			for (var i = 0; i < configs.Length; i++) {
				configs[i].Create(source).Apply(handler);
				if (CheckDead(to)) {
					break;
				}
			}

			DamageHandlerPool.DestroyPush(handler);
			return Result.SUCCESS;
		}

		/// <summary>
		/// Neither branch runs the owner exclusion check; the explosion branch also runs no mask or
		/// death check. When called through TryDealTo, those checks have already run in Check.
		/// </summary>
		public override Result DealTo(BaseDamageable to, IDamageSource source, Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects) {
			if (to is BaseDDamageable dDamageable) {
				var explosionData = CollectExplosionData();
				if (explosionData.damage > 0.0F && explosionData.radius > 0.0F) {
					dDamageable.Damage(hitPoint, explosionData.damage, explosionData.force, explosionData.radius, explosionData.upwardsModifier);
				}

				return Result.FAILURE_NO_DAMAGEABLE;
			}
			else {
				return Deal(to, source, hitPoint, affects);
			}
		}
	}
}
