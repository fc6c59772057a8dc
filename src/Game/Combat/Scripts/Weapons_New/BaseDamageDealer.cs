/*
 * Base component that decides whether a damage source may hit a collider or damageable, then hands
 * the hit to a subclass's DealTo. Check runs the owner exclusion set, the target mask and the
 * death check in that order. TryDealTo forwards only hits that pass Check. The dealer owns one
 * DamageHandler, returning it to DamageHandlerPool when it is replaced, released or destroyed.
 * Release notifies listeners and resets the dealer's state so it can be reused.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using Fracturing;
using UnityEngine;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Oblelin.Game.AI;
using Sirenix.OdinInspector;
using Game.Combat.Scripts.Weapons_New.Weapons;
using General.DataStructures;
using Game.General.Scripts.Player.Base;

namespace Game.Combat.Scripts.Weapons_New {
	public abstract class BaseDamageDealer : MonoBehaviour, IReleasable<BaseDamageDealer> {
		/// <summary>
		/// The checks here and in the executor return SUCCESS, FAILURE_NO_COLLIDER,
		/// FAILURE_NO_DAMAGEABLE, FAILURE_TRIGGER_NO_DAMAGEABLE, FAILURE_TARGET_MASK,
		/// FAILURE_IS_DEAD and FAILURE_DAMAGE_IGNORED.
		/// </summary>
		public enum Result {
			SUCCESS,
			FAILURE_TARGET_MASK,
			FAILURE_NO_DAMAGEABLE,
			FAILURE_IS_DEAD,
			FAILURE_DAMAGE_IGNORED,
			FAILURE_TRIGGER_NO_DAMAGEABLE,
			FAILURE_NO_COLLIDER,
			FAILURE_CANNOT_DAMAGE_SELF,
			FAILURE_IS_ALLY_CON,
			FAILURE_FRIENDLY_FIRE,
			FAILURE_IS_SHIELDED,
			FAILURE_LAYER_IGNORED,
			FAILURE_FAILED_TO_PROPAGATE,
			FALSE,
			PARRY,
			BLOCK,
			DODGE,
			IMMUNE,
			SHIELD,
			WENT_WITHOUT_DAMAGE,
			EXECUTED,
			CANNOT_DAMAGE,
			IMMUNITY,
			ON_COOLDOWN,
			CONDITIONS_NOT_MET,
			COMBAT_DISABLE,
			BLOCKED,
			IGNORE,
			DEAD,
			HIT,
			// AreaDealDamageTriggerAction tests the ranges Hit..Critical and
			// Absorbed..OnHitWeakerAbsorbedOnBreak, so each pair stays adjacent and in this order.
			Hit,
			Critical,
			Absorbed,
			OnHitWeakerAbsorbedOnBreak,
		}

		/// <summary>
		/// Owned by this dealer: it is returned to DamageHandlerPool when replaced, released or
		/// destroyed.
		/// </summary>
		private DamageHandler m_damageHandler;

		public event Action<BaseDamageDealer> ReleaseEvent;

		/// <summary>
		/// ResetData sets this back to 0 when the dealer is released.
		/// </summary>
		public int DealToCount { get; set; }

		/// <summary>
		/// Setting the same handler again does nothing; otherwise the previous handler is returned
		/// to the pool before the new one is stored. Without the equality check, reassigning the
		/// current handler would destroy the handler being kept.
		/// </summary>
		protected internal virtual DamageHandler DamageHandler {
			get => m_damageHandler;
			set {
				if (m_damageHandler == value) {
					return;
				}

				ClearHandler();
				m_damageHandler = value;
			}
		}

		/// <summary>
		/// Returns a handler still held at destruction to the pool; ClearHandler nulls the field,
		/// so a released dealer pushes nothing here.
		/// </summary>
		private void OnDestroy() {
			if (m_damageHandler != null) {
				DamageHandlerPool.DestroyPush(m_damageHandler);
			}
		}

		public abstract Result DealTo(Collider to, IDamageSource source, Vector3 hitPoint);

		public abstract Result DealTo(BaseDamageable to, IDamageSource source, Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects);

		/// <summary>
		/// A null collider gives FAILURE_NO_COLLIDER. A collider registered in the
		/// collider-to-damageable map passes. Any other collider fails, with trigger colliders
		/// reported separately from solid ones.
		/// </summary>
		protected bool CanDeal(Collider to, out Result result) {
			if (to == null) {
				result = Result.FAILURE_NO_COLLIDER;
				return false;
			}

			if (Map<Collider, BaseDamageable>.Contains(to)) {
				result = Result.SUCCESS;
				return true;
			}

			result = to.isTrigger ? Result.FAILURE_TRIGGER_NO_DAMAGEABLE : Result.FAILURE_NO_DAMAGEABLE;
			return false;
		}

		protected bool CheckDead(BaseDamageable to) => to.IsDead;

		/// <summary>
		/// Passes unless the source's mask reports NotContains for the target's mask.
		/// </summary>
		protected bool CanDeal(TargetBitMask sourceMask, TargetBitMask targetMask) {
			return !sourceMask.NotContains(targetMask);
		}

		protected BaseDamageable GetDamageable(Collider collider) => Map<Collider, BaseDamageable>.Get(collider);

		protected IReadOnlyList<BaseDamageAffect> GetAffects(Collider collider) => Map<Collider, IReadOnlyList<BaseDamageAffect>>.Get(collider);

		public Result Check(Collider to, IDamageSource source) {
			if (!CanDeal(to, out var result)) {
				return result;
			}

			var damageable = GetDamageable(to);
			return Check(damageable, source);
		}

		/// <summary>
		/// Runs three checks in order: owner exclusion set, then target mask, then death. A
		/// damageable in the owner's set gets FAILURE_NO_COLLIDER even when it is alive and matches
		/// the mask. A source with no owner skips the first check.
		/// </summary>
		protected Result Check(BaseDamageable to, IDamageSource source) {
			if (!source.Owner.IsNull()) {
				if (Map<BaseCharacterLogic, HashSet<BaseDamageable>>.TryGetValue(source.Owner.Value, out var set)) {
					if (set.Contains(to)) {
						return Result.FAILURE_NO_COLLIDER;
					}
				}
			}

			if (!CanDeal(source.TargetMask, to.TargetMask)) {
				return Result.FAILURE_TARGET_MASK;
			}

			if (CheckDead(to)) {
				return Result.FAILURE_IS_DEAD;
			}

			return Result.SUCCESS;
		}

		/// <summary>
		/// The switch covers every failure Check can return, so only SUCCESS reaches DealTo.
		/// </summary>
		public virtual Result TryDealTo(Collider to, IDamageSource source, Vector3 hitPoint) {
			var result = Check(to, source);
			switch (result) {
				case Result.FAILURE_IS_DEAD:
				case Result.FAILURE_TRIGGER_NO_DAMAGEABLE:
				case Result.FAILURE_NO_COLLIDER:
					return result;
				case Result.FAILURE_TARGET_MASK:
				case Result.FAILURE_NO_DAMAGEABLE:
					return result;
			}

			return DealTo(to, source, hitPoint);
		}

		/// <summary>
		/// Uses the target's own DamageAffects.
		/// </summary>
		public virtual Result TryDealTo(BaseDamageable to, IDamageSource source, Vector3 hitPoint) => TryDealTo(to, source, hitPoint, to.DamageAffects);

		public virtual Result TryDealTo(BaseDamageable to, IDamageSource source, Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects) {
			var result = Check(to, source);
			switch (result) {
				case Result.FAILURE_IS_DEAD:
				case Result.FAILURE_TRIGGER_NO_DAMAGEABLE:
				case Result.FAILURE_NO_COLLIDER:
					return result;
				case Result.FAILURE_TARGET_MASK:
				case Result.FAILURE_NO_DAMAGEABLE:
					return result;
			}

			return DealTo(to, source, hitPoint, affects);
		}

		/// <summary>
		/// Passes a null collider; a subclass whose DealTo runs CanDeal first will return
		/// FAILURE_NO_COLLIDER.
		/// </summary>
		public virtual Result DealTo(IDamageSource source, Vector3 hitPoint) => DealTo((Collider) null, source, hitPoint);

		public virtual Result DealTo(BaseDamageable to, IDamageSource source, Vector3 hitPoint) => DealTo(to, source, hitPoint, to.DamageAffects);

		public virtual void ResetData() {
			DealToCount = 0;
		}

		/// <summary>
		/// Listeners are notified first, while DealToCount and the handler are still set; the state
		/// is cleared afterwards.
		/// </summary>
		public virtual void Release() {
			ReleaseEvent?.Invoke(this);
			ResetData();
			ClearHandler();
		}

		/// <summary>
		/// The field is nulled after the push, so a later call or OnDestroy does not push the same
		/// handler twice.
		/// </summary>
		private void ClearHandler() {
			if (m_damageHandler == null) {
				return;
			}

			DamageHandlerPool.DestroyPush(m_damageHandler);
			m_damageHandler = null;
		}
	}

	/// <summary>
	/// Adds a typed, inspector-serialized config to the dealer.
	/// </summary>
	public abstract class BaseDamageDealer<T> : BaseDamageDealer where T : BaseDamageDealerConfig {
		[SerializeField] private T m_config;

		public T Config {
			get => m_config;
			set => m_config = value;
		}
	}
}
