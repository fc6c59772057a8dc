/*
 * Turns an attachable hit into a damage source on the target. Apply asks the nested config to
 * create a source for the hit damageable and its origin and gives it a handler copy with
 * ApplyDotDamageMultiplier applied. A source that is not yet inited is announced and initialized;
 * an inited one only has its dealer's handler replaced.
 */
using Oblelin.Game.AI;
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    public class AttachableDamage : BaseDamage<AttachableDamageConfig>
    {
        #region Constructors

        public AttachableDamage(AttachableDamageConfig config) : base(config)
        {
        }

        #endregion

        #region Methods

        public override void Apply(DamageHandler damageHandler)
        {
            var damageSource = Config.DamageSourceConfig.Create(damageHandler.Damageable, damageHandler.DamageSource);
            damageSource.DamageHandler = damageHandler.Copy().ApplyDotDamageMultiplier();

            if (!damageSource.IsInited)
            {
                // The created event goes out before Init, so listeners receive the source before
                // it is initialized.
                EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs()
                {
                    DamageSource = damageSource,
                    WeaponType = damageHandler.WeaponType,
                });

                damageSource.Init();
            }
            else
                damageSource.DamageDealer.DamageHandler = damageSource.DamageHandler;
        }

        #endregion
    }
}
