/*
 * Reflects a damageable object's health in the UI. The life ratio is dispatched on each state
 * update, each damage event triggers a ReceivedDamage flag and then a refresh, and death clears
 * the view. Handlers are attached when data is set and detached when it is released, so a reused
 * view stops reacting to its previous target.
 */
using Oblelin.Game.AI;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Weapons_New;
using System;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class DamageableViewUI : StateView<BaseDamageable, DamageableViewUI.DamageableEvent>
    {
        [SerializeField] private FloatBehaviour.DispatchList m_life = default;

        [Flags]
        public enum DamageableEvent
        {
            ReceivedDamage = 1 << 0,
        }

        protected override void OnDataSet(BaseDamageable data)
        {
            base.OnDataSet(data);
            data.DamageEvent += OnDamaged;
            data.DeathEvent += OnDeath;
        }

        protected override void OnDataRelease(BaseDamageable data)
        {
            base.OnDataRelease(data);
            data.DamageEvent -= OnDamaged;
            data.DeathEvent -= OnDeath;
        }

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Dispatches health as a fraction of the maximum, so 30 out of 120 dispatches 0.25.
            process.Add(m_life.Dispatch(Data.HealthLogic.Value / Data.HealthLogic.MaxValue, instant, cancellationToken));
        }

        private void OnDamaged(float damage, IDamageSource source)
        {
            Dispatcher.TriggerFlag(DamageableEvent.ReceivedDamage, default);
            OnDataUpdated(AnimationFactory.None, false);
        }

        private void OnDeath()
        {
            Clear(false, AnimationFactory.None);
        }
    }
}
