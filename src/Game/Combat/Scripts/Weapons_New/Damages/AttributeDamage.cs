/*
 * Deals damage scaled by a character attribute through a configured formula, adding the damage
 * type, explosion data and critical flag from the explosion config before the target takes the
 * hit.
 */
using System;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class AttributeDamage : BaseExplosionDamage<AttributeDamageConfig>
    {
        public float Damage
        {
            get;
            set;
        }
        #region Constructors

        public AttributeDamage(AttributeDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            // Works on a copy instead of the caller's handler, and the copy's own Damageable is
            // fed back as the target.
            var handler = damageHandler.Copy();
            handler
                .ApplyDamageDefault()
                .ApplyAttributeFormula(Config.DamageFormula, Config.Attribute)
                .ApplyDamageType(Config.DamageType)
                .ApplyExplosionData(Config.ExplosionData)
                .ApplyCritical(Config.HasCriticalDamage)
                .ApplyDamageable(handler.Damageable)
                .CalculateDamage();

            handler.Damageable.Damage(handler);            
            // The copy returns to the pool only after Damage has used it, so it must not be
            // touched afterwards.
            DamageHandlerPool.DestroyPush(handler);
        }
        #endregion
    }
}
