/*
 * Holds tuned settings for a guardian anomaly's skills as a ScriptableObject asset, created from
 * the Characters/GuardianAnomaly asset menu. Fields are private and serialized, and each is
 * exposed through a read-only property. Most values are delays, durations, counts and ranges,
 * grouped by skill: shooting, charged shooting, slashing, scythe beam and bird strike. Action data
 * settings are authored as an array and turned into a dictionary keyed by each entry's Key on
 * first read, and that dictionary then stays cached on the instance.
 */
using System.Collections.Generic;
using Game.General.Scripts.RandomUtils;
using UnityEngine;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "GuardianAnomalySkillConfig", menuName = "Characters/GuardianAnomaly/GuardianAnomalySkillConfig", order = 0)]
    public class GuardianAnomalySkillConfig : ScriptableObject
    {
        [SerializeField] private float m_sharedWaitTime = 2.0f;
        public float SharedWaitTime => m_sharedWaitTime;

        [SerializeField] private float m_maxPrefixionTime = 3.0f;
        public float MaxPrefixionTime => m_maxPrefixionTime;

        /// <summary>
        /// The property returns this same array instance, not a copy, so a caller that changes its
        /// elements changes the asset's data. The same holds for the other array properties.
        /// </summary>
        [SerializeField] private GuardianAISkillConfig[] m_skillConfigs;
        public GuardianAISkillConfig[] SkillConfigs => m_skillConfigs;

        [SerializeField] private GuardianDistanceBasedSelectionSetting m_distanceBasedSelectionSetting;
        public GuardianDistanceBasedSelectionSetting DistanceBasedSelectionSetting => m_distanceBasedSelectionSetting;

        [SerializeField] private AdvancedRandomDeciderConfig m_useDistanceBasedSelecionDeciderConfig;
        public AdvancedRandomDeciderConfig UseDistanceBasedSelecionDeciderConfig => m_useDistanceBasedSelecionDeciderConfig;

        [SerializeField] private GuardianActionDataSetting[] m_actionDataSettings;
        /// <summary>
        /// Lookup cache built from m_actionDataSettings. It stays null until ActionDataSettings is
        /// first read, and it is private and not marked SerializeField.
        /// </summary>
        private Dictionary<GuardianActionEnum, GuardianActionDataSetting> m_actionSettingDict;
        public Dictionary<GuardianActionEnum, GuardianActionDataSetting> ActionDataSettings
        {
            get
            {
                // The cache is built only once. Once it is non-null it is returned as is, so later
                // changes to m_actionDataSettings on the same instance do not show in it.
                if (m_actionSettingDict == null)
                {
                    m_actionSettingDict = new Dictionary<GuardianActionEnum, GuardianActionDataSetting>();
                    for (int i = 0; i < m_actionDataSettings.Length; i++)
                    {
                        GuardianActionDataSetting dataConfig = m_actionDataSettings[i];
                        // Dictionary.Add throws ArgumentException when two entries share a Key, so
                        // each GuardianActionEnum value may appear at most once in the array. An
                        // empty array yields an empty dictionary.
                        m_actionSettingDict.Add(dataConfig.Key, dataConfig);
                    }
                }
                return m_actionSettingDict;
            }
        }

        /// <summary>
        /// Shot count bounds, with defaults of 10 for the minimum and 15 for the maximum.
        /// </summary>
        [SerializeField] private int m_numShotsMin = 10;
        public int NumShotsMin => m_numShotsMin;

        [SerializeField] private int m_numShotsMax = 15;
        public int NumShotsMax => m_numShotsMax;

        [SerializeField] private float m_shootDelay = 0.05f;
        public float ShootDelay => m_shootDelay;

        [SerializeField] private float m_shootDuration = 0.2f;
        public float ShootDuration => m_shootDuration;

        [SerializeField] private float m_chargedShootDelay = 0.3f;
        public float ChargedShootDelay => m_chargedShootDelay;

        [SerializeField] private float m_chargedShootWarningDuration = 1.5f;
        public float ChargedShootWarningDuration => m_chargedShootWarningDuration;

        [SerializeField] private float m_chargedShootDuration = 2.5f;
        public float ChargedShootDuration => m_chargedShootDuration;

        /// <summary>
        /// Slash counts for the two combo kinds: a pure combo defaults to 4 slashes and a mixed
        /// combo defaults to 2.
        /// </summary>
        [SerializeField] private int m_numSlashsPureCombo = 4;
        public int NumSlashsPureCombo => m_numSlashsPureCombo;

        [SerializeField] private int m_numSlashsMixedCombo = 2;
        public int NumSlashsMixedCombo => m_numSlashsMixedCombo;

        [SerializeField] private BaseRandomSelectorEntryConfig<GuardianSlashMode>[] m_slashModeSelectionConfigs;
        public BaseRandomSelectorEntryConfig<GuardianSlashMode>[] SlashModeSelectionConfigs => m_slashModeSelectionConfigs;

        [SerializeField] private float m_slashDelay = 0.2f;
        public float SlashDelay => m_slashDelay;

        [SerializeField] private float m_slashDuration = 1.0f;
        public float SlashDuration => m_slashDuration;

        [SerializeField] private float m_scytheBeamDelay = 0.3f;
        public float ScytheBeamDelay => m_scytheBeamDelay;

        [SerializeField] private float m_scytheBeamDuration = 1.5f;
        public float ScytheBeamDuration => m_scytheBeamDuration;

        [SerializeField] private float m_scytheBeamWarningDuration = 0.6f;
        public float ScytheBeamWarningDuration => m_scytheBeamWarningDuration;

        /// <summary>
        /// Default bounds are -15 and 15. The property does not expose the range itself: each read
        /// returns whatever the range's Random member gives.
        /// </summary>
        [SerializeField] private RangeFloat m_scytheBeamDirectionRange = new RangeFloat(-15f, 15f);
        public float ScytheBeamDirectionRange => m_scytheBeamDirectionRange.Random;

        [SerializeField] private int m_birdStrikeNumRounds = 3;
        public int BirdStrikeNumRounds => m_birdStrikeNumRounds;

        [SerializeField] private float m_birdStrikeSwitchInDuration = 0.8f;
        public float BirdStrikeSwitchInDuration => m_birdStrikeSwitchInDuration;

        [SerializeField] private float m_birdStrikeSwitchOutDuration = 1.2f;
        public float BirdStrikeSwitchOutDuration => m_birdStrikeSwitchOutDuration;

        [SerializeField] private float m_birdStrikeWarningDelay = 1.0f;
        public float BirdStrikeWarningDelay => m_birdStrikeWarningDelay;

        [SerializeField] private float m_birdStrikeWarningDuration = 0.5f;
        public float BirdStrikeWarningDuration => m_birdStrikeWarningDuration;

        [SerializeField] private float m_birdStrikeRisingDuration = 0.2f;
        public float BirdStrikeRisingDuration => m_birdStrikeRisingDuration;

        [SerializeField] private float m_birdStrikeSpeed = 20f;
        public float BirdStrikeSpeed => m_birdStrikeSpeed;

        /// <summary>
        /// Bird strike distance bounds, with defaults of 8 and 16. Speed, warning and switch
        /// timings are set by the neighbouring fields.
        /// </summary>
        [SerializeField] private float m_birdStrikeMinRange = 8f;
        public float BirdStrikeMinRange => m_birdStrikeMinRange;

        [SerializeField] private float m_birdStrikeMaxRange = 16f;
        public float BirdStrikeMaxRange => m_birdStrikeMaxRange;
    }
}
