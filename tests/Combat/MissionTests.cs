using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class MissionTests : IDisposable
    {
        private readonly PlayerDamageable m_player;
        private readonly List<MissionData> m_over = new List<MissionData>();

        /// <summary>
        /// A started game's share of a mission: game data, the default world, the player's character,
        /// the config scene's input manager and the zone stage that starts missions; the mission
        /// zone's scene ships MissionLogic and CombatManager.
        /// </summary>
        public MissionTests()
        {
            TestGame.Start();
            Destroy<GameData>();
            TestGame.Await(GameData.Instance.Init());
            Combat.World();
            m_player = Character(Combat.Player());
            Combat.Made(new GameObject("Config")).AddComponent<InputManager>();
            ZoneManager.Instance.RegisterSystem<SceneLoadingSystem>(0);
            ZoneManager.Instance.RegisterSystem<MissionZoneSystem>(5);
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, m_over.Add);
        }

        /// <summary>
        /// The player's character as its mission reads it (job 10 makes the whole character): its
        /// damageable, input and character logic, kept inactive, as the player entity's instance.
        /// </summary>
        internal static PlayerDamageable Character(Entity player)
        {
            GameObject go = Combat.Made(new GameObject("Player"));
            go.SetActive(false);
            var damageable = go.AddComponent<PlayerDamageable>();
            damageable.HealthLogic.MaxValue = damageable.Health = 100;
            go.AddComponent<PlayerInputLogic>();
            typeof(BaseCharacterLogic).GetProperty("Damageable").SetValue(go.AddComponent<PlayerCharacterLogic>(), damageable);
            ECS.EntityManager.AddComponentObject(player, new UnityInstanceComponent { Instance = go });
            TestGame.Set(GameData.Instance, "m_player", go);
            return damageable;
        }

        public void Dispose()
        {
            TestGame.Await(ZoneManager.Instance.UnloadZone());
            Combat.Clear();
            TestGame.Await(GameData.Instance.Deinit());
            Destroy<GameData>();
            Destroy<ZoneManager>();
        }

        [Fact]
        public void KillingAMissionsEnemiesCompletesItAndTheMissionStateRecordsIt()
        {
            UniqueId id = UniqueId.CreateNew();
            MissionConfig config = Mission(Objective<KillEnemiesMissionObjectiveConfig>("m_enemies", new[] { id }));

            Creature enemy = Creature.Spawn(id);
            Start(config);
            TestGame.RunFrames();
            Assert.True(GameData.Instance.IsInMission);
            Combat.Dealer(Combat.Fixed(enemy.Damageable.Health)).TryDealTo(enemy.Damageable, new Combat.Source(), Vector3.zero);
            TestGame.RunFrames(70);

            MissionData over = Assert.Single(m_over);
            Assert.Equal((MissionStatus.Complete, 1), (over.MissionStatus, over.EnemyKilled));
            Assert.Same(over, GameData.Instance.MissionState.GetMissionData(config));
            Assert.False(GameData.Instance.IsInMission);
        }

        [Theory]
        [InlineData(true, 8)]
        [InlineData(false, 1)]
        public void TheEnemyLevelIsThePlayersClampedToItsRegionsRange(bool region, int expected)
        {
            ECS.GetObject<BaseLevelData>(GameData.Instance.PlayerEntity).Level = 12;

            Start(Mission(), region ? Combat.RegionZone(3, 8) : ScriptableObject.CreateInstance<Zone>());

            Assert.Equal(expected, MissionLogic.Instance.EnemyLevel);
        }

        /// <summary>
        /// With fewer cloning charges than a redeploy takes, the player's death in a mission zone
        /// that does not restart on it fails the mission without the death screen.
        /// </summary>
        [Fact]
        public void WithoutCloningChargesThePlayersDeathFailsTheMission()
        {
            MissionConfig config = Mission();
            Start(config, ScriptableObject.CreateInstance<Zone>());

            m_player.Damage(m_player.Health);
            TestGame.RunFrames(180);

            Assert.NotEmpty(m_over);
            Assert.All(m_over, over => Assert.Same(config, over.Config));
            Assert.Equal(MissionStatus.Fail, GameData.Instance.MissionState.GetMissionData(config).MissionStatus);
        }

        private static MissionConfig Mission(params MissionObjectiveConfig[] steps)
        {
            var config = ScriptableObject.CreateInstance<MissionConfig>();
            TestGame.Set(config, "m_id", Engine.Database.ConfigId.CreateNew());
            TestGame.Set(config, "m_autoExit", false);
            MissionObjectivesGraph.Node previous = null;
            foreach (MissionObjectiveConfig step in steps)
            {
                var node = new MissionObjectivesGraph.Node(step);
                config.Objectives.Nodes.Add(node);
                if (previous == null)
                {
                    config.Objectives.StartNodes.Add(node);
                }
                else
                {
                    previous.Next.Add(node);
                }
                previous = node;
            }
            return config;
        }

        private static T Objective<T>(string field, object value) where T : MissionObjectiveConfig
        {
            T objective = ScriptableObject.CreateInstance<T>();
            TestGame.Set(objective, "m_id", Engine.Database.ConfigId.CreateNew());
            return TestGame.Set(objective, field, value);
        }

        /// <summary>
        /// Launches the mission as the world map does: the shipped mission zone (or the one given,
        /// with the mission scene) loaded with the mission's parameters.
        /// </summary>
        private static void Start(MissionConfig config, Zone zone = null)
        {
            Zone shipped = ObjectDatabase.Instance.GetObject<MissionConfig>(new ConfigId { m_high = 23, m_low = 5 }).Zone;
            if (zone != null)
            {
                zone.AddComponent<StaticSceneComponent>().Scene = shipped.Components.OfType<StaticSceneComponent>().First().Scene;
            }
            Task load = ZoneManager.Instance.LoadZone(zone ?? shipped, new ZoneLoadingParameters(new MissionZoneParameter { Config = config }));
            TestGame.Await(load);
        }

        private static void Destroy<T>() where T : Singleton<T>, new()
        {
            SingletonReflection.GetDestroyMethod(typeof(T)).Invoke(null, null);
        }
    }
}
