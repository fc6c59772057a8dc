using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Damageable system for structures (w/ less overhead) :)
    /// </summary>
    public class StructureDamageable : BaseDamageable
    {
        /// <summary>
        /// Status effects that this object ignores
        /// </summary>
        [SerializeField]
        private StatusEffectType m_ignoredStatusEffects = StatusEffectType.POISONED;

        /// <summary>
        /// Initialize who we are
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Copies the serialized setting into the base property once, during Awake.
            IgnoredStatusEffects = m_ignoredStatusEffects;
        }

        /// <summary>
        /// Damage ourselves
        /// </summary>
        /// <param name="damage">Damage to apply to health</param>
        public override float Damage(float damage)
        {
            float retVal = base.Damage(damage);

            if (IsDead)
            {
                // Destroy takes effect at the end of the frame, so the damage value is still
                // returned normally.
                Destroy(gameObject);
            }

            return retVal;
        }
    }
}
