/*
 * Runs phase one of a boss fight and hands the boss over to a phase-two arms object when phase one
 * dies. Awake wires health, the turret spawner, the ripples, the exit trigger and four skill ids.
 * The boss stays invulnerable until the player leaves the trigger volume. OnExit then enables the
 * behavior tree, which calls back through AIFunctionAgent delegates into MonsterSkillLogic, and
 * that runs the skill methods mapped by string id. Each skill marks itself Running, then Finish
 * when its coroutine or turret spawn ends; turrets also raise a shield until they are cleared.
 * Player death, mission end and boss death each stop coroutines, the tree and sounds.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using Game.AI.Scripts;
using Game.Character.Scripts.Base;
using Game.Character.Scripts.Settings.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.UI;
using System;
using UnityEngine;
using UnityEngine.Playables;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeBossLogic : BaseCharacterLogic
    {
        /// <summary>
        /// One shared static instance is passed to every attach and detach call in this class.
        /// Start, the turret shield, OnExit, OnDeath and SetupArms all toggle invulnerability
        /// through this same object.
        /// </summary>
        private static readonly InvulnerableDamageAffect INVULNERABLE_AFFECT = new InvulnerableDamageAffect();
        
        [SerializeField] private float m_shieldBreakVFXLifetime = 0.5f;
        /// <summary>
        /// Seconds between random shield dialog lines while turrets are up. The first line plays at
        /// once in OnTurretsSpawn, and the loop's first random line comes only after this interval.
        /// </summary>
        [SerializeField] private float m_shieldDialogRepeatInterval = 30.0f;
        /// <summary>
        /// Handle of the running repeat-dialog loop, or null when none is running. It is kept so a
        /// new spawn stops the old loop instead of stacking a second one.
        /// </summary>
        private Coroutine m_shieldDialogRepeatCoroutine = null;
        
        [SerializeField] private HyperCubeConfig m_config;

        [SerializeField] private Animator m_animator;
        [SerializeField] private GameObject m_shield;
        
        [SerializeField] private BossDamageable m_hyperCubeDamageable;
        [SerializeField] private TriggerCallback m_triggerCallback;

        // Phase 1
        [SerializeField] private HyperCubeRippleLogic m_leftRipple;
        [SerializeField] private HyperCubeRippleLogic m_rightRipple;

        [SerializeField] private PlayableDirector m_mirrorEffect;
        [SerializeField] private GameObject m_arenaPlane;

        [SerializeField] private PlayableDirector m_tentacleDisappearAnimation;
        [SerializeField] private PlayableDirector m_tentacleReappearAnimation;
        [SerializeField] private GameObject m_armVisibilitySfxAttachPointL;
        [SerializeField] private GameObject m_armVisibilitySfxAttachPointR;

        [SerializeField] private HyperCubeArmLogic m_leftArm;
        [SerializeField] private HyperCubeArmLogic m_rightArm;

        // portal pierce
        [SerializeField] private HyperCubePortalArm m_skillArm;
        [SerializeField] private GameObject m_skillArmPierceSfxAttachPoint;
        [SerializeField] private GameObject m_skillArmVanishSfxAttachPoint;

        // ground spike attack
        [SerializeField] private GameObject m_spikeArm;
        [SerializeField] private Collider m_spikeArmCollider;
        [SerializeField] private HyperCubeSpikeWave m_spikeWave;
        [SerializeField] private GameObject m_spikeArmIndicator;
        [SerializeField] private HyperCubePlatformVFXClippingLogic m_spikeArmIndicatorVfxClip;
        [SerializeField] private CircularSpikeLogic m_circularSpike;
        [SerializeField] private HyperCubePlatformVFXClippingLogic m_circularSpikeVfxClip;

        // swipe arm
        [SerializeField] private GameObject m_swipeTelegraph;
        [SerializeField] private HyperCubeSwipeArmLogic m_leftSwipeArmLogic;

        [SerializeField] private HyperCubeSwipeArmLogic m_rightSwipeArmLogic;

        [SerializeField] private GameObject m_swipeArmSfxAttachPointL;
        [SerializeField] private GameObject m_swipeArmSfxAttachPointR;

        [SerializeField] private HyperCubeTurretSpawnerLogic m_turretSpawner;
        [SerializeField] private GameObject m_shieldBreakVFX;

        [SerializeField] private HyperCubeCoreArmLogic m_armPrefab;
        [SerializeField] private Transform m_arena;
        [SerializeField] private PlayableDirector m_prePortalAnimation;
        [SerializeField] private PortalSetLogic m_portalSet;

        // dialogs
        [SerializeField] private List<DialogActionConfig> m_turretShieldDialogs;
        
        // boss health bar volume
        [SerializeField] private ContextHealthBarVolume m_healthVolume;

        // platform details
        [SerializeField] private Transform[] m_bossPlatformBounds;
        
        /// <summary>
        /// Set on the first InitBoss call. Being non-null is what makes later InitBoss calls return
        /// early, and OnDestroy uses it to unhook the player death handler.
        /// </summary>
        private PlayerCharacterLogic m_player;
        private BehaviorTree m_behaviorTree;
        /// <summary>
        /// Set in OnDeath. OnExit checks it so a player leaving the trigger after phase one has
        /// died cannot restart the fight.
        /// </summary>
        private bool m_bossP1Dead;
        /// <summary>
        /// Set once in OnPlayerDeath. SetupArms passes it to the phase-two arms and skips StartAI
        /// when it is true.
        /// </summary>
        private bool m_playerDead;

        private const float SWIPE_DELAY = 4.0f;
        private const float SWIPE_END_DELAY = 3.1f;
        /// <summary>
        /// Fixed world z given to both bonk arms, replacing the ripples' own z.
        /// </summary>
        private const float ARM_Z_OFFSET = 18.38f;
        /// <summary>
        /// Seconds the bonk arms hover above the ripples before they drop.
        /// </summary>
        private const float BONK_DELAY = 1.0f;

        private const int SWIPE_MIN_PROBABILITY = 1;
        private const int SWIPE_MAX_PROPABILITY = 4;

        private const float SWIPE_PREPARATION_MIN_DELAY = 3.0f;
        private const float SWIPE_PREPARATION_MAX_DELAY = 5.0f;

        /// <summary>
        /// Seconds between phase-one death and spawning the arms prefab. With ARM_ACTIVATION_TIME
        /// added, the arms are enabled 2 + 3 = 5 s after death.
        /// </summary>
        private const float ARM_SETUP_TIME = 2.0f;
        private const float ARM_ACTIVATION_TIME = 3.0f;

        /// <summary>
        /// Applied to the shared BehaviorManager instance, so the 0.1 s tick interval governs every
        /// tree that manager runs, not only this boss's tree.
        /// </summary>
        private const float AI_TICK_INTERVAL = 0.1f;

        public override BaseSettingsConfig SettingsConfig => m_config.SettingsConfig;

        /// <summary>
        /// Animator trigger ids are hashed once in Awake from parameter names. The Go/Back pairs
        /// drive the two halves of each sweep.
        /// </summary>
        private int m_leftSwipeHash;
        private int m_rightSwipeHash;
        private int m_leftSwipeHashGo;
        private int m_leftSwipeHashBack;
        private int m_rightSwipeHashGo;
        private int m_rightSwipeHashBack;

        private int m_deathHash;

        private MonsterSkillLogic m_skillLogic;

        /// <summary>
        /// True from SpawnTurret until TurretClearingMinPostGap seconds after the turrets are
        /// cleared. While it is set, CanUseSkill refuses TentacleSweep.
        /// </summary>
        private bool m_turretSkillLock = false;
        /// <summary>
        /// Caps consecutive swipes that take the same branch of DoSwipeAttack. Once a branch has
        /// run twice in a row, the next swipe is forced into the other branch.
        /// </summary>
        private const int MAX_SWIPE_DIRECTION_REPEATS = 2;
        /// <summary>
        /// Incremented by the goRight branch of DoSwipeAttack, which plays the left-arm Go/Back
        /// triggers first, and reset to 0 by the other branch.
        /// </summary>
        private int m_swipeLeftFirstCount;
        /// <summary>
        /// Incremented by the non-goRight branch and reset by the goRight branch. Two non-goRight
        /// swipes in a row bring it to 2, which forces the next swipe into goRight, and that resets
        /// it to 0.
        /// </summary>
        private int m_swipeRightFirstCount;
        /// <summary>
        /// Chance that RandomResetCoolDown zeroes the sweep's execution time. It starts at
        /// P1InitResetCDProb, grows by the pity delta on each miss and drops to
        /// P1DefaultResetCDProb on a hit. For example, a start of 0.2 with a delta of 0.1 gives 0.3
        /// after one miss and 0.4 after two.
        /// </summary>
        private float m_swipeCDResetProb;

        [SerializeField] private float m_portalCubeDamageCooldown = 0.5f;
        /// <summary>
        /// Time.time of the last portal cube hit. It is written only through the public setter,
        /// which this class never calls itself.
        /// </summary>
        private float m_portalCubeDamageTime = 0;

        public float PortalCubeDamageTime
        {
            get => m_portalCubeDamageTime;
            set => m_portalCubeDamageTime = value;
        }

        /// <summary>
        /// True once the cooldown has passed since the last recorded hit. With the time set to 10.0
        /// and a 0.5 cooldown, it becomes true at Time.time 10.5. With the initial 0, it is true
        /// from 0.5 s onward.
        /// </summary>
        public bool IsPortalCubeDamagingReady => Time.time - PortalCubeDamageTime >= m_portalCubeDamageCooldown;

        public override BaseCharacterConfig CharacterConfig => m_config;

        public HyperCubeTurretSpawnerLogic TurretSpawner => m_turretSpawner;
        
        /// <summary>
        /// Builds the boss's health, event and skill wiring. Health and max health both start at
        /// Phase1Health. The string ids mapped at the end are the same ones used in SetSkillState
        /// and CanUseSkill, so a rename must touch all of them.
        /// </summary>
        protected override void Awake()
        {
            Damageable = m_hyperCubeDamageable;
            HealthLogic = new HealthLimiterLogic();
            EnergyLogic = new EnergyLimiterLogic();
            // The damageable shares this character's HealthLimiterLogic, so the health and max
            // writes below land on the same object exposed as HealthLogic.
            Damageable.HealthLogic = HealthLogic;
            LevelData = m_config.LevelDataConfig.LevelData;
            m_triggerCallback.OnExit += OnExit;

            m_leftRipple.OnRippleTriggered += OnRippleTriggered;
            m_rightRipple.OnRippleTriggered += OnRippleTriggered;

            m_hyperCubeDamageable.DeathEvent += OnDeath;
            m_hyperCubeDamageable.Health = m_config.Phase1Health;
            m_hyperCubeDamageable.HealthLogic.MaxValue = m_config.Phase1Health;
            m_hyperCubeDamageable.IgnoredStatusEffects = m_config.CombatStatsConfig.IgnoredStatusEffects;
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);

            m_turretSpawner.OnTurretsCleared += OnTurretsCleared;
            m_turretSpawner.OnTurretsSpawn += OnTurretsSpawn;
            m_turretSpawner.OnTurretsSpawnFinished += OnTurretsSpawnFinished;
            // The spawner gets the config and the boss damageable object. Its clear, spawn and
            // spawn-finished events drive the shield handlers below.
            m_turretSpawner.Setup(m_config, m_hyperCubeDamageable.gameObject);
            
            m_leftSwipeHash = Animator.StringToHash("LeftAttack");
            m_rightSwipeHash = Animator.StringToHash("RightAttack");
            m_leftSwipeHashGo = Animator.StringToHash("LeftAttackGo");
            m_leftSwipeHashBack = Animator.StringToHash("LeftAttackBack");
            m_rightSwipeHashGo = Animator.StringToHash("RightAttackGo");
            m_rightSwipeHashBack = Animator.StringToHash("RightAttackBack");
            m_deathHash = Animator.StringToHash("Death");

            // vfx clippings
            m_spikeArmIndicatorVfxClip.Setup(m_bossPlatformBounds);
            m_circularSpikeVfxClip.Setup(m_bossPlatformBounds);

            m_skillLogic = new MonsterSkillLogic();
            m_skillLogic.MapSkillFunction("TurretAttack", SpawnTurret);
            m_skillLogic.MapSkillFunction("TentacleSweep", SwipeAttack);
            m_skillLogic.MapSkillFunction("ThornSpread", GroundSpikeAttack);
            m_skillLogic.MapSkillFunction("DimensionalPierce", PortalPierce);
            // This class enables the tree only in OnExit, DebugEnableAI and SetAIEnabled.
            m_behaviorTree = GetComponent<BehaviorTree>();
        }

        /// <summary>
        /// Shows the shield break effect for m_shieldBreakVFXLifetime seconds, 0.5 by default, then
        /// hides it again.
        /// </summary>
        private IEnumerator DisplayShieldBreakVFX()
        {
            m_shieldBreakVFX.SetActive(true);
            yield return new WaitForSeconds(m_shieldBreakVFXLifetime);
            m_shieldBreakVFX.SetActive(false);
        }

        private void ExecuteInitialShieldDialog()
        {
            // Always plays the first configured line as the opening line. With an empty list, the
            // List indexer throws.
            m_turretShieldDialogs[0].ExecuteAction();
        }

        private void ExecuteRepeatShieldDialog()
        {
            int numTurretShieldDialogs = m_turretShieldDialogs.Count;
            // The int overload of Random.Range excludes its upper bound, so any index from 0 to
            // Count-1 can come up, including the opening line. With 3 dialogs, the result is 0, 1
            // or 2.
            m_turretShieldDialogs[UnityEngine.Random.Range(0, numTurretShieldDialogs)].ExecuteAction();
        }

        /// <summary>
        /// Endless loop. It ends only through StopCoroutine, StopAllCoroutines, or the object being
        /// deactivated or destroyed.
        /// </summary>
        private IEnumerator DoRepeatShieldDialog()
        {
            while (true)
            {
                yield return new WaitForSeconds(m_shieldDialogRepeatInterval);
                ExecuteRepeatShieldDialog();
            }
        }

        private void StartRepeatShieldDialog()
        {
            if (m_shieldDialogRepeatCoroutine != null)
            {
                StopCoroutine(m_shieldDialogRepeatCoroutine);
            }

            m_shieldDialogRepeatCoroutine = StartCoroutine(DoRepeatShieldDialog());
        }

        private void StopRepeatShieldDialog()
        {
            if (m_shieldDialogRepeatCoroutine != null)
            {
                StopCoroutine(m_shieldDialogRepeatCoroutine);
            }

            // Cleared even when nothing was running, so the next StartRepeatShieldDialog sees a
            // clean state.
            m_shieldDialogRepeatCoroutine = null;
        }

        /// <summary>
        /// Undoes everything OnTurretsSpawn set up: the shield sound, the dialog loop, the shield
        /// object, the health bar state and invulnerability. The sweep lock is released only later,
        /// by DelayedUnlockTurretRespawn.
        /// </summary>
        private void OnTurretsCleared()
        {
            StartCoroutine(DisplayShieldBreakVFX());
            m_config.SoundConfig.ShieldActivate.Stop(m_shield);
            m_config.SoundConfig.ShieldBreak.Post(m_shield);
            StopRepeatShieldDialog();
            m_shield.SetActive(false);
            m_healthVolume.SetShielded(false);
            m_hyperCubeDamageable.DeattachReceivingAffect(INVULNERABLE_AFFECT);
            StartCoroutine(DelayedUnlockTurretRespawn());
        }

        private IEnumerator DelayedUnlockTurretRespawn()
        {
            // Keeps m_turretSkillLock set for TurretClearingMinPostGap seconds after the shield
            // breaks, so a sweep cannot follow the clear at once.
            yield return new WaitForSeconds(m_config.SkillConfig.TurretClearingMinPostGap);
            m_turretSkillLock = false;
        }

        /// <summary>
        /// Raises the shield and makes the boss invulnerable until the spawner reports all turrets
        /// cleared.
        /// </summary>
        private void OnTurretsSpawn()
        {
            ExecuteInitialShieldDialog();
            StartRepeatShieldDialog();
            m_shield.SetActive(true);
            m_healthVolume.SetShielded(true);
            m_hyperCubeDamageable.AttachReceivingAffect(INVULNERABLE_AFFECT);
            m_config.SoundConfig.ShieldActivate.Post(m_shield);
        }

        private void OnTurretsSpawnFinished()
        {
            // The TurretAttack skill counts as finished once spawning completes, not once the
            // turrets are cleared. The shield and the sweep lock outlast the skill itself.
            m_skillLogic.SetSkillState("TurretAttack", MonsterSkillLogic.SkillState.Finish);
        }

        /// <summary>
        /// Hides the shield and skill objects, prepares the spike wave with the platform bounds,
        /// and makes the boss invulnerable until OnExit removes the affect.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            m_shield.SetActive(false);
            m_healthVolume.SetShielded(false);
            m_shieldBreakVFX.SetActive(false);
            m_spikeArm.SetActive(false);
            m_skillArm.gameObject.SetActive(false);

            m_spikeWave.Init(m_config, m_bossPlatformBounds);
            m_spikeWave.gameObject.SetActive(false);
            m_bossP1Dead = false;
            m_hyperCubeDamageable.AttachReceivingAffect(INVULNERABLE_AFFECT);
        }

        protected override void OnDestroy()
        {
            Map<int, BaseCharacterLogic>.Remove(GetHashCode());
            // After SetupArms sets phase 2, the damageable has already been passed to the arms
            // object, so its registry entry is left alone here.
            if (m_hyperCubeDamageable.Phase < 2)
            {
                Map<BaseDamageable, BaseCharacterLogic>.Remove(m_hyperCubeDamageable);
            }

            Map<int, CombatStatsComponent>.Remove(GetHashCode());
            Map<GameObject, CombatStatsComponent>.Remove(gameObject);
            m_leftRipple.OnRippleTriggered -= OnRippleTriggered;
            m_rightRipple.OnRippleTriggered -= OnRippleTriggered;
            m_turretSpawner.OnTurretsCleared -= OnTurretsCleared;
            m_turretSpawner.OnTurretsSpawn -= OnTurretsSpawn;
            m_turretSpawner.OnTurretsSpawnFinished -= OnTurretsSpawnFinished;
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
            m_triggerCallback.OnExit -= OnExit;
            
            m_behaviorTree.DisableBehavior();
            // m_player is null if InitBoss never ran, and in that case no death handler was added.
            if (m_player != null)
            {
                m_player.Damageable.DeathEvent -= OnPlayerDeath;
            }

            // hide damage indicator
            if (UIManager.Instance)
            {
                HyperCubeHealthWidget healthWidget = UIManager.Instance.GetComponentInChildren<HyperCubeHealthWidget>(true);
                if (healthWidget)
                {
                    healthWidget.gameObject.SetActive(false);
                }
            }
        }

        public override DamageHandler GetDamageHandler()
        {
            // This boss exposes no damage handler, so any caller asking for one gets an exception.
            throw new NotSupportedException();
        }

        private void OnZoneLoaded(Zone zone)
        {
            InitBoss();
        }

        private void InitBoss()
        {
            // registered twice
            if (m_player != null)
            {
                return;
            }
            m_player = Singleton<GameData>.Instance.Player.GetComponent<PlayerCharacterLogic>();
            m_player.Damageable.DeathEvent += OnPlayerDeath;

            // The lookup includes inactive children because the widget is hidden until this point.
            // It is bound to the phase-one damageable.
            HyperCubeHealthWidget healthWidget = UIManager.Instance.GetComponentInChildren<HyperCubeHealthWidget>(true);
            if (healthWidget != null)
            {
                healthWidget.Init(m_hyperCubeDamageable);
                healthWidget.gameObject.SetActive(true);
            }
        }

        private void OnPlayerDeath()
        {
            // Runs only once. It stops all coroutines, including the shield dialog loop, but
            // leaves skill objects as they are, unlike OnMissionOver.
            if (m_playerDead)
            {
                return;
            }

            StopAllCoroutines();
            m_behaviorTree.DisableBehavior();
            HardStopSounds();
            m_playerDead = true;
        }

        /// <summary>
        /// Fuller teardown than OnPlayerDeath. Besides stopping coroutines, the tree and sounds, it
        /// releases turret spawner objects and hides every skill object.
        /// </summary>
        private void OnMissionOver(MissionData missionData)
        {
            m_mirrorEffect.Stop();
            m_prePortalAnimation.Stop();
            StopAllCoroutines();
            m_behaviorTree.DisableBehavior();
            HardStopSounds();

            m_turretSpawner.ReleaseCubes();
            m_turretSpawner.ReleaseTurrets();
            m_turretSpawner.gameObject.SetActive(false);

            m_swipeTelegraph.SetActive(false);

            m_skillArm.gameObject.SetActive(false);

            m_portalSet.gameObject.SetActive(false);

            m_spikeArm.SetActive(false);
            m_spikeArmIndicator.SetActive(false);
            m_circularSpike.gameObject.SetActive(false);

            m_spikeWave.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs once, because it unhooks itself first. It stops phase one, tears down its skill
        /// objects and starts SetupArms for the phase-two handover.
        /// </summary>
        public void OnDeath()
        {
            m_hyperCubeDamageable.DeathEvent -= OnDeath;
            m_bossP1Dead = true;
            m_hyperCubeDamageable.AttachReceivingAffect(INVULNERABLE_AFFECT);
            m_mirrorEffect.Stop();
            m_prePortalAnimation.Stop();
            // Only phase-one sounds are stopped here, and PhaseSwitchLaunch is posted next.
            HardStopSoundsP1Only();
            // destroy arena root animator
            GameObjectUtils.Destroy(m_arena.gameObject.GetComponent<Animator>());

            StopAllCoroutines();

            m_behaviorTree.DisableBehavior();

            var localPosition = m_hyperCubeDamageable.transform.localPosition;
            m_hyperCubeDamageable.transform.localPosition = new Vector3(0.08f, localPosition.y, localPosition.z);

            m_animator.SetTrigger(m_deathHash);
            m_config.SoundConfig.PhaseSwitchLaunch.Post(m_hyperCubeDamageable.gameObject);
            // Disabling the component does not stop coroutines in Unity, so SetupArms, started
            // below, still runs to completion.
            enabled = false;

            m_turretSpawner.ReleaseCubes();
            m_turretSpawner.ReleaseTurrets();
            m_turretSpawner.gameObject.SetActive(false);
            m_shield.gameObject.SetActive(false);
            m_healthVolume.SetShielded(false);
            m_swipeTelegraph.SetActive(false);

            m_skillArm.gameObject.SetActive(false);

            m_portalSet.gameObject.SetActive(false);

            m_spikeArm.SetActive(false);
            m_spikeArmIndicator.SetActive(false);
            m_circularSpike.gameObject.SetActive(false);

            m_spikeWave.gameObject.SetActive(false);

            StartCoroutine(SetupArms());
        }

        /// <summary>
        /// Timeline: after 2 s, it spawns the arms, passes them the damageable, removes
        /// invulnerability and sets phase 2. After 3 s more, it enables the arms if they exist and
        /// the damageable is alive, starting their AI unless the player died. This object is
        /// destroyed in every case.
        /// </summary>
        private IEnumerator SetupArms()
        {
            yield return new WaitForSeconds(ARM_SETUP_TIME);
            HyperCubeCoreArmLogic cubeArms = Instantiate(m_armPrefab);

            // The registry entry is removed before Setup receives the damageable.
            Map<BaseDamageable, BaseCharacterLogic>.Remove(m_hyperCubeDamageable);
            cubeArms.Setup(m_hyperCubeDamageable, m_arena, CharacterEntity, m_playerDead);
            
            m_hyperCubeDamageable.DeattachReceivingAffect(INVULNERABLE_AFFECT);
            m_hyperCubeDamageable.SetPhase(2);
            yield return new WaitForSeconds(ARM_ACTIVATION_TIME);

            // Unity's overloaded null check treats an arms object destroyed during the wait as
            // null.
            if ((cubeArms != null) && !m_hyperCubeDamageable.IsDead)
            {
                cubeArms.enabled = true;
                if (!m_playerDead)
                {
                    cubeArms.StartAI();
                }
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Both ripples share this handler, and only the left ripple's state is checked. A trigger
        /// during a running bonk is ignored until BonkAttack sets both back to Hidden.
        /// </summary>
        private void OnRippleTriggered()
        {
            if (m_leftRipple.State == HyperCubeRippleLogic.RippleState.Hidden)
            {
                m_leftRipple.SetState(HyperCubeRippleLogic.RippleState.Triggered);
                m_rightRipple.SetState(HyperCubeRippleLogic.RippleState.Triggered);
                StartCoroutine(BonkAttack());
            }
        }

        //portal penetration

        public void PortalPierce()
        {
            m_skillLogic.SetSkillState("DimensionalPierce",
                MonsterSkillLogic.SkillState.Running);
            StartCoroutine(DoPortalPierce());
        }

        /// <summary>
        /// Runs alongside the pre-portal animation and hides the tentacles after a configured
        /// delay.
        /// </summary>
        private IEnumerator PortalDelayedHideTentacle()
        {
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_portal_tentacleDisappearDelay);
            m_tentacleDisappearAnimation.Play();
            m_config.SoundConfig.PortalSkillArmDisappearL.Post(m_armVisibilitySfxAttachPointL);
            m_config.SoundConfig.PortalSkillArmDisappearR.Post(m_armVisibilitySfxAttachPointR);
        }

        private IEnumerator DelayedPlayGateNoticeSfx(float delay, GameObject portal)
        {
            yield return new WaitForSeconds(delay);
            m_config.SoundConfig.P1TentaclePierceGateNotice.Post(portal);
        }

        /// <summary>
        /// One pierce, timed from its start. For example, with delay 1, warning 2, pierce 0.5 and
        /// vanish 0.4: the gate notice plays at 2.7 s, the pierce at 3 s and the vanish sound at
        /// 3.5 s, and the arm is hidden at 3.9 s.
        /// </summary>
        private IEnumerator SinglePortalAttack(float delay, float warningDuration, float pierceDuration,
            float vanishDuration)
        {
            yield return new WaitForSeconds(delay);
            GameObject pickedPortal = m_portalSet.PickPortal(m_config.SkillConfig.Skill_portal_pierceAngleDeviationLimit);
            m_skillArm.gameObject.SetActive(true);
            m_skillArm.SetDirection(pickedPortal.transform);
            m_skillArm.ShowIndicator(warningDuration);
            // The notice is timed to play 0.3 s before the pierce. A warning shorter than 0.3 s
            // gives a non-positive wait, so the notice plays almost at once.
            StartCoroutine(DelayedPlayGateNoticeSfx(warningDuration-0.3f, pickedPortal));
            yield return new WaitForSeconds(warningDuration);
            m_skillArm.DoPierce(pierceDuration);
            m_config.SoundConfig.P1TentaclePierce.Post(m_skillArmPierceSfxAttachPoint);
            yield return new WaitForSeconds(pierceDuration);
            m_config.SoundConfig.P1TentacleVanish.Post(m_skillArmVanishSfxAttachPoint);
            m_skillArm.DisableArm();
            StartCoroutine(m_skillArm.PlayPierceVanishVFX());
            yield return new WaitForSeconds(vanishDuration);
            m_skillArm.gameObject.SetActive(false);
        }

        /// <summary>
        /// Plays the pre-animation, shows the portals and clears their usage history, then runs the
        /// pierces one after another. Yielding an IEnumerator nests the coroutine, so each pierce
        /// completes before the next starts.
        /// </summary>
        private IEnumerator DoPortalPierce()
        {
            m_prePortalAnimation.gameObject.SetActive(true);
            StartCoroutine(PortalDelayedHideTentacle());
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_portal_preAnimationDuration);
            m_prePortalAnimation.gameObject.SetActive(false);

            m_portalSet.gameObject.SetActive(true);
            m_portalSet.ShowAllPortals(m_config.SoundConfig.PortalSpawn);
            m_portalSet.ClearPortalUsageHistory();
            // Four parallel config arrays are read at the same index, and the delays array sets
            // the count. The other three arrays must be at least as long, or indexing them throws.
            int pierceCount = m_config.SkillConfig.Skill_portal_pierceDelays.Length;
            for (int i = 0; i < pierceCount; i++)
            {
                yield return SinglePortalAttack(m_config.SkillConfig.Skill_portal_pierceDelays[i],
                    m_config.SkillConfig.Skill_portal_pierceWarningDurations[i],
                    m_config.SkillConfig.Skill_portal_piercePlusStayDurations[i],
                    m_config.SkillConfig.Skill_portal_armVanishDurations[i]);
            }

            // Waits until the portals have finished hiding before the tentacles reappear and the
            // skill is marked Finish.
            yield return m_portalSet.HideAllPortalsAndDisable(m_config.SoundConfig.PortalVanish);
            m_tentacleReappearAnimation.Play();
            m_config.SoundConfig.PortalSkillArmReappearL.Post(m_armVisibilitySfxAttachPointL);
            m_config.SoundConfig.PortalSkillArmReappearR.Post(m_armVisibilitySfxAttachPointR);
            m_skillLogic.SetSkillState("DimensionalPierce",
                MonsterSkillLogic.SkillState.Finish);
        }

        /// <summary>
        /// The lock is set before spawning, so a sweep cannot be chosen while turrets are coming
        /// in. Finish is set later by OnTurretsSpawnFinished.
        /// </summary>
        public void SpawnTurret()
        {
            m_turretSkillLock = true;
            m_skillLogic.SetSkillState("TurretAttack",
                MonsterSkillLogic.SkillState.Running);
            m_turretSpawner.SpawnTurrets();
        }

        public void GroundSpikeAttack()
        {
            m_skillLogic.SetSkillState("ThornSpread", MonsterSkillLogic.SkillState.Running);
            StartCoroutine(DoGroundSpikeAttack());
        }
        
        /// <summary>
        /// Turns the main spike's collider from a trigger into a solid collider after the
        /// configured delay. SingleCenterSpikeAction makes it a trigger again at the start of each
        /// spike.
        /// </summary>
        private IEnumerator NeutralizeMainSpike()
        {
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_mainSpikeNeutralizeDelay);
            m_spikeArmCollider.isTrigger = false;
        }

        /// <summary>
        /// The spike rises 5 units over 0.3 s. The circular spike appears after circleSpikeDelay.
        /// After circleSpikeDuration the spike lowers over 0.3 s, and it is deactivated once that
        /// 0.3 s tween ends.
        /// </summary>
        private IEnumerator SingleCenterSpikeAction(Vector3 startPos)
        {
            m_spikeArmCollider.isTrigger = true;
            StartCoroutine(NeutralizeMainSpike());
            m_spikeArm.SetActive(true);
            m_spikeArm.transform.position = startPos;
            m_spikeArm.transform.DOMoveY(startPos.y + 5.0f, 0.3f);
            m_config.SoundConfig.SpikeAppear.Post(m_spikeArm);
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_circleSpikeDelay);

            // spike circle
            m_circularSpike.gameObject.SetActive(true);
            m_circularSpike.transform.position = startPos;
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_circleSpikeDuration);
            m_spikeArm.transform.DOMoveY(startPos.y, 0.3f);
            m_config.SoundConfig.SpikeVanish.Post(m_spikeArm);
            StartCoroutine(m_circularSpike.DoDisableSequence());
            yield return new WaitForSeconds(0.3f);
            m_spikeArm.SetActive(false);
        }

        /// <summary>
        /// Shows the wave indicator for waveWarningDuration, then spreads the wave and hides it
        /// after waveDuration.
        /// </summary>
        private IEnumerator SingleWaveSpikeAction(Vector3 startPos)
        {
            m_spikeWave.gameObject.SetActive(true);
            m_spikeWave.Setup(startPos);
            m_spikeWave.ShowIndicator();
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_waveWarningDuration);
            m_spikeWave.HideIndicator();
            m_spikeWave.SpreadWave();
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_waveDuration);
            m_spikeWave.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each round aims at the player's position when the round starts and does not follow the
        /// player after that. The center spike runs in parallel, while the wave is awaited. The
        /// round gap applies only between rounds, so 3 rounds give 2 gaps, and 0 rounds go straight
        /// to the reappear.
        /// </summary>
        private IEnumerator DoGroundSpikeAttack()
        {
            m_tentacleDisappearAnimation.Play();
            m_config.SoundConfig.ThornSkillLaunch.Post(m_hyperCubeDamageable.gameObject);
            m_config.SoundConfig.ThornSkillArmDisappearL.Post(m_armVisibilitySfxAttachPointL);
            m_config.SoundConfig.ThornSkillArmDisappearR.Post(m_armVisibilitySfxAttachPointR);
            m_mirrorEffect.Play();
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_mirrorVfxDuration);

            int numRounds = m_config.SkillConfig.Skill_thorn_numRounds;
            for (int round = 0; round < numRounds; round++)
            {
                // m_player is set here because OnExit calls InitBTParams, which calls InitBoss,
                // before the tree that launches this skill is enabled.
                Vector3 startPos = m_player.transform.position;

                // after mirrors clear, telegraph appears
                m_spikeArmIndicator.SetActive(true);
                m_spikeArmIndicator.transform.position = startPos;
                yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_circleWarningDuration);
                m_spikeArmIndicator.SetActive(false);

                // center spike
                StartCoroutine(SingleCenterSpikeAction(startPos));
                yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_waveWarningDelay);
                // wave spike
                yield return SingleWaveSpikeAction(startPos);
                if (round < numRounds - 1)
                {
                    yield return new WaitForSeconds(m_config.SkillConfig.Skill_thorn_roundGap);
                }
            }

            m_tentacleReappearAnimation.Play();
            m_config.SoundConfig.ThornSkillArmReappearL.Post(m_armVisibilitySfxAttachPointL);
            m_config.SoundConfig.ThornSkillArmReappearR.Post(m_armVisibilitySfxAttachPointR);
            m_skillLogic.SetSkillState("ThornSpread",
                MonsterSkillLogic.SkillState.Finish);
        }

        private void OnExit(Collider other)
        {
            // Only the player leaving starts the fight, and only before phase one has died.
            if (!other.CompareTag("Player") || m_bossP1Dead)
            {
                return;
            }

            m_hyperCubeDamageable.SetPhase(1);

            // Deactivating the trigger makes this start sequence run once.
            m_triggerCallback.gameObject.SetActive(false);
            m_turretSpawner.gameObject.SetActive(true);
            m_turretSpawner.ClearUseHistory();
            m_swipeLeftFirstCount = 0;
            m_swipeRightFirstCount = 0;
            m_swipeCDResetProb = m_config.SkillConfig.P1InitResetCDProb;
            // Binds the AI delegates and skill timings before EnableBehavior, so the tree's first
            // tick already finds them in place.
            InitBTParams();
            m_behaviorTree.EnableBehavior();
            BehaviorManager.instance.UpdateInterval = UpdateIntervalType.SpecifySeconds;
            BehaviorManager.instance.UpdateIntervalSeconds = AI_TICK_INTERVAL;
            m_hyperCubeDamageable.DeattachReceivingAffect(INVULNERABLE_AFFECT);
            m_config.SoundConfig.AliveLoop.Post(m_hyperCubeDamageable.gameObject);
        }

        /// <summary>
        /// Repeats the AI setup from OnExit but does not set the phase, disable the trigger or
        /// remove invulnerability.
        /// </summary>
        public void DebugEnableAI()
        {
            m_turretSpawner.ClearUseHistory();
            m_swipeLeftFirstCount = 0;
            m_swipeRightFirstCount = 0;
            m_swipeCDResetProb = m_config.SkillConfig.P1InitResetCDProb;
            InitBTParams();
            SetAIEnabled(true);
            BehaviorManager.instance.UpdateInterval = UpdateIntervalType.SpecifySeconds;
            BehaviorManager.instance.UpdateIntervalSeconds = AI_TICK_INTERVAL;
        }

        public void SetAIEnabled(bool enable)
        {
            // Stopping the loop first means enabling twice does not layer two AliveLoop instances.
            m_config.SoundConfig.AliveLoop.Stop(m_hyperCubeDamageable.gameObject);
            if (enable)
            {
                m_behaviorTree.EnableBehavior();
                m_config.SoundConfig.AliveLoop.Post(m_hyperCubeDamageable.gameObject);
            }
            else
            {
                m_behaviorTree.DisableBehavior();
            }
        }

        /// <summary>
        /// Also runs InitBoss, which is a no-op after the first call. It points the agent's
        /// delegates at this class and loads Phase1 cooldowns, delays and pre-skill gaps. Two tree
        /// variables are set by name.
        /// </summary>
        private void InitBTParams()
        {
            InitBoss();

            m_skillLogic.OnAIStart();
            AIFunctionAgent aIFunctionAgent = GetComponent<AIFunctionAgent>();
            aIFunctionAgent.f_canUseSkill = CanUseSkill;
            aIFunctionAgent.f_useSkill = UseSkill;
            aIFunctionAgent.f_randomRestCooldown = RandomResetCoolDown;

            m_skillLogic.SetCooldowns(m_config.SkillConfig.Phase1Cooldown);
            m_skillLogic.SetSkillDelay(m_config.SkillConfig.Phase1Delay);
            m_skillLogic.SetPreSkillGap(m_config.SkillConfig.Phase1PreSkillGap);
            m_behaviorTree.SetVariableValue("sweepPostConnectionTime", m_config.SkillConfig.SweepPostGap);
            m_behaviorTree.SetVariableValue("thornProb", m_config.SkillConfig.ThornProb);
        }

        public void SwipeAttack()
        {
            m_skillLogic.SetSkillState("TentacleSweep", MonsterSkillLogic.SkillState.Running);
            StartCoroutine(DoSwipeAttack());
        }

        /// <summary>
        /// Yaw angles for the sweep telegraph: one points the telegraph one way and the other turns
        /// it 180 degrees.
        /// </summary>
        private static readonly Vector3 LEFT_TELEGRAPH_EULER = new Vector3(0, -180, 0);
        private static readonly Vector3 RIGHT_TELEGRAPH_EULER = new Vector3(0, 0, 0);
        
        private IEnumerator ShowSwipeIndicator(Vector3 indicatorDirAngles)
        {
            m_swipeTelegraph.SetActive(true);
            m_swipeTelegraph.transform.eulerAngles = indicatorDirAngles;
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_sweep_warningDuration);
            m_swipeTelegraph.SetActive(false);
        }

        // one attack = telegraph --> launch --> fold --> sweep back
        private IEnumerator DoSingleSwipe(Vector3 indicatorDirAngles, int animatorHash, float sweepDuration)
        {
            StartCoroutine(ShowSwipeIndicator(indicatorDirAngles));
            yield return new WaitForSeconds(m_config.SkillConfig.Skill_sweep_delay);
            m_animator.SetTrigger(animatorHash);
            yield return new WaitForSeconds(sweepDuration);
        }

        /// <summary>
        /// A sweep is one arm's Go, a fold_stay pause, then its Back. If the sweep is double-sided,
        /// the other arm repeats the pattern after Skill_sweep_gap. Finish is set only after the
        /// whole sequence.
        /// </summary>
        private IEnumerator DoSwipeAttack()
        {
            bool goRight;

            // Forced choices come first. Otherwise the int Range(0, 2) returns 0 or 1, so each
            // branch has an even chance.
            if (m_swipeRightFirstCount >= MAX_SWIPE_DIRECTION_REPEATS)
            {
                goRight = true;
            }
            else if (m_swipeLeftFirstCount >= MAX_SWIPE_DIRECTION_REPEATS)
            {
                goRight = false;
            }
            else
            {
                goRight = UnityEngine.Random.Range(0, 2) == 0;
            }

            // Actual swipe
            if (goRight)
            {
                m_swipeLeftFirstCount += 1;
                m_swipeRightFirstCount = 0;
                m_config.SoundConfig.P1TentacleSweepR.Post(m_swipeArmSfxAttachPointR);
                yield return DoSingleSwipe(LEFT_TELEGRAPH_EULER, m_leftSwipeHashGo,
                    m_config.SkillConfig.Skill_sweep_go_duration);
                yield return new WaitForSeconds(m_config.SkillConfig.Skill_sweep_fold_stay);
                yield return DoSingleSwipe(RIGHT_TELEGRAPH_EULER, m_leftSwipeHashBack,
                    m_config.SkillConfig.Skill_sweep_back_duration);

                // turn back
                if (m_config.SkillConfig.Skill_sweep_isDoubleSided)
                {
                    yield return new WaitForSeconds(m_config.SkillConfig.Skill_sweep_gap);
                    m_config.SoundConfig.P1TentacleSweepL.Post(m_swipeArmSfxAttachPointL);
                    yield return DoSingleSwipe(RIGHT_TELEGRAPH_EULER, m_rightSwipeHashGo,
                        m_config.SkillConfig.Skill_sweep_go_duration);
                    yield return new WaitForSeconds(m_config.SkillConfig.Skill_sweep_fold_stay);
                    yield return DoSingleSwipe(LEFT_TELEGRAPH_EULER, m_rightSwipeHashBack,
                        m_config.SkillConfig.Skill_sweep_back_duration);
                }
            }
            else
            {
                m_swipeRightFirstCount += 1;
                m_swipeLeftFirstCount = 0;
                m_config.SoundConfig.P1TentacleSweepL.Post(m_swipeArmSfxAttachPointL);
                yield return DoSingleSwipe(RIGHT_TELEGRAPH_EULER, m_rightSwipeHashGo,
                    m_config.SkillConfig.Skill_sweep_go_duration);
                yield return new WaitForSeconds(m_config.SkillConfig.Skill_sweep_fold_stay);
                yield return DoSingleSwipe(LEFT_TELEGRAPH_EULER, m_rightSwipeHashBack,
                    m_config.SkillConfig.Skill_sweep_back_duration);

                // turn back
                if (m_config.SkillConfig.Skill_sweep_isDoubleSided)
                {
                    yield return new WaitForSeconds(m_config.SkillConfig.Skill_sweep_gap);
                    m_config.SoundConfig.P1TentacleSweepR.Post(m_swipeArmSfxAttachPointR);
                    yield return DoSingleSwipe(LEFT_TELEGRAPH_EULER, m_leftSwipeHashGo,
                        m_config.SkillConfig.Skill_sweep_go_duration);
                    yield return new WaitForSeconds(m_config.SkillConfig.Skill_sweep_fold_stay);
                    yield return DoSingleSwipe(RIGHT_TELEGRAPH_EULER, m_leftSwipeHashBack,
                        m_config.SkillConfig.Skill_sweep_back_duration);
                }
            }

            // post swipe
            m_skillLogic.SetSkillState("TentacleSweep", MonsterSkillLogic.SkillState.Finish);
        }

        /// <summary>
        /// Places both arms UpperArmsHeight above their ripples at a fixed z. After BONK_DELAY they
        /// drop to ripple height over ArmAttackDuration, then rise again. With a duration of 0.5,
        /// the hit lands 1.5 s after the trigger.
        /// </summary>
        private IEnumerator BonkAttack()
        {
            Transform leftArm = m_leftArm.transform;
            Transform rightArm = m_rightArm.transform;

            var position = m_rightRipple.transform.position;
            position.y += m_config.UpperArmsHeight;
            position.z = ARM_Z_OFFSET;
            rightArm.transform.position = position;

            position = m_leftRipple.transform.position;
            position.y += m_config.UpperArmsHeight;
            position.z = ARM_Z_OFFSET;
            leftArm.transform.position = position;

            yield return new WaitForSeconds(BONK_DELAY);

            leftArm.DOMoveY(m_leftRipple.transform.position.y, m_config.ArmAttackDuration);
            rightArm.DOMoveY(m_rightRipple.transform.position.y, m_config.ArmAttackDuration);
            yield return new WaitForSeconds(m_config.ArmAttackDuration);

            leftArm.DOMoveY(m_leftRipple.transform.position.y + m_config.UpperArmsHeight, m_config.ArmAttackDuration);
            rightArm.DOMoveY(m_rightRipple.transform.position.y + m_config.UpperArmsHeight, m_config.ArmAttackDuration);

            // The ripples reset as the arms start rising, not after, so a new ripple trigger can
            // start another bonk during the rise.
            m_leftRipple.SetState(HyperCubeRippleLogic.RippleState.Hidden);
            m_rightRipple.SetState(HyperCubeRippleLogic.RippleState.Hidden);
        }

        private void OnLeftSwipeAttack()
        {
            m_leftSwipeArmLogic.EnableColliders(true);
        }

        private void DisableLeftSwipeArm()
        {
            m_leftSwipeArmLogic.EnableColliders(false);
        }

        private void OnRightSwipeAttack()
        {
            m_rightSwipeArmLogic.EnableColliders(true);
        }

        private void DisableRightSwipeArm()
        {
            m_rightSwipeArmLogic.EnableColliders(false);
        }
        
        /// <summary>
        /// Stops skill sounds but leaves AliveLoop playing, so OnDeath can keep it while it posts
        /// PhaseSwitchLaunch.
        /// </summary>
        private void HardStopSoundsP1Only()
        {
            m_config.SoundConfig.TurretSkillLaunch.Stop(m_hyperCubeDamageable.gameObject);
            m_config.SoundConfig.P1TentacleSweepL.Stop(m_swipeArmSfxAttachPointL);
            m_config.SoundConfig.P1TentacleSweepR.Stop(m_swipeArmSfxAttachPointR);
            m_config.SoundConfig.ThornSkillLaunch.Stop(m_hyperCubeDamageable.gameObject);
            m_config.SoundConfig.ThornSkillArmDisappearL.Stop(m_armVisibilitySfxAttachPointL);
            m_config.SoundConfig.ThornSkillArmDisappearR.Stop(m_armVisibilitySfxAttachPointR);
            m_config.SoundConfig.ThornSkillArmReappearL.Stop(m_armVisibilitySfxAttachPointL);
            m_config.SoundConfig.ThornSkillArmReappearR.Stop(m_armVisibilitySfxAttachPointR);
            m_spikeWave.HardStopSfx();
            m_config.SoundConfig.PortalSkillArmDisappearL.Stop(m_armVisibilitySfxAttachPointL);
            m_config.SoundConfig.PortalSkillArmDisappearR.Stop(m_armVisibilitySfxAttachPointR);
            m_config.SoundConfig.PortalSkillArmReappearL.Stop(m_armVisibilitySfxAttachPointL);
            m_config.SoundConfig.PortalSkillArmReappearR.Stop(m_armVisibilitySfxAttachPointR);
            m_portalSet.HardStopSfx(m_config.SoundConfig.PortalSpawn);
        }

        /// <summary>
        /// Full stop, used on player death and mission end. It also ends AliveLoop.
        /// </summary>
        private void HardStopSounds()
        {
            HardStopSoundsP1Only();
            m_config.SoundConfig.AliveLoop.Stop(m_hyperCubeDamageable.gameObject);
        }

        /// <summary>
        /// The turret lock blocks only TentacleSweep. Every other id, and the sweep when unlocked,
        /// is decided by the skill logic.
        /// </summary>
        public bool CanUseSkill(string skillId)
        {
            if (skillId == "TentacleSweep" && m_turretSkillLock)
            {
                return false;
            }

            return m_skillLogic.CanUseSkill(skillId);
        }

        public TaskStatus UseSkill(string skillId)
        {
            return m_skillLogic.UseSklill(skillId);
        }

        /// <summary>
        /// Always returns Success, so the tree continues either way. Because Random.value includes
        /// 0 and 1 and the test uses &lt;=, a probability of 1 always resets the sweep cooldown.
        /// </summary>
        public TaskStatus RandomResetCoolDown()
        {
            if (UnityEngine.Random.value <= m_swipeCDResetProb)
            {
                m_skillLogic.SetSkillExeTime("TentacleSweep", 0.0f);
                m_swipeCDResetProb = m_config.SkillConfig.P1DefaultResetCDProb;
            }
            else
            {
                m_swipeCDResetProb += m_config.SkillConfig.P1ResetCDProbPityDelta;
            }

            return TaskStatus.Success;
        }
    }
}
