using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.Damages;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using UnityEngine;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// What the combat tests build as a weapon and a target would: a damageable on a collider, a
    /// damage source, and a damage dealer made from its config with damage configs.
    /// </summary>
    public static class Combat
    {
        private static readonly List<Object> s_made = new List<Object>();
        private static bool s_world;
        private static bool s_zone;

        public sealed class Source : IDamageSource
        {
            public MapNullable<BaseCharacterLogic> Owner { get; set; }
            public LayerMask LayerMask => default;
            public TargetBitMask TargetMask { get; set; } = 1;
        }

        public static T Damageable<T>(float health, float shield = 0) where T : BaseDamageable
        {
            var go = Made(new GameObject(typeof(T).Name));
            go.AddComponent<BoxCollider>();
            T damageable = go.AddComponent<T>();
            damageable.TargetMask = 1;
            damageable.HealthLogic.MaxValue = health;
            damageable.Health = health;
            damageable.ShieldLogic.MaxValue = shield;
            damageable.Shield = shield;
            return damageable;
        }

        /// <summary>
        /// A physical damage of a fixed amount, which may be critical.
        /// </summary>
        public static FixedDamageConfig Fixed(float damage, bool critical = false)
        {
            var config = ScriptableObject.CreateInstance<FixedDamageConfig>();
            TestGame.Set(config, "m_damage", damage);
            TestGame.Set(config, "m_hasCriticalDamage", critical);
            return config;
        }

        public static SimpleDamageDealer Dealer(params BaseDamageConfig[] damages)
        {
            var config = ScriptableObject.CreateInstance<SimpleDamageDealerConfig>();
            TestGame.Set(config, "m_damageConfigs", damages);
            config.OnAfterDeserialize();
            var dealer = (SimpleDamageDealer)config.Create(Made(new GameObject("Weapon")));
            dealer.DamageHandler = new DamageHandler();
            return dealer;
        }

        /// <summary>
        /// The game's default world with its systems, and a current zone to spawn in, unless there
        /// are already.
        /// </summary>
        public static void World()
        {
            if (!ECS.WorldExists)
            {
                ECS.CreateWorld("Combat");
                s_world = true;
            }
            if (ZoneManager.Instance.CurrentZone == null)
            {
                ZoneManager.Instance.SetZone(ScriptableObject.CreateInstance<Zone>());
                s_zone = true;
            }
        }

        public static T Made<T>(T made) where T : Object
        {
            s_made.Add(made);
            return made;
        }

        /// <summary>
        /// Destroys what the test made and drops the listeners it added.
        /// </summary>
        public static void Clear()
        {
            foreach (Object made in s_made)
            {
                Object.DestroyImmediate(made);
            }
            s_made.Clear();
            if (s_world)
            {
                ECS.DestroyWorld();
                s_world = false;
            }
            if (s_zone)
            {
                ZoneManager.Instance.SetZone(null);
                s_zone = false;
            }
            TestGame.ClearEventBus();
        }
    }
}
