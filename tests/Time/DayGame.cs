using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Oblelin.Game;
using Oblelin.Game.ActionPoint;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Character;
using Unity.Entities;

namespace Oblelin.Tests.Time
{
    /// <summary>
    /// A started game for one test: the default world with its player, the game-data singletons and
    /// the action points listening for the day; disposing takes them down and clears the event bus.
    /// </summary>
    internal sealed class DayGame : IDisposable
    {
        public DayGame()
        {
            TestGame.Start();
            ECS.CreateWorld("Default World");
            // The day entity gets its weather on the world's first frame.
            TestGame.RunFrames(1);
            foreach (Func<object> create in GameSingletons.CreateMethods)
            {
                create();
            }
            var config = SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig;
            Entity player = ECS.EntityManager.CreateEntity(typeof(PlayerCharacterComponent));
            ECS.EntityManager.AddComponentData(player, new BaseLevelData(config.LevelDataConfig.LevelData));
            ECS.EntityManager.AddComponentData(player, new WeaponMastery(config.WeaponMasteryConfig.WeaponMastery));
            ECS.EntityManager.AddComponentData(player, new NonCombatMastery(config.NonCombatMasteryConfig.NonCombatMastery));
            // The player is at the base when the day ends.
            var zone = ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.BasecampZone);
            ECS.EntityManager.AddComponent<CurrentZoneComponent>(ECS.GetExistingSystem<ZoneLoadSystem>().CreateZone(zone));
            // As the zone's load does, the foundations its map lays get their parent.
            ECS.GetExistingSystem<FoundationInstanceSystem>().SetContainer(new UnityEngine.GameObject(zone.name));
            ((IInitializable)ActionPointManager.Instance).Init();
        }

        public void Dispose()
        {
            ActionPointManager.Instance.Deinit();
            foreach (Action destroy in GameSingletons.DestroyMethods)
            {
                destroy();
            }
            ECS.DestroyWorld();
            // These cache the player and the ships of the world just gone.
            foreach (Type type in new[] { typeof(ActionPointManager), typeof(GameData), typeof(LandingPadManager) })
            {
                SingletonReflection.GetDestroyMethod(type).Invoke(null, null);
            }
            TestGame.ClearEventBus();
        }
    }
}
