using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Grass;
using Oblelin.Game.UI;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Framework
{
    public class ZoneLoadingTests
    {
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

        /// <summary>
        /// The spawn stage's rule, on a zone of two spawn points: a new game's player, moved to it with
        /// a spawn index past its last point, stands at the last.
        /// </summary>
        [Fact]
        public void ASpawnIndexPastTheLastPointTakesTheLast()
        {
            using var game = new PlayedGame(newGame: false);
            PlayedGame.NewGame();
            Zone zone = TestGame.Set(ScriptableObject.CreateInstance<Zone>(), "m_id", ConfigId.CreateNew());
            var points = zone.AddComponent<SpawnPlayerComponent>();
            points.Add("A", new Vector3(1, 0, 1), 0);
            points.Add("B", new Vector3(6, 0, 3), 0);
            var parameters = new ZoneLoadingParameters(new PlayerSpawnParameter(7, false));

            PlayedGame.Finish(ZoneManager.Instance.LoadZone(zone, parameters));

            Assert.Equal(new Vector3(6, 0, 3), ECS.EntityManager.GetComponentObject<UnityInstanceComponent>(GameData.Instance.PlayerEntity).Instance.transform.position);
        }

        /// <summary>
        /// A context's bus, held by its caller, that lost its last listener hears the next one it is
        /// given, as the context's broadcast reaches it.
        /// </summary>
        [Fact]
        public void AHeldContextBusHearsAListenerAddedAfterItsLastWasRemoved()
        {
            using var scope = new FrameworkScope();
            var context = new object();
            var e = new EventBusEvent();
            IContextEventBus bus = EventBus.WithContext(context);
            System.Action first = () => { };
            int heard = 0;
            bus.AddListener(e, first);
            bus.RemoveListener(e, first);

            bus.AddListener(e, () => heard++);
            EventBus.Broadcast(e, context);

            Assert.Equal(1, heard);
        }

        /// <summary>
        /// A context broadcast to with no listener, as a damaged object's, is not kept by the bus.
        /// </summary>
        [Fact]
        public void AContextBroadcastToWithNoListenerIsNotKept()
        {
            using var scope = new FrameworkScope();
            System.WeakReference context = BroadcastToANewContext(new EventBusEvent());

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            Assert.False(context.IsAlive);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static System.WeakReference BroadcastToANewContext(EventBusEvent e)
        {
            var context = new object();
            EventBus.Broadcast(e, context);
            return new System.WeakReference(context);
        }

        /// <summary>
        /// A task that faults with the exception type its Catch names runs the handler with that
        /// exception, and the caught task ends without the fault.
        /// </summary>
        [Fact]
        public void CatchHandlesAFaultOfTheTypeItNames()
        {
            TestGame.Start();
            var caught = new List<System.InvalidOperationException>();

            Task task = TestGame.Await(Task.FromException(new System.InvalidOperationException("no zone")).Catch<System.InvalidOperationException>(caught.Add));

            Assert.Equal("no zone", Assert.Single(caught).Message);
            Assert.False(task.IsFaulted);
        }

        /// <summary>
        /// A pulsing grass impact whose object is destroyed while the impact is on, as a zone's
        /// unload destroys its objects, is taken out of the impacts.
        /// </summary>
        [Fact]
        public void ADestroyedPulsesImpactIsTakenOut()
        {
            TestGame.Start();
            int before = ImpactSource.Impacts.Count;
            var pulse = new GameObject("Pulse").AddComponent<PulseImpactSource>();
            Assert.Equal(before + 1, ImpactSource.Impacts.Count);

            Object.Destroy(pulse.gameObject);
            TestGame.RunFrames();

            Assert.Equal(before, ImpactSource.Impacts.Count);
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
