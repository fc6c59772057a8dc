/*
 * Runs the second phase of the HyperCube boss: an arm rig that carries the core, offers attacks to
 * a behavior tree and plays each attack as a timed coroutine. Setup must run before StartAI. It
 * reparents the core, sets its phase-two health, hooks the death events and wires CanUseSkill,
 * UseSkill and RandomResetCoolDown into the AIFunctionAgent. Each attack entry point marks its
 * skill Running and stops the idle spin. It then starts a coroutine that chains animator triggers,
 * pooled warning and hit effects, sound events and damage-config swaps, and finally marks the
 * skill Finish. A separate looping coroutine, held in a single handle, spawns ripple trails around
 * the player. Core death, player death and mission end halt the coroutines and the tree, and core
 * death then plays a timeline, fades the screen and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Game.General.Scripts.Player;
using UnityEngine.VFX;
using Oblelin.Engine.UI;
using Oblelin.Game.Handbook;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Character.Scripts.Settings.Base;
using UnityEngine.Playables;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Unity.Entities;
using DG.Tweening;
using Sirenix.OdinInspector;
using AK.Wwise;
using Oblelin.Game.AI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Utility;
using Oblelin.Engine.Events;
using UnityEngine.Rendering.HighDefinition;
using Game.Character.Scripts.Base;
using Task = BehaviorDesigner.Runtime.Tasks.Task;
using DamageHandler = Game.Combat.Scripts.Weapons_New.DamageHandler;
using IDamageSource = Game.Combat.Scripts.Weapons_New.IDamageSource;
using Game.General.Scripts.Player.Base;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeCoreArmLogic : BaseCharacterLogic
    {
        /// <summary>
        /// Wait times in seconds that the coroutines pause for between steps, so the next trigger,
        /// effect or damage swap lands after the preceding animation.
        /// </summary>
        private const float ANIMATION_FOLD_DUARTION = 1.1f;
        private const float ANIMATION_CORE_SMASH_DURATION = 0.92f;
        private const float ANIMATION_RAISE_DURATION = 0.4f;
        private const float ANIMATION_SLAP_DUARTION = 0.5f;
        private const float RAISE_WAITING_TIME = 2f;
        private const float ARM_SLAP_AIM_TIME = 0.3f;
        private const float INDICATOR_DURATION = 0.3f;
        /// <summary>
        /// RIPPLE_ROUND sets how many rounds DoRippleAttack starts, and each round indexes
        /// SoundConfig.RippleRounds, so that array needs at least two entries. RIPPLE_WAVE_COUNT
        /// only enters the closing wait of that attack.
        /// </summary>
        private const int RIPPLE_ROUND = 2;
        private const int RIPPLE_WAVE_COUNT = 4;

        /// <summary>
        /// Yaw given to the rig in Setup, half a turn around the up axis.
        /// </summary>
        private static readonly Vector3 START_ROTATION = new Vector3(0f, 180f, 0f);

        [SerializeField] private Transform m_arms;
        [SerializeField] private Animator m_animator;
        [SerializeField] private Animator m_coreAnimator;
        [SerializeField] private SimpleDamageDealer m_damageDealer;
        [SerializeField] private SelfManagedVfxNullable m_coreCollideVFX;

        [SerializeField]
        private NavMeshAgent m_agent;

        [SerializeField] private TrailController m_circleTrail;
        [SerializeField] private Oblelin.Game.Utility.Turn_Move m_turnMove;

        [SerializeField]
        private HyperCubeSwipeArmLogic m_swipeArmLogic;

        [SerializeField] private GameObject m_armHeadSfxAttachPointL;
        [SerializeField] private GameObject m_armHeadSfxAttachPointR;
        /// <summary>
        /// Time of the last successful core-contact hit, which OnEnter compares with
        /// DamageCooldown. OnEnable seeds it below zero so the first contact is not held back.
        /// </summary>
        private float m_damageTime;
        [SerializeField] private HyperCubeConfig m_coreConfig;
        [SerializeField] private Transform m_corePivot;
        [SerializeField] private TriggerCallback m_coreCollider;
        [SerializeField] private DecalProjector m_swipeIndicator;
        [SerializeField] private RippleExecutor rippleSkill;
        [SerializeField] private SelfManagedVfxNullable m_deathVFX;
        [SerializeField] private SelfManagedVfx m_slapVFX;
        [SerializeField] private UserManagedVfx m_trailVFX;
        [SerializeField] private SelfManagedVfx m_smashGroundWarningVFX;
        [SerializeField] private float m_rippleAttackWarningSize = 2f;
        [SerializeField] private float m_rippleAttackWarningLifetime = 1f;
        [SerializeField] private Transform[] m_trailAttachPos;
        [SerializeField] private SelfManagedVfx m_pierceAttack1VFX;
        [SerializeField] private SelfManagedVfx m_pierceAttack2VFX;
        [SerializeField] private SelfManagedVfx m_pierceWarningVFX;
        [SerializeField] private float m_pierceWarningLength;
        [SerializeField] private float m_pierceWarningYOffset;
        [SerializeField] private SelfManagedVfx m_smashGroundVFX;
        [SerializeField] private SelfManagedVfx m_rippleAttackWarningVFX;

        /// <summary>
        /// Height above the sampled navmesh point at which ripple warnings play, limited to 0..1 in
        /// the inspector.
        /// </summary>
        [Range(0, 1)] [SerializeField] private float m_rippleAttackOffsetY;

        private List<GameObject> m_activeTrails = new List<GameObject>();
        [SerializeField] private PlayableDirector m_deathAnimation;

        private BaseDamageable m_coreDamageable;
        private Transform m_coreTransform;
        private Transform m_arena;
        private PlayerCharacterLogic m_player;
        private BehaviorTree m_behaviorTree;
        private bool m_playerDead;

        /// <summary>
        /// Handle of the running TrailCoroutine, or null when none runs. StartTrail checks it so
        /// only one trail loop is started, and StopTrail needs this same enumerator for
        /// StopCoroutine.
        /// </summary>
        private IEnumerator m_trailCoroutine;

        /// <summary>
        /// SettingsConfig, HyperCubeConfig, CoreConfig and CharacterConfig all read from the one
        /// serialized m_coreConfig.
        /// </summary>
        public override BaseSettingsConfig SettingsConfig => m_coreConfig.SettingsConfig;
        public HyperCubeConfig HyperCubeConfig => m_coreConfig;
        public HyperCubeConfig CoreConfig => m_coreConfig;

        /// <summary>
        /// Setup scales the core's trigger collider to 1.2 times the core's scale. SAMPLE_RADIUS is
        /// the navmesh search radius for spawn points and the agent destination, and also the
        /// margin kept inside the arena edge.
        /// </summary>
        private const float CORE_COLLIDER_SCALE_MULTIPLIER = 1.2f;
        private const float SAMPLE_RADIUS = 1f;
        private const string SHARE_WAIT_KEY = "skillShareWait";

        /// <summary>
        /// Death timing: the animators run at 1.8x for 0.8 s, then the timeline gets 11.2 s, so the
        /// animation coroutine ends 12 s after death. The fade starts at 11 s and the unfade comes
        /// at 12 s, so both coroutines finish together.
        /// </summary>
        private const float PRE_DEATH_TIMELINE_ANIM_SPEED = 1.8f;
        private const float PRE_DEATH_TIMELINE_DELAY = 0.8f;
        private const float DEATH_TIMELINE_DURATION = 11.2f;
        private const float SCREEN_FADE_DURATION = 1f;
        private const float SCREEN_FADE_DELAY = 11f;

        /// <summary>
        /// Property IDs of the exposed VFX Graph floats and the decal material vector, cached once
        /// rather than hashed per call.
        /// </summary>
        private static readonly int VFX_SIZE_HASH = Shader.PropertyToID("Size");
        private static readonly int VFX_LENGTH_HASH = Shader.PropertyToID("Length");
        private static readonly int VFX_LIFETIME_HASH = Shader.PropertyToID("Lifetime");
        private static readonly int VFX_TEXSCALE_HASH = Shader.PropertyToID("TexScale");

        /// <summary>
        /// Animator trigger IDs, filled in Setup. m_animIdleHash and m_animCoreIdle hash the same
        /// name but are sent to different animators.
        /// </summary>
        private int m_animFoldHash;
        private int m_animRaiseHash;
        private int m_animSlapHash;
        private int m_animSpinLeftHash;
        private int m_animSpinRightHash;
        private int m_animIdleHash;
        private int m_animPierceHash;
        private int m_animSmashGround;
        private int m_animCoreIdle;

        private MonsterSkillLogic m_skillLogic;

        public MonsterSkillLogic HyperCubeSkill => m_skillLogic;
        public override BaseCharacterConfig CharacterConfig => m_coreConfig;

        /// <summary>
        /// The phase-two skill keys are read by position, so the config list needs at least four
        /// entries in the order idle, pierce, ripple, slap. The mission-over listener added here is
        /// removed in OnDestroy.
        /// </summary>
        protected override void Awake()
        {
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
            LevelData = m_coreConfig.LevelDataConfig.LevelData;

            m_skillLogic = new MonsterSkillLogic();
            var skillKeys = m_coreConfig.SkillConfig.Phase2SkillKeys;
            m_skillLogic.MapSkillFunction(skillKeys[0], Idle);
            m_skillLogic.MapSkillFunction(skillKeys[1], PierceAttack);
            m_skillLogic.MapSkillFunction(skillKeys[2], RippleAttack);
            m_skillLogic.MapSkillFunction(skillKeys[3], SlapAttack);

            m_behaviorTree = GetComponent<BehaviorTree>();
            rippleSkill.Init(m_coreConfig);
        }

        /// <summary>
        /// Each enable subscribes OnEnter to the core trigger, and OnDestroy unsubscribes it.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            m_swipeArmLogic.EnableColliders(true);
            m_coreCollider.OnEnter += OnEnter;
            // Seeding with minus the cooldown makes the elapsed time at least the cooldown from
            // the start. With a cooldown of 1 and Time.time at 0.2, the gap is 0.2 - (-1) = 1.2,
            // so the first touch deals damage.
            m_damageTime = -m_coreConfig.DamageCooldown;
        }

        private void OnEnter(Collider other)
        {
            // Only colliders tagged Player count, and only once the cooldown has passed since the
            // last successful hit. A DealTo that does not succeed leaves the timer as it was, so
            // the next contact tries again at once.
            if (other.CompareTag("Player") && Time.time - m_damageTime >= m_coreConfig.DamageCooldown)
            {
                if (m_damageDealer.DealTo(other, m_swipeArmLogic, transform.position) == BaseDamageDealer.Result.SUCCESS)
                {
                    // The hit effect plays at the centre of the player's collider bounds.
                    BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_coreCollideVFX.Value).Pop().Play(other.bounds.center);
                    m_damageTime = Time.time;
                }
            }
        }

        /// <summary>
        /// Starts the tree. Persistent trails start here; non-persistent ones are started and
        /// stopped by Idle and StopIdle instead.
        /// </summary>
        public void StartAI()
        {
            m_behaviorTree.EnableBehavior();
            if (m_coreConfig.PersistentTrails)
            {
                StartTrail();
            }
        }

        /// <summary>
        /// Must run before StartAI and before any skill is used, because it fills the trigger
        /// hashes, the core reference, the player and the skill-logic settings that the attacks
        /// read.
        /// </summary>
        public void Setup(BaseDamageable coreDamageable, Transform arena, Entity characterEntity, bool playerDead)
        {
            m_animFoldHash = Animator.StringToHash("fold");
            m_animRaiseHash = Animator.StringToHash("raise");
            m_animSlapHash = Animator.StringToHash("slap");
            m_animSpinLeftHash = Animator.StringToHash("spinLeft");
            m_animSpinRightHash = Animator.StringToHash("spinRight");
            m_animIdleHash = Animator.StringToHash("idle");
            m_animPierceHash = Animator.StringToHash("pierce");
            m_animSmashGround = Animator.StringToHash("smash");
            m_animCoreIdle = Animator.StringToHash("idle");

            CharacterEntity = characterEntity;
            m_coreDamageable = coreDamageable;
            m_coreTransform = coreDamageable.transform;
            m_arena = arena;

            // The rig moves onto the core. The core is then parented under the pivot at the arms'
            // local position, and the trigger collider copies that local position and the core's
            // rotation, so contact checks line up with the core.
            transform.position = m_coreTransform.position;
            transform.eulerAngles = START_ROTATION;

            m_coreTransform.parent = m_corePivot;
            m_coreTransform.localPosition = m_arms.localPosition;
            m_coreCollider.transform.localPosition = m_coreTransform.localPosition;
            m_coreCollider.transform.rotation = m_coreTransform.rotation;
            m_coreCollider.transform.localScale = m_coreTransform.localScale * CORE_COLLIDER_SCALE_MULTIPLIER;

            // Phase-two health replaces both the current and the maximum value, so the core starts
            // this phase at full health.
            m_coreDamageable.DeathEvent += OnDeath;
            m_coreDamageable.Health = m_coreConfig.Phase2Health;
            m_coreDamageable.HealthLogic.MaxValue = m_coreConfig.Phase2Health;
            m_coreDamageable.IgnoredStatusEffects = m_coreConfig.CombatStatsConfig.IgnoredStatusEffects;

            // From here on, the base class's Damageable is the core.
            Damageable = m_coreDamageable;

            m_player = GameData.Instance.Player.GetComponent<PlayerCharacterLogic>();
            m_player.Damageable.DeathEvent += OnPlayerDeath;
            // If the player was already dead when this phase began, OnPlayerDeath returns at once.
            m_playerDead = playerDead;

            // The agent does not rotate the transform. It is warped onto the position just set
            // before a destination near the arena centre is requested.
            m_agent.updateRotation = false;
            m_agent.Warp(transform.position);
            m_agent.SetDestinationOrClosest(m_arena.position, SAMPLE_RADIUS);

            BTSetUp();
            m_coreConfig.SoundConfig.PhaseSwitchArmExtendL.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.PhaseSwitchArmExtendR.Post(m_armHeadSfxAttachPointR);
        }

        /// <summary>
        /// Loads the phase-two cooldowns, delays and pre-skill gaps into the skill logic, then
        /// hands the three delegates to the AIFunctionAgent so tree tasks call back into this
        /// class. It also writes the shared wait time into the tree variable named by
        /// SHARE_WAIT_KEY.
        /// </summary>
        private void BTSetUp()
        {
            m_skillLogic.SetCooldowns(m_coreConfig.SkillConfig.Phase2Cooldown);
            m_skillLogic.SetSkillDelay(m_coreConfig.SkillConfig.Phase2Delay);
            m_skillLogic.SetPreSkillGap(m_coreConfig.SkillConfig.Phase2PreSkillGap);

            var agent = GetComponent<AIFunctionAgent>();
            agent.f_canUseSkill = CanUseSkill;
            agent.f_useSkill = UseSkill;
            agent.f_randomRestCooldown = RandomResetCoolDown;
            m_behaviorTree.SetVariableValue(SHARE_WAIT_KEY, m_coreConfig.SkillConfig.SkillShareWaitTimeP2);
            m_skillLogic.OnAIStart();
        }

        /// <summary>
        /// Disabling stops the trail loop even when trails are persistent. Enabling restarts trails
        /// only when they are persistent, because otherwise Idle restarts them.
        /// </summary>
        public void SetAIEnabled(bool enable)
        {
            if (enable)
            {
                m_behaviorTree.EnableBehavior();
                if (m_coreConfig.PersistentTrails)
                {
                    StartTrail();
                }
            }
            else
            {
                m_behaviorTree.DisableBehavior();
                StopTrail();
            }
        }

        /// <summary>
        /// Unsubscribes the handlers added in OnEnable, Setup and Awake, then stops the looping
        /// sound events on the arm points and the core.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
            m_coreDamageable.DeathEvent -= OnDeath;
            m_coreCollider.OnEnter -= OnEnter;

            if (m_player != null)
            {
                m_player.Damageable.DeathEvent -= OnPlayerDeath;
            }

            HardStopSounds();
        }

        /// <summary>
        /// The m_playerDead flag makes this run at most once. It halts every coroutine of this
        /// component, attacks and the trail loop included, and the tree, without touching the
        /// core's health.
        /// </summary>
        private void OnPlayerDeath()
        {
            if (m_playerDead)
            {
                return;
            }

            StopAllCoroutines();
            m_behaviorTree.DisableBehavior();
            HardStopSounds();
            m_playerDead = true; //end when player dies
        }

        /// <summary>
        /// Performs the same halt as player death but has no guard flag, so it runs every time the
        /// event fires.
        /// </summary>
        private void OnMissionOver(MissionData missionData)
        {
            StopAllCoroutines();
            m_behaviorTree.DisableBehavior();
            HardStopSounds();
        }

        /// <summary>
        /// Yielding the SpawnTrails enumerator makes Unity finish the whole batch before the next
        /// random delay starts, so batches do not overlap.
        /// </summary>
        private IEnumerator TrailCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(m_coreConfig.MinTrailDelay, m_coreConfig.MaxTrailDelay));
                yield return SpawnTrails();
            }
        }

        private IEnumerator SpawnTrails()
        {
            var trailCount = Random.Range(m_coreConfig.MinTrailCount, m_coreConfig.MaxTrailCount);
            var circle = Random.Range(0f, 1f);
            // The offset is a random point inside the unit circle scaled by a radius drawn from
            // [min, max]. About 65 percent of draws use RippleAttackMinRange as min and the rest
            // use zero, and the offset length never exceeds RippleAttackMiddleRange.
            var innerCircle = circle < 0.65f;
            var min = innerCircle ? m_coreConfig.RippleAttackMinRange : 0f;
            var max = m_coreConfig.RippleAttackMiddleRange;
            var randomInVec2 = Random.Range(min, max) * Random.insideUnitCircle;
            var randomInVec3 = new Vector3(randomInVec2.x, 0f, randomInVec2.y);
            var firstSpawnPos = m_player.transform.position + randomInVec3;
            // A point more than ArenaRadius - 2 from the core is moved one unit along the
            // direction from the player to the core. For example, with ArenaRadius 15, a point 14
            // units out gets the shift. SpawnRipple then snaps the result to the navmesh or drops
            // it.
            if (Vector3.Distance(firstSpawnPos, m_coreTransform.position) > m_coreConfig.ArenaRadius - 2f)
            {
                var moveTowardToPlayer = (m_coreTransform.position - m_player.transform.position).normalized;
                firstSpawnPos += moveTowardToPlayer;
            } 
            SpawnRipple(firstSpawnPos);

            // The first ripple has already spawned, so the loop starts at 1. A count of N gives N
            // ripples with a TrailDelay pause after each.
            yield return new WaitForSeconds(m_coreConfig.TrailDelay);
            for (var i = 1; i < trailCount; i++)
            {
                var spawnPos = GetTrailSpawnPosition();
                SpawnRipple(spawnPos);
                yield return new WaitForSeconds(m_coreConfig.TrailDelay);
            }
        }

        /// <summary>
        /// True when a navmesh point exists within one unit of the position.
        /// </summary>
        private bool CheckPositionAvailableOnMap(Vector3 position)
        {
            return NavMesh.SamplePosition(position, out _, SAMPLE_RADIUS, NavMesh.AllAreas);
        }

        /// <summary>
        /// Draws points uniformly over the arena disk around m_arena and keeps drawing until one
        /// passes IsRippleSpawnPosAvailable, then returns it.
        /// </summary>
        private Vector3 GetTrailSpawnPosition()
        {
            var spawnPos = Vector3.zero;
            do
            {
                var allCircle = Random.insideUnitCircle * m_coreConfig.ArenaRadius;
                spawnPos = m_arena.position + new Vector3(allCircle.x, 0f, allCircle.y);
            } while (!IsRippleSpawnPosAvailable(spawnPos));

            return spawnPos;
        }

        private bool IsRippleSpawnPosAvailable(Vector3 pos)
        {
            // In order, the point must be closer than RippleAttackMaxRange to the player, within
            // one unit of the navmesh, at least HyperCubeNearbyRange from the core, and no farther
            // than ArenaRadius - 1 from the core. The last two tests measure from the core, not
            // from m_arena.
            if (!(Vector3.Distance(pos, m_player.transform.position) < m_coreConfig.RippleAttackMaxRange))
            {
                return false;
            }

            if (!CheckPositionAvailableOnMap(pos))
            {
                return false;
            }

            if (Vector3.Distance(pos, m_coreTransform.position) < m_coreConfig.HyperCubeNearbyRange)
            {
                return false;
            }

            if (Vector3.Distance(pos, m_coreTransform.position) > m_coreConfig.ArenaRadius - SAMPLE_RADIUS)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A point with no navmesh within one unit is skipped without any effect. Otherwise a
        /// warning, sized and timed from the inspector fields, plays at the snapped point raised by
        /// m_rippleAttackOffsetY. A pooled trail is placed at that point, initialized and then
        /// activated.
        /// </summary>
        private void SpawnRipple(Vector3 spawnPos)
        {
            if (NavMesh.SamplePosition(spawnPos, out var hit, SAMPLE_RADIUS, NavMesh.AllAreas))
            {
                var warningVfxPool = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_rippleAttackWarningVFX);
                var warningVfx = warningVfxPool.Pop();
                var warningVisualEffect = warningVfx.VisualEffects[0];
                warningVisualEffect.SetFloat(VFX_SIZE_HASH, m_rippleAttackWarningSize);
                warningVisualEffect.SetFloat(VFX_LIFETIME_HASH, m_rippleAttackWarningLifetime);
                warningVfx.Play(hit.position + Vector3.up * m_rippleAttackOffsetY);

                var trailPool = BehaviourPool<TrailController, TrailControllerPool>.Get(m_circleTrail);
                var trail = trailPool.Pop();
                trail.transform.position = hit.position;
                trail.Init();
                trail.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Yaw from world forward to the player's flattened direction from the arena centre, in
        /// degrees from -180 to 180 around the up axis. A player due +x of the centre gives 90, and
        /// due -x gives -90.
        /// </summary>
        private float GetPlayerOrientedAngle()
        {
            var playerAngle = m_player.transform.position - m_arena.position;
            playerAngle.y = 0;
            return Vector3.SignedAngle(Vector3.forward, playerAngle, Vector3.up);
        }

        /// <summary>
        /// Repeats P2PierceTimes times. Each pass folds the arms, waits the fold length plus the
        /// configured wait, and shows two opposite warning lines toward the player for the aim
        /// time. It then turns the arms, triggers the pierce, plays both pierce effects and holds.
        /// The damage config comes from PierceAttack, not from here.
        /// </summary>
        private IEnumerator DoPierce()
        {
            for (var i = 0; i < m_coreConfig.SkillConfig.P2PierceTimes; i++)
            {
                m_animator.SetTrigger(m_animFoldHash);
                m_coreConfig.SoundConfig.P2TentacleRetractL.Post(m_armHeadSfxAttachPointL);
                m_coreConfig.SoundConfig.P2TentacleRetractR.Post(m_armHeadSfxAttachPointR);
                yield return new WaitForSeconds(
                    ANIMATION_FOLD_DUARTION + m_coreConfig.SkillConfig.P2PierceWaitDuration);
                // Both warnings are popped from the same pool and get the same length and a
                // lifetime equal to the aim wait.
                var pool = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_pierceWarningVFX);
                var warningVfx = pool.Pop();
                var visualEffect = warningVfx.VisualEffects[0];
                visualEffect.SetFloat(VFX_LENGTH_HASH, m_pierceWarningLength);
                visualEffect.SetFloat(VFX_LIFETIME_HASH, ARM_SLAP_AIM_TIME);
                var warningVfx2 = pool.Pop();
                var visualEffect2 = warningVfx2.VisualEffects[0];
                visualEffect2.SetFloat(VFX_LENGTH_HASH, m_pierceWarningLength);
                visualEffect2.SetFloat(VFX_LIFETIME_HASH, ARM_SLAP_AIM_TIME);
                // The player angle is read after the fold wait, so the aim follows where the
                // player is at that moment.
                var angle = GetPlayerOrientedAngle();
                // The signed angle runs from -180 to 180 degrees, and the arms are aimed 90
                // degrees off it, so the two warnings run along the arms' line.
                var bossAngle = angle + 90f;
                var rot = Quaternion.Euler(0f, angle, 0f);
                var revRot = Quaternion.Euler(0f, angle + 180f, 0f);
                warningVfx.Play(transform.position + Vector3.up * m_pierceWarningYOffset, rot);
                warningVfx2.Play(transform.position + Vector3.up * m_pierceWarningYOffset, revRot);

                yield return new WaitForSeconds(ARM_SLAP_AIM_TIME);

                // Here the arms snap to the aim instantly, whereas the slap tweens them over the
                // aim time.
                m_arms.rotation = Quaternion.Euler(0f, bossAngle, 0f);
                m_animator.SetTrigger(m_animPierceHash);

                var armRot = Quaternion.Euler(0f, bossAngle, 0f);
                var pierceVfx1 = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_pierceAttack1VFX).Pop();
                var pierceVfx2 = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_pierceAttack2VFX).Pop();
                pierceVfx1.Play(transform.position, armRot);
                pierceVfx2.Play(transform.position, armRot);
                m_coreConfig.SoundConfig.P2TentacleStabL.Post(m_armHeadSfxAttachPointL);
                m_coreConfig.SoundConfig.P2TentacleStabR.Post(m_armHeadSfxAttachPointR);
                yield return new WaitForSeconds(m_coreConfig.SkillConfig.P2PiercePlusStayDuration);
            }

            // After the last pass, the arms return to idle, every collider is enabled and skill2
            // is marked Finish.
            m_animator.SetTrigger(m_animIdleHash);
            m_swipeArmLogic.EnableAllColliders();
            m_skillLogic.SetSkillState("skill2", MonsterSkillLogic.SkillState.Finish);
        }

        /// <summary>
        /// Timeline: raise and wait 2.4 s, tween the arms toward the player for 0.3 s behind two
        /// warnings, slap, then play the slap effects 0.5 s later and hold. Next comes a spin in a
        /// random direction shown by the swipe indicator, a pause, then a spin back the other way
        /// shown by the indicator again.
        /// </summary>
        private IEnumerator DoSlapNSpin()
        {
            m_animator.SetTrigger(m_animRaiseHash);
            m_coreConfig.SoundConfig.P2TentacleRaiseL.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2TentacleRaiseR.Post(m_armHeadSfxAttachPointR);
            yield return new WaitForSeconds(RAISE_WAITING_TIME + ANIMATION_RAISE_DURATION);

            var angle = GetPlayerOrientedAngle();
            var bossAngle = angle + 90f;

            // The tween runs while the warnings show, so the arms finish aiming as the warnings
            // expire.
            m_arms.DORotate(new Vector3(0f, bossAngle, 0f), ARM_SLAP_AIM_TIME);
            var pool = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_pierceWarningVFX);
            
            var warningVfx = pool.Pop();
            var visualEffect = warningVfx.VisualEffects[0];
            visualEffect.SetFloat(VFX_LENGTH_HASH, m_pierceWarningLength);
            visualEffect.SetFloat(VFX_LIFETIME_HASH, ARM_SLAP_AIM_TIME);
            
            var warningVfx2 = pool.Pop();
            var visualEffect2 = warningVfx2.VisualEffects[0];
            visualEffect2.SetFloat(VFX_LENGTH_HASH, m_pierceWarningLength);
            visualEffect2.SetFloat(VFX_LIFETIME_HASH, ARM_SLAP_AIM_TIME);
            
            var rot = Quaternion.Euler(0f, angle, 0f);
            var revRot = Quaternion.Euler(0f, angle + 180f, 0f);
            warningVfx.Play(transform.position + Vector3.up * m_pierceWarningYOffset, rot);
            warningVfx2.Play(transform.position + Vector3.up * m_pierceWarningYOffset, revRot);

            yield return new WaitForSeconds(ARM_SLAP_AIM_TIME);
            // The slap damage config is set before the slap trigger, and Spin later swaps in the
            // rotate config.
            m_damageDealer.Config = m_swipeArmLogic.HypercubePhase2ArmSlapDamageConfig;
            m_animator.SetTrigger(m_animSlapHash);
            m_coreConfig.SoundConfig.P2TentacleSmashL.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2TentacleSmashR.Post(m_armHeadSfxAttachPointR);
            yield return new WaitForSeconds(ANIMATION_SLAP_DUARTION);
            var slapVFXPool = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_slapVFX);
            var slapVfx = slapVFXPool.Pop();
            // The two slap effects face opposite ways along the arms' line.
            slapVfx.Play(transform.position, Quaternion.Euler(0f, bossAngle, 0f));
            var revSlapVfx = slapVFXPool.Pop();
            revSlapVfx.Play(transform.position, Quaternion.Euler(0f, bossAngle + 180f, 0f));
            yield return new WaitForSeconds(m_coreConfig.SkillConfig.P2SlapStayDuration);

            // The integer Random.Range excludes its upper bound, so it yields 0 or 1, which makes
            // either spin direction equally likely.
            var reverse = Random.Range(0, 2) > 0;
            m_swipeIndicator.gameObject.SetActive(true);
            // The indicator shows the coming spin direction for SwipeIndicatorShowTime before the
            // spin starts.
            SetSwipeIndicatorDirection(reverse);
            yield return new WaitForSeconds(m_coreConfig.SwipeIndicatorShowTime);
            var vfxs = AttachSpinVFX();
            m_swipeIndicator.gameObject.SetActive(false);
            // Spin returns the arms' new yaw, so the spin back starts where the first one ended.
            // With bossAngle 300 and a P2SpinAngle of 360, the right spin ends at 660. The left
            // spin back normalizes 660 to 300 and ends at -60.
            bossAngle = Spin(bossAngle, reverse);
            yield return new WaitForSeconds(
                m_coreConfig.SkillConfig.P2SpinDuration + m_coreConfig.SkillConfig.P2SpinPauseDuration);

            m_swipeIndicator.gameObject.SetActive(true);
            SetSwipeIndicatorDirection(!reverse);
            yield return new WaitForSeconds(m_coreConfig.SwipeIndicatorShowTime);
            m_swipeIndicator.gameObject.SetActive(false);

            Spin(bossAngle, !reverse);
            yield return new WaitForSeconds(
                m_coreConfig.SkillConfig.P2SpinDuration + m_coreConfig.SkillConfig.P2SpinPauseDuration);
            m_animator.SetTrigger(m_animIdleHash);

            // The spin trails are stopped and returned to their pool only after both spins finish.
            foreach (var vfx in vfxs)
            {
                vfx.Stop();
                vfx.Release();
            }

            m_skillLogic.SetSkillState("skill4", MonsterSkillLogic.SkillState.Finish);
            m_coreConfig.SoundConfig.P2TentacleSpinEndToIdleL.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2TentacleSpinEndToIdleR.Post(m_armHeadSfxAttachPointR);
        }

        /// <summary>
        /// Plays one trail effect on each attach point. The caller owns the returned array and must
        /// Stop and Release each entry.
        /// </summary>
        private BaseVfx[] AttachSpinVFX()
        {
            var pool = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_trailVFX);
            var vfx = new BaseVfx[m_trailAttachPos.Length];
            for (var i = 0; i < m_trailAttachPos.Length; i++)
            {
                vfx[i] = pool.Pop().Play(m_trailAttachPos[i]);
            }

            return vfx;
        }

        /// <summary>
        /// A negative x texture scale mirrors the decal texture to show the opposite spin
        /// direction, and y stays at 1.
        /// </summary>
        private void SetSwipeIndicatorDirection(bool reverse)
        {
            var scales = new Vector2(1f, 1f);
            if (reverse)
            {
                scales.x = -1f;
            }

            m_swipeIndicator.material.SetVector(VFX_TEXSCALE_HASH, new Vector4(scales.x, scales.y));
        }

        /// <summary>
        /// Normalizes the start yaw with a single wrap, so -60 becomes 300 and 400 becomes 40. It
        /// then picks the left or right animation and tweens the arms by P2SpinAngle with
        /// FastBeyond360, which turns through the full amount instead of taking the shortest path.
        /// </summary>
        private float Spin(float startAngle, bool inverse = false)
        {
            m_coreConfig.SoundConfig.P2TentacleSpinL.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2TentacleSpinR.Post(m_armHeadSfxAttachPointR);

            m_damageDealer.Config = m_swipeArmLogic.HypercubePhase2ArmRotateDamageConfig;
            startAngle = startAngle switch
            {
                < 0f => startAngle + 360f,
                > 360f => startAngle - 360f,
                _ => startAngle
            };

            if (inverse)
            {
                m_animator.SetTrigger(m_animSpinLeftHash);
                m_arms.DORotate(new Vector3(0f, startAngle - m_coreConfig.SkillConfig.P2SpinAngle, 0f),
                    m_coreConfig.SkillConfig.P2SpinDuration, RotateMode.FastBeyond360);
                return startAngle - m_coreConfig.SkillConfig.P2SpinAngle;
            }

            m_animator.SetTrigger(m_animSpinRightHash);
            m_arms.DORotate(new Vector3(0f, startAngle + m_coreConfig.SkillConfig.P2SpinAngle, 0f),
                m_coreConfig.SkillConfig.P2SpinDuration, RotateMode.FastBeyond360);
            return startAngle + m_coreConfig.SkillConfig.P2SpinAngle;
        }

        /// <summary>
        /// Folds the arms, plays the core's smash with a ground warning, then the impact effect,
        /// then two ripple rounds started RippleGapTime apart. Each round runs as its own
        /// coroutine, so this one only waits.
        /// </summary>
        private IEnumerator DoRippleAttack()
        {
            // The position is taken once, before the fold, so the warning and the impact both use
            // the rig's starting position.
            var smashVfxPos = transform.position + Vector3.up * m_coreConfig.SmashGroundWarningYPos;
            m_animator.SetTrigger(m_animFoldHash);
            m_coreConfig.SoundConfig.P2TentacleRetractL.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2TentacleRetractR.Post(m_armHeadSfxAttachPointR);
            yield return new WaitForSeconds(ANIMATION_FOLD_DUARTION);
            m_coreAnimator.SetTrigger(m_animSmashGround);
            m_coreConfig.SoundConfig.CoreJump.Post(m_coreDamageable.gameObject);

            var smashVFXPool = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_smashGroundWarningVFX);
            var smashVFX = smashVFXPool.Pop();
            var warning = smashVFX.VisualEffects[0];
            warning.SetFloat(VFX_SIZE_HASH, m_coreConfig.SmashGroundWarningSize);
            warning.SetFloat(VFX_LIFETIME_HASH, m_coreConfig.SmashGroundWarningLifetime);
            smashVFX.Play(smashVfxPos);
            yield return new WaitForSeconds(ANIMATION_CORE_SMASH_DURATION);
            BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_smashGroundVFX).Pop().Play(smashVfxPos);
            m_coreAnimator.SetTrigger(m_animCoreIdle);

            for (var i = 0; i < RIPPLE_ROUND; i++)
            {
                StartCoroutine(rippleSkill.DoRipples(m_coreConfig.SoundConfig.RippleRounds[i]));
                yield return new WaitForSeconds(m_coreConfig.SkillConfig.RippleGapTime);
            }

            // The last round started RippleGapTime ago, so that gap is subtracted. With
            // FinalRippleRoom 0.5, a warning time of 0.5, a ring gap of 0.25 and a RippleGapTime
            // of 1, the wait is 0.5 + 0.75 * 4 - 1 = 2.5 s.
            yield return new WaitForSeconds(m_coreConfig.SkillConfig.FinalRippleRoom + (m_coreConfig.SkillConfig.RippleRingWarningTime + 
                                                                                        m_coreConfig.SkillConfig.RippleRingGapTime) * RIPPLE_WAVE_COUNT - m_coreConfig.SkillConfig.RippleGapTime);
            
            m_animator.SetTrigger(m_animIdleHash);
            m_skillLogic.SetSkillState("skill3", MonsterSkillLogic.SkillState.Finish);
            m_coreConfig.SoundConfig.P2TentacleReextendL.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2TentacleReextendR.Post(m_armHeadSfxAttachPointR);
        }

        /// <summary>
        /// Idle enables every arm collider and m_turnMove and sets the idle damage config.
        /// Non-persistent trails start only here.
        /// </summary>
        public void Idle()
        {
            m_swipeArmLogic.EnableAllColliders();
            m_turnMove.enabled = true;
            m_damageDealer.Config = m_swipeArmLogic.HypercubePhase2IdleDamageConfig;
            m_coreConfig.SoundConfig.P2IdleRotateArmL.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2IdleRotateArmR.Post(m_armHeadSfxAttachPointR);

            //Start box fight trail
            if (!m_coreConfig.PersistentTrails)
            {
                StartTrail();
            }
        }

        /// <summary>
        /// Called at the start of every attack and on death, so the idle rotation and its sound
        /// stop before the attack animation begins.
        /// </summary>
        public void StopIdle()
        {
            m_turnMove.enabled = false;
            m_coreConfig.SoundConfig.P2IdleRotateArmLStop.Post(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2IdleRotateArmRStop.Post(m_armHeadSfxAttachPointR);

            //Stop box fight trail
            if (!m_coreConfig.PersistentTrails)
            {
                StopTrail();
            }
        }

        /// <summary>
        /// Only starts a loop when none is held, which keeps repeated Idle calls from stacking
        /// trail loops.
        /// </summary>
        private void StartTrail()
        {
            if (m_trailCoroutine == null)
            {
                m_trailCoroutine = TrailCoroutine();
                StartCoroutine(m_trailCoroutine);
            }
        }

        /// <summary>
        /// Clears the handle so a later StartTrail can begin a fresh loop.
        /// </summary>
        private void StopTrail()
        {
            if (m_trailCoroutine != null)
            {
                StopCoroutine(m_trailCoroutine);
                m_trailCoroutine = null;
            }
        }

        /// <summary>
        /// DoPierce never sets the damage config, so the pierce config must be set here before the
        /// coroutine starts.
        /// </summary>
        public void PierceAttack()
        {
            m_skillLogic.SetSkillState("skill2", MonsterSkillLogic.SkillState.Running);
            StopIdle();
            m_damageDealer.Config = m_swipeArmLogic.HypercubePhase2ArmPericeDamageConfig;
            StartCoroutine(DoPierce());
        }

        public void SlapAttack()
        {
            m_skillLogic.SetSkillState("skill4", MonsterSkillLogic.SkillState.Running);
            StopIdle();
            StartCoroutine(DoSlapNSpin());
        }

        public void RippleAttack()
        {
            m_skillLogic.SetSkillState("skill3", MonsterSkillLogic.SkillState.Running);
            StopIdle();
            StartCoroutine(DoRippleAttack());
        }

        /// <summary>
        /// StopIdle runs before StopAllCoroutines, which ends any attack and the trail loop. The
        /// handle is cleared because StopAllCoroutines does not reset it. The death coroutine
        /// starts afterwards, so it is not stopped.
        /// </summary>
        private void OnDeath()
        {
            m_agent.isStopped = true;
            m_behaviorTree.DisableBehavior();
            m_swipeIndicator.gameObject.SetActive(false);
            StopIdle();
            StopAllCoroutines();
            m_trailCoroutine = null;
            StartCoroutine(DoPostDeathProcess());

            HandbookManager.Instance.UnlockHandbookCreatureEntry(AIArchetype.Hypercube);
        }

        /// <summary>
        /// Stops the looping events on the arm attach points and the core object.
        /// </summary>
        private void HardStopSounds()
        {
            m_coreConfig.SoundConfig.P2IdleRotateArmL.Stop(m_armHeadSfxAttachPointL);
            m_coreConfig.SoundConfig.P2IdleRotateArmR.Stop(m_armHeadSfxAttachPointR);
            m_coreConfig.SoundConfig.CoreJump.Stop(m_coreDamageable.gameObject);
            m_coreConfig.SoundConfig.AliveLoop.Stop(m_coreDamageable.gameObject);
        }

        /// <summary>
        /// Waits for both the animation and the fade. Both take 12 s, and the object is destroyed
        /// after the later one ends.
        /// </summary>
        private IEnumerator DoPostDeathProcess()
        {
            m_coreConfig.SoundConfig.AliveLoopStop.Post(m_coreDamageable.gameObject);
            var animationCoroutine = StartCoroutine(DoPostDeathAnimation());
            var fadeCouroutine = StartCoroutine(DoDelayedScreenFade());
            yield return animationCoroutine;
            yield return fadeCouroutine;
            Destroy(gameObject);
        }

        private IEnumerator DoPostDeathAnimation()
        {
            // Skips the fold trigger and the shrink sounds when layer 0 is already in a state
            // named fold, for example when death lands during a pierce or ripple fold.
            if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("fold"))
            {
                m_animator.SetTrigger(m_animFoldHash);
                m_coreConfig.SoundConfig.DeathTentacleShrinkL.Post(m_armHeadSfxAttachPointL);
                m_coreConfig.SoundConfig.DeathTentacleShrinkR.Post(m_armHeadSfxAttachPointR);
            }

            m_animator.speed = PRE_DEATH_TIMELINE_ANIM_SPEED;
            m_coreAnimator.SetTrigger(m_animCoreIdle);
            m_coreAnimator.speed = PRE_DEATH_TIMELINE_ANIM_SPEED;
            yield return new WaitForSeconds(PRE_DEATH_TIMELINE_DELAY);

            // The arm yaw is reset to local identity before the timeline plays.
            m_arms.localRotation = Quaternion.identity;
            m_deathAnimation.Play();

            yield return new WaitForSeconds(DEATH_TIMELINE_DURATION);
            // The animators are disabled once the timeline window ends.
            m_animator.enabled = false;
            m_coreAnimator.enabled = false;
        }

        private IEnumerator DoDelayedScreenFade()
        {
            yield return new WaitForSeconds(SCREEN_FADE_DELAY);
            EventBus.Dispatch(UIEvents.SCREEN_FADE);
            yield return new WaitForSeconds(SCREEN_FADE_DURATION);
            EventBus.Dispatch(UIEvents.SCREEN_UNFADE);
        }

        public bool CanUseSkill(string skillId)
        {
            return m_skillLogic.CanUseSkill(skillId);
        }

        /// <summary>
        /// A request for skill1 while m_turnMove is enabled, which Idle sets and StopIdle clears,
        /// returns Success at once without calling the skill logic. Every other request goes to
        /// UseSklill.
        /// </summary>
        public TaskStatus UseSkill(string skillId)
        {
            if (skillId == "skill1" && m_turnMove.enabled)
            {
                return TaskStatus.Success;
            }

            return m_skillLogic.UseSklill(skillId);
        }

        public TaskStatus RandomResetCoolDown()
        {
            // With probability P2ResetCDProb, one of skill2, skill3 or skill4 has its recorded
            // execution time set to zero; skill1 is never picked. The method reports Success
            // either way.
            if (Random.value <= m_coreConfig.SkillConfig.P2ResetCDProb)
            {
                var skillNum = Random.Range(2, 5); //range: [2,5)
                m_skillLogic.SetSkillExeTime($"skill{skillNum}", 0f);
            }

            return TaskStatus.Success;
        }
    }
}
