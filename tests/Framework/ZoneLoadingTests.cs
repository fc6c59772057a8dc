using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.UI;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Framework
{
    public class ZoneLoadingTests
    {
        /// <summary>
        /// The start zone loads through the game's stages: the player spawns at the zone's spawn
        /// point, the zone's default state brings up the HUD.
        /// </summary>
        [Fact]
        public void StartZoneLoadsByStagesAndSpawnsThePlayer()
        {
            using var scope = new FrameworkScope();
            scope.World();
            UIManager ui = scope.UI();
            Entity player = FrameworkScope.Player();
            var zone = ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.StartZone);
            var heard = new List<string>();
            EventBus.AddListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, _ => heard.Add("before"));
            EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, () => heard.Add("player"));
            EventBus.AddListener<Zone>(ZoneEvents.ON_ZONE_DATA_SYSTEM, _ => heard.Add("data"));
            EventBus.AddListener<Zone>(ZoneEvents.WAITING_PLAYER_SYSTEM, _ => heard.Add("waiting"));
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, _ => heard.Add("after"));
            ZoneManager zones = FrameworkScope.ZoneManager();
            // The zone's scene goes with it, as the next game's load of the zone needs.
            scope.Undo(() => FrameworkScope.Pump(zones.UnloadZone()));

            FrameworkScope.Pump(zones.LoadZone(zone));

            Assert.Equal(new[] { "before", "player", "data", "waiting", "after" }, heard);
            Assert.Same(zone, zones.CurrentZone);
            Assert.Equal(1, ECS.CreateReadOnlyQuery<CurrentZoneComponent>().CalculateEntityCount());
            Transform instance = ECS.EntityManager.GetComponentObject<UnityInstanceComponent>(player).Instance.transform;
            Assert.Equal(new Vector3(4, 0, 2), instance.position);
            Assert.Equal(zone.name, instance.parent.name);
            Assert.Equal(GameState.Normal, GameStateManager.Instance.CurrentGameState);
            Assert.IsType<MainHUD>(ui.CurrentScreen);
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        [Fact]
        public void LoadsQueueAndTheCurrentZoneLoadsAgainOnlyWhenReloaded()
        {
            using var scope = new FrameworkScope();
            scope.World();
            scope.UI();
            Zone zone = scope.Config<Zone>("Bare");
            List<(Zone, ZoneLoadingParameters)> requested = scope.Record(ZoneEvents.ON_BEFORE_ZONE_LOAD);
            List<Zone> unloaded = scope.Record(ZoneEvents.ON_BEFORE_ZONE_UNLOAD);
            List<Zone> loaded = scope.Record(ZoneEvents.ON_AFTER_ZONE_LOAD);
            ZoneManager zones = FrameworkScope.ZoneManager();

            zones.LoadZone(zone);
            zones.LoadZone(zone);
            FrameworkScope.Pump(zones.LoadZone(zone, reload: true));

            Assert.Equal(3, requested.Count);
            Assert.Equal(new[] { zone }, unloaded);
            Assert.Equal(new[] { zone, zone }, loaded);
        }

        /// <summary>
        /// Unloading hands the zone entity over as the previous zone, which takes the zone's
        /// destroy-on-unload entities with it.
        /// </summary>
        [Fact]
        public void UnloadEndsTheZonesEntities()
        {
            using var scope = new FrameworkScope();
            scope.World();
            scope.UI();
            Zone zone = scope.Config<Zone>("Bare");
            ZoneManager zones = FrameworkScope.ZoneManager();
            FrameworkScope.Pump(zones.LoadZone(zone));
            Entity temporary = ECS.EntityManager.CreateEntity(typeof(DestroyOnZoneUnloadComponent));
            ECS.AddShared(temporary, new ZoneComponent { Zone = zone.Id });

            FrameworkScope.Pump(zones.UnloadZone());
            TestGame.RunFrames(2);

            Assert.Null(zones.CurrentZone);
            Assert.False(ECS.EntityManager.Exists(temporary));
            Assert.Equal(0, ECS.CreateReadOnlyQuery<CurrentZoneComponent>().CalculateEntityCount());
            Assert.Equal(0, ECS.CreateReadOnlyQuery<PrevZoneComponent>().CalculateEntityCount());
        }

        [Fact]
        public void StagesLoadByPriorityUnloadInReverseAndAFaultIsOnlyLogged()
        {
            using var scope = new FrameworkScope();
            Zone zone = scope.Config<Zone>("Bare");
            List<Zone> loaded = scope.Record(ZoneEvents.ON_AFTER_ZONE_LOAD);
            var zones = new ZoneManager();
            zones.RegisterSystem<LastStage>(2);
            zones.RegisterSystem<FirstStage>(1);
            Stage.Calls.Clear();

            FrameworkScope.Pump(zones.LoadZone(zone, new ZoneLoadingParameters()));
            FrameworkScope.Pump(zones.UnloadZone());

            Assert.Equal(new[] { "First load", "Last load", "Last unload", "First unload" }, Stage.Calls);
            Assert.Equal(new[] { zone }, loaded);
            Assert.Contains("stage failed", TestGame.Log);
        }

        [Fact]
        public void ASpawnIndexPastTheLastPointTakesTheLast()
        {
            using var scope = new FrameworkScope();
            scope.World();
            scope.UI();
            Zone zone = scope.Config<Zone>("TwoPoints");
            var points = zone.AddComponent<SpawnPlayerComponent>();
            points.Add("A", new Vector3(1, 0, 1), 0);
            points.Add("B", new Vector3(6, 0, 3), 0);
            Entity player = FrameworkScope.Player();
            var parameters = new ZoneLoadingParameters(new PlayerSpawnParameter(7, false));

            FrameworkScope.Pump(FrameworkScope.ZoneManager().LoadZone(zone, parameters));

            Assert.Equal(new Vector3(6, 0, 3), ECS.EntityManager.GetComponentObject<UnityInstanceComponent>(player).Instance.transform.position);
        }

        private abstract class Stage : ZoneSystem
        {
            public static readonly List<string> Calls = new List<string>();

            public override Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
            {
                Calls.Add(Name + " load");
                parameters.GetOrAdd<LoadMark>();
                return Name == "First" ? Task.FromException(new System.InvalidOperationException("stage failed")) : Task.CompletedTask;
            }

            public override Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
            {
                // Unloading gets fresh parameters, not the ones the load filled.
                Calls.Add(Name + (parameters.TryGet(out LoadMark _) ? " unload with load parameters" : " unload"));
                return Task.CompletedTask;
            }

            protected abstract string Name { get; }
        }

        private sealed class LoadMark : IZoneLoadingParameter
        {
        }

        private sealed class FirstStage : Stage
        {
            protected override string Name => "First";
        }

        private sealed class LastStage : Stage
        {
            protected override string Name => "Last";
        }
    }
}
