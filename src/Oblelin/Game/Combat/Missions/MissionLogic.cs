/*
 * Runs one mission inside the current zone, from setup to result screen. Init must come first: it
 * sets the config and mission data, loads the sound bank and addressables, fixes the enemy level,
 * and hooks player and event-bus handlers. The after-zone-load event then bootstraps the mission,
 * either setting up the first step or jumping to a checkpoint objective. After that, Update ticks
 * active objectives and OnObjectiveOver advances steps or fails the mission. Player death leads to
 * redeploy, checkpoint reload or leaving. LeaveMission tears it down, applies rewards or failure
 * actions and shows the results UI, while duration, damage, kills and ability use accumulate in
 * MissionData.
 */
using Game.AI.Scripts;
using Game.Character.Scripts.Level;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using Oblelin.Engine;
using Oblelin.Game.WorldMap;
using Oblelin.Game.CameraSettings;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using System.Threading.Tasks;
using Oblelin.Game.Input;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Building.CloningFacility;
using Oblelin.Game.AI;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Game.Combat.Missions;
using Oblelin.Game.UI;
using Oblelin.Engine.UI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Oblelin.Game.Interactions;
using Oblelin.Engine.Assets;
using System.Linq;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Combat.Missions
{
    /// <summary>
    /// Derives from MonoSingleton; OnAwake and OnMonoDestroy are the lifecycle hooks it overrides
    /// here.
    /// </summary>
    public class MissionLogic : MonoSingleton<MissionLogic>
    {

        /// <summary>
        /// Mission state fetched from GameData.MissionState in Init; holds the active objectives,
        /// the status and every run stat this class adds to.
        /// </summary>
        protected MissionData m_missionData;
        private MissionConfig m_config;
        /// <summary>
        /// Filled by LoadResources from every objective node, not just the active ones, and
        /// released one by one in OnMonoDestroy.
        /// </summary>
        private List<AssetRef<GameObject>> m_addressables = new List<AssetRef<GameObject>>();
        /// <summary>
        /// One shared instance, attached to the player's Damageable when a result sequence begins.
        /// </summary>
        private static readonly InvulnerableDamageAffect INVULNERABLE_AFFECT = new InvulnerableDamageAffect();
        /// <summary>
        /// Ids of interactables whose interaction started during this mission; as a set it keeps
        /// each id once.
        /// </summary>
        private HashSet<UniqueId> m_interacted = new HashSet<UniqueId>();

        public MissionData MissionData { get => m_missionData; }

        public HashSet<UniqueId> Interacted { get => m_interacted; }

        /// <summary>
        /// Gates Update. It becomes true at the end of the bootstrap and on redeploy, and false
        /// once a result sequence's delay has passed.
        /// </summary>
        private bool m_started;

        private GameObject m_arrowIndicator;

        /// <summary>
        /// Baseline for Duration, which is always computed as Time.time minus this value.
        /// </summary>
        private float m_startTime;

        private PlayerCharacterLogic m_player;

        private PointOfInterestData m_poi;

        /// <summary>
        /// Null on a fresh start; set by Init when the mission restarts from a checkpoint
        /// objective.
        /// </summary>
        private MissionObjectiveConfig m_restartObjective;

        // this is the enemy level for the entire mission, prevents each objective from rewarding
        // differently depending if an objective scaled an enemy before or after another,
        // this is set as soon as we enter the mission based on the current player level
        public int EnemyLevel { get; private set; }

        /// <summary>
        /// Only these three listeners live for the whole object; the damage, death, shoot and skill
        /// listeners are added in Init.
        /// </summary>
        protected override void OnAwake()
        {
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractStarted);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnAfterZoneLoad);
        }

        private void OnAfterZoneLoad(Zone zone)
        {
            // The bootstrap reads m_config and m_restartObjective, so Init must already have run
            // when this event arrives.
            StartCoroutine(BootStrapMission(zone));
        }

        private IEnumerator BootStrapMission(Zone zone)
        {
            // Setup runs on the frame after the zone-load event rather than inside its dispatch.
            yield return null;

            // The start time is set on a fresh start; a checkpoint restart (a new MissionLogic, as
            // the zone's scene reloads) takes it back from the duration recorded before the reload,
            // so Duration keeps counting from the first entry into the mission.
            if (m_restartObjective == null)
            {
                m_startTime = Time.time;

                SetupObjectives();
            }
            else
            {
                // Example: Duration 42 was saved before the reload and Time.time is now 100, so
                // m_startTime becomes 58 and the next Duration is 42 plus the time since.
                m_startTime = Time.time - m_missionData.Duration;

                ResetToObjective(m_restartObjective);
            }

            // The arrow indicator is created at most once per MissionLogic instance.
            if (m_arrowIndicator == null)
            {
                m_arrowIndicator = Instantiate(SingletonScriptableObject<QuestSystemConfiguration>.Instance.ArrowIndicatorPrefab);

                var arrowComponent = m_arrowIndicator.GetComponent<ArrowIndicatorLogic>();

                // Unity's bool conversion is false when the prefab has no ArrowIndicatorLogic, so
                // the type is then left unset.
                if (arrowComponent)
                {
                    arrowComponent.SetArrowIndicatorType(ArrowIndicatorType.Mission);
                }
            }

            // Start actions run only after the objectives are set up or reset.
            ActionSystem.ExecuteActionConfigs(m_config.Name, m_config.StartActions);

            m_started = true;

            // Fire the mission started event.
            EventBus.Dispatch(MissionEvent.MISSION_STARTED, m_missionData);
        }

        private void OnInteractStarted(InteractableObject interactableObject)
        {
            var id = interactableObject.UniqueId;

            if (m_interacted.Contains(id) == false)
                m_interacted.Add(id);
        }

        /// <summary>
        /// Set when MoveToNextStep swaps the active objectives from inside an objective's Update;
        /// Update then stops looping over a collection that has just changed.
        /// </summary>
        private bool m_activeObjectiveListJustModified;

        /// <summary>
        /// A failed objective ends the mission with Fail after MissionFailedDelay and forces an
        /// exit. Any other end runs that objective's success actions, and the mission advances only
        /// when no active objective remains uncompleted.
        /// </summary>
        private void OnObjectiveOver(MissionObjectiveEventData eventData)
        {
            // Stays true only if every active objective is Completed, including when the list is
            // empty; true here means the current step is finished.
            var failed = true;

            if(eventData.Data.ObjectiveStatus == MissionObjectiveStatus.Failed)
            {
                StartMissionObjectiveResultSequence(MissionStatus.Fail, SingletonScriptableObject<MissionSystemConfiguration>.Instance.MissionFailedDelay, forceExit: true);
            }
            else
            {
                ActionSystem.ExecuteActionConfigs(eventData.Node.Value.name, eventData.Node.Value.SuccessActionConfigs);

                foreach (var objectiveLogic in m_missionData.ActiveObjectives)
                {
                    if (objectiveLogic.MissionObjectiveData.ObjectiveStatus == MissionObjectiveStatus.Completed)
                        continue;

                    failed = false;
                    break;
                }

                if (failed)
                {
                    m_activeObjectiveListJustModified = true;
                    // Replaces ActiveObjectives with the next step's objectives; an empty result
                    // means there is no step left.
                    m_missionData.MoveToNextStep();

                    // check if mission is complete in case there are no objectives left.
                    if(m_missionData.ActiveObjectives.Count == 0)
                    {
                        StartMissionObjectiveResultSequence(MissionStatus.Complete, SingletonScriptableObject<MissionSystemConfiguration>.Instance.MissionSuccessDelay);
                    }
                    else
                    {
                        // Sets up and announces the new step's objectives.
                        SetupObjectives();
                    }
                }
            }
        }

        /// <summary>
        /// To be used in an action config when everything is actually done, REMOVE THIS ACTION
        /// everythime the mission config is reused.
        /// </summary>
        public void ExecuteSuccessConfigs()
        {
            ActionSystem.ExecuteActionConfigs(m_config.Name, m_config.SuccessActions);
        }

        /// <summary>
        /// To be used in an action config when everything is actually done, REMOVE THIS ACTION
        /// everythime the mission config is reused.
        /// </summary>
        public void ExecuteFailureConfigs()
        {
            ActionSystem.ExecuteActionConfigs(m_config.Name, m_config.FailureActions);
        }

        /// <summary>
        /// forceExit makes the sequence call LeaveMission even when the config has AutoExit off.
        /// </summary>
        public void StartMissionObjectiveResultSequence(MissionStatus resultStatus, float delay = 0f, bool forceExit = false)
        {
            StartCoroutine(MissionObjectiveResultSequence(resultStatus, delay, forceExit));
        }

        private IEnumerator MissionObjectiveResultSequence(MissionStatus resultStatus, float delay, bool forceExit)
        {
            // lock input and disable enemies, the player must wait a little
            // before the result is applied.
            MonoSingleton<InputManager>.Instance.SetGameplayActive(false);

            // Make player invulnerable
            m_player.Damageable.AttachReceivingAffect(INVULNERABLE_AFFECT);

            // Duration is taken before the wait, so the result delay is not counted.
            this.MissionData.Duration = Time.time - m_startTime;
            MonoSingleton<CombatManager>.Instance.DisableEnemies();

            yield return new WaitForSeconds(delay);
            
            // Update stops ticking objectives from here on.
            m_started = false;

            // Set the mission on data before all other actions.
            m_missionData.SetMissionStatus(resultStatus);

            // Now that the status has been set, we can dispatch
            // the event to tell all objectives to end.
            EventBus.Dispatch(MissionEvent.MISSION_OVER, m_missionData);

            // By convention the player just leaves now.
            if (forceExit || m_config.AutoExit)
            {
                // When neither flag is set, the mission stays ended in place until the public
                // LeaveMission is called from elsewhere.
                LeaveMission();
            }

            // Restore gameplay active.
            MonoSingleton<InputManager>.Instance.SetGameplayActive(true);
        }


        /// <summary>
        /// Calls Setup on each active objective and dispatches OBJECTIVE_STARTED for it.
        /// Retrocompletion checks run only after every objective has been set up and announced.
        /// </summary>
        private void SetupObjectives()
        {
            List<MissionObjectiveLogic> autocompletionCheckObjectives = new List<MissionObjectiveLogic>();
            // Setup the initial objectives.
            foreach (var objectiveLogic in m_missionData.ActiveObjectives)
            {
                objectiveLogic.Setup(m_missionData);
                EventBus.Dispatch(MissionObjectiveEvents.OBJECTIVE_STARTED, new MissionObjectiveEventData(objectiveLogic.MissionObjectiveData, objectiveLogic.ConfigNode));
                
                if(objectiveLogic.ConfigNode.Value.RetrocompleteCheck)
                    autocompletionCheckObjectives.Add(objectiveLogic);

            }

            // Check for objectives to retrocomplete, this logic wors only on objectives that change status every logic update
            foreach(var logic in autocompletionCheckObjectives)
            {
                logic.CheckRetrocomplection();
            }
        }


        /// <summary>
        /// Releases the loaded addressables, removes the event-bus listeners added in OnAwake and
        /// Init, and unloads the bank Init loaded. The player's shoot, skill, damage and death
        /// handlers are removed in LeaveMission instead.
        /// </summary>
        protected override void OnMonoDestroy()
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnAfterZoneLoad);

            foreach (AssetRef<GameObject> asset in m_addressables)
            {
                asset.Release();
            }

            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_OVER, OnObjectiveOver);
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractStarted);
            EventBus.RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, OnDealDamageEvent);
            EventBus.RemoveListener<BaseCharacterLogic>(CharacterEvents.DEATH, OnCharacterDeath);

            // Release mission bank.
            if (m_config.AkBank.IsValid())
                m_config.AkBank.Unload();
        }

        /// <summary>
        /// Clamps the player's level into the zone's MinPlayerLevel to MaxPlayerLevel range. For a
        /// 5 to 10 zone, level 12 gives 10 and level 3 gives 5. Without a zone or
        /// ZoneRegionComponent the level is 1.
        /// </summary>
        private void SetEnemyLevel()
        {
            Zone currentZone = ZoneManager.Instance.CurrentZone;

            if (currentZone != null && currentZone.TryGetComponent<ZoneRegionComponent>(out var zrc))
            {
                ZoneConfig config = zrc.ZoneConfig;

                int desiredMissionLevel = ECS.GetObject<BaseLevelData>(GameData.Instance.PlayerEntity).Level;
                EnemyLevel = Mathf.Clamp(desiredMissionLevel, config.MinPlayerLevel, config.MaxPlayerLevel);
            }
            else
            {
                EnemyLevel = 1;
            }
        }

        /// <summary>
        /// Must finish before the bootstrap runs. It awaits addressable loading before it populates
        /// the redeploy pool and activates start spawners.
        /// </summary>
        public async Task Init(MissionConfig mission, MissionObjectiveConfig restartObjective, PointOfInterestData poi)
        {
            m_config = mission;
            m_missionData = GameData.Instance.MissionState.GetMissionData(mission);
            m_poi = poi;
            // The status is set to Active right away, before any resources load.
            m_missionData.SetMissionStatus(MissionStatus.Active);
            m_restartObjective = restartObjective;

            // Load mission sound bank.
            if (mission.AkBank.IsValid())
                mission.AkBank.Load();

            var player = GameData.Instance.Player;
            m_player = player.GetComponent<PlayerCharacterLogic>();

            // sets the enemy level using the player current level value.
            SetEnemyLevel();

            // The mission's own death flow is hooked only when the config fails on player death
            // and the zone does not restart on death by itself.
            if (m_config.FailOnPlayerDeath && ZoneManager.Instance.CurrentZone.RestartOnPlayerDeath == false)
            {
                m_player.Damageable.DeathEvent += OnPlayerDeath;
            }

            m_player.Damageable.DamageEvent += OnDamageReceived;

            // Load addressables assets for gatherables.
            await LoadResources();

            // Spawn redeploy pod pool.
            BehaviourPool<RedeployPodLogic, RedeployPodPool>.Populate(SingletonScriptableObject<GameConfiguration>.Instance.RedeployPod, 1);


            // A checkpoint restart skips the start spawners and objects; ResetToObjective runs the
            // objective's respawn actions instead.
            if (m_restartObjective == null)
            {
                foreach (var spawnerRef in m_config.OnStartSpawners)
                {
                    // References that don't resolve to a BaseSpawner are skipped without error.
                    if (spawnerRef.TryGetMonoComponent<BaseSpawner>(out var spawner))
                        spawner.Activate();
                }

                foreach (var entityRef in m_config.OnStartObjects)
                {
                    if(entityRef.TryGetGameObject(out var gameObject))
                        gameObject.SetActive(true);
                }
            }


            // These two listeners are scoped to the player; both only set UsedAbility.
            EventBus.WithContext(m_player.gameObject).AddListener(UIEvents.ON_PLAYER_SHOOT, OnShoot);
            EventBus.WithContext(new MapNullable<BaseCharacterLogic>(m_player)).AddListener<BaseSkill>(SkillEvents.ACTIVE_SKILL_INIT, OnSkill);
            // This listener is global; OnDealDamageEvent filters by the damage source's owner.
            EventBus.AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, OnDealDamageEvent);
            EventBus.AddListener<BaseCharacterLogic>(CharacterEvents.DEATH, OnCharacterDeath);
        }

        /// <summary>
        /// Stores fresh data for the restart objective, makes it the only active objective and sets
        /// it up. It then runs its respawn actions and moves the player to its spawn position.
        /// </summary>
        private void ResetToObjective(MissionObjectiveConfig restartObjective)
        {
            var data = restartObjective.CreateMissionObjectiveData();

            MissionData.SetObjective(restartObjective, data);
            MissionData.ActiveObjectives.Clear();

            // The config node is found by matching its Value to the restart objective;
            // FirstOrDefault yields null if no node matches.
            var logic = data.CreateLogic(m_config.Objectives.Nodes.FirstOrDefault(x => x.Value == restartObjective));

            logic.Setup(m_missionData);

            MissionData.ActiveObjectives.Add(logic);

            // Execution after setup for priority.
            foreach (var respawnConfig in restartObjective.RespawnActionAconfigs)
            {
                respawnConfig.ExecuteAction();
            }

            CharacterController cc = m_player.GetComponent<CharacterController>();
            // An enabled CharacterController overrides direct transform moves, so it is switched
            // off around the teleport.
            cc.enabled = false;
            m_player.transform.position = restartObjective.SpawnPosition;
            cc.enabled = true;

            // Tells the camera that the player's height changed abruptly.
            EventBus.Dispatch(CameraEvents.PLAYER_POS_Y_SUDDEN_JUMP);
        }

        private void OnDealDamageEvent(BaseDamageEventArgs eventArgs)
        {
            // Only damage whose source is owned by the player counts toward DamageDealt.
            if (eventArgs.Source.Owner.Value == m_player)
            {
                MissionData.DamageDealt += eventArgs.Damage;
            }
        }

        private void OnCharacterDeath(BaseCharacterLogic character)
        {
            // Counts every CharacterEvents.DEATH dispatch, without checking which character died.
            MissionData.EnemyKilled += 1;
        }

        private async Task LoadResources()
        {
            m_addressables.AddRange(m_config.Objectives.Nodes.SelectMany(x => x.Value.Addressables));

            // All assets load in parallel, and the task completes once every load has finished.
            await Task.WhenAll(m_addressables.Select(x => x.LoadAsync()));
        }


        /// <summary>
        /// Freezes input and enemies and waits PlayerDeathDelay. It then either offers the death
        /// screen, when cloning charges cover a respawn, or ends the mission as failed.
        /// </summary>
        private IEnumerator PlayerDeathSequence()
        {
            MonoSingleton<InputManager>.Instance.SetGameplayActive(false);

            MonoSingleton<CombatManager>.Instance.DisableEnemies();

            yield return new WaitForSeconds(SingletonScriptableObject<MissionSystemConfiguration>.Instance.PlayerDeathDelay);

            // Each active objective with CustomDeathLogic adds one frame of waiting; two such
            // objectives wait two frames.
            foreach (var objectiveLogic in m_missionData.ActiveObjectives)
            {
                if (objectiveLogic.ConfigNode.Value.CustomDeathLogic)
                {
                    // Kick the can so the player cant just skip the wait.
                    yield return null;
                }
            }

            MonoSingleton<InputManager>.Instance.SetGameplayActive(true);

            var cloningSystem = ECS.GetExistingSystem<CloningFacilitySystem>();

            var currentCharges = cloningSystem.GetCurrentCloningCharges();
            var chargesForRedeploy = SingletonScriptableObject<GameConfiguration>.Instance.CloningFacilityConfig.ChargesForReSpawn;

            // Example: with 2 charges and ChargesForReSpawn 1 the death screen opens; with 0 the
            // mission fails and leaves at once.
            bool shouldRedeploy = currentCharges >= chargesForRedeploy;

            if (shouldRedeploy)
            {
                MonoSingleton<UIManager>.Instance.Push<DeathScreenUI>(TransitionType.DontHide, onOpen: screen =>
                {
                    screen.Setup(m_config, OnDeathScreenConfirmed, OnDeathScreenReturn);
                },
                    onClose: null);
            }
            else
            {
                OnDeathScreenReturn();
            }
        }

        private void OnPlayerDeath()
        {
            StartCoroutine(PlayerDeathSequence());
        }

        /// <summary>
        /// Adds incoming damage to the mission total and to each active objective's own counter.
        /// </summary>
        private void OnDamageReceived(float damage, IDamageSource source)
        {
            m_missionData.DamageReceived += damage;

            for (int i = 0; i < m_missionData.ActiveObjectives.Count; i++)
            {
                m_missionData.ActiveObjectives[i].MissionObjectiveData.PlayerDamageReceived += damage;
            }
        }

        // --- Death Screen Actions ---
        void OnDeathScreenConfirmed()
        {
            var cloningSystem = ECS.GetExistingSystem<CloningFacilitySystem>();
            cloningSystem.ChangeCloningCharges(-1);

            bool doRedeploy = true;
            MissionObjectiveConfig restartNode = null;
            foreach (var objective in m_missionData.ActiveObjectives)
            {
                var objectiveNode = objective.ConfigNode;

                if(objectiveNode.RestartNode != null)
                {
                    doRedeploy = false;
                    restartNode = objectiveNode.RestartNode.Value;
                    break;
                }
            }

            if (doRedeploy)
            {
                m_started = true; // setting this to true stops the MissionTrackerHUD from closing the mission screen.

                // Pops the pod pooled in Init.
                var redeploy = BehaviourPool<RedeployPodLogic, RedeployPodPool>.Get(SingletonScriptableObject<GameConfiguration>.Instance.RedeployPod).Pop();
                redeploy.Redeploy(m_player);

                EventBus.Dispatch(MissionEvent.SPAWN_REDEPLOY_POD);

                // Reactivate the enemies.
                MonoSingleton<CombatManager>.Instance.RenableEnemies();

                // Pop back before this to the main hud.
                MonoSingleton<UIManager>.Instance.PopBackTo<MainHUD>(false);
            }
            else
            {
                // Destroy objectives first to prevent infinite dying loops for objectives enabling player damage receivers during restart.
                foreach(var objective in m_missionData.ActiveObjectives)
                {
                    objective.Destroy();
                }

                // Saved so the reloaded instance can rebuild its start time from it.
                this.MissionData.Duration = Time.time - m_startTime;

                var parameters = new ZoneLoadingParameters(new MissionZoneParameter
                {
                    Config = m_config
                    ,TargetObjective = restartNode
                    ,PoI = m_poi
                });

                // The restart node travels to the reload as TargetObjective, along with the config
                // and point of interest.
                ZoneManager.Instance.LoadZone(ZoneManager.Instance.CurrentZone, parameters, reload: true);
            }
        }

        /// <summary>
        /// Ends the mission as failed with no delay, announces it and leaves.
        /// </summary>
        void OnDeathScreenReturn()
        {
            this.MissionData.Duration = Time.time - m_startTime;
            m_missionData.SetMissionStatus(MissionStatus.Fail);
            EventBus.Dispatch(MissionEvent.MISSION_OVER, m_missionData);
            LeaveMission();
        }

        private void OnShoot()
        {
            m_missionData.UsedAbility = true;
        }

        private void OnSkill(BaseSkill skill)
        {
            m_missionData.UsedAbility = true;
        }

        /// <summary>
        /// Ticks only Active objectives. If an objective reports a change after the active list was
        /// replaced, the flag is cleared and the loop stops for this frame.
        /// </summary>
        private void Update()
        {
            if (m_started == false)
                return;

            foreach (var objectiveLogic in m_missionData.ActiveObjectives)
            {
                if (objectiveLogic.MissionObjectiveData.ObjectiveStatus != MissionObjectiveStatus.Active)
                    continue;

                var wasModifierd = objectiveLogic.Update();

                if (wasModifierd && m_activeObjectiveListJustModified)
                {
                    m_activeObjectiveListJustModified = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Unhooks the player handlers, destroys the active objectives, applies rewards or failure
        /// actions according to the status, then notifies music and pushes the results UI. A status
        /// other than Complete or Fail runs neither action list.
        /// </summary>
        public void LeaveMission()
        {
            MonoSingleton<CombatManager>.Instance.DisableEnemies();

            if (m_config.FailOnPlayerDeath)
            {
                m_player.Damageable.DeathEvent -= OnPlayerDeath;
            }

            m_player.Damageable.DamageEvent -= OnDamageReceived;

            EventBus.WithContext(m_player.gameObject).RemoveListener(UIEvents.ON_PLAYER_SHOOT, OnShoot);
            EventBus.WithContext(new MapNullable<BaseCharacterLogic>(m_player)).RemoveListener<BaseSkill>(SkillEvents.ACTIVE_SKILL_INIT, OnSkill);

            // Destroy the data before we reload the zone.
            foreach (var objective in m_missionData.ActiveObjectives)
            {
                objective.Destroy();
            }

            switch (m_missionData.MissionStatus)
            {
                case MissionStatus.Complete:
                    // Rewards are added before the success actions run.
                    this.m_missionData.AddRewards();
                    ExecuteSuccessConfigs();
                    break;
                case MissionStatus.Fail:
                    ExecuteFailureConfigs();
                    break;
            }

            var currentZone = ZoneManager.Instance.CurrentZone;
            MonoSingleton<MusicManager>.Instance.OnLeaveMission(currentZone);

            // Push the stats screen
            MonoSingleton<UIManager>.Instance.Push<MissionResultUI>(TransitionType.DontHide, onOpen: window =>
            {
                window.Setup(m_missionData);
            });
        }
    }
}
