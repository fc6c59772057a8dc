/*
 * Drives a guardian enemy through a pooled AI graph processor and runs each skill as a Unity
 * coroutine. Awake builds a skill agent whose skill ids map to the public skill methods here, plus
 * a movement agent that the skill agent also holds. Start registers this object and both agents as
 * targets of the graph processor, and Update runs the processor only while AI is enabled. Each
 * skill coroutine brackets its work with OnSkillStart/OnSkillEnd. Inside, it temporarily applies
 * speed multipliers and an aim config from the action settings, and triggers animator states while
 * waiting fixed durations. Afterwards it restores the defaults and the aim config it cached.
 * Weapon calls go through the single GuardianAnomalyWeapon taken from weapon slot 0 during Setup.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Engine.NGraph.Runtime;
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.RandomUtils;
using UnityEngine;
using UnityEngine.VFX;
using Random = UnityEngine.Random;

namespace Oblelin.Game.AI
{
    [NSubject]
    public class GuardianAnomalyLogic : AnomalyCharacterLogic
    {
        /// <summary>
        /// Trigger names are hashed once so each SetTrigger call avoids a string lookup.
        /// </summary>
        private static readonly int SHOOT_HASH = Animator.StringToHash("Shoot");
        private static readonly int CHARGED_SHOOT_HASH = Animator.StringToHash("ChargedShoot");
        private static readonly int SLASH_HASH = Animator.StringToHash("Slash");
        private static readonly int SCYTHE_BEAM_HASH = Animator.StringToHash("ScytheBeam");
        private static readonly int BIRD_STRIKE_SWITCHIN_HASH = Animator.StringToHash("BirdStrike_SwitchIn");
        private static readonly int BIRD_STRIKE_SWITCHOUT_HASH = Animator.StringToHash("BirdStrike_SwitchOut");
        private static readonly int BIRD_STRIKE_PLUNGING_HASH = Animator.StringToHash("BirdStrike_Plunging");
        private static readonly int BIRD_STRIKE_RISING_HASH = Animator.StringToHash("BirdStrike_Rising");

        [SerializeField] private AITargetSearchAgent m_aiTargetSearchAgent;
        [SerializeField] private NGraphConfig m_aiLogicGraphConfig;
        [SerializeField] private GuardianAnomalySkillConfig m_skillConfig;
        [SerializeField] private Free2DNavMeshMovementLogic m_movementLogic;
        [SerializeField] private Free2DMoveAnimationLogic m_animationLogic;
        [SerializeField] private CircularRingGoalAIMovementConfig m_defaultMovementConfig;
        [SerializeField] private CircularRingGoalAIAimingConfig m_defaultAimingConfig;

        #region Weapon Components
        [SerializeField] private Transform m_shootSpawnPoint;
        [SerializeField] private Transform m_shootMuzzleFlashAttachPoint;
        [SerializeField] private Transform m_chargedShootSpawnPoint;
        [SerializeField] private Transform m_chargingVFXAttachPoint;

        [SerializeField] private SingleHitColliderDamageSource m_slashDamageSource;
        [SerializeField] private Transform m_slashVFXAttachPoint;

        [SerializeField] private Transform m_scytheBeamWaveSpawnPoint;
        [SerializeField] private Transform m_scytheBeamWaveGroundReferencePoint;
        [SerializeField] private Transform m_scytheBeamWarningGroup;
        [SerializeField] private VisualEffect m_scytheBeamCenterWarning;
        [SerializeField] private VisualEffect m_scytheBeamLeftWarning;
        [SerializeField] private VisualEffect m_scytheBeamRightWarning;

        [SerializeField] private SingleHitColliderDamageSource m_birdStrikeDamageSource;
        [SerializeField] private Transform m_birdStrikeVFXAttachPoint;
        #endregion

        #region Warnings
        [SerializeField] private VisualEffect m_chargedShootWarningVFX;
        [SerializeField] private VisualEffect m_birdStrikeWarningVFX;
        #endregion

        /// <summary>
        /// Passes config values through so the graph can read them as properties.
        /// </summary>
        [NProperty]
        public float SharedWaitTime => m_skillConfig.SharedWaitTime;

        [NProperty]
        public float MaxPrefixionTime => m_skillConfig.MaxPrefixionTime;

        private NProcessor m_aiProcessor;
        private bool m_aiEnabled;

        private GuardianAISkillAgent m_skillAgent;
        private AdvancedRandomDecider m_useDistanceBasedSelectionDecider;
        private BaseRandomSelector<GuardianSlashMode> m_slashModeSelector;
        private CircularRingGoalAIMovementAgent m_movementAgent;
        /// <summary>
        /// While true, Update re-snaps the charged-shot warning to the spawn point every frame.
        /// </summary>
        private bool m_isUpdatingChargedShootWarning;
        /// <summary>
        /// While true, Update moves the transform along the strike line instead of leaving it to
        /// navigation alone.
        /// </summary>
        private bool m_isInBirdStriking;
        private float m_birdStrikeRange;
        /// <summary>
        /// Start and end times of the current dash, used by InverseLerp to turn Time.time into a
        /// 0..1 progress value.
        /// </summary>
        private float m_birdStrikeStartTime;
        private float m_birdStrikeEndTime;
        private Vector3 m_birdStrikeStartPos;
        private Vector3 m_birdStrikeEndPos;
        private GuardianAnomalyWeapon m_weapon;

        /// <summary>
        /// The movement agent is built before it is given to the skill agent, and the skill agent
        /// gets one cast function per skill id. NullSkill is passed as its no-skill value.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_threatManager = GetComponent<ThreatManager>();

            m_skillAgent = new GuardianAISkillAgent(m_skillConfig.SkillConfigs, GuardianSkillEnum.NullSkill);
            m_skillAgent.SetSkillCastFunc(GuardianSkillEnum.ShootCombo, ShootComboSkill);
            m_skillAgent.SetSkillCastFunc(GuardianSkillEnum.DefaultSlashCombo, DefaultSlashComboSkill);
            m_skillAgent.SetSkillCastFunc(GuardianSkillEnum.ScytheBeam, ScytheBeamSkill);
            m_skillAgent.SetSkillCastFunc(GuardianSkillEnum.SlashCombo, SlashComboSkill);
            m_skillAgent.SetSkillCastFunc(GuardianSkillEnum.BirdStrike, BirdStrikeSkill);
            
            m_useDistanceBasedSelectionDecider = new AdvancedRandomDecider(m_skillConfig.UseDistanceBasedSelecionDeciderConfig);
            // The slash mode selector returns NullMode as its fallback. DoRandomSlashCombo then
            // matches no case and does nothing.
            m_slashModeSelector = new BaseRandomSelector<GuardianSlashMode>(m_skillConfig.SlashModeSelectionConfigs, GuardianSlashMode.NullMode);
            m_movementAgent = new CircularRingGoalAIMovementAgent(transform, m_movementLogic, m_steeringLogic);
            m_skillAgent.SetMovementAgent(m_movementAgent);
            m_skillAgent.SetDistanceBasedDecisionSetting(m_skillConfig.DistanceBasedSelectionSetting);
        }

        /// <summary>
        /// The processor comes from an object pool and is initialized at the graph's entry node.
        /// OnDestroy removes the same three targets and returns it through NProcessorPool.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            
            m_aiProcessor = ObjectPool<NProcessor>.Pop().Init(m_aiLogicGraphConfig.EntryNode, m_aiLogicGraphConfig);
            NTarget.Add(m_aiProcessor, this);
            NTarget.Add(m_aiProcessor, m_skillAgent);
            NTarget.Add(m_aiProcessor, m_movementAgent);
        }

        protected override void Setup()
        {
            base.Setup();
            
            m_animationLogic.Animator = m_animator;

            m_movementLogic.DefaultSpeed = m_defaultSpeed;
            // The nav agent is stopped from rotating the transform, so facing comes only from the
            // code that aims the guardian.
            m_movementLogic.Agent.updateRotation = false;

            ResetDefautActionSetting();

            // Each warning effect's lifetime is set to the duration its coroutine keeps it active,
            // so the effect and its on/off window match.
            m_chargedShootWarningVFX.SetFloat("Lifetime", m_skillConfig.ChargedShootWarningDuration);
            
            m_scytheBeamCenterWarning.SetFloat("Lifetime", m_skillConfig.ScytheBeamWarningDuration);
            m_scytheBeamLeftWarning.SetFloat("Lifetime", m_skillConfig.ScytheBeamWarningDuration);
            m_scytheBeamRightWarning.SetFloat("Lifetime", m_skillConfig.ScytheBeamWarningDuration);
            
            m_birdStrikeWarningVFX.SetFloat("Lifetime", m_skillConfig.BirdStrikeWarningDuration);
            
            // Weapon wiring only happens if slot 0 holds a weapon. It is cast to
            // GuardianAnomalyWeapon because the skill calls below need its specific executors and
            // damage sources.
            if (m_weaponLogic.TryGetWeapon(0, out BaseWeapon baseWeapon))
            {
                m_weapon = baseWeapon as GuardianAnomalyWeapon;

                m_weapon.SetupShootBulletExecutor(m_shootSpawnPoint, m_shootMuzzleFlashAttachPoint);
                m_weapon.SetupChargedShootBulletExecutor(m_chargedShootSpawnPoint, m_chargingVFXAttachPoint);
                m_weapon.PreSetupChargedShootGroundPart();
                m_weapon.SetupSlashDamageSource(m_slashDamageSource, m_slashVFXAttachPoint);
                m_weapon.SetupScytheBeamWaveExecutor(m_scytheBeamWaveSpawnPoint);
                m_weapon.PreSetupScytheBeamGroundPart(m_scytheBeamWaveGroundReferencePoint, m_scytheBeamWaveSpawnPoint);
                m_weapon.SetupBirdStrikeDamageSource(m_birdStrikeDamageSource, m_birdStrikeVFXAttachPoint);
            }
        }

        /// <summary>
        /// Lowering the cap also scales the current velocity by the same ratio. Going from speed 4
        /// to 2 halves the velocity at once. Raising the cap leaves velocity alone and lets
        /// acceleration build it up.
        /// </summary>
        private void UpdateAgentSpeed(float newSpeed)
        {
            var currentSpeed = m_movementLogic.Agent.speed;
            
            if (newSpeed < currentSpeed)
            {
                m_movementLogic.Agent.velocity *= newSpeed / currentSpeed;
            }

            m_movementLogic.Agent.speed = newSpeed;
        }

        /// <summary>
        /// Restores default speed, acceleration and turn rate. The aim config changes only when one
        /// is passed; calls without an argument keep the current one.
        /// </summary>
        private void ResetDefautActionSetting(CircularRingGoalAIAimingConfig cachedAimConfig = null)
        {
            UpdateAgentSpeed(m_defaultSpeed);
            m_movementLogic.Agent.acceleration = m_defaultAcceleration;
            m_movementLogic.Agent.angularSpeed = m_defaultAngularSpeed;

            if (cachedAimConfig != null)
            {
                m_movementAgent.ChangeAimConfig(cachedAimConfig);
            }
        }

        /// <summary>
        /// Speed and acceleration scale together. With default speed 3.5, acceleration 8 and
        /// multiplier 0.5, the agent gets speed 1.75 and acceleration 4.
        /// </summary>
        private void ApplySpeedMultiplier(float multiplier)
        {
            UpdateAgentSpeed(m_defaultSpeed * multiplier);
            m_movementLogic.Agent.acceleration = multiplier * m_defaultAcceleration;
        }

        private void ApplyAngularSpeedMultiplier(float multiplier)
        {
            m_movementLogic.Agent.angularSpeed = multiplier * m_defaultAngularSpeed;
        }

        /// <summary>
        /// Order per frame: the graph may start skills, then the warning and dash updates run, then
        /// the weapon ticks. Finally the animation/movement logic gets the agent's velocity
        /// flattened to XZ.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            
            if (m_aiEnabled)
            {
                m_aiProcessor.Process();
            }

            if (m_isUpdatingChargedShootWarning)
            {
                UpdateChargedShootWarning();
            }
            
            if (m_isInBirdStriking)
            {
                UpdateBirdStrikeStriking();
            }
            
            m_weapon.Update();
            m_movementLogic.Move(m_agent.velocity.ToVector2XZ());
        }

        /// <summary>
        /// After AI and weapons are switched off, the weapon in slot 0 is removed if present, then
        /// the character's ECS entity is destroyed.
        /// </summary>
        protected override void OnDeath()
        {
            base.OnDeath();
            DisableAI();
            m_weaponLogic.Disable();
            if (m_weaponLogic.TryGetWeapon(0, out BaseWeapon _))
            {
                m_weaponLogic.RemoveAt(0);
            }
            ECS.EntityManager.DestroyEntity(CharacterEntity);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            NTarget.Remove(m_aiProcessor, this);
            NTarget.Remove(m_aiProcessor, m_skillAgent);
            NTarget.Remove(m_aiProcessor, m_movementAgent);
            
            NProcessorPool.DestroyPush(m_aiProcessor);
        }

        /// <summary>
        /// OnAIStart runs on every enable, not only the first.
        /// </summary>
        public override void EnableAI()
        {
            m_aiEnabled = true;
            m_skillAgent.OnAIStart();
        }

        public override void DisableAI()
        {
            m_aiEnabled = false;
        }

        [NMethod]
        public bool DecideUseDistanceBasedSkillSelection()
        {
            return m_useDistanceBasedSelectionDecider.Decide();
        }

        #region Action Logics
        /// <summary>
        /// Each action helper fires its animator trigger and then blocks the caller for the
        /// configured duration. Damage itself comes from the weapon calls in the issuer methods
        /// below.
        /// </summary>
        private IEnumerator DoShoot()
        {
            m_animator.SetTrigger(SHOOT_HASH);
            yield return new WaitForSeconds(m_skillConfig.ShootDuration);
        }
        
        private IEnumerator DoChargedShoot()
        {
            // The warning runs as its own coroutine, in parallel with the animation. The caller
            // waits only ChargedShootDuration, not the warning time.
            StartCoroutine(DoChargedShootWarning());
            m_animator.SetTrigger(CHARGED_SHOOT_HASH);
            yield return new WaitForSeconds(m_skillConfig.ChargedShootDuration);
        }

        private IEnumerator DoChargedShootWarning()
        {
            // The warning is positioned once before it becomes visible, so it never shows at a
            // stale spot. After that the flag makes Update keep it following the spawn point.
            UpdateChargedShootWarning();
            m_isUpdatingChargedShootWarning = true;
            m_chargedShootWarningVFX.gameObject.SetActive(true);
            yield return new WaitForSeconds(m_skillConfig.ChargedShootWarningDuration);
            m_chargedShootWarningVFX.gameObject.SetActive(false);
            m_isUpdatingChargedShootWarning = false;
        }

        private void UpdateChargedShootWarning()
        {
            var trans = m_chargedShootWarningVFX.transform;
            // Only yaw and horizontal position are copied from the spawn point. The warning keeps
            // its own height, so it stays flat on its plane.
            trans.eulerAngles = new Vector3(0f, m_chargedShootSpawnPoint.eulerAngles.y, 0f);
            trans.position = new Vector3(m_chargedShootSpawnPoint.position.x, trans.position.y, m_chargedShootSpawnPoint.position.z);
        }
        
        private IEnumerator DoSlash()
        {
            m_animator.SetTrigger(SLASH_HASH);
            yield return new WaitForSeconds(m_skillConfig.SlashDuration);
        }

        private IEnumerator DoScytheBeam()
        {
            // The warning runs in parallel with the animation, the same way the charged-shot
            // warning does.
            StartCoroutine(DoScytheBeamWarning());
            m_animator.SetTrigger(SCYTHE_BEAM_HASH);
            yield return new WaitForSeconds(m_skillConfig.ScytheBeamDuration);
        }

        private IEnumerator DoScytheBeamWarning()
        {
            RandomizeScytheBeamDirection();
            m_scytheBeamWarningGroup.gameObject.SetActive(true);
            yield return new WaitForSeconds(m_skillConfig.ScytheBeamWarningDuration);
            m_scytheBeamWarningGroup.gameObject.SetActive(false);
        }

        private void RandomizeScytheBeamDirection()
        {
            // Sets the warning group's local yaw to the configured ScytheBeamDirectionRange.
            // IssueScytheBeamWave later fires the wave with this group's rotation, so the wave
            // follows the warning.
            m_scytheBeamWarningGroup.localEulerAngles = new Vector3(0f, m_skillConfig.ScytheBeamDirectionRange, 0f);
        }
        
        private IEnumerator DoBirdStrike()
        {
            // Range is taken once, before the warning, from the current aim distance. Clamped with
            // min 3 and max 10, an aim distance of 12 gives a range of 10.
            UpdateBirdStrikeAiming();

            // Dash time is range over speed. With range 8 and speed 16 the dash lasts 0.5 s; with
            // a rising duration of 0.2 the plunge phase takes 0.3 s. Plunge plus rise then ends
            // when the position lerp reaches its end.
            var strikingDuration = m_birdStrikeRange / m_skillConfig.BirdStrikeSpeed;
            var risingDuration = m_skillConfig.BirdStrikeRisingDuration;
            var preRisingDuration = strikingDuration - risingDuration;
            
            // Pursuing and aiming stop before the warning, so the facing shown by the warning is
            // the direction transform.forward gives for the dash.
            DisallowPursuing();
            DisallowAiming();
            
            yield return DoBirdStrikeWarning();

            m_birdStrikeStartTime = Time.time;
            m_birdStrikeEndTime = m_birdStrikeStartTime + strikingDuration;
            m_birdStrikeStartPos = transform.position;
            // The end point lies straight ahead along the facing frozen above, at exactly the
            // clamped range.
            m_birdStrikeEndPos = m_birdStrikeStartPos + m_birdStrikeRange * transform.forward;
            m_isInBirdStriking = true;
            EnableBirdStrikeWeapon();
            m_animator.SetTrigger(BIRD_STRIKE_PLUNGING_HASH);
            yield return new WaitForSeconds(preRisingDuration);

            m_animator.SetTrigger(BIRD_STRIKE_RISING_HASH);
            yield return new WaitForSeconds(risingDuration);

            DisableBirdStrikeWeapon();
            m_isInBirdStriking = false;
            AllowPursuing();
            AllowAiming();
        }

        private IEnumerator DoBirdStrikeWarning()
        {
            m_birdStrikeWarningVFX.gameObject.SetActive(true);
            yield return new WaitForSeconds(m_skillConfig.BirdStrikeWarningDuration);
            m_birdStrikeWarningVFX.gameObject.SetActive(false);
        }

        /// <summary>
        /// The warning length is set to the same clamped range the dash will cover, so the marked
        /// line matches the travel.
        /// </summary>
        private void UpdateBirdStrikeAiming()
        {
            var aimDistance = m_movementAgent.GetCurrentAimTargetDistance();
            m_birdStrikeRange = Mathf.Clamp(aimDistance, m_skillConfig.BirdStrikeMinRange, m_skillConfig.BirdStrikeMaxRange);
            m_birdStrikeWarningVFX.SetFloat("Length", m_birdStrikeRange);
        }

        private void UpdateBirdStrikeStriking()
        {
            // InverseLerp clamps to 0..1, so the position is held at the end point once Time.time
            // passes the end time, until the flag is cleared.
            var percent = Mathf.InverseLerp(m_birdStrikeStartTime, m_birdStrikeEndTime, Time.time);
            transform.position = Vector3.Lerp(m_birdStrikeStartPos, m_birdStrikeEndPos, percent);
        }

        #endregion

        #region Complex Action Logics
        /// <summary>
        /// The cached aim config is restored at the end. Speed settings return to defaults, not to
        /// whatever was active before.
        /// </summary>
        private IEnumerator DoPureSlashCombo()
        {
            var cachedAimConfig = m_movementAgent.AimConfig;
            var actionSetting = m_skillConfig.ActionDataSettings[GuardianActionEnum.Slash];
            ApplySpeedMultiplier(actionSetting.SpeedMultiplier);
            ApplyAngularSpeedMultiplier(actionSetting.AngularSpeedMultiplier);
            m_movementAgent.ChangeAimConfig(actionSetting.OverridingAimingConfig);
            
            // Each slash waits SlashDelay and then SlashDuration. Three slashes at 0.3 s and 0.5 s
            // take 2.4 s.
            for (int i = 0; i < m_skillConfig.NumSlashsPureCombo; i++)
            {
                yield return new WaitForSeconds(m_skillConfig.SlashDelay);
                yield return DoSlash();
            }
            
            ResetDefautActionSetting(cachedAimConfig);
        }
        
        private IEnumerator DoMixedSlashCombo()
        {
            var cachedAimConfig = m_movementAgent.AimConfig;
            var actionSetting = m_skillConfig.ActionDataSettings[GuardianActionEnum.Slash];
            ApplySpeedMultiplier(actionSetting.SpeedMultiplier);
            ApplyAngularSpeedMultiplier(actionSetting.AngularSpeedMultiplier);
            m_movementAgent.ChangeAimConfig(actionSetting.OverridingAimingConfig);
            
            for (int i = 0; i < m_skillConfig.NumSlashsMixedCombo; i++)
            {
                yield return new WaitForSeconds(m_skillConfig.SlashDelay);
                yield return DoSlash();
            }
            
            // The beam step caches the slash aim config and restores it. The outer reset then puts
            // back the config cached here before the combo.
            yield return DoScytheBeamProcess();

            ResetDefautActionSetting(cachedAimConfig);
        }

        private IEnumerator DoRandomSlashCombo()
        {
            switch (m_slashModeSelector.Select())
            {
                case GuardianSlashMode.PureCombo:
                    yield return DoPureSlashCombo();
                    break;
                case GuardianSlashMode.MixedCombo:
                    yield return DoMixedSlashCombo();
                    break;
            }
        }

        /// <summary>
        /// The beam's aim config applies during the delay so the guardian can line up. Its speed
        /// multipliers apply only after the delay, for the beam itself.
        /// </summary>
        private IEnumerator DoScytheBeamProcess()
        {
            var cachedAimConfig = m_movementAgent.AimConfig;
            var actionSetting = m_skillConfig.ActionDataSettings[GuardianActionEnum.ScytheBeam];
            m_movementAgent.ChangeAimConfig(actionSetting.OverridingAimingConfig);
            
            yield return new WaitForSeconds(m_skillConfig.ScytheBeamDelay);
            ApplySpeedMultiplier(actionSetting.SpeedMultiplier);
            ApplyAngularSpeedMultiplier(actionSetting.AngularSpeedMultiplier);
            yield return DoScytheBeam();
            
            ResetDefautActionSetting(cachedAimConfig);
        }
        #endregion

        #region Skill Logics
        /// <summary>
        /// The public wrappers are the functions registered with the skill agent in Awake. Each one
        /// starts its coroutine and returns at once.
        /// </summary>
        public void ShootComboSkill() => StartCoroutine(DoShootComboSkill());
        private IEnumerator DoShootComboSkill()
        {
            m_skillAgent.OnSkillStart(GuardianSkillEnum.ShootCombo);
            
            var cachedAimConfig = m_movementAgent.AimConfig;
            // The aim origin moves to the muzzle, so aiming lines up the gun rather than the body.
            // It is reset to the transform at the end.
            m_movementAgent.SetAimSource(m_shootSpawnPoint);
            var actionSetting = m_skillConfig.ActionDataSettings[GuardianActionEnum.Shoot];
            ApplySpeedMultiplier(actionSetting.SpeedMultiplier);
            ApplyAngularSpeedMultiplier(actionSetting.AngularSpeedMultiplier);
            m_movementAgent.ChangeAimConfig(actionSetting.OverridingAimingConfig);
            // The int overload of Random.Range excludes its maximum, so the +1 makes NumShotsMax
            // reachable. Min 2 and max 4 give 2, 3 or 4 shots.
            int numShots = Random.Range(m_skillConfig.NumShotsMin, m_skillConfig.NumShotsMax + 1);
            for (int i = 0; i < numShots; i++)
            {
                yield return new WaitForSeconds(m_skillConfig.ShootDelay);
                yield return DoShoot();
            }
            
            // The charged shot aims from its own spawn point. Its aim config applies during
            // ChargedShootDelay, and its speed multipliers only once the shot begins.
            m_movementAgent.SetAimSource(m_chargedShootSpawnPoint);
            actionSetting = m_skillConfig.ActionDataSettings[GuardianActionEnum.ChargedShoot];
            m_movementAgent.ChangeAimConfig(actionSetting.OverridingAimingConfig);
            yield return new WaitForSeconds(m_skillConfig.ChargedShootDelay);
            ApplySpeedMultiplier(actionSetting.SpeedMultiplier);
            ApplyAngularSpeedMultiplier(actionSetting.AngularSpeedMultiplier);
            yield return DoChargedShoot();
            
            m_movementAgent.SetAimSource(transform);
            ResetDefautActionSetting(cachedAimConfig);

            m_skillAgent.OnSkillEnd(GuardianSkillEnum.ShootCombo);
        }

        public void DefaultSlashComboSkill() => StartCoroutine(DoDefaultSlashComboSkill());
        /// <summary>
        /// The slash mode is chosen at random here, while SlashComboSkill always runs the mixed
        /// combo.
        /// </summary>
        private IEnumerator DoDefaultSlashComboSkill()
        {
            m_skillAgent.OnSkillStart(GuardianSkillEnum.DefaultSlashCombo);
            
            yield return DoRandomSlashCombo();

            m_skillAgent.OnSkillEnd(GuardianSkillEnum.DefaultSlashCombo);
        }

        public void ScytheBeamSkill() => StartCoroutine(DoScytheBeamSkill());
        private IEnumerator DoScytheBeamSkill()
        {
            m_skillAgent.OnSkillStart(GuardianSkillEnum.ScytheBeam);
            
            yield return DoScytheBeamProcess();

            m_skillAgent.OnSkillEnd(GuardianSkillEnum.ScytheBeam);
        }

        public void SlashComboSkill() => StartCoroutine(DoSlashComboSkill());
        private IEnumerator DoSlashComboSkill()
        {
            m_skillAgent.OnSkillStart(GuardianSkillEnum.SlashCombo);
            
            yield return DoMixedSlashCombo();

            m_skillAgent.OnSkillEnd(GuardianSkillEnum.SlashCombo);
        }

        public void BirdStrikeSkill() => StartCoroutine(DoBirdStrikeSkill());
        private IEnumerator DoBirdStrikeSkill()
        {
            m_skillAgent.OnSkillStart(GuardianSkillEnum.BirdStrike);

            var cachedAimConfig = m_movementAgent.AimConfig;
            var actionSetting = m_skillConfig.ActionDataSettings[GuardianActionEnum.BirdStrike];
            ApplySpeedMultiplier(actionSetting.SpeedMultiplier);
            ApplyAngularSpeedMultiplier(actionSetting.AngularSpeedMultiplier);
            m_movementAgent.ChangeAimConfig(actionSetting.OverridingAimingConfig);

            // Switch-in animation and weapon state come first, then flying starts. Every round
            // waits BirdStrikeWarningDelay before a full warning-and-dash.
            m_animator.SetTrigger(BIRD_STRIKE_SWITCHIN_HASH);
            m_weapon.BirdStrikeSwitchIn();
            yield return new WaitForSeconds(m_skillConfig.BirdStrikeSwitchInDuration);

            m_weapon.BirdStrikeStartFlying();
            for (int i = 0; i < m_skillConfig.BirdStrikeNumRounds; i++)
            {
                yield return new WaitForSeconds(m_skillConfig.BirdStrikeWarningDelay);
                yield return DoBirdStrike();
            }
            // Flying stops only after all rounds, so the guardian stays airborne between dashes.
            m_weapon.BirdStrikeStopFlying();
            
            m_animator.SetTrigger(BIRD_STRIKE_SWITCHOUT_HASH);
            yield return new WaitForSeconds(m_skillConfig.BirdStrikeSwitchOutDuration);

            ResetDefautActionSetting(cachedAimConfig);
            m_skillAgent.OnSkillEnd(GuardianSkillEnum.BirdStrike);
        }
        #endregion

        #region Action Issuers
        [NMethod]
        public bool SearchTargets()
        {
            m_damageableSearch.LayerMask = Config.SettingsConfig.TargetLayerMask;
            m_damageableSearch.TargetMask = Config.SettingsConfig.TargetBitMask;
            return m_aiTargetSearchAgent.SearchTargetsInRange();
        }

        [NMethod]
        public void SetHatredTarget()
        {
            // The most threatening target from the threat manager becomes the reference the
            // movement agent moves around.
            m_movementAgent.SetGoalReferenceTransform(m_threatManager.GetMostThreateningTarget());
        }

        [NMethod]
        public void StartDefaultMovement()
        {
            // Configs must be set before Start so the agent begins with the default movement and
            // aiming.
            m_movementAgent.SetConfigs(m_defaultMovementConfig, m_defaultAimingConfig);
            m_movementAgent.Start();
        }

        private void DisallowPursuing()
        {
            m_movementAgent.SetAllowPursuing(false);
        }

        private void AllowPursuing()
        {
            m_movementAgent.SetAllowPursuing(true);
        }

        private void DisallowAiming()
        {
            m_movementAgent.SetAllowAiming(false);
        }

        private void AllowAiming()
        {
            m_movementAgent.SetAllowAiming(true);
        }

        private void IssueShootBullet()
        {
            m_weapon.IssueShootBullet();
        }

        /// <summary>
        /// Turning aiming off also freezes the charged-shot warning where it is; turning it back on
        /// resumes following.
        /// </summary>
        private void ChargedShootDisallowAiming()
        {
            DisallowAiming();
            m_isUpdatingChargedShootWarning = false;
        }

        private void ChargedShootAllowAiming()
        {
            AllowAiming();
            m_isUpdatingChargedShootWarning = true;
        }

        private void StartCharging()
        {
            m_weapon.StartCharging();
        }

        private void IssueChargedShootBullet()
        {
            m_weapon.IssueChargedShootBullet();
        }

        private void EnableSlashWeapon()
        {
            m_weapon.EnableSlash();
        }

        private void DisableSlashWeapon()
        {
            m_weapon.DisableSlash();
        }

        private void IssueScytheBeamWave()
        {
            // The wave takes the warning group's world rotation, the one set by
            // RandomizeScytheBeamDirection.
            m_weapon.IssueScytheBeamWave(m_scytheBeamWarningGroup.transform.rotation);
        }
        
        private void EnableBirdStrikeWeapon()
        {
            m_weapon.EnableBirdStrike();
        }

        private void DisableBirdStrikeWeapon()
        {
            m_weapon.DisableBirdStrike();
        }
        #endregion
    }
}
