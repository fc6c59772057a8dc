using Game.Character.Scripts.Level;
using Game.General.Scripts.Building.CloningFacility;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Weapons_New;
using Oblelin.Game.AI;
using Oblelin.Game.Combat;
using Oblelin.Game.WorldMap;
using System.Collections.Generic;
using System.Linq;
using Game.Combat.Missions;
using Game.Combat.Scripts.Missions.Spawn;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using Oblelin.Game.Combat.Missions;
using Oblelin.Tests.SaveLoad;
using Xunit;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// The rules of the shipped mission a new game starts from its world map: its enemies' level, a
    /// wave spawner's count of waves and the player's death with no cloning charge to redeploy.
    /// </summary>
    public class MissionTests
    {
        /// <summary>
        /// The enemies' level is the player's, clamped to the mission zone's region (the shipped
        /// region's 1 to 10).
        /// </summary>
        [Fact]
        public void TheEnemyLevelIsThePlayersClampedToItsRegionsRange()
        {
            using var game = new PlayedGame();
            ECS.GetObject<BaseLevelData>(GameData.Instance.PlayerEntity).Level = 12;

            FightTests.Mission(out _);

            Assert.Equal(10, MissionLogic.Instance.EnemyLevel);
            PlayedGame.RunUntil(() => GameData.Instance.IsInMission);
            Assert.True(GameData.Instance.IsInMission);
            FightTests.LeaveMission();
        }

        /// <summary>
        /// The shipped mission with an infinite waves objective (none ships; a rule) in place of its
        /// waves, one creature a wave at the waves' spawn point, with no delay: the first wave's
        /// creature killed, the second wave's is a level above it.
        /// </summary>
        [Fact]
        public void EachInfiniteWaveComesALevelAboveTheLast()
        {
            using var game = new PlayedGame();
            MissionObjectivesGraph.Node node = ObjectDatabase.Instance.GetObject<MissionConfig>(ConfigId.Create(5, 23)).Objectives.Nodes[0];
            var waves = (EnemyWavesObjectiveConfig)node.Value;
            var infinite = ScriptableObject.CreateInstance<InfiniteWavesMissionObjectiveConfig>();
            TestGame.Set(infinite, "m_textLocPack", waves.TextLocPack);
            TestGame.Set(infinite, "m_spawnPoints", new[] { waves.WaveSpawners[0].SpawnPoint });
            TestGame.Set(infinite, "m_creatureSpawnSettings", new[] { new InfiniteWavesMissionObjectiveConfig.InfiniteCreatureSpawnSettings { Config = ObjectDatabase.Instance.GetObject<AICharacterEntityConfig>(ConfigId.Create(2401, 0)), Weight = 1, InitialLevel = 1 } });
            TestGame.Set(infinite, "m_waveSize", 1);
            TestGame.Set(infinite, "m_waveDelay", 0f);
            BaseCharacterLogic first, second;
            node.Value = infinite;
            try
            {
                FightTests.Mission(out _);
                PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0);
                first = Assert.Single(CombatManager.Instance.Characters);
                first.Damageable.Damage(float.MaxValue);
                PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Any(c => c != first));
                second = CombatManager.Instance.Characters.Single(c => c != first);
            }
            finally
            {
                node.Value = waves;
            }

            Assert.Equal((1, 2), (first.LevelData.Level, second.LevelData.Level));
            PlayedGame.AssertCleanLog();
            FightTests.LeaveMission();
        }

        /// <summary>
        /// A wave spawner of the dungeon's hall creatures, respawning on a timer with one wave to
        /// spawn, spawns only the wave of its activation.
        /// </summary>
        [Fact]
        public void ATimedWaveSpawnerSpawnsNoMoreThanItsWaves()
        {
            using var game = new PlayedGame();
            WaveSpawner waves = HallWaves(1);
            int spawned = 0;

            waves.Activate((entity, creature) => spawned++);
            PlayedGame.RunUntil(() => spawned > 0);
            TestGame.RunFrames(90);

            Assert.Equal(1, spawned);
            Object.Destroy(waves.gameObject);
            FightTests.LeaveMission();
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// With two waves, respawning on a timer and after the last death: the first wave's creature
        /// killed, the timed wave comes before the death's delay is over, which then spawns none.
        /// </summary>
        [Fact]
        public void AWaveSpawnerRespawningOnTimeAndOnDeathSpawnsNoMoreThanItsWaves()
        {
            using var game = new PlayedGame();
            WaveSpawner waves = HallWaves(2);
            TestGame.Set(waves, "m_delayBeforeSpawnFromLastDeath", 1.5f);
            var creatures = new List<GameObject>();

            waves.Activate((entity, creature) => creatures.Add(creature));
            PlayedGame.RunUntil(() => creatures.Count > 0 && !creatures[0].GetComponent<BaseDamageable>().IsDead);
            creatures[0].GetComponent<BaseDamageable>().Damage(float.MaxValue);
            TestGame.RunFrames(150);

            Assert.Equal(2, creatures.Count);
            Object.Destroy(waves.gameObject);
            FightTests.LeaveMission();
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// In the world map's dungeon mission, a wave spawner of the hall's creatures at the hall's
        /// points, with the waves given, respawning every second.
        /// </summary>
        private static WaveSpawner HallWaves(int count)
        {
            FightTests.Mission(out _, PointOfInterestType.Dungeon);
            EnemySpawner hall = Object.FindObjectsOfType<EnemySpawner>().Single(spawner => spawner.name == "Enemies");
            var go = new GameObject("Waves");
            go.SetActive(false);
            WaveSpawner waves = go.AddComponent<WaveSpawner>();
            TestGame.Set(waves, "m_enemiesListConfig", TestGame.Get(hall, "m_enemiesListConfig"));
            TestGame.Set(waves, "m_spawnPointsContainers", TestGame.Get(hall, "m_spawnPointsContainers"));
            TestGame.Set(waves, "m_waves", count);
            TestGame.Set(waves, "m_respawnByTime", true);
            TestGame.Set(waves, "m_timeForRespawn", 1f);
            go.SetActive(true);
            return waves;
        }

        /// <summary>
        /// A new game has fewer cloning charges than a redeploy takes: the player standing in the
        /// dungeon, the hall's creatures' claws kill it, which fails the mission without the death
        /// screen, and its result shows.
        /// </summary>
        [Fact]
        public void WithoutCloningChargesThePlayersDeathByTheCreaturesClawsFailsTheMission()
        {
            using var game = new PlayedGame();
            UIManager ui = UIManager.Instance;
            FightTests.Mission(out MissionConfig mission, PointOfInterestType.Dungeon);
            Assert.True(ECS.GetExistingSystem<CloningFacilitySystem>().GetCurrentCloningCharges() < GameConfiguration.Instance.CloningFacilityConfig.ChargesForReSpawn);
            var player = GameData.Instance.Player.GetComponent<PlayerDamageable>();
            bool deathScreen = false;
            var hits = new List<IDamageSource>();
            player.DamageEvent += (_, source) => hits.Add(source);

            PlayedGame.RunUntil(() => (deathScreen |= ui.CurrentScreen is DeathScreenUI) || ui.CurrentScreen is MissionResultUI && !ui.IsBusy);

            Assert.True(player.IsDead);
            Assert.IsType<CreatureMeleeDamageSource>(hits[hits.Count - 1]);
            Assert.False(deathScreen);
            Assert.Equal(MissionStatus.Fail, GameData.Instance.MissionState.GetMissionData(mission).MissionStatus);
            Assert.False(GameData.Instance.IsInMission);
            // Hidden before the scene goes, the result screen lets go of the any key input.
            PlayedGame.Finish(ui.PopScreen());
            FightTests.LeaveMission();
            PlayedGame.AssertCleanLog();
        }
    }
}
