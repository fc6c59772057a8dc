/*
 * Holds the settings for an "Enemy Waves" mission objective: whether enemies take the mission's
 * enemy level or a fixed creature level, and which spawn points run which sequences of waves.
 * CreateMissionObjectiveData turns the config into runtime data, and the objective logic later
 * reads these settings back from the graph node.
 */
using Oblelin.Engine.Assets;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Enemy Waves")]
    public class EnemyWavesObjectiveConfig : MissionObjectiveConfig
    {
        [SerializeField] private bool m_usePlayerLevel = true;
        [SerializeField] private int m_creatureLevel = 1;
        [SerializeField] private WaveSpawnerSettings[] m_waveSpawners;

        public bool UsePlayerLevel => m_usePlayerLevel;
        public int CreatureLevel => m_creatureLevel;
        public WaveSpawnerSettings[] WaveSpawners => m_waveSpawners;

        /// <summary>
        /// Proportion mode shares the elapsed prompt key, and any mode not listed falls back to the
        /// general prompt; the plain keys become LocalizedString values through the type's implicit
        /// conversion from string.
        /// </summary>
        public override LocalizedString GetDefaultTimerPromptString()
        {
            switch (TimerDisplay)
            {
                case TimerDisplayMode.Elapsed:
                    return "UI/ui_objectiveTimerPrompt_defend_elapsed";
                case TimerDisplayMode.Remaining:
                    return "UI/ui_objectiveTimerPrompt_defend_remaining";
                case TimerDisplayMode.Proportion:
                    return "UI/ui_objectiveTimerPrompt_defend_elapsed";
                default:
                    return "UI/ui_objectiveTimerPrompt_default_general";
            }
        }

        /// <summary>
        /// The objective reports no addressable prefabs, because enemy configs are spawned from the
        /// wave settings rather than listed here.
        /// </summary>
        public override IEnumerable<AssetRef<GameObject>> Addressables => Enumerable.Empty<AssetRef<GameObject>>();

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new EnemyWavesObjectiveData(this);
        }
    }
}
