using System;
using System.Collections.Generic;
using System.Linq;
using Game.Combat.Missions;
using Oblelin.DungeonGenerator;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.Framework;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Combat
{
    public class MissionRoomTests
    {
        private static Zone DungeonZone => BaseWorld.Config<Zone>(24, 100);

        /// <summary>
        /// The dungeon made from its prefab, its spawners activated by the mission's action, as a
        /// mission step's success runs it.
        /// </summary>
        private static Dungeon ActivatedDungeon()
        {
            GameObject prefab = TestGame.Await(Addressables.LoadAssetAsync<GameObject>("Mission/Dungeon").Task);
            Dungeon dungeon = Combat.Made(Object.Instantiate(prefab)).GetComponent<Dungeon>();
            ActionSystem.ExecuteActionConfigs("Dungeon", new List<ActionConfig> { BaseWorld.Config<ActionConfig>(24, 1) });
            return dungeon;
        }

        [Fact]
        public void TheMissionsSpawnersPlaceEnemiesAndChestsInTheDungeonsRoomsOnBothPaths()
        {
            TestGame.Start();
            Combat.World();
            Zone previous = ZoneManager.Instance.CurrentZone;
            ZoneManager.Instance.SetZone(DungeonZone);

            Dungeon dungeon = ActivatedDungeon();

            EntityQuery creatures = ECS.EntityManager.CreateEntityQuery(typeof(AICharacterClassComponent), typeof(Translation), typeof(Oblelin.Game.Building.LevelComponent));
            Vector3[] placed = creatures.ToComponentDataArray<Translation>(Unity.Collections.Allocator.Temp).ToArray().Select(t => (Vector3)t.Value).ToArray();
            Assert.Equal(new[] { new Vector3(-4, 0, 20), new Vector3(4, 0, 20) }, placed.OrderBy(p => p.x));
            Assert.All(creatures.ToComponentDataArray<Oblelin.Game.Building.LevelComponent>(Unity.Collections.Allocator.Temp).ToArray(), level => Assert.Equal(3, level.Level));
            DungeonRoom hall = dungeon.MainPath[1];
            DungeonRoom vault = Assert.Single(dungeon.SidePaths).Path[0];
            Assert.Equal(new Vector3(0, 0, 24), Assert.Single(ChestsIn(hall)).position);
            Assert.Equal(new Vector3(30, 0, 20), Assert.Single(ChestsIn(vault)).position);
            ZoneManager.Instance.SetZone(previous);
            Combat.Clear();
        }

        /// <summary>
        /// The dungeon's zone loaded through the game's loading stages, so the spawn system makes
        /// the creatures' objects.
        /// </summary>
        [Fact]
        public void TheHallsSpawnerIsCompleteOnceTheCreaturesItSpawnedDie()
        {
            using var scope = new FrameworkScope();
            scope.World();
            scope.UI();
            var combat = new GameObject("Combat").AddComponent<CombatManager>();
            scope.Undo(() => Object.Destroy(combat.gameObject));
            FrameworkScope.Player();
            Action destroyZones = () => SingletonReflection.GetDestroyMethod(typeof(ZoneManager)).Invoke(null, null);
            destroyZones();
            scope.Undo(destroyZones);
            FrameworkScope.Pump(FrameworkScope.WithStages(ZoneManager.Instance).LoadZone(DungeonZone));
            List<(Entity, GameObject instance)> spawned = scope.Record(SpawnSystemEvents.ENTITY_SPAWNED);
            EnemySpawner spawner = ActivatedDungeon().MainPath[1].GetComponentInChildren<EnemySpawner>();
            FrameworkScope.RunUntil(() => spawned.Count == 2);
            // The creatures set up their stats as they start.
            TestGame.RunFrames();
            Assert.False(spawner.IsComplete);

            spawned[0].instance.GetComponent<BaseDamageable>().Damage(1000);
            Assert.False(spawner.IsComplete);
            spawned[1].instance.GetComponent<BaseDamageable>().Damage(1000);

            Assert.True(spawner.IsComplete);
            Combat.Clear();
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }

        private static IEnumerable<Transform> ChestsIn(DungeonRoom room)
        {
            Transform spawner = room.GetComponentInChildren<ChestSpawner>().transform;
            return Enumerable.Range(0, spawner.childCount).Select(spawner.GetChild);
        }
    }
}
