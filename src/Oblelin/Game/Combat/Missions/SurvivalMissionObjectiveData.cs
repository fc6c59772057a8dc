/*
 * Runtime progress of a survival objective: the current wave index, the wave's remaining time, and
 * how many enemies are left in the wave and overall. NewWave moves to the next configured wave,
 * and WavesOver reports when the index has passed the last one.
 */
using System.Linq;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public class SurvivalMissionObjectiveData : MissionObjectiveData
    {
        public int WaveIndex { get; set; }
        public float WaveTimer { get; set; }
        public int TotalEnemyCount { get; set; }
        public int WaveEnemyCount { get; set; }
        
        private SurvivalMissionObjectiveConfig m_config;

        public SurvivalMissionObjectiveData(SurvivalMissionObjectiveConfig missionObjectiveConfig)
        {
            m_config = missionObjectiveConfig;
            WaveIndex = 0;
            WaveTimer = m_config.Waves[0].WaveDuration;
            // Every spawn point spawns the whole wave, so the amounts are multiplied by the
            // spawner count: amounts 3 and 2 with 4 spawn points give 20. An empty Waves array
            // throws here.
            WaveEnemyCount = m_config.Waves[0].Enemies.Select(e => e.Amount).Sum() * m_config.SpawnPoints.Length;
        }

        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
            => new SurvivalMissionObjectiveLogic(this, configNode);

        public void NewWave()
        {
            ++WaveIndex;
            // Past the last wave, the timer and count keep their old values; with 3 waves, the
            // third call leaves the index at 3 and WavesOver true.
            if(WaveIndex < m_config.Waves.Length)
            {
                var wave = m_config.Waves[WaveIndex];
                WaveEnemyCount = wave.Enemies.Select(e => e.Amount).Sum() * m_config.SpawnPoints.Length;
                WaveTimer = wave.WaveDuration;
            }
        }

        public bool WavesOver() => WaveIndex >= m_config.Waves.Length;
    }
}
