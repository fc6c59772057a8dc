/*
 * Executor contract for a damage source: callers set its state flags, dealer config, owner, masks
 * and transform, and inject callbacks for finalizing, checking reload, getting the target point
 * and getting the damage handler.
 */
using System;
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
    public interface IDamageSourceExecutor
    {
        bool IsActive { get; set; }
        bool IsAllowed { get; set; }
        bool IsWait { get; set; }

        BaseDamageDealerConfig DealerConfig { get; set; }
        MapNullable<BaseCharacterLogic> Owner { get; set; }
        LayerMask LayerMask { get; set; }
        TargetBitMask TargetMask { get; set; }
        Transform Transform {  get; set; }

        Action Finalize { get; set; }
        /// <summary>
        /// These callbacks are delegate properties rather than events, so assigning one replaces
        /// the earlier delegate instead of adding to it.
        /// </summary>
        Func<bool> CheckReload { get; set; }
        Func<Vector3> GetTargetPoint { get; set; }
        Func<DamageHandler> GetDamageHandler { get; set; }

        void Init();
        bool Execute();
        void Reset();
        void Destroy();
        /// <summary>
        /// Takes an int base cost and returns the cost as a float.
        /// </summary>
        float CalculateCost(int baseCost);
        void Update();
    }
}
