/*
 * Holds the editor settings for a single-HQ survival objective. These are creature level, the HQ
 * damage receiver, spawn points, an HQ wander zone, first-wave start settings and the wave list.
 * CreateMissionObjectiveData hands this config to SurvivalMissionObjectiveData, which is what
 * reads these fields. The timer prompt mapping matches the defense objective.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Survival")]
    public class SurvivalMissionObjectiveConfig : MissionObjectiveConfig
    {
        /// <summary>
        /// When true, the mission's enemy level is intended to be used; otherwise CreatureLevel is
        /// used.
        /// </summary>
        [SerializeField] private bool m_usePlayerLevel = true;
        [SerializeField] private int m_creatureLevel = 1;

        /// <summary>
        /// Ids marked Reference are resolved to scene components elsewhere, as the defense
        /// objective does with TryGetMonoComponent.
        /// </summary>
        [SerializeField] [Reference(null)] private UniqueId m_hqDamageReceiver;

        [Reference(null)]
        [SerializeField] private UniqueId[] m_spawnPoints;

        [SerializeField] [Reference(null)] private UniqueId m_hqWanderZone;

        [SerializeField] private WaveTrigger m_firstWaveTrigger;
        /// <summary>
        /// Seconds before the first wave, in the same form as the defense point setting.
        /// </summary>
        [SerializeField] private float m_firstWaveCountdown = 5.0f;
        [SerializeField] private QuestObjectiveConfig m_firstWaveQuestObjective;

        /// <summary>
        /// Each WaveInfo supplies enemy amounts, a duration and an end-on-all-killed flag, as read
        /// by the defense objective.
        /// </summary>
        [SerializeField] private WaveInfo[] m_waves;

        public bool UsePlayerLevel => m_usePlayerLevel;
        public int CreatureLevel => m_creatureLevel;

        public UniqueId HqDamagerReceiver => m_hqDamageReceiver;

        public UniqueId[] SpawnPoints => m_spawnPoints;

        public UniqueId HqWanderZone => m_hqWanderZone;

        public WaveTrigger FirstWaveTrigger => m_firstWaveTrigger;
        public float FirstWaveCountdown => m_firstWaveCountdown;
        public QuestObjectiveConfig FirstWaveQuestObjective => m_firstWaveQuestObjective;

        public WaveInfo[] Waves => m_waves;

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new SurvivalMissionObjectiveData(this);
        }

        public enum WaveTrigger
        {
            Countdown,
            QuestObjective
        }

        public override LocalizedString GetDefaultTimerPromptString()
        {
            // Elapsed and Proportion share one prompt, Remaining has its own, and every other mode
            // falls to the general default.
            switch (TimerDisplay)
            {
                case TimerDisplayMode.Elapsed:
                    return (LocalizedString)"UI/ui_objectiveTimerPrompt_defend_elapsed";
                default:
                    return (LocalizedString)"UI/ui_objectiveTimerPrompt_default_general";
                case TimerDisplayMode.Remaining:
                    return (LocalizedString)"UI/ui_objectiveTimerPrompt_defend_remaining";
                case TimerDisplayMode.Proportion:
                    return (LocalizedString)"UI/ui_objectiveTimerPrompt_defend_elapsed";
            }
        }

        /// <summary>
        /// No addressable assets are listed for this objective.
        /// </summary>
        public override IEnumerable<Engine.Assets.AssetRef<GameObject>> Addressables => Enumerable.Empty<Engine.Assets.AssetRef<GameObject>>();
    }
}
