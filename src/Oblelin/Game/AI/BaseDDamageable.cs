/*
 * Declares an abstract damageable whose only abstract members are two Damage overloads. Both take
 * a hit point, damage amount, force, radius and upwards modifier, and one also takes a DCollider.
 * Every attach and deattach override has an empty body, so affects, damage sources and status
 * effects passed in leave this object unchanged.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Fracturing;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class BaseDDamageable : BaseDamageable
    {
        /// <summary>
        /// Subclasses decide how the damage and force values are applied around the point.
        /// </summary>
        public abstract void Damage(Vector3 point, float damage, float force, float radius, float upwardsModifier);
        /// <summary>
        /// Same inputs as the overload above, plus the specific DCollider that was hit.
        /// </summary>
        public abstract void Damage(DCollider collider, Vector3 point, float damage, float force, float radius, float upwardsModifier);

        /// <summary>
        /// These empty overrides replace the base methods without calling them, so no base attach
        /// or deattach logic runs for subclasses unless they override again.
        /// </summary>
        public override void AttachReceivingAffect(BaseDamageAffect affect)
        {
        }

        public override void AttachDealingAffect(BaseDamageAffect affect)
        {
        }

        public override void Attach(IAttachableDamageSource source)
        {
        }

        public override void Attach(DamageHandler damageHandler, DisallowStatusEffect statusEffect)
        {
        }

        public override void Attach(DamageHandler damageHandler, CombatStatsStatusEffect statusEffect)
        {
        }

        public override void Attach(DamageHandler damageHandler, TriggerStatusEffect statusEffect)
        {
        }

        public override void Attach(DamageHandler damageHandler, TypeStatusEffect statusEffect)
        {
        }

        public override void Attach(DamageHandler damageHandler, ShieldStatusEffect statusEffect)
        {
        }

        public override void DeattachReceivingAffect(BaseDamageAffect affect)
        {
        }

        public override void DeattachDealingAffect(BaseDamageAffect affect)
        {
        }

        public override void Deattach(IAttachableDamageSource source)
        {
        }

        public override void Deattach(TriggerStatusEffect statusEffect)
        {
        }

        public override void Deattach(IReadOnlyList<IAttachableDamageSource> sources)
        {
        }

        /// <summary>
        /// The protected list overloads are empty too, so deattaching a batch of effects also does
        /// nothing.
        /// </summary>
        protected override void Deattach(IReadOnlyList<DisallowStatusEffect> effects)
        {
        }

        public override void Deattach(DisallowStatusEffect statusEffect)
        {
        }

        protected override void Deattach(IReadOnlyList<TypeStatusEffect> effects)
        {
        }

        public override void Deattach(TypeStatusEffect statusEffect)
        {
        }

        protected override void Deattach(IReadOnlyList<ShieldStatusEffect> effects)
        {
        }

        public override void Deattach(ShieldStatusEffect statusEffect)
        {
        }

        protected override void Deattach(IReadOnlyList<CombatStatsStatusEffect> effects)
        {
        }

        public override void Deattach(CombatStatsStatusEffect statusEffect)
        {
        }

        /// <summary>
        /// Overrides the base Update with an empty body, so no base per-frame work runs.
        /// </summary>
        protected override void Update()
        {
        }
    }
}
