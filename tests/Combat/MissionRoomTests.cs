using System.Collections.Generic;
using System.Linq;
using Game.Combat.Missions;
using Oblelin.DungeonGenerator;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Tests.BaseBuilding;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class MissionRoomTests
    {
        [Fact]
        public void TheMissionsSpawnersPlaceEnemiesAndChestsInTheDungeonsRoomsOnBothPaths()
        {
            TestGame.Start();
            Combat.World();
            Zone previous = ZoneManager.Instance.CurrentZone;
            ZoneManager.Instance.SetZone(BaseWorld.Config<Zone>(24, 100));
            GameObject prefab = TestGame.Await(Addressables.LoadAssetAsync<GameObject>("Mission/Dungeon").Task);
            Dungeon dungeon = Combat.Made(Object.Instantiate(prefab)).GetComponent<Dungeon>();

            // The mission's action activates the spawners it references, as a mission step's success does.
            ActionSystem.ExecuteActionConfigs("Dungeon", new List<ActionConfig> { BaseWorld.Config<ActionConfig>(24, 1) });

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

        private static IEnumerable<Transform> ChestsIn(DungeonRoom room)
        {
            Transform spawner = room.GetComponentInChildren<ChestSpawner>().transform;
            return Enumerable.Range(0, spawner.childCount).Select(spawner.GetChild);
        }
    }
}
