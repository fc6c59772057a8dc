/*
 * Creates worm strikes from a pool and turns their collision reports into damage and hit effects.
 * Init fills the pool. Create pops a model, wires it to this executor, places it at the given
 * transform, announces it on the event bus and starts it. Each collision the model reports goes
 * through a pooled damage dealer and plays the configured hit VFX at the reported point.
 */
using System;
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using JetBrains.Annotations;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class WormMeleePool : BehaviourPool<WormMeleeModel, WormMeleePool> { }

    public class WormMeleeExecutor : BaseCreatureExecutor<WormMeleeConfig, WormMeleeModel>
    {
        public WormMeleeExecutor(WormMeleeConfig config) : base(config) { }
        
        public override void Init()
        {
            base.Init();
            
            // Each executor's Init adds Population instances of the configured model to the shared
            // pool.
            BehaviourPool<WormMeleeModel, WormMeleePool>.Populate( m_config.Model, m_config.Model.Population);
        }

        protected override WormMeleeModel Create(Transform transform)
        {
            WormMeleeModel model = BehaviourPool<WormMeleeModel, WormMeleePool>.Get(m_config.Model).Pop();

            // Subscribing again on every pop does not stack handlers, because the model nulls
            // CollisionEvent when it releases itself.
            model.CollisionEvent += OnCollisionEvent;
            model.Owner          =  Owner;
            model.LayerMask      =  LayerMask;
            model.TargetMask     =  TargetMask;

            Vector3    position = transform.position;
            Quaternion rotation = transform.rotation;

            Transform modelTransform = model.transform;

            modelTransform.position = position;
            modelTransform.rotation = rotation;
        
            // Activated before Init, since Init starts a coroutine and Unity cannot start one on
            // an inactive GameObject.
            model.gameObject.SetActive(true);

            EventBus.Dispatch(
                              DamageSourceEvent.CREATED_EVENT,
                              new DamageSourceCreatedEventArgs
                              {
                                  WeaponType   = Type,
                                  DamageSource = model
                              }
                             );

            model.Init(m_config);

            return model;
        }

        [UsedImplicitly]
        private void OnCollisionEvent(WormMeleeModel source, Collider collider, Vector3 point)
        {
            // A pooled dealer is reset before use so data from its previous hit does not carry
            // over. The handler comes from the weapon's delegate and is tagged with this
            // executor's weapon type.
            var dealer = BaseDamageDealerPool.Get(DealerConfig).Pop();
        
            dealer.ResetData();
            dealer.DamageHandler = GetDamageHandler().ApplyWeaponType(Type);
            // Damage originates at the strike's centre, while the VFX plays at the height-adjusted
            // point from the model.
            dealer.DealTo(collider, source, source.transform.position);
        
            BaseVfxPool.Get(m_config.HitVFX.Value).Pop().Play(point);
        }
    }
}
