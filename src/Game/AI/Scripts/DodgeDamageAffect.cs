/*
 * A damage affect that marks the hit as ignored and dispatches DAMAGE_AFFECTED_IGNORED in the
 * target's event context.
 */
using System;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.AI.Scripts
{
    [Serializable]
    public class DodgeDamageAffect : BaseDamageAffect
    {
        public override BaseDamageAffect GetCopy() => new DodgeDamageAffect();

        public override void Affect(DamageHandler damageHandler)
        {
            // A hit that is already ignored is left alone, so this affect does not dispatch a
            // second ignore event for the same handler.
            if (damageHandler.IsIgnored)
            {
                return;
            }
            
            damageHandler.SetIgnored(true);
            
            AffectedDamageEventArgs args = new AffectedDamageEventArgs(damageHandler.GetDamageEventArgs(), this);
            EventBus.WithContext(damageHandler.Damageable).Dispatch(DamageEvent.DAMAGE_AFFECTED_IGNORED, args);
        }
    }
}
