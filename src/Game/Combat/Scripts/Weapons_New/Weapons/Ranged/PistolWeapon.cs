/*
 * Runs a pistol whose behaviour is driven by a node graph processor built from its config, with
 * this weapon and its Animator added to the graph. Each Update stores the input, HandleInput turns
 * it into one WeaponAction plus a set of block flags, then steps the main graph and any running
 * recoil processors. The primary and secondary damage executors fire shots; their Finalize
 * callbacks spend capacity, start the cooldown, optionally start a recoil processor and notify
 * listeners. BackgroundUpdate decays cooldown rates, heat and cooldowns. Init must run before
 * Update or the graph-facing members are used, and Destroy does nothing unless Init has run.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Engine.NGraph.Runtime;
using Engine.OperationGraph.Operations.Interfaces;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using General.DataStructures;
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player;
using JetBrains.Annotations;
using Object = UnityEngine.Object;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged
{
    [NSubject]
    public class PistolWeapon : BaseWeapon<PistolWeaponConfig, ShootableWeaponModel>, ICapacity, IWeaponHeat
    {
        /// <summary>
        /// Main processor, started at the config's EntryNode; its Process result decides what
        /// Update returns, and it goes back to the pool in Destroy.
        /// </summary>
        private NProcessor m_graphProcessor;

        private BaseActiveSkillLogic m_activeSkillLogic;
        private PlayerAnimationLogic m_animationLogic;

        /// <summary>
        /// Set by Init; Destroy returns early while this is false, so a weapon that was never
        /// initialized is not torn down.
        /// </summary>
        private bool m_inited;

        /// <summary>
        /// Copied from the input in InitSkill and reused by ExecuteSkill, so InitSkill must run
        /// before ExecuteSkill for the same skill.
        /// </summary>
        private int m_skillIndex;

        /// <summary>
        /// Pooled list holding one processor per recoil-enabled shot; entries are removed as they
        /// finish, so loops over it run backward.
        /// </summary>
        private List<NProcessor> m_shootProcessors;

        private BaseVfx m_overheatVfx;

        /// <summary>
        /// Track button presses per action so that HOLD-mode actions fire only after a press
        /// counted since the last reset.
        /// </summary>
        private ActionModeHandler m_primaryModeHandler;
        private ActionModeHandler m_secondaryModeHandler;

        private IDamageSourceExecutor m_primaryAction;
        private IDamageSourceExecutor m_secondaryAction;

        /// <summary>
        /// Accumulate is called on each allowed attempt and Attenuate in BackgroundUpdate;
        /// Accumulation sets how fast the matching cooldown drains per second.
        /// </summary>
        private DynamicCooldownRate m_primaryCooldownRate;
        private DynamicCooldownRate m_secondaryCooldownRate;

        private HeatHandler m_heatHandler;

        /// <summary>
        /// Latest input from Update; InitSkill and the target-point callbacks read it later, so
        /// they see the most recent frame.
        /// </summary>
        private WeaponInputData m_inputData;

        /// <summary>
        /// True when current capacity is below the stat-derived maximum; gates manual reloads so a
        /// full magazine does not reload.
        /// </summary>
        private bool IsLowCapacity => Capacity < GetCapacity();
        private bool IsPrimaryCooldown => PrimaryCooldown > 0.0f;
        public bool IsSecondaryCooldown => SecondaryCooldown > 0.0f;

        /// <summary>
        /// Kept as a float so shot costs can be fractional; the ICapacity view rounds it to the
        /// nearest integer.
        /// </summary>
        private float Capacity { get; set; }
        public float PrimaryCooldown { get; set; }
        public float SecondaryCooldown { get; set; }

        /// <summary>
        /// Restarted after every primary or secondary attempt and counted down by
        /// UpdateGunDownCooldown.
        /// </summary>
        private float GunDownCooldown { get; set; }
        /// <summary>
        /// True when capacity cannot pay the executor's computed cost, e.g. capacity 2 and cost 3
        /// gives true.
        /// </summary>
        private bool NeedPrimaryReload => NeedReload(m_primaryAction.CalculateCost(Config.PrimaryCapacityCost));
        private bool NeedSecondaryReload => NeedReload(m_secondaryAction.CalculateCost(Config.SecondaryCapacityCost));

        public override WeaponType Type => Config.WeaponType;
        public override WeaponAnimationType AnimationType => Config.WeaponAnimationType;
        public bool IsExecutingSkill { get; private set; }
        int ICapacity.Capacity => Mathf.RoundToInt(Capacity);
        int ICapacity.MaxCapacity => GetCapacity();
        public event Action<ICapacity> CapacityChanged;
        IHeatHandler IWeaponHeat.IHeatHandler => m_heatHandler;

        #region Features

        /// <summary>
        /// Recomputed on every Update in HandleInput from the input flags and the chosen action.
        /// </summary>
        [NProperty] public bool IsAllBlocked { get; private set; }
        [NProperty] public bool IsSkillBlocked { get; private set; }
        [NProperty] public bool IsReloadBlocked { get; private set; }
        [NProperty] public bool IsSecondaryBlocked { get; private set; }
        [NProperty] public bool IsPrimaryBlocked { get; private set; }

        [NProperty] public WeaponAction WeaponAction { get; private set; }
        [NProperty] public override Animator Animator { get; set; }
        [NProperty] public WeaponState WeaponState { get; private set; }

        /// <summary>
        /// Getter-only; set once in the constructor to the integer value of the animation type
        /// enum.
        /// </summary>
        [NProperty] public float WeaponAnimationTypeToFloat { get; }

        /// <summary>
        /// Requires both that HandleInput chose PRIMARY this frame and that the mode handler allows
        /// it; the Forced form skips the action check.
        /// </summary>
        [NProperty] public bool IsPrimaryActionAllowed => WeaponAction == WeaponAction.PRIMARY && IsForcedPrimaryActionAllowed;
        [NProperty] public bool IsForcedPrimaryActionAllowed => m_primaryModeHandler.IsActionAllowed();
        [NProperty] public bool IsSecondaryActionAllowed => WeaponAction == WeaponAction.SECONDARY && IsForcedSecondaryActionAllowed;
        [NProperty] public bool IsForcedSecondaryActionAllowed => m_secondaryModeHandler.IsActionAllowed();

        [NProperty] public bool IsAiming => m_animationLogic.IsAiming;
        [NProperty] public bool IsNotAiming => !m_animationLogic.IsAiming;
        [NProperty] public bool IsOverheated => m_heatHandler.IsOverheated;

        /// <summary>
        /// Refills to the maximum read from the owner's stats and raises CapacityChanged.
        /// </summary>
        [NMethod]
        public void ResetCapacity()
        {
            Capacity = GetCapacity();
            CapacityChanged?.Invoke(this);
        }

        [NMethod]
        public void SetWeaponState(WeaponState weaponState)
        {
            WeaponState = weaponState;
        }

        [NMethod]
        public void SetModelActive(bool active)
        {
            Model.gameObject.SetActive(active);
        }

        [NMethod]
        public void HeatHandleStart()
        {
            m_heatHandler.Start();
        }

        [NMethod]
        public void HeatHandleEnd()
        {
            m_heatHandler.End();
        }

        [NMethod]
        public bool PrimaryAction()
        {
            return PrimaryAction(IsPrimaryActionAllowed);
        }

        /// <summary>
        /// Combines the caller's permission with the heat state and passes both that and the
        /// running cooldown to the executor. If Execute returns false, the mode handler's press
        /// count and the executor are reset, so a HOLD action needs a fresh press unless ForceAllow
        /// is set. The gun-down timer restarts whether or not the shot ran.
        /// </summary>
        private bool PrimaryAction(bool allowed)
        {
            bool isActionAllowed = allowed && !IsOverheated;

            if (isActionAllowed)
            {
                // The cooldown rate grows only on allowed attempts, which speeds up draining for
                // rapid firing.
                m_primaryCooldownRate.Accumulate();
            }

            m_primaryAction.IsAllowed = isActionAllowed;
            m_primaryAction.IsWait = IsPrimaryCooldown;

            bool executed = m_primaryAction.Execute();

            if (!executed)
            {
                PrimaryReset();
            }

            RestartGunDownCooldown();

            return executed;
        }

        /// <summary>
        /// Ignores which action HandleInput chose; only the mode handler and overheat still gate
        /// the shot, and the result is discarded.
        /// </summary>
        [NMethod]
        public void ForcedPrimaryAction()
        {
            PrimaryAction(IsForcedPrimaryActionAllowed);
        }

        [NMethod]
        public bool SecondaryAction()
        {
            return SecondaryAction(IsSecondaryActionAllowed);
        }

        /// <summary>
        /// Mirrors the primary path using the secondary handler, rate, executor and cooldown.
        /// </summary>
        private bool SecondaryAction(bool allowed)
        {
            bool isActionAllowed = allowed && !IsOverheated;

            if (isActionAllowed)
            {
                m_secondaryCooldownRate.Accumulate();
            }

            m_secondaryAction.IsAllowed = isActionAllowed;
            m_secondaryAction.IsWait = IsSecondaryCooldown;

            bool executed = m_secondaryAction.Execute();

            if (!executed)
            {
                SecondaryReset();
            }

            RestartGunDownCooldown();

            return executed;
        }

        [NMethod]
        public void ForcedSecondaryAction()
        {
            SecondaryAction(IsForcedSecondaryActionAllowed);
        }

        private void RestartGunDownCooldown()
        {
            GunDownCooldown = Config.GunDownCooldown;
        }

        [NMethod]
        public void InitSkill()
        {
            m_skillIndex = m_inputData.SkillIndex;
            m_activeSkillLogic.Get(m_skillIndex).Init();
        }

        [NMethod]
        public bool ExecuteSkill()
        {
            // Stores the skill's Execute result in IsExecutingSkill and returns that same value.
            return IsExecutingSkill = m_activeSkillLogic.Get(m_skillIndex).Execute();
        }

        /// <summary>
        /// Drains each running cooldown by rate times frame time and clamps at zero, e.g. 0.5 with
        /// Accumulation 2 and deltaTime 0.1 becomes 0.3.
        /// </summary>
        private void UpdateCooldown()
        {
            if (PrimaryCooldown > 0.0f)
            {
                PrimaryCooldown -= m_primaryCooldownRate.Accumulation * Time.deltaTime;
                PrimaryCooldown = Mathf.Clamp(PrimaryCooldown, 0.0f, float.MaxValue);
            }

            if (SecondaryCooldown > 0.0f)
            {
                SecondaryCooldown -= m_secondaryCooldownRate.Accumulation * Time.deltaTime;
                SecondaryCooldown = Mathf.Clamp(SecondaryCooldown, 0.0f, float.MaxValue);
            }
        }

        [NMethod]
        public void GunDownCooldownReset()
        {
            GunDownCooldown = 0.0f;
        }

        [NMethod]
        public void PrimaryReset()
        {
            m_primaryModeHandler.Reset();
            m_primaryAction.Reset();
        }

        [NMethod]
        public void SecondaryReset()
        {
            m_secondaryModeHandler.Reset();
            m_secondaryAction.Reset();
        }

        /// <summary>
        /// Returns true while the timer is counting, including the frame it reaches zero; e.g. 0.05
        /// left with deltaTime 0.1 clamps to 0 and returns true, and the next call returns false.
        /// </summary>
        [NMethod]
        public bool UpdateGunDownCooldown()
        {
            if (GunDownCooldown <= 0)
            {
                return false;
            }

            GunDownCooldown -= Time.deltaTime;
            GunDownCooldown = Mathf.Clamp(GunDownCooldown, 0, float.MaxValue);
            return true;
        }

        [NMethod]
        public void SetPrimaryMoveFactor()
        {
            m_animationLogic.SetMoveFactor(Config.PrimaryMoveFactor);
        }

        [NMethod]
        public void SetSecondaryMoveFactor()
        {
            m_animationLogic.SetMoveFactor(Config.SecondaryMoveFactor);
        }

        [NMethod]
        public void SetGeneralMoveFactor()
        {
            m_animationLogic.SetMoveFactor(Config.GeneralMoveFactor);
        }

        [NMethod]
        public void SetReloadMoveFactor()
        {
            m_animationLogic.SetMoveFactor(Config.ReloadMoveFactor);
        }

        [NMethod]
        public void SetAimMoveFactor()
        {
            m_animationLogic.SetMoveFactor(Config.AimMoveFactor);
        }

        [NMethod]
        public void ResetMoveFactor()
        {
            // A factor of 1 undoes any of the config-specific factors set above.
            m_animationLogic.SetMoveFactor(1.0f);
        }

        [NMethod]
        public void SetAimTrue()
        {
            m_animationLogic.SetAim(true);
        }

        [NMethod]
        public void SetAimFalse()
        {
            m_animationLogic.SetAim(false);
        }

        [NMethod]
        public void SetLookAtTrue()
        {
            m_animationLogic.SetLookAt(true);
        }

        [NMethod]
        public void SetLookAtFalse()
        {
            m_animationLogic.SetLookAt(false);
        }

        [NMethod]
        public void ReloadStart()
        {
            // Null-conditional, so a config without a reload event posts nothing; ReloadEnd stops
            // the same event.
            Config.ReloadEvent?.Post(Model.gameObject, Owner);
        }

        [NMethod]
        public void ReloadEnd()
        {
            Config.ReloadEvent?.Stop(Model.gameObject, Owner);
        }

        /// <summary>
        /// Scales both reload animation durations by the owner's reload speed multiplier, never
        /// letting it fall below the stat minimum. E.g. ReloadStartDuration 1.0, multiplier 0.3 and
        /// minimum 0.5 give a start duration of 0.5.
        /// </summary>
        [NMethod]
        public void SetReloadDuration()
        {
            CombatStatsComponent stats = Owner.Value.CombatStats;
            CombatStatsDataProvider provider = new CombatStatsDataProvider(stats);
            float multiplier = provider.GetReloadSpeedMultiplier();
            float minMultiplier = stats.MinReloadSpeedMultiplier;

            multiplier = Mathf.Clamp(multiplier, minMultiplier, float.MaxValue);
            
            m_animationLogic.ReloadStartDuration = Config.ReloadStartDuration * multiplier;
            m_animationLogic.ReloadEndDuration = Config.ReloadEndDuration * multiplier;
        }

        #endregion

        #region Lifecycle

        public PistolWeapon(PistolWeaponConfig config) : base(config)
        {
            WeaponAnimationTypeToFloat = (int) Config.WeaponAnimationType;
        }

        /// <summary>
        /// Order matters: the model is instantiated and hidden before the executors are wired,
        /// because they take Model.Out as their transform. Both executors are fully set up before
        /// HeatHandler receives them, and their own Init runs last.
        /// </summary>
        public override void Init()
        {
            m_inited = true;

            // Returned to the pool with ClearPush in Destroy.
            m_shootProcessors = ListPool<NProcessor>.Pop();

            Transform container = GetContainer(AnimationType);
            Model = Object.Instantiate(Config.Model, container);
            Model.gameObject.SetActive(false);
            Capacity = GetCapacity();

            // Skill and animation logic are looked up by the owner's hash code, so both must
            // already be registered for this owner.
            m_activeSkillLogic = Map<int, BaseActiveSkillLogic>.Get(Owner.Value.GetHashCode());
            
            m_animationLogic = Map<int, PlayerAnimationLogic>.Get(Owner.Value.GetHashCode());
            m_graphProcessor = ObjectPool<NProcessor>.Pop().Init(Config.GraphConfig.EntryNode, Config.GraphConfig);
            m_graphProcessor.Add(this);
            m_graphProcessor.Add(Animator);


            m_primaryModeHandler = new ActionModeHandler(Config.PrimaryMode);
            m_secondaryModeHandler = new ActionModeHandler(Config.SecondaryMode);

            m_primaryCooldownRate = new DynamicCooldownRate(Config.PrimaryCooldownRate);
            m_secondaryCooldownRate = new DynamicCooldownRate(Config.SecondaryCooldownRate);

            m_primaryAction = Config.PrimaryBulletConfig.CreateExecutor();
            m_primaryAction.Owner = Owner;
            m_primaryAction.GetDamageHandler = GetPrimaryDamageHandler;
            m_primaryAction.DealerConfig = Config.PrimaryDamageDealerConfig;
            m_primaryAction.LayerMask = LayerMask;
            m_primaryAction.TargetMask = TargetMask;
            m_primaryAction.Transform = Model.Out;
            // Runs after a shot: spends the computed cost, starts the stat-scaled cooldown,
            // optionally starts recoil, then notifies listeners.
            m_primaryAction.Finalize = () =>
            {
                Capacity -= m_primaryAction.CalculateCost(Config.PrimaryCapacityCost);
                PrimaryCooldown = GetPrimaryCooldown();
                PlayRecoil(Config.PrimaryRecoilEnabled);

                OnFinalizeAction();
            };
            m_primaryAction.CheckReload = () => NeedPrimaryReload;
            // Read lazily from m_inputData, so each shot aims at the reticle point from the latest
            // Update.
            m_primaryAction.GetTargetPoint = () => m_inputData.GroundedReticlePoint;

            m_secondaryAction = Config.SecondaryBulletConfig.CreateExecutor();
            m_secondaryAction.Owner = Owner;
            m_secondaryAction.GetDamageHandler = GetSecondaryDamageHandler;
            m_secondaryAction.DealerConfig = Config.SecondaryDamageDealerConfig;
            m_secondaryAction.LayerMask = LayerMask;
            m_secondaryAction.TargetMask = TargetMask;
            m_secondaryAction.Transform = Model.Out;
            m_secondaryAction.Finalize = () =>
            {
                Capacity -= m_secondaryAction.CalculateCost(Config.SecondaryCapacityCost);
                SecondaryCooldown = GetSecondaryCooldown();
                PlayRecoil(Config.SecondaryRecoilEnabled);

                OnFinalizeAction();
            };
            m_secondaryAction.CheckReload = () => NeedSecondaryReload;
            m_secondaryAction.GetTargetPoint = () => m_inputData.GroundedReticlePoint;

            // The two arrays are parallel: index 0 pairs the primary executor with its heat rate,
            // index 1 the secondary.
            m_heatHandler = new HeatHandler(
                new[] {m_primaryAction, m_secondaryAction},
                new[] {Config.PrimaryHeatAccumulationRate, Config.SecondaryHeatAccumulationRate},
                Config.HeatReductionRate,
                Config.OverheatReductionRate,
                Config.HeatShotCooldown,
                Config.HeatOverheatCooldown
            );

            // Falls back to the muzzle transform when the model has no dedicated overheat
            // transform.
            Transform overheatVfxTransform = Model.OverheatTransform.IsNull ? Model.Out : Model.OverheatTransform;

            // The effect is popped only when the config has one; the same check guards every later
            // Play, Stop and Release.
            if (Config.OverheatVisualEffect)
            {
                m_overheatVfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.OverheatVisualEffect).Pop().SetParent(overheatVfxTransform);
            }

            m_heatHandler.OverheatedEvent += OnOverheatedEvent;

            m_primaryAction.Init();
            m_secondaryAction.Init();
        }

        private DamageHandler GetPrimaryDamageHandler()
        {
            // Both handlers tag damage with weapon type, level and rarity; they differ only in the
            // primary-attack flag.
            return Owner.Value.GetDamageHandler().ApplyWeaponType(Type).ApplyIsPrimaryAttack(true).ApplyLevelRarity(Level, Rarity);
        }

        private DamageHandler GetSecondaryDamageHandler()
        {
            return Owner.Value.GetDamageHandler().ApplyWeaponType(Type).ApplyIsPrimaryAttack(false).ApplyLevelRarity(Level, Rarity);
        }

        /// <summary>
        /// Plays the start sound and effect when overheating begins, and the stop sound with effect
        /// stop when it ends.
        /// </summary>
        private void OnOverheatedEvent(bool isOverheated)
        {
            if (isOverheated)
            {
                CombatSounds.PostPlayEvent(Config.OverheatStartEvent.GetEvent(Owner), Model.gameObject);
                if (Config.OverheatVisualEffect)
                {
                    m_overheatVfx.Play();
                }
            }
            else
            {
                CombatSounds.PostStopEvent(Config.OverheatEndEvent.GetEvent(Owner), Model.gameObject);
                if (Config.OverheatVisualEffect)
                {
                    m_overheatVfx.Stop();
                }
            }
        }

        private void OnFinalizeAction()
        {
            // Raised after each finalized shot so capacity displays update, along with a shoot
            // event on the owner's context.
            CapacityChanged?.Invoke(this);
            EventBus.WithContext(Owner.Value.gameObject).Dispatch(UIEvents.ON_PLAYER_SHOOT);
        }

        private void PlayRecoil(bool enabled)
        {
            if (!enabled)
            {
                return;
            }

            StartShootProcessor();
        }

        private void StartShootProcessor()
        {
            // Each recoil gets its own processor from the graph's second entry node, so
            // overlapping recoils run independently.
            NProcessor processor = ObjectPool<NProcessor>.Pop().Init(Config.GraphConfig.EntryNodes[1], Config.GraphConfig);
            processor.Add(this);
            processor.Add(Animator);
            m_shootProcessors.Add(processor);
        }

        private void DestroyShootProcessor(NProcessor processor)
        {
            // Pushes the processor back to the pool, detaches this weapon and the Animator, and
            // drops it from the list.
            NProcessorPool.DestroyPush(processor);
            processor.Remove(this);
            processor.Remove(Animator);
            m_shootProcessors.Remove(processor);
        }

        public override void Destroy()
        {
            if (!m_inited)
            {
                return;
            }

            // Releases the effect, both executors, the model, the main processor, every shoot
            // processor, the pooled list and the heat handler.
            if (Config.OverheatVisualEffect)
            {
                m_overheatVfx.Stop().Release();
            }

            m_primaryAction.Destroy();
            m_secondaryAction.Destroy();

            Object.Destroy(Model.gameObject);
            NProcessorPool.DestroyPush(m_graphProcessor);
            m_graphProcessor.Remove(this);
            m_graphProcessor.Remove(Animator);

            // Backward because DestroyShootProcessor removes the entry from the list.
            for (int i = m_shootProcessors.Count - 1; i >= 0; i--)
            {
                NProcessor processor = m_shootProcessors[i];
                DestroyShootProcessor(processor);
            }

            ListPool<NProcessor>.ClearPush(m_shootProcessors);

            m_heatHandler.Destroy();
        }

        public override void Enable()
        {
            WeaponState = WeaponState.ENABLE;

            // Clear also forgets the pressed state, so a button still held when the weapon is
            // enabled counts as a new press on the next Register.
            m_primaryModeHandler.Clear();
            m_secondaryModeHandler.Clear();
            PrimaryReset();
            SecondaryReset();
        }

        /// <summary>
        /// Records press edges, then zeroes the count of any action whose executor is still active,
        /// so presses made during a shot are dropped.
        /// </summary>
        private void UpdateModes(WeaponInputData inputData)
        {
            m_primaryModeHandler.Register(inputData.IsPrimaryActive);
            m_secondaryModeHandler.Register(inputData.IsSecondaryActive);

            if (m_primaryAction.IsActive)
            {
                m_primaryModeHandler.Reset();
            }

            if (m_secondaryAction.IsActive)
            {
                m_secondaryModeHandler.Reset();
            }
        }

        /// <summary>
        /// Picks one action by priority: switch, skill, reload, overheated, secondary, primary,
        /// then none. Block flags are set before returning, and the primary and secondary flags use
        /// the heat state itself rather than the local isOverheated. E.g. primary held with
        /// capacity 0 and cost 1 makes isPrimaryAttack false and RequiresRecharge true, giving
        /// RELOAD unless reload is blocked.
        /// </summary>
        private WeaponAction HandleInput(WeaponInputData inputData)
        {
            UpdateModes(inputData);

            bool isSkillExecute = inputData.IsSkillExecute && m_activeSkillLogic.Contains(inputData.SkillIndex) && m_activeSkillLogic.HasEnergy(inputData.SkillIndex) &&
                                  m_activeSkillLogic.Get(inputData.SkillIndex).CanExecute();
            // Reloads automatically when the held action lacks ammo, or on a manual request when
            // not full.
            bool isReload = (RequiresRecharge(inputData) && !inputData.IsReloadBlocked) || (inputData.IsReload && IsLowCapacity);
            bool isSecondaryAttack = inputData.IsSecondary && !NeedSecondaryReload;
            bool isPrimaryAttack = inputData.IsPrimary && !NeedPrimaryReload;
            bool isSwitch = inputData.IsSwitch;

            bool isOverheating = isPrimaryAttack || isSecondaryAttack;
            // OVERHEATED is chosen only while an attack is actually requested.
            bool isOverheated = isOverheating && IsOverheated;

            IsAllBlocked = inputData.IsAllBlocked;
            IsSkillBlocked = inputData.IsSkillExecuteBlocked;
            IsReloadBlocked = inputData.IsReloadBlocked || isSkillExecute || isSwitch;
            IsSecondaryBlocked = inputData.IsSecondaryBlocked || isSkillExecute || isReload || isSwitch || IsOverheated;
            IsPrimaryBlocked = inputData.IsPrimaryBlocked || isSkillExecute || isReload || isSwitch || IsOverheated;

            // AI input bypasses HOLD-mode press counting for both actions.
            m_primaryModeHandler.ForceAllow = inputData.IsAI;
            m_secondaryModeHandler.ForceAllow = inputData.IsAI;

            if (isSwitch)
            {
                return WeaponAction.NONE;
            }

            if (isSkillExecute)
            {
                return WeaponAction.SKILL;
            }

            if (isReload)
            {
                return WeaponAction.RELOAD;
            }

            if (isOverheated)
            {
                return WeaponAction.OVERHEATED;
            }

            if (isSecondaryAttack)
            {
                return WeaponAction.SECONDARY;
            }

            if (isPrimaryAttack)
            {
                return WeaponAction.PRIMARY;
            }

            return WeaponAction.NONE;
        }

        /// <summary>
        /// Steps every recoil processor and destroys any that is no longer RUNNING.
        /// </summary>
        private void ProcessShooting()
        {
            for (int i = m_shootProcessors.Count - 1; i >= 0; i--)
            {
                NProcessor processor = m_shootProcessors[i];
                if (processor.Process() != NState.RUNNING)
                {
                    DestroyShootProcessor(processor);
                }
            }
        }

        /// <summary>
        /// Executors update first, then input is stored and an action chosen before the graph runs,
        /// so the graph sees this frame's action and flags. Returns true only while the main graph
        /// is RUNNING.
        /// </summary>
        public override bool Update(WeaponInputData inputData)
        {
            m_primaryAction.Update();
            m_secondaryAction.Update();
            m_inputData = inputData;
            WeaponAction = HandleInput(inputData);
            NState weaponState = m_graphProcessor.Process();
            ProcessShooting();

            switch (weaponState)
            {
                case NState.RUNNING:
                    return true;
                case NState.COMPLETE:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Runs independently of Update, decaying cooldown rates, heat and the primary and
        /// secondary cooldowns.
        /// </summary>
        public override void BackgroundUpdate()
        {
            base.BackgroundUpdate();
            m_primaryCooldownRate.Attenuate();
            m_secondaryCooldownRate.Attenuate();
            m_heatHandler.Update();
            UpdateCooldown();
        }

        public override void Disable()
        {
            // Only changes the state; nothing is released or reset here.
            WeaponState = WeaponState.DISABLE;
        }

        /// <summary>
        /// A held secondary decides first, then a held primary; with neither held, recharge is
        /// needed only when both actions lack ammo. Secondary precedence matches HandleInput.
        /// </summary>
        private bool RequiresRecharge(WeaponInputData inputData)
        {
            bool needSecondaryReload = NeedSecondaryReload;

            if (inputData.IsSecondary)
            {
                return needSecondaryReload;
            }

            bool needPrimaryReload = NeedPrimaryReload;

            if (inputData.IsPrimary)
            {
                return needPrimaryReload;
            }

            return needPrimaryReload && needSecondaryReload;
        }

        private bool NeedReload(float cost)
        {
            return Capacity < cost;
        }

        /// <summary>
        /// Computed from the owner's current stats on every call, so maximum capacity follows stat
        /// changes.
        /// </summary>
        private int GetCapacity()
        {
            CombatStatsComponent stats = Owner.Value.CombatStats;
            CombatStatsDataProvider provider = new CombatStatsDataProvider(stats);

            return provider.GetAmmoCapacity(Config.Capacity);
        }

        public float GetPrimaryCooldown()
        {
            CombatStatsComponent stats = Owner.Value.CombatStats;
            CombatStatsDataProvider provider = new CombatStatsDataProvider(stats);

            return provider.GetPrimaryAttackCooldown(Config.PrimaryCooldown);
        }
        
        public float GetSecondaryCooldown()
        {
            CombatStatsComponent stats = Owner.Value.CombatStats;
            CombatStatsDataProvider provider = new CombatStatsDataProvider(stats);

            return provider.GetSecondaryAttackCooldown(Config.SecondaryCooldown);
        }

        #endregion

        /// <summary>
        /// Counts rising edges of one input. In HOLD mode an action is allowed only after at least
        /// one counted press since the last Reset, or when ForceAllow is set; any other mode always
        /// allows.
        /// </summary>
        private class ActionModeHandler
        {
            public bool ForceAllow { get; set; }

            private uint m_count;

            private bool m_isPressed;

            private readonly ActionMode m_mode;

            public ActionModeHandler(ActionMode mode)
            {
                m_mode = mode;
            }

            public void Register(bool active)
            {
                // Only transitions matter: a press increments the count, a release just updates
                // the stored state.
                if (active == m_isPressed)
                {
                    return;
                }

                if (active)
                {
                    m_count++;
                }

                m_isPressed = active;
            }

            public void Reset()
            {
                m_count = 0;
            }

            public void Clear()
            {
                Reset();
                m_isPressed = false;
            }

            public bool IsActionAllowed()
            {
                return m_mode == ActionMode.HOLD ? (m_count > 0 || ForceAllow) : true;
            }
        }
    }
}
