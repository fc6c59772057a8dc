/*
 * A damage dealer that wraps another dealer and forwards to it. The DamageHandler property reads
 * and writes the wrapped dealer's handler, so both use one handler. Dealing goes straight to the
 * wrapped dealer, while reset and release run the wrapper's base logic first and then the wrapped
 * dealer's. DamageDealer must be set before any of these members are used.
 */
using System.Collections.Generic;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Base
{
    public abstract class BaseDamageDealerModifier<T> : BaseDamageDealer<T> where T : BaseDamageDealerModifierConfig
    {
        public BaseDamageDealer DamageDealer { get; set; }

        protected internal override DamageHandler DamageHandler
        {
            get => DamageDealer.DamageHandler;
            set => DamageDealer.DamageHandler = value;
        }
        
        public override BaseDamageDealer.Result TryDealTo(BaseDamageable to, IDamageSource source, Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects) 
            => DamageDealer.TryDealTo(to, source, hitPoint, affects);

        public override BaseDamageDealer.Result TryDealTo(Collider to, IDamageSource source, Vector3 hitPoint) 
            => DamageDealer.TryDealTo(to, source, hitPoint);

        public override void ResetData()
        {
            base.ResetData();
            DamageDealer.ResetData();
        }

        public override void Release()
        {
            base.Release();
            DamageDealer.Release();
        }
    }
}
