/*
 * Bullet model contract: Init applies a BulletV2Config, and events report each update, leaving
 * range, collisions and destruction.
 */
using System;
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public interface IBulletV2Model: IDamageSource, IOwner
    {
        event Action<IBulletV2Model> UpdateEvent;
        event Action<IBulletV2Model, Vector3> OutOfRangeEvent;
        /// <summary>
        /// Because this is a Func, the raise returns an int; with several subscribers, the caller
        /// gets only the last one's result.
        /// </summary>
        event Func<IBulletV2Model, Collider, Vector3, int> CollisionEvent;
        event Action<IBulletV2Model> DestroyEvent;
        
        void Init(BulletV2Config config);
        
        /// <summary>
        /// The new modifier hides the getter-only Owner inherited from IOwner with a settable one.
        /// </summary>
        new MapNullable<BaseCharacterLogic> Owner { get; set; }
        /// <summary>
        /// These two also hide the getter-only masks from IDamageSource and add setters.
        /// </summary>
        new LayerMask LayerMask { get; set; }
        new TargetBitMask TargetMask { get; set; }
        Transform Transform { get; }
        GameObject GameObject { get; }
        int CollisionCount { get; }
        Vector3 StartPosition { get; }
        Vector3 HeadPosition { get; }
    }
}
