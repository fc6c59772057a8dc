using System;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Oblelin.Game.Character;
using Oblelin.Game.Phase;
using Unity.Entities;

namespace Oblelin.Tests.Npcs
{
    /// <summary>
    /// The game's default world with its player, as a started game has them; on dispose the world,
    /// the singletons that cached its entities and the event bus go.
    /// </summary>
    internal sealed class NpcWorld : IDisposable
    {
        private static readonly Type[] s_singletons =
        {
            typeof(GameData), typeof(LandingPadManager), typeof(Oblelin.Game.Storage.InventorySystem),
            typeof(Oblelin.Game.Equipment.EquipmentAssignSystem)
        };

        public NpcWorld()
        {
            TestGame.Start();
            TestGame.ClearEventBus();
            // An earlier game's singletons may still hold its entities, whose ids this world reuses.
            DestroySingletons();
            ECS.CreateWorld("Npcs");
            // The player's level and masteries, which visitors are generated against (job 10 makes the whole player).
            var config = SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig;
            Player = EntityManager.CreateEntity(typeof(PlayerCharacterComponent));
            EntityManager.AddComponentData(Player, new BaseLevelData(config.LevelDataConfig.LevelData));
            EntityManager.AddComponentData(Player, new WeaponMastery(config.WeaponMasteryConfig.WeaponMastery));
            EntityManager.AddComponentData(Player, new NonCombatMastery(config.NonCombatMasteryConfig.NonCombatMastery));
        }

        public Entity Player { get; }

        public static EntityManager EntityManager => ECS.EntityManager;

        /// <summary>
        /// Ends the day as the world map does, and runs the frames that play it out.
        /// </summary>
        public static void NextDay()
        {
            ECS.GetExistingSystem<DaySystem>().NextDay();
            TestGame.RunFrames(2);
        }

        /// <summary>
        /// A generated visitor hired by an action, with the warehouse a new game has for its gun.
        /// </summary>
        public static Entity Employee()
        {
            var inventory = Oblelin.Game.Storage.InventorySystem.Instance;
            if (inventory.GetStorage(Oblelin.Game.Storage.StorageType.Warehouse).MaxCapacity == 0)
            {
                inventory.AddStorage(Oblelin.Game.Storage.StorageType.Warehouse, inventory.CreateStorage(Oblelin.Game.Storage.StorageType.Warehouse, 100));
            }
            Entity employee = VisitorGenerator.GenerateVisitor();
            Oblelin.Engine.Events.EventBus.Dispatch(VisitorEvents.HIRE, (employee, VisitorHireType.ActionConfigHire));
            return employee;
        }

        public void Dispose()
        {
            ECS.DestroyWorld();
            DestroySingletons();
            TestGame.ClearEventBus();
        }

        private static void DestroySingletons()
        {
            foreach (Type type in s_singletons)
            {
                SingletonReflection.GetDestroyMethod(type).Invoke(null, null);
            }
        }
    }
}
