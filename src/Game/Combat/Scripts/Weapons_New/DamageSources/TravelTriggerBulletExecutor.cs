/*
 * Extends the bullet executor with three optional callbacks, fired when a bullet is created,
 * destroyed or collides.
 */
using System;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public class TravelTriggerBulletExecutor : BulletV2Executor
    {
        public Action<IBulletV2Model> CreationTriggerAction { get; set; }
        public Action<IBulletV2Model> DestroyTriggerAction { get; set; }
        public Action<IBulletV2Model, Collider, Vector3> CollisionTriggerAction { get; set; }

        public TravelTriggerBulletExecutor(TravelTriggerBulletConfig config) : base(config)
        {
        }
        
        protected override void OnCreationEvent(IBulletV2Model source)
        {
            base.OnCreationEvent(source);
            // The callback runs after the base has handled creation.
            CreationTriggerAction?.Invoke(source);
        }

        protected override void OnDestroyEvent(IBulletV2Model source)
        {
            // The callback runs before the base handles destruction, while the bullet is still in
            // its pre-destroy state.
            DestroyTriggerAction?.Invoke(source);
            base.OnDestroyEvent(source);
        }

        protected override int OnCollisionEvent(IBulletV2Model source, Collider collider, Vector3 point)
        {
            // The base deals damage first; its result is returned unchanged after the callback.
            var dealResult = base.OnCollisionEvent(source, collider, point);
            CollisionTriggerAction?.Invoke(source, collider, point);
            return dealResult;
        }
    }
}
