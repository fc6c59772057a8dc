/*
 * Abstract database asset that describes one mission objective: UI and marker flags, spawn and
 * respawn data, action lists and timer settings. Subclasses supply the runtime data through
 * CreateMissionObjectiveData and the assets to preload through Addressables. MissionLogic reads
 * these values while it sets up, ticks and restarts objectives.
 */
using Oblelin.Engine;
using Oblelin.Engine.Assets;
using Oblelin.Engine.Database;
using Oblelin.Game.Localization;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public abstract class MissionObjectiveConfig : DatabaseObject
    {
        [SerializeField] private bool m_showInWorldMap = true;
        [SerializeField] private bool m_showInMissionTracker = true;
        [SerializeField] private LocalizationStringParmPack m_textLocPack;
        [SerializeField] private bool m_showCompletionCounterOnUI = false;
        /// <summary>
        /// Each active objective with this set adds one frame of waiting to the player death
        /// sequence.
        /// </summary>
        [SerializeField] private bool m_customDeathLogic;

        [SerializeField] private List<MissionMarkerTarget> m_missionMarkerTargets;
        [SerializeField] private bool m_showMinimapMarker;

        [SerializeField] private bool m_optional;

        [SerializeField, Engine.Reference] private Engine.UniqueId m_spawnPosition;
        [SerializeField, Engine.Reference] private List<Engine.UniqueId> m_spawners = new List<Engine.UniqueId>();

        /// <summary>
        /// Success actions run when this objective ends without failing; respawn actions run after
        /// a checkpoint restart has set the objective up.
        /// </summary>
        [SerializeField] private List<ActionConfig> m_successActionConfigs = new List<ActionConfig>();
        [SerializeField] private List<ActionConfig> m_respawnActionConfigs = new List<ActionConfig>();

        /// <summary>
        /// When set, SetupObjectives asks this objective to check for retrocompletion once all
        /// objectives are set up.
        /// </summary>
        [SerializeField] private bool m_retrocompleteCheck;

        [SerializeField] private bool m_isTimed;
        [SerializeField] private TimeoutStatusAction m_timeoutStatus = TimeoutStatusAction.Succeed;
        [SerializeField] private float m_timerDuration = 10f;
        [SerializeField] private TimerDisplayMode m_timerDisplay = TimerDisplayMode.Remaining;
        [SerializeField] private bool m_isOverridingPrompt;
        [SerializeField] private LocalizedString m_promptOverride = "UI/ui_objectiveTimerPrompt_default_general";


        /// <summary>
        /// MissionLogic calls this on a checkpoint restart to get fresh data, which then creates
        /// the objective logic.
        /// </summary>
        public abstract MissionObjectiveData CreateMissionObjectiveData();

        /// <summary>
        /// Collected from every node by MissionLogic before the mission starts and released when it
        /// is destroyed.
        /// </summary>
        public abstract IEnumerable<AssetRef<GameObject>> Addressables { get; }



        public LocalizationStringParmPack TextLocPack => m_textLocPack;
        public bool ShowInWorldMap => m_showInWorldMap;
        public bool ShowInMissionTracker => m_showInMissionTracker;
        public bool ShowCompletionCounterOnUI => m_showCompletionCounterOnUI;
        public List<MissionMarkerTarget> GetMissionMarkerTargets()
        {
            return m_missionMarkerTargets;
        }
        public bool ShowMinimapMarker => m_showMinimapMarker;
        public bool CustomDeathLogic => m_customDeathLogic;
        /// <summary>
        /// Always 0, whatever the asset holds.
        /// </summary>
        public int MissionProgressLevelRequired => 0;
        public bool Optional => m_optional;
        public bool RetrocompleteCheck => m_retrocompleteCheck;

        /// <summary>
        /// The world position of the referenced object, or Vector3.zero when the reference doesn't
        /// resolve; a restart then moves the player to the origin.
        /// </summary>
        public Vector3 SpawnPosition
        {
            get
            {
                if (m_spawnPosition.TryGetGameObject(out var targetPosition))
                {
                    return targetPosition.transform.position;
                }
                return Vector3.zero;
            }
        }

        public List<Engine.UniqueId> Spawners => m_spawners;


        public List<ActionConfig> SuccessActionConfigs => m_successActionConfigs;
        public List<ActionConfig> RespawnActionAconfigs => m_respawnActionConfigs;

        public bool IsTimed => m_isTimed;
        public TimeoutStatusAction TimeoutStatus => m_timeoutStatus;
        public float TimerDuration => m_timerDuration;
        public TimerDisplayMode TimerDisplay => m_timerDisplay;

        /// <summary>
        /// Picks a prompt key from the display mode; Proportion shares the Elapsed key, and any
        /// other mode falls back to the general key.
        /// </summary>
        public virtual LocalizedString GetDefaultTimerPromptString()
        {
            switch (TimerDisplay)
            {
                case TimerDisplayMode.Elapsed: return "UI/ui_objectiveTimerPrompt_default_elapsed";
                case TimerDisplayMode.Remaining: return "UI/ui_objectiveTimerPrompt_default_remaining";
                case TimerDisplayMode.Proportion: return "UI/ui_objectiveTimerPrompt_default_elapsed";
                default: return "UI/ui_objectiveTimerPrompt_default_general";
            }
        }

        public LocalizedString GetTimerPromptString()
        {
            // The override applies only while m_isOverridingPrompt is set; otherwise the
            // mode-based default is used.
            return m_isOverridingPrompt ? m_promptOverride : GetDefaultTimerPromptString();
        }
    }
}
