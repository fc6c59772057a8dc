/*
 * Mission definition asset, created from the editor's asset menu and stored as a DatabaseObject.
 * It holds what a mission needs before it runs: its story link and localized texts, the zone it
 * takes place in, behaviour flags, the spawners and objects to activate on start, the objective
 * graph, rewards, the action lists to run on start, success and failure, and a Wwise bank. Almost
 * every property exposes its serialized field directly. Zone is the exception: it keeps only an id
 * and resolves the object through ObjectDatabase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AK.Wwise;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Item;
using Oblelin.Game.Story;
using Oblelin.Game.WorldMap;
using global::Game.Combat.Missions;
using I2.Loc;

namespace Oblelin.Game.Combat.Missions
{
    [CreateAssetMenu(fileName = "MissionConfig", menuName = "Oblelin/Mission/Mission Config")]
    public class MissionConfig : DatabaseObject
    {
        [SerializeField] private StoryEvent m_storyEvent;
        [SerializeField] private LocalizedString m_name;
        [SerializeField] private LocalizedString m_description;
        /// <summary>
        /// Only the zone's id is serialized; the DatabaseId attribute restricts the picker to Zone
        /// objects.
        /// </summary>
        [SerializeField, DatabaseId(ObjectType = typeof(Oblelin.Engine.ZoneManagement.Zone))] private ConfigId m_zoneId;
        [SerializeField] private MissionType m_type;
        [SerializeField] private int m_gearScore;

        /// <summary>
        /// Defaults to true for new assets, as does m_failOnPlayerDeath below.
        /// </summary>
        [SerializeField] private bool m_autoExit = true;
        [SerializeField] private bool m_failOnPlayerDeath = true;
        [SerializeField] private bool m_showThanksForPlaying;
        [SerializeField] private bool m_repeatable;
        /// <summary>
        /// Reference ids of BaseSpawner instances. It starts as an empty array, so code iterating
        /// it on a new asset meets no null.
        /// </summary>
        [SerializeField, Reference(typeof(BaseSpawner))] private UniqueId[] m_onStartSpawners = Array.Empty<UniqueId>();
        [Reference(typeof(GameObject))] [SerializeField] private UniqueId[] m_onStartObjects = Array.Empty<UniqueId>();
        /// <summary>
        /// The override flag and m_displayedEnemyLevel are stored and exposed as a pair.
        /// </summary>
        [SerializeField] private bool m_overrideDisplayedEnemyLevel;
        [SerializeField] private int m_displayedEnemyLevel;
        /// <summary>
        /// Start nodes of this graph seed the objective data and the first active logic of a
        /// MissionData.
        /// </summary>
        [SerializeField] private MissionObjectivesGraph m_objectives = new MissionObjectivesGraph();
        [SerializeField] private List<ItemQuantity> m_missionRewards;
        [SerializeField] private List<ActionConfig> m_startActions;
        [SerializeField] private List<ActionConfig> m_successActions;
        [SerializeField] private List<ActionConfig> m_failureActions;

        [SerializeField] private Bank m_bank = new Bank();

        public StoryEvent StoryEvent => m_storyEvent;
        public LocalizedString Name => m_name;

        /// <summary>
        /// Returns the asset's Unity object name, not a localized string.
        /// </summary>
        public string EnglishName => this.name;
        /// <summary>
        /// Turns the localized description into a string through its ToString.
        /// </summary>
        public string Description => m_description.ToString();

        public Oblelin.Engine.ZoneManagement.Zone Zone
        {
            // Looked up in the database on every read, with no caching.
            get => ObjectDatabase.Instance.GetObject<Oblelin.Engine.ZoneManagement.Zone>(m_zoneId);
            // Stores only the given zone's Id, keeping the field in the same form as the
            // serialized id.
            set => m_zoneId = value.Id;
        }

        public MissionType Type => m_type;
        public int GearScore => m_gearScore;
        public bool AutoExit => m_autoExit;
        public bool FailOnPlayerDeath => m_failOnPlayerDeath;
        public bool ShowThanksForPlaying => m_showThanksForPlaying;
        public bool Repeatable => m_repeatable;
        public UniqueId[] OnStartSpawners => m_onStartSpawners;
        public UniqueId[] OnStartObjects => m_onStartObjects;

        public bool OverrideDisplayedEnemyLevel => m_overrideDisplayedEnemyLevel;
        public int DisplayedEnemyLevel => m_displayedEnemyLevel;
        public MissionObjectivesGraph Objectives => m_objectives;
        /// <summary>
        /// The live lists are returned, so changes by a caller alter the asset's data.
        /// </summary>
        public List<ItemQuantity> MissionRewards => m_missionRewards;
        public List<ActionConfig> StartActions => m_startActions;
        public List<ActionConfig> SuccessActions => m_successActions;
        public List<ActionConfig> FailureActions => m_failureActions;

        public Bank AkBank => m_bank;
    }
}
