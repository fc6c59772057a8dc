/*
 * Drives the player character by turning ECS data on the character entity into the live state of
 * its sibling components. Awake looks up those components and wires shared references between
 * them; Setup registers them in static Map registries keyed by GetHashCode(), subscribes to
 * equipment, game-state, weapon and threat events, and rebuilds equipment, appearance, stats and
 * skills. Rebuilds read the entity's equipment and skill buffers, and most of them end in
 * UpdateStats, which recomputes combat stats and pushes roll, speed, health, energy and stamina
 * limits into the component logics. Each frame Update hands control to a PlayerBehaviour, which
 * reads input, runs a behaviour graph processor and resets input. OnAnimatorMove turns root motion
 * into CharacterController movement, returning the character to the last ground hit when no ground
 * is found below.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine.Utility;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Game.CameraSettings;
using Oblelin.Game.Character;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Game.Item;
using Oblelin.Game.Equipment;
using Engine.NGraph.Runtime;
using Engine.NGraph.Runtime.Nodes;
using Engine.NGraph.Runtime.Nodes.Base;
using Game.AI.Scripts;
using Game.Character.Scripts;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Character.Scripts.Settings;
using Game.Character.Scripts.Settings.Base;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Assertions;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using Oblelin.Game.ActionPoint;

namespace Game.General.Scripts.Player
{
    public class PlayerCharacterLogic : BaseCharacterLogic<PlayerInputLogic, PlayerConfig>
    {
        /// <summary>
        /// Length of the downward terrain ray in OnAnimatorMove. The ray starts half this distance
        /// above the character, so with 5 it finds ground from 2.5 units above to 2.5 units below
        /// the character's position.
        /// </summary>
        private const float GROUND_CHECK_DISTANCE = 5.0f;

        /// <summary>
        /// Chooses when the behaviour graph runs. When true, it is enabled once at the end of Setup
        /// and disabled only in OnDestroy, so toggling the GameObject leaves it running. When
        /// false, OnEnable and OnDisable start and stop it. Awake also copies this flag to the
        /// Animator.
        /// </summary>
        [SerializeField] private bool m_keepAnimatorControllerStateOnDisable;
        
        /// <summary>
        /// Scales the animator's root-motion position delta before it is flattened and passed to
        /// CharacterController.Move: 0.5 halves the distance the animation would move the
        /// character, and 2 doubles it.
        /// </summary>
        [SerializeField] [Range(0.0f, 2.0f)] private float m_rootMotionVelocityMultiplier = 1.0f;

        /// <summary>
        /// Serialized stamina limiter. UpdateStats derives its maximum from stats and level, and
        /// AfterSetupStats hands this same instance to the ActionPointManager singleton.
        /// </summary>
        [SerializeField] private StaminaLimiterLogic m_staminaLogic = new StaminaLimiterLogic();
        
        /// <summary>
        /// These are sibling components found in Awake with GetComponent, and Awake then wires them
        /// to each other. Each must exist on the same GameObject, or the wiring lines throw on a
        /// null reference.
        /// </summary>
        public BaseWeaponLogic WeaponLogic { get; private set; }
        public BaseActiveSkillLogic ActiveSkillLogic { get; private set; }
        public RollLogic RollLogic { get; private set; }
        protected Animator Animator { get; private set; }
        public CharacterController CharacterController { get; private set; }
        protected BaseEquipmentLogic EquipmentLogic { get; private set; }
        public BasePassiveSkillLogic PassiveSkillLogic { get; private set; }
        protected TargetLogic TargetLogic { get; private set; }
        protected PlayerMovementLogic MovementLogic { get; private set; }
        protected SteeringLogic SteeringLogic { get; private set; }
        protected PlayerAnimationLogic AnimationLogic { get; private set; }
        protected BaseInteractionLogic InteractionLogic { get; private set; }
        public ThreatSource ThreatSource { get; private set; }
        protected CustomizationLogic CustomizationLogic { get; private set; }
        /// <summary>
        /// Cached copy of the entity's attribute component. It is refreshed at the start of
        /// SetupStats and UpdateStats, and GetDamageHandler reads it.
        /// </summary>
        public CharacterAttributesComponent AttributeData { get; private set; }
        public override BaseSettingsConfig SettingsConfig => Config.SettingsConfig;
        
        /// <summary>
        /// Per-frame driver created in Awake. Update forwards to it, and the keep-state flag
        /// decides when it is enabled and disabled.
        /// </summary>
        private BasePlayerBehaviour m_activeBehaviour;
        
        /// <summary>
        /// Layers hit by the ground ray: Terrain, Default and MajorObject. Awake sets this mask.
        /// </summary>
        private LayerMask m_terrainMask;
        /// <summary>
        /// Last ground point found below the character. It starts at the spawn position, and
        /// OnAnimatorMove puts the character back here when the ray finds nothing.
        /// </summary>
        private Vector3 m_previousSafePosition;

        /// <summary>
        /// Holds the running delayed switch to the non-combat state, or null when none is pending.
        /// OnGainAggro stops it so that a late switch can't follow a fresh aggro.
        /// </summary>
        private Coroutine m_wwiseStateCoroutine;

        /// <summary>
        /// This override and the three that follow write the value to the character entity first
        /// and then to the base cache. Reads through the getter and ECS queries of the entity
        /// therefore see the same data. Setup reads each value from ECS and assigns it back to fill
        /// the cache.
        /// </summary>
        public override WeaponMastery WeaponMastery
        {
            get => base.WeaponMastery;
            protected set
            {
                ECS.EntityManager.SetComponentData(CharacterEntity, value);
                base.WeaponMastery = value;
            }
        }

        public override NonCombatMastery NonCombatMastery
        {
            get => base.NonCombatMastery;
            protected set
            {
                ECS.EntityManager.SetComponentData(CharacterEntity, value);
                base.NonCombatMastery = value;
            }
        }
        
        public override BaseLevelData LevelData
        {
            get => base.LevelData;
            protected set
            {
                ECS.EntityManager.SetComponentData(CharacterEntity, value);
                base.LevelData = value;
            }
        }

        public override SkillTree SkillTree
        {
            get => base.SkillTree;
            protected set
            {
                ECS.EntityManager.SetComponentData(CharacterEntity, value);
                base.SkillTree = value;
            }
        }
        
        /// <summary>
        /// Reads and writes the RollComponent directly on the entity, with no cached copy.
        /// UpdateStats reads it into a local, edits the charges and recharge time, and assigns it
        /// back so the change reaches the entity.
        /// </summary>
        public RollComponent RollData
        {
            get => ECS.Get<RollComponent>(CharacterEntity);
            set => ECS.Set(CharacterEntity, value);
        }

        /// <summary>
        /// The protected setter lets subclasses swap the limiter. AfterSetupStats hands whichever
        /// instance is current to the ActionPointManager.
        /// </summary>
        public StaminaLimiterLogic StaminaLogic
        {
            get => m_staminaLogic;
            protected set => m_staminaLogic = value;
        }

        /// <summary>
        /// Works in three steps, in this order: look up the components, wire shared references
        /// between them, then create the behaviour, the status handler and the terrain mask. The
        /// wiring must follow the lookups because it reads those properties.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            {
                Animator = GetComponent<Animator>();
                CharacterController = GetComponent<CharacterController>();
                TargetLogic = GetComponent<TargetLogic>();
                MovementLogic = GetComponent<PlayerMovementLogic>();
                RollLogic = GetComponent<RollLogic>();
                SteeringLogic = GetComponent<SteeringLogic>();
                AnimationLogic = GetComponent<PlayerAnimationLogic>();
                WeaponLogic = GetComponent<BaseWeaponLogic>();
                EquipmentLogic = GetComponent<BaseEquipmentLogic>();
                PassiveSkillLogic = GetComponent<BasePassiveSkillLogic>();
                ActiveSkillLogic = GetComponent<BaseActiveSkillLogic>();
                InteractionLogic = GetComponent<BaseInteractionLogic>();
                ThreatSource = GetComponent<ThreatSource>();
                CustomizationLogic = GetComponent<CustomizationLogic>();
            }

            {
                // Skill, equipment, weapon, animation, roll and movement logic share one Animator,
                // weapon logic, target logic and animation logic instead of each looking up its
                // own.
                PassiveSkillLogic.WeaponLogic = WeaponLogic;
                PassiveSkillLogic.Animator = Animator;
                PassiveSkillLogic.TargetLogic = TargetLogic;

                ActiveSkillLogic.WeaponLogic = WeaponLogic;
                ActiveSkillLogic.Animator = Animator;
                ActiveSkillLogic.TargetLogic = TargetLogic;
                ActiveSkillLogic.EnergyLogic = EnergyLogic;

                EquipmentLogic.WeaponLogic = WeaponLogic;

                WeaponLogic.Animator = Animator;

                AnimationLogic.Animator = Animator;

                RollLogic.AnimationLogic = AnimationLogic;
                MovementLogic.AnimationLogic = AnimationLogic;

                RollLogic.MovementLogic = MovementLogic;
            }
            
            {
                // Created here so that OnEnable, which Unity runs after Awake, already has a
                // behaviour to enable.
                m_activeBehaviour = new PlayerBehaviour(this);

                // Seeds the fallback point, so a missing ground hit on the first frame returns the
                // character to its spawn spot.
                m_previousSafePosition = transform.position;

                // The handler recomputes combat stats when combat-stat status effects are handled
                // or disposed, and UpdateStats also calls it.
                StatusEffectHandler = new PlayerStatusEffectHandler(this);

                m_terrainMask = LayerMask.GetMask("Terrain", "Default", "MajorObject");
                
                // Copies the serialized flag, so the Animator keeps its controller state across a
                // disable exactly when the behaviour graph also stays alive.
                Animator.keepAnimatorControllerStateOnDisable = m_keepAnimatorControllerStateOnDisable;
            }
        }
        
        /// <summary>
        /// With the keep-state flag on, OnDisable never disabled the behaviour, so it is torn down
        /// here. Deinitialize then removes this object from the registries and event lists that
        /// Initialize filled.
        /// </summary>
        protected override void OnDestroy()
        {
            if (m_keepAnimatorControllerStateOnDisable)
            {
                m_activeBehaviour.Disable();
            }

            base.OnDestroy();
            Deinitialize();
        }

        /// <summary>
        /// Adjusts the base damage handler with the cached attributes. The property is copied to a
        /// local because an explicit in argument must be a variable, not a property.
        /// </summary>
        public override DamageHandler GetDamageHandler()
        {
            var damageHandler = base.GetDamageHandler();
            var attributeData = AttributeData;
            return damageHandler.ApplyAttributes(in attributeData);
        }

        /// <summary>
        /// Runs only with the keep-state flag off; otherwise Setup enables the behaviour once.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!m_keepAnimatorControllerStateOnDisable)
            {
                m_activeBehaviour.Enable();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (!m_keepAnimatorControllerStateOnDisable)
            {
                m_activeBehaviour.Disable();
            }
        }

        /// <summary>
        /// Initialize runs first so that registries and event listeners are in place. Then
        /// targeting masks and the owner go to weapon, skill and interaction logic, ECS data is
        /// cached, and equipment, customization, stats and skills are rebuilt.
        /// </summary>
        protected override void Setup()
        {
            Initialize();
            {
                // Converts the single-bit own layer mask to a layer index through log2: a mask of
                // 256 (bit 8) gives layer 8. With more than one bit set, the int cast keeps the
                // highest bit, so 768 gives 9.
                gameObject.layer = (int) Mathf.Log((int) Config.SettingsConfig.OwnTargetLayerMask, 2);

                WeaponLogic.LayerMask = Config.SettingsConfig.TargetLayerMask;
                WeaponLogic.TargetBitMask = Config.SettingsConfig.TargetBitMask;
                WeaponLogic.Owner = this;

                PassiveSkillLogic.LayerMask = Config.SettingsConfig.TargetLayerMask;
                PassiveSkillLogic.TargetBitMask = Config.SettingsConfig.TargetBitMask;
                PassiveSkillLogic.Owner = this;

                ActiveSkillLogic.LayerMask = Config.SettingsConfig.TargetLayerMask;
                ActiveSkillLogic.TargetBitMask = Config.SettingsConfig.TargetBitMask;
                ActiveSkillLogic.Owner = this;
            }

            {
                // Reads the entity's stored values and assigns them through the overriding
                // setters, which fill the base cache and write the same value back to the entity.
                WeaponMastery = ECS.EntityManager.GetComponentData<WeaponMastery>(CharacterEntity);
                NonCombatMastery = ECS.EntityManager.GetComponentData<NonCombatMastery>(CharacterEntity);
                LevelData = ECS.EntityManager.GetComponentData<BaseLevelData>(CharacterEntity);
                SkillTree = ECS.EntityManager.GetComponentData<SkillTree>(CharacterEntity);

                Damageable.TargetMask = Config.SettingsConfig.OwnTargetBitMask;
                
                Damageable.TargetMask = Config.SettingsConfig.OwnTargetBitMask;
            }

            {
                InteractionLogic.LayerMask = Config.SettingsConfig.InteractionLayerMask;
                InteractionLogic.Owner = this;
            }

            {
                // Animation logic gets the gender from the entity's GenderComponent.
                // UpdateEquipmentCustomization reads the same component for customization.
                AnimationLogic.Gender = ECS.EntityManager.GetComponentData<GenderComponent>(CharacterEntity).Gender;
            }

            // Order matters here. Equipment is loaded before customization and stats because both
            // read EquipmentLogic. SetupStats fills health, energy and stamina before skills are
            // loaded, and UpdateStats then recomputes once the skills are present.
            ReloadEquipment();
            UpdateEquipmentCustomization(true);
            
            SetupStats();
            ReloadSkills();
            UpdateStats();

            // In keep-state mode the behaviour starts only once setup has finished, and OnEnable
            // never starts it.
            if (m_keepAnimatorControllerStateOnDisable)
            {
                m_activeBehaviour.Enable();
            }
        }

        /// <summary>
        /// Attribute changes and forced updates both end in UpdateStats. All three listeners are
        /// registered in this character's entity context.
        /// </summary>
        protected virtual void SubscribeUiEvents()
        {
            EventBus.WithContext(CharacterEntity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED,RecalculateStats);
            EventBus.WithContext(CharacterEntity).AddListener(CharacterEvents.REMOVE_CURRENT_SKILLS, RemoveCurrentSkills);
            EventBus.WithContext(CharacterEntity).AddListener(CharacterEvents.FORCE_UPDATE_STATS, RecalculateStats);
        }

        protected virtual void UnsubscribeUiEvents()
        {
            EventBus.WithContext(CharacterEntity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED,RecalculateStats);
            EventBus.WithContext(CharacterEntity).RemoveListener(CharacterEvents.REMOVE_CURRENT_SKILLS, RemoveCurrentSkills);
            EventBus.WithContext(CharacterEntity).RemoveListener(CharacterEvents.FORCE_UPDATE_STATS, RecalculateStats);
        }

        /// <summary>
        /// Registers this character's components in static Map registries keyed by GetHashCode(),
        /// and registers this logic keyed by its GameObject, so they can be looked up by those
        /// keys. Deinitialize removes the same keys, so the two methods must stay in step.
        /// </summary>
        protected virtual void Initialize()
        {
            Map<int,BaseActiveSkillLogic>.Add(GetHashCode(),ActiveSkillLogic);
            Map<int,BasePassiveSkillLogic>.Add(GetHashCode(),PassiveSkillLogic);
            Map<int, RollLogic>.Add(GetHashCode(), RollLogic);
            Map<int, EnergyLimiterLogic>.Add(GetHashCode(), EnergyLogic);
            Map<int, PlayerAnimationLogic>.Add(GetHashCode(), AnimationLogic);
            Map<int, CharacterController>.Add(GetHashCode(), CharacterController);
            Map<int, ThreatSource>.Add(GetHashCode(), ThreatSource);
            Map<GameObject, PlayerCharacterLogic>.Add(gameObject,this);

            SubscribeUiEvents();

            // Game-state changes are listened to globally, while equipment events are registered
            // in the entity context. Weapon switches and threat changes arrive as C# events from
            // the components wired in Awake.
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            EventBus.WithContext(CharacterEntity).AddListener<(Entity, ItemStackInstance)>(EquipmentEvents.ITEM_EQUIPPED, OnEquipEquipment);
            EventBus.WithContext(CharacterEntity).AddListener<(Entity, EquipmentSlot)>(EquipmentEvents.ITEM_UNEQUIPPED, OnUnequipEquipment);
            WeaponLogic.ActiveWeaponChanged += OnWeaponSwitched;
            

            ThreatSource.onThreateningEvent += OnGainAggro;
            ThreatSource.onNotThreateningEvent += OnLostAggro;
        }

        /// <summary>
        /// Mirrors Initialize one for one. It uses CharacterEntity and the component properties, so
        /// it relies on them still being set when OnDestroy calls it.
        /// </summary>
        protected virtual void Deinitialize()
        {
            Map<int,BaseActiveSkillLogic>.Remove(GetHashCode());
            Map<int,BasePassiveSkillLogic>.Remove(GetHashCode());
            Map<int, RollLogic>.Remove(GetHashCode());
            Map<int, EnergyLimiterLogic>.Remove(GetHashCode());
            Map<int, PlayerAnimationLogic>.Remove(GetHashCode());
            Map<int, CharacterController>.Remove(GetHashCode());
            Map<int, ThreatSource>.Remove(GetHashCode());
            Map<GameObject, PlayerCharacterLogic>.Remove(gameObject);
            
            UnsubscribeUiEvents();
            
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            EventBus.WithContext(CharacterEntity).RemoveListener<(Entity, ItemStackInstance)>(EquipmentEvents.ITEM_EQUIPPED, OnEquipEquipment);
            EventBus.WithContext(CharacterEntity).RemoveListener<(Entity, EquipmentSlot)>(EquipmentEvents.ITEM_UNEQUIPPED, OnUnequipEquipment);
            WeaponLogic.ActiveWeaponChanged -= OnWeaponSwitched;


            ThreatSource.onThreateningEvent -= OnGainAggro;
            ThreatSource.onNotThreateningEvent -= OnLostAggro;
        }

        /// <summary>
        /// Equip and unequip react the same way: the event payload is ignored and the equipment is
        /// rebuilt from the ECS buffer. If that rebuild counts no change, passives, stats and
        /// appearance are left as they are.
        /// </summary>
        private void OnUnequipEquipment((Entity, EquipmentSlot) obj)
        {
            if (!ReloadEquipment())
            {
                return;
            }
            ReloadPassiveSkill();
            UpdateStats();
            UpdateEquipmentCustomization(true);
        }

        private void OnEquipEquipment((Entity, ItemStackInstance) obj)
        {
            if (!ReloadEquipment())
            {
                return;
            }
            ReloadPassiveSkill();
            UpdateStats();
            UpdateEquipmentCustomization(true);
        }

        /// <summary>
        /// Event callback wrapper. The listeners take no argument, so this forwards to the public
        /// UpdateStats.
        /// </summary>
        private void RecalculateStats()
        {
            UpdateStats();
        }

        /// <summary>
        /// Builds a new component from the config's stats on each call, so every recompute starts
        /// from the configured base values rather than from the previous result.
        /// </summary>
        private CombatStatsComponent GetInitialCombatStats()
        {
            return new CombatStatsComponent(Config.CombatStatsConfig.CombatStatsComponent);
        }
        
        /// <summary>
        /// First-time version of UpdateStats. It runs the same stat pipeline, then also publishes
        /// CombatStats in the GameObject and hash maps and fills health, energy and stamina to
        /// their new maximums. Unlike UpdateStats, it doesn't ask the status-effect handler to
        /// recompute.
        /// </summary>
        private void SetupStats()
        {
            AttributeData = ECS.Get<CharacterAttributesComponent>(CharacterEntity);
            
            InitialCombatStats = GetInitialCombatStats();
            var equipmentStats = EquipmentLogic.GetStats();
            var attributeData = AttributeData;
            // Pipeline order: attributes (which also receive the equipment stats), then weapon
            // mastery, then non-combat mastery, then research, and finally the flat equipment
            // stats are added. UpdateStats repeats the same order, so a change here must be made
            // in both places.
            InitialCombatStats.ApplyAttributeData(in attributeData, equipmentStats);
            InitialCombatStats.ApplyWeaponMasteryData(WeaponMastery);
            InitialCombatStats.ApplyNonCombatMasteryData(NonCombatMastery);
            InitialCombatStats.ApplyResearchData();
            InitialCombatStats.Add(equipmentStats);
            
            // Listeners receive this logic while InitialCombatStats holds the new values and
            // CombatStats still holds the old ones. This event is keyed by GetHashCode(), the same
            // key as the Map registrations, not by the entity.
            EventBus.WithContext(GetHashCode()).Dispatch<BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED,this);
            
            // CombatStats is built from InitialCombatStats after the event, so anything listeners
            // changed on InitialCombatStats is carried into it.
            CombatStats = new CombatStatsComponent(InitialCombatStats);
            
            Map<GameObject,CombatStatsComponent>.Set(gameObject, CombatStats);
            Map<int, CombatStatsComponent>.Set(GetHashCode(), CombatStats);

            var statsDataProvider = new CombatStatsDataProvider(CombatStats);
            // UpdateStats(provider) sets the maximums before the current values are filled. For
            // example, with 300 HP the health limiter gets MaxValue 300 and then Value 300.
            UpdateStats(statsDataProvider);
            HealthLogic.Value = statsDataProvider.GetHP();
            EnergyLogic.Value = statsDataProvider.GetEnergy();
            StaminaLogic.Value = statsDataProvider.GetPlayerStamina(LevelData);

            AfterSetupStats();
        }
        
        /// <summary>
        /// Virtual hook that hands the stamina limiter to the ActionPointManager singleton;
        /// subclasses can replace or skip this.
        /// </summary>
        protected virtual void AfterSetupStats()
        {
            Singleton<ActionPointManager>.Instance.StaminaLimiterLogic = StaminaLogic;
        }

        /// <summary>
        /// Recomputes stats after changes to attributes, equipment, masteries or weapon. It
        /// rebuilds InitialCombatStats, notifies listeners, builds CombatStats, lets the
        /// status-effect handler recompute, then pushes limits to the component logics. Current
        /// health, energy and stamina aren't refilled here; only their maximums change.
        /// </summary>
        public void UpdateStats()
        {
            AttributeData = ECS.Get<CharacterAttributesComponent>(CharacterEntity);
            
            InitialCombatStats = GetInitialCombatStats();
            var equipmentStats = EquipmentLogic.GetStats();
            var attributeData = AttributeData;
            InitialCombatStats.ApplyAttributeData(in attributeData, equipmentStats);
            InitialCombatStats.ApplyWeaponMasteryData(WeaponMastery);
            InitialCombatStats.ApplyNonCombatMasteryData(NonCombatMastery);
            InitialCombatStats.ApplyResearchData();
            
            InitialCombatStats.Add(equipmentStats);
            
            EventBus.WithContext(GetHashCode()).Dispatch<BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED,this);

            CombatStats = new CombatStatsComponent(InitialCombatStats);
            // Lets the status-effect handler recompute against the freshly built CombatStats
            // before the limits below are read from them.
            StatusEffectHandler.RecalculateCombatStats();
            UpdateStats(new CombatStatsDataProvider(CombatStats));
        }

        /// <summary>
        /// Refills health, energy and stamina after UpdateStats, so they reach the new maximums,
        /// then resets both weapon slots. Only pistols are affected by ResetWeapon.
        /// </summary>
        public void ExitDropPod()
        {
            ReloadEquipment();
            ReloadSkills();
            UpdateStats();
            HealthLogic.Value = HealthLogic.MaxValue;
            EnergyLogic.Value = EnergyLogic.MaxValue;
            StaminaLogic.Value = StaminaLogic.MaxValue;
            
            ResetWeapon(0);
            ResetWeapon(1);
        }

        /// <summary>
        /// Restores a pistol in the given slot to full capacity with both cooldowns at zero. An
        /// empty slot or a non-pistol weapon is left alone.
        /// </summary>
        private void ResetWeapon(int index)
        {
            if (WeaponLogic.TryGetWeapon(index, out var weapon))
            {
                if (weapon is PistolWeapon pistolWeapon)
                {
                    pistolWeapon.ResetCapacity();
                    pistolWeapon.PrimaryCooldown = 0;
                    pistolWeapon.SecondaryCooldown = 0;
                    pistolWeapon.GunDownCooldownReset();
                }
            }
        }
        
        /// <summary>
        /// Pushes derived stats into the entity's roll component and into the component logics,
        /// then raises STATS_UPDATED through AfterUpdateStats.
        /// </summary>
        private void UpdateStats(CombatStatsDataProvider statsDataProvider)
        {
            // The roll count is truncated to an int, so 2.9 gives 2 charges.
            int maxRolls = (int)statsDataProvider.GetNumberOfRolls();
            float rollCooldown = statsDataProvider.GetRollCooldown();

            {
                RollComponent rollComponent = RollData;
                rollComponent.RollMaxCharges = maxRolls;
                rollComponent.RollRechargeTime = rollCooldown;
                RollData = rollComponent;
            }

            {
                RollLogic.MaxCharges = maxRolls;
                RollLogic.RechargeTime = rollCooldown;
                // Time to refill every charge: 3 rolls with a 2 second cooldown give 6.
                RollLogic.MaxChargeTime = maxRolls * rollCooldown;
                // Charges are set back to the maximum on every stats update, so any stat change
                // also refills rolls.
                RollLogic.SetCharges(maxRolls);
            }

            {
                MovementLogic.SpeedMultiplier = statsDataProvider.GetMoveSpeed();
            }

            {
                HealthLogic.MaxValue = statsDataProvider.GetHP();
                // HP regeneration and the regen boost are fractions of max HP turned into absolute
                // amounts. With 500 HP and 0.01 regen, Regeneration is 5.
                HealthLogic.Regeneration = statsDataProvider.GetHPReg() * statsDataProvider.GetHP();
                HealthLogic.RegBoostBonus = statsDataProvider.GetHPRegBoostBonus() * statsDataProvider.GetHP();
            }

            {
                EnergyLogic.MaxValue = statsDataProvider.GetEnergy();
                // Energy regeneration is taken as an absolute value, not scaled by max energy as
                // health regeneration is.
                EnergyLogic.Regeneration = statsDataProvider.GetEnergyReg();
            }

            {
                // Stamina's maximum depends on the character's level data as well as on stats.
                StaminaLogic.MaxValue = statsDataProvider.GetPlayerStamina(LevelData);
            }

            AfterUpdateStats();
        }

        /// <summary>
        /// Virtual hook that runs after the limits are updated. STATS_UPDATED is dispatched in the
        /// entity context, unlike INITIAL_STATS_UPDATED.
        /// </summary>
        protected virtual void AfterUpdateStats()
        {
            EventBus.WithContext(CharacterEntity).Dispatch<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, this);
        }

        /// <summary>
        /// Switching weapons can change which passive skills and stats apply, so both are rebuilt.
        /// The index and weapon passed in aren't used.
        /// </summary>
        private void OnWeaponSwitched(int activeWeaponIndex, BaseWeapon activeWeapon)
        {
            ReloadPassiveSkill();
            UpdateStats();
        }

        /// <summary>
        /// Syncs EquipmentLogic with the entity's equipment buffer, where each buffer index is
        /// taken as the EquipmentSlot value. Returns true only when EquipmentLogic counted at least
        /// one change between StartCountingChanges and EndCountingChanges; callers use this to skip
        /// later rebuilds.
        /// </summary>
        private bool ReloadEquipment()
        {
            var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(CharacterEntity);
            EquipmentLogic.StartCountingChanges();
            for (int i = 0, length = equipmentBuffer.Length; i < length; i++)
            {
                var data = equipmentBuffer[i];
                // Index 0 becomes slot 0, and so on, so the buffer order must match the
                // EquipmentSlot enum.
                var slot = (EquipmentSlot)i;
                // An empty entry clears the slot if EquipmentLogic still holds something there;
                // Contains guards the removal.
                if (data.ConfigID == ConfigId.Empty)
                {
                    if (EquipmentLogic.Contains(slot))
                    {
                        EquipmentLogic.Remove(slot);
                    }
                    continue;
                }

                // Looks up the item config for the stored id. Every non-empty slot goes to
                // Replace, even when its content hasn't changed.
                var config = ObjectDatabase.Instance
                    .GetObject<EquipmentItemConfig>(data.ConfigID)
                    .EquipmentConfig;
                
                HandleEquipmentReload(slot, data, config);
            }
            
            return EquipmentLogic.EndCountingChanges() > 0;
        }

        /// <summary>
        /// Rebuilds the customization overrides from scratch: it clears them, sets gender, adds one
        /// override per equipment set config, and applies them only when apply is true.
        /// </summary>
        private void UpdateEquipmentCustomization(bool apply)
        {
            CustomizationLogic.ClearSetOverride();
            
            CustomizationLogic.SetGender(ECS.EntityManager.GetComponentData<GenderComponent>(CharacterEntity).Gender);

            var setConfigs = EquipmentLogic.GetSetConfigs();
            for (int i = 0; i < setConfigs.Count; i++)
            {
                var config = setConfigs[i];
                CustomizationLogic.AddSetOverride(config);
            }
            
            if (!apply)
            {
                return;
            }
            CustomizationLogic.Apply();
        }

        /// <summary>
        /// Single point where reloaded equipment reaches EquipmentLogic.
        /// </summary>
        private void HandleEquipmentReload(EquipmentSlot slot, EquipmentBufferData data, Combat.Scripts.Equipment.Base.BaseEquipmentConfig config)
        {
            EquipmentLogic.Replace(slot, data, config);
        }
        
        /// <summary>
        /// Active skills are synced by slot index and passives by config-id hash; each method below
        /// describes its own rules.
        /// </summary>
        public void ReloadSkills()
        {
            ReloadActiveSkill();
            ReloadPassiveSkill();
        }
        
        /// <summary>
        /// Handles each slot as follows. An empty entry is skipped and leaves whatever skill the
        /// logic holds at that index in place. A slot already holding the same config is kept. A
        /// different config is removed, and the new one is added at the same index.
        /// </summary>
        private void ReloadActiveSkill()
        {
            var skillBuffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(CharacterEntity);
            for (int i = 0; i < skillBuffer.Length; i++)
            {
                var data = skillBuffer[i];
                if (data.ConfigID == ConfigId.Empty)
                {
                    continue;
                }
                var config = ObjectDatabase.Instance.GetObject<BaseActiveSkillConfig>(data.ConfigID);

                if (ActiveSkillLogic.TryGet(i, out _, out var activeSkillConfig))
                {
                    if (activeSkillConfig == config)
                    {
                        continue;
                    }
                    
                    ActiveSkillLogic.RemoveAt(i);
                }
                
                ActiveSkillLogic.Add(i, config);
            }
        }

        /// <summary>
        /// Keys passive skills by the hash of their config id. Buffer skills missing from the logic
        /// are added, skills no longer in the buffer are removed, and then skills granted by
        /// equipment are added unless their key is already taken.
        /// </summary>
        private void ReloadPassiveSkill()
        {
            var skillBuffer = ECS.GetDynamicBuffer<PassiveSkillBufferData>(CharacterEntity);
            // Collects the keys that should stay. The same set later skips equipment skills whose
            // key is already present.
            HashSet<int> passiveSkillCache = new HashSet<int>();
            # region purge
            for (int i = 0; i < skillBuffer.Length; i++)
            {
                var data = skillBuffer[i];
                if (data.ConfigID == ConfigId.Empty)
                {
                    continue;
                }

                var skillIndex = data.ConfigID.GetHashCode();
                passiveSkillCache.Add(skillIndex);
                if (PassiveSkillLogic.Contains(skillIndex))
                {
                    continue;
                }
                
                var config = ObjectDatabase.Instance.GetObject<BasePassiveSkillConfig>(data.ConfigID);
                
                 PassiveSkillLogic.Add(skillIndex, config);
            }
            
            var currentSkills = PassiveSkillLogic.GetSkills();
            // Runs from the end, so removals don't shift entries not yet visited if GetSkills
            // returns the live list. Equipment-granted skills aren't in the cache yet at this
            // point, so they are removed here and re-added below if the equipment still grants
            // them.
            for (var i = currentSkills.Count - 1; i >= 0; i--)
            {
                var skill = currentSkills[i];
                var skillIndex = skill.BaseConfig.Id.GetHashCode();
                if (passiveSkillCache.Contains(skillIndex))
                {
                    continue;
                }

                PassiveSkillLogic.RemoveAt(skillIndex);
            }
            
            # endregion
            
            var equipmentSkills = EquipmentLogic.GetPassiveSkills();
            for (var index = 0; index < equipmentSkills.Count; index++)
            {
                var equipmentSkill = equipmentSkills[index];
                var skillIndex = equipmentSkill.Config.Id.GetHashCode();
                // HashSet.Add returns false for a key already present, so an equipment skill that
                // duplicates a buffer skill or another piece's skill is added only once.
                if (!passiveSkillCache.Add(skillIndex))
                {
                    continue;
                }
                
                PassiveSkillLogic.Add(skillIndex, equipmentSkill.Skill, equipmentSkill.Config);
            }
        }

        /// <summary>
        /// Strips the active skill at each buffer index, resets the equipped active skills in the
        /// skill tree, removes the passives listed in the buffer, and then clears that buffer.
        /// Passives granted by equipment aren't in the buffer, so they are left in place.
        /// </summary>
        private void RemoveCurrentSkills()
        {
            var skillBuffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(CharacterEntity);
            for (int i = 0; i < skillBuffer.Length; i++)
            {
                if (!ActiveSkillLogic.Contains(i))
                {
                    continue;
                }
                
                ActiveSkillLogic.RemoveAt(i);
            }
            SkillTreeHandler.ResetAllEquippedActiveSkills(CharacterEntity);
            
            var skillPassiveBuffer = ECS.GetDynamicBuffer<PassiveSkillBufferData>(CharacterEntity);
            foreach (var buffer in skillPassiveBuffer)
            {
                var index = buffer.ConfigID.GetHashCode();
                if (!PassiveSkillLogic.Contains(index))
                {
                    continue;
                }
                PassiveSkillLogic.RemoveAt(index);
            }
            // The clear comes after the loop because the loop reads the ids from this buffer.
            skillPassiveBuffer.Clear();
        }
        
        /// <summary>
        /// Writes the weapon directly into the equipment buffer at the slot's index and rebuilds
        /// from it. Passives and stats follow only if the rebuild counted a change, and
        /// customization isn't reapplied here.
        /// </summary>
        public void ReplaceWeapon(EquipmentItemConfig weaponItemConfig, EquipmentSlot equipmentSlot, int level)
        {
            var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(CharacterEntity);

            equipmentBuffer[(int) equipmentSlot] = new EquipmentBufferData
            {
                ConfigID = weaponItemConfig.Id,
                ContainerIndex = (int) equipmentSlot,
                Rarity = weaponItemConfig.Rarity,
                Level = level,
            };

            if (ReloadEquipment())
            {
                ReloadPassiveSkill();
                UpdateStats();
            }
        }

        /// <summary>
        /// Only a transition into Combat rebuilds equipment, passives and stats; any other state
        /// change is ignored.
        /// </summary>
        protected virtual void OnGameStateChange(GameStateChangeData changeData)
        {
            if (changeData.AfterState != GameState.Combat)
            {
                return;
            }
            
            ReloadEquipment();
            ReloadPassiveSkill();
            UpdateStats();
        }

        /// <summary>
        /// Replaces the base Update entirely, so all per-frame work goes through the active
        /// behaviour.
        /// </summary>
        protected override void Update()
        {
            m_activeBehaviour.Update();
        }

        /// <summary>
        /// Because this method exists, Unity doesn't apply root motion by itself; the character
        /// moves only by what happens here.
        /// </summary>
        protected virtual void OnAnimatorMove()
        {
            // With the controller off, the character follows the animator's root exactly, with no
            // ground check or gravity.
            if (!CharacterController.enabled)
            {
                transform.SetPositionAndRotation(Animator.rootPosition, Animator.rootRotation);
            }
            else
            {
                // The ray starts 2.5 units above the character, reaches 5 units down, and ignores
                // triggers.
                var terrainCheckRay = new Ray(transform.position + Vector3.up * GROUND_CHECK_DISTANCE * 0.5f, -Vector3.up);
                Vector3 deltaPosition;
                if (Physics.Raycast(terrainCheckRay, out var raycastHit, GROUND_CHECK_DISTANCE, m_terrainMask, QueryTriggerInteraction.Ignore))
                {
                    m_previousSafePosition = raycastHit.point;

                    // The animated step is scaled, then projected onto the plane normal to
                    // gravity. This removes its vertical part, so vertical movement comes from the
                    // gravity step below and from the controller.
                    deltaPosition = Vector3.ProjectOnPlane(Animator.deltaPosition * m_rootMotionVelocityMultiplier, -Physics.gravity.normalized);
                    
                }
                else
                {
                    // No ground is within reach, so the character teleports to the last hit point.
                    // The controller is turned off around the assignment because an enabled
                    // CharacterController can override a direct position change. Returning here
                    // skips steering and the camera event for this frame.
                    CharacterController.enabled = false;
                    transform.position = m_previousSafePosition;
                    CharacterController.enabled = true;
                    return;
                }
                
                if (MovementLogic.EnableEnemyCollisions)
                {
                    // Adds a separation push from the steering logic, scaled by frame time into a
                    // distance.
                    deltaPosition += SteeringLogic.ResolvePlayerCollisions() * Time.deltaTime;
                }

                // Adds a fixed downward step each frame rather than an accelerating fall: with
                // gravity at -9.81 and a 0.02 s frame, that is about 0.2 units down.
                deltaPosition += new Vector3(0, Physics.gravity.y, 0) * Time.deltaTime;

                CharacterController.Move(deltaPosition);
                // Rotation comes straight from the animator's rotation delta and isn't scaled by
                // the multiplier.
                transform.rotation = Animator.deltaRotation * transform.rotation;
            }
            
            SteeringLogic.Steer(CharacterController.velocity.ToVector2XZ());
            AfterOnAnimatorMove();
        }
        
        /// <summary>
        /// Virtual hook that notifies the camera after the character has moved for this frame.
        /// </summary>
        protected virtual void AfterOnAnimatorMove()
        {
            EventBus.Dispatch(CameraEvents.PLAYER_ON_ANIMATOR_MOVE);
        }
        
        /// <summary>
        /// Cancels a pending delayed switch to non-combat and sets the combat state at once.
        /// </summary>
        private void OnGainAggro()
        {
            if (m_wwiseStateCoroutine != null)
            {
                StopCoroutine(m_wwiseStateCoroutine);
            }
            Config.CombatState.SetValue();
        }

        /// <summary>
        /// The non-combat state is set only after NonCombatStateDelay seconds pass without the
        /// coroutine being stopped by a new aggro.
        /// </summary>
        private void OnLostAggro()
        {
            m_wwiseStateCoroutine = StartCoroutine(SetNonCombatWwiseState());
        }

        /// <summary>
        /// Counts frame time until the delay is reached; a 3 second delay at 60 fps takes about 180
        /// frames. The field is cleared at the end so OnGainAggro doesn't try to stop a finished
        /// coroutine.
        /// </summary>
        private IEnumerator SetNonCombatWwiseState()
        {
            var t = 0f;
            while (t < Config.NonCombatStateDelay)
            {
                t += Time.deltaTime;
                yield return null;
            }
            Config.NonCombatState.SetValue();
            m_wwiseStateCoroutine = null;
        }

        /// <summary>
        /// Contract for the per-frame driver: Enable and Disable bracket its life, and Update runs
        /// every frame from PlayerCharacterLogic.Update.
        /// </summary>
        public abstract class BasePlayerBehaviour
        {
            public abstract void Enable();

            public abstract void Update();

            public abstract void Disable();

            protected PlayerCharacterLogic CharacterLogic { get; }

            protected BasePlayerBehaviour(PlayerCharacterLogic characterLogic)
            {
                CharacterLogic = characterLogic;
            }
        }

        /// <summary>
        /// Enable builds an NProcessor from the config's behaviour graph and registers this object
        /// as its target, and Update runs that processor between reading and resetting input. The
        /// tagged methods perform weapon, movement, roll, knockback and life-state actions, and the
        /// tagged properties report input and animation state.
        /// </summary>
        [NSubject]
        public class PlayerBehaviour : BasePlayerBehaviour
        {
            /// <summary>
            /// One shared static instance, so the same object is attached and detached for every
            /// player.
            /// </summary>
            private static readonly DodgeDamageAffect DODGE_AFFECT = new DodgeDamageAffect();
            
            private NProcessor m_processor;
            /// <summary>
            /// Guards Update and Disable so they do nothing before Enable or after Disable.
            /// </summary>
            private bool m_enabled;
            
            /// <summary>
            /// Current game state, read from the GameStateManager singleton on each access.
            /// </summary>
            [NProperty]
            public static GameState GameState => GameStateManager.Instance.CurrentGameState;
            
            public PlayerBehaviour(PlayerCharacterLogic characterLogic) : base(characterLogic)
            {

            }

            public override void Enable()
            {
                // The processor is taken from the object pool and started at the graph's entry
                // node; Disable hands it back through NProcessorPool.
                var entry = CharacterLogic.Config.BehaviourGraphConfig.EntryNode;

                m_processor = ObjectPool<NProcessor>.Pop().Init(entry, CharacterLogic.Config.BehaviourGraphConfig);
                NTarget.Add(m_processor, this);
                m_enabled = true;
            }

            public override void Update()
            {
                if (!m_enabled)
                {
                    return;
                }
                
                // Input is read, the graph is processed, then input is reset, so graph nodes see
                // only the input read for this frame.
                CharacterLogic.InputLogic.ReadInput();
                m_processor.Process();
                CharacterLogic.InputLogic.ResetInput();
            }

            public override void Disable()
            {
                if (!m_enabled)
                {
                    return;
                }
                
                // Returns the processor to its pool before unregistering this target, and clears
                // m_enabled so a second Disable does nothing.
                NProcessorPool.DestroyPush(m_processor);
                NTarget.Remove(m_processor, this);
                m_enabled = false;
            }

            /// <summary>
            /// Returns allowed unless every bit of status is disallowed. If MOVEMENT and ROLL are
            /// separate bits and both are disallowed, checking ROLL gives (MOVEMENT|ROLL) &amp;
            /// ROLL == ROLL, so the result is false. For a single flag this is simply a test of
            /// that bit.
            /// </summary>
            private bool IsActionTypeAllowed(ActionType status)
            {
                return (CharacterLogic.DisallowedActions & status) != status;
            }

            private bool IsNotActionTypeAllowed(ActionType status)
            {
                return !IsActionTypeAllowed(status);
            }

            /// <summary>
            /// Ticks the weapon with the EMPTY input data instead of player input, while still
            /// passing whether weapons are blocked.
            /// </summary>
            [NMethod]
            public void EmptyUpdateWeapons()
            {
                var weaponLogic = CharacterLogic.WeaponLogic;
                var weaponInput = WeaponInputData.EMPTY;

                weaponInput.IsAllBlocked = IsWeaponBlocked;

                IsWeaponActive = weaponLogic.InputUpdate(weaponInput);
            }

            /// <summary>
            /// Builds weapon input from player input, aims it at the reticle, and clears each
            /// request whose action type is disallowed, marking it blocked, before updating the
            /// weapon.
            /// </summary>
            [NMethod]
            public void UpdateWeapons()
            {
                var input = CharacterLogic.InputLogic;
                var weaponLogic = CharacterLogic.WeaponLogic;
                var targetLogic = CharacterLogic.TargetLogic;
                var weaponInput = (WeaponInputData) input;

                targetLogic.UpdatePosition(input.MousePosition);
                var reticle = targetLogic.Transform.position;
                // The reticle is flattened to the character's height, so a target point at y 0 for
                // a character at y 1.5 becomes y 1.5.
                reticle.y = CharacterLogic.transform.position.y;
                weaponInput.GroundedReticlePoint = reticle;

                if (IsNotActionTypeAllowed(ActionType.PRIMARY_ATTACK))
                {
                    weaponInput.IsPrimary = false;
                    weaponInput.IsPrimaryBlocked = true;
                }

                if (IsNotActionTypeAllowed(ActionType.SECONDARY_ATTACK))
                {
                    weaponInput.IsSecondary = false;
                    weaponInput.IsSecondaryBlocked = true;
                }

                if (IsNotActionTypeAllowed(ActionType.RELOAD_WEAPON))
                {
                    weaponInput.IsReload = false;
                    weaponInput.IsReloadBlocked = true;
                }

                if (IsNotActionTypeAllowed(ActionType.SWITCH_WEAPON))
                {
                    weaponInput.SwitchAxis = 0;
                    weaponInput.IsSwitchAxisBlocked = true;
                }

                if (IsNotActionTypeAllowed(ActionType.ACTIVE_SKILL))
                {
                    weaponInput.IsSkillExecute = false;
                    weaponInput.IsSkillExecuteBlocked = true;
                }

                // IsAllBlocked comes from animation and interaction states, separately from the
                // per-action flags above.
                weaponInput.IsAllBlocked = IsWeaponBlocked;

                // Stored so the graph can read it through the IsWeaponActive property.
                IsWeaponActive = weaponLogic.InputUpdate(weaponInput);
            }

            [NMethod]
            public void UpdatePassiveSkills()
            {
                if (IsActionTypeAllowed(ActionType.PASSIVE_SKILL))
                {
                    CharacterLogic.PassiveSkillLogic.InputUpdate();
                }
            }

            [NMethod]
            public void EnableWeapon()
            {
                CharacterLogic.WeaponLogic.Enable();
            }

            [NMethod]
            public void DisableWeapon()
            {
                CharacterLogic.WeaponLogic.Disable();
            }

            /// <summary>
            /// A roll needs the roll input, at least one charge, the ROLL action allowed, no roll
            /// or dash in progress, and a non-zero move vector, because the roll direction comes
            /// from that vector.
            /// </summary>
            private bool IsRollAllowed()
            {
                var moveVector = CharacterLogic.InputLogic.MoveVector2;
                var isMoving = moveVector.sqrMagnitude > 0;
                return 
                    CharacterLogic.InputLogic.Roll && CharacterLogic.RollLogic.HasCharges && IsActionTypeAllowed(ActionType.ROLL)
                    && !IsRolling && !IsDashing &&
                    isMoving;
            }
            
            [NMethod]
            public void UpdateMovement()
            {
                var movementLogic = CharacterLogic.MovementLogic;
                var targetLogic = CharacterLogic.TargetLogic;
                var characterTransform = CharacterLogic.transform;
                var inputLogic = CharacterLogic.InputLogic;
                // The default look target is one unit straight ahead, so the character keeps its
                // facing when aiming is disallowed.
                var lookTarget = characterTransform.position + characterTransform.forward;
                var moveVector = inputLogic.MoveVector2.normalized;

                if (IsActionTypeAllowed(ActionType.AIM))
                {
                    targetLogic.UpdatePosition(inputLogic.MousePosition);
                    lookTarget = targetLogic.Transform.position;
                }

                if (IsNotActionTypeAllowed(ActionType.MOVEMENT))
                {
                    // Movement can be blocked while aiming still turns the character.
                    moveVector = Vector2.zero;
                }

                movementLogic.Move(moveVector, lookTarget, targetLogic.AimTarget);
            }

            /// <summary>
            /// Attaches or detaches the shared dodge affect on the damageable's receiving side.
            /// </summary>
            [NMethod]
            public void SetDodgeDamageAffect(bool active)
            {
                if (active)
                {
                    CharacterLogic.Damageable.AttachReceivingAffect(DODGE_AFFECT);
                }
                else
                {
                    CharacterLogic.Damageable.DeattachReceivingAffect(DODGE_AFFECT);
                }
            }

            [NMethod]
            public void Roll()
            {

                if (!IsRollAllowed())
                {
                    return;
                }
                
                // Direction is the normalized move input on the XZ plane; input (0, 1) rolls along
                // +Z.
                var input = CharacterLogic.InputLogic.MoveVector2.normalized;
                var direction = new Vector3(input.x, 0, input.y).normalized;

                CharacterLogic.RollLogic.Roll(CharacterLogic.InputLogic,direction);
            }

            /// <summary>
            /// When knockback is disallowed, the effect is detached at once and nothing moves.
            /// Otherwise the character is pushed, the callback passed to the movement logic
            /// detaches the effect, and one status-effect event is sent, chosen by the branches
            /// below.
            /// </summary>
            [NMethod]
            public void Knockback()
            {
                var knockbackEffect = CharacterLogic.Damageable.TriggerStatusEffects[TriggerActionType.KNOCKBACK];
                
                if (IsNotActionTypeAllowed(ActionType.KNOCKBACK))
                {
                    CharacterLogic.Damageable.Deattach(knockbackEffect);
                    return;
                }

                // A stability status effect only switches the animation flag; the push below still
                // happens.
                var hasSef = CharacterLogic.Damageable.StatusEffectTypeProvider.TryGet(StatusEffectType.STABILITY, out var sef);
                CharacterLogic.AnimationLogic.SetStability(hasSef);
                // Direction runs from the character toward the hit point, flattened to the
                // horizontal plane and normalized.
                var knockbackDirection =
                    (knockbackEffect.HitPoint - CharacterLogic.transform.position).ProjectOntoPlane(Vector3.up).normalized;
                CharacterLogic.MovementLogic.Knockback(knockbackDirection, () =>
                {
                    CharacterLogic.Damageable.Deattach(knockbackEffect);
                });
                {
                    var damageable = CharacterLogic.Damageable;
                    var owner = knockbackEffect.Owner;
                    // When stability is present, a TRIGGERED event for the stability buff is sent
                    // instead of the knockback event.
                    if (hasSef)
                    {
                        var eventArgs = new BaseStatusEffectEventArgs
                        {
                            BaseDamageable = damageable,
                            StatusEffect = sef,
                            StatusEffectType = StatusEffectType.STABILITY,
                            StatusEffectGroupType = StatusEffectGroupType.BUFF,
                        };
                        
                        EventBus.Dispatch(StatusEffectEvents.STATUS_EFFECT_TRIGGERED, eventArgs);
                        return;
                    }
                    else if (!owner.IsNull())
                    {
                        // With a known owner, the activation is broadcast from the damageable and
                        // also dispatched in the owner's context; without one, only the broadcast
                        // below is sent.
                        var eventArgs = new BaseStatusEffectEventArgs
                        {
                            BaseDamageable = damageable,
                            StatusEffect = knockbackEffect,
                            StatusEffectType = knockbackEffect.Config.StatusEffectType,
                            StatusEffectGroupType = knockbackEffect.Config.GroupType,
                        };
                        
                        EventBus.Broadcast(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, eventArgs, damageable);
                        EventBus.WithContext(owner).Dispatch(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, eventArgs);
                        
                        return;
                    }

                    {
                        var eventArgs = new BaseStatusEffectEventArgs
                        {
                            BaseDamageable = damageable,
                            StatusEffect = knockbackEffect,
                            StatusEffectType = knockbackEffect.Config.StatusEffectType,
                            StatusEffectGroupType = knockbackEffect.Config.GroupType,
                        };
                        
                        EventBus.Broadcast(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, eventArgs, damageable);
                    }
                }
            }

            [NMethod]
            public void UpdateLimiters()
            {
                // Ticks health and energy with this frame's time; stamina isn't updated here.
                var deltaTime = Time.deltaTime;
                CharacterLogic.HealthLogic.Update(deltaTime);
                CharacterLogic.EnergyLogic.Update(deltaTime);
            }

            /// <summary>
            /// Removes all active and passive skills and status effects, and flags the animation as
            /// dead. Revive only clears the flag, so skills come back only when they are reloaded,
            /// for example by ReloadSkills.
            /// </summary>
            [NMethod]
            public void Die()
            {
                CharacterLogic.ActiveSkillLogic.RemoveAll();
                CharacterLogic.PassiveSkillLogic.RemoveAll();
                CharacterLogic.Damageable.ClearStatusEffects();
                CharacterLogic.AnimationLogic.IsDead = true;
            }

            [NMethod]
            public void Revive()
            {
                CharacterLogic.AnimationLogic.IsDead = false;
            }

            [NMethod]
            public void Interact()
            {
                CharacterLogic.InteractionLogic.Interact();
            }

            /// <summary>
            /// Idles in place with zero movement, looking one unit ahead, with the character's own
            /// transform as the aim target.
            /// </summary>
            [NMethod]
            public void Stand()
            {
                var movementLogic = CharacterLogic.MovementLogic;
                var characterTransform = CharacterLogic.transform;
                var lookTarget = characterTransform.position + characterTransform.forward;
                movementLogic.Move(Vector2.zero, lookTarget, characterTransform);
            }

            [NMethod]
            public void HandleTimeline()
            {
                CharacterLogic.MovementLogic.TimelineMove();
            }

            [NProperty]
            public bool IsInteracting => CharacterLogic.InteractionLogic.IsInteracting;

            [NProperty]
            public bool IsInteract => CharacterLogic.InputLogic.Interact && CharacterLogic.InteractionLogic.HasSelected;

            [NProperty]
            public bool IsKnockback => CharacterLogic.AnimationLogic.IsKnockback;

            [NProperty]
            public bool IsRolling => CharacterLogic.RollLogic.IsRolling;

            [NProperty]
            public bool IsRevive => CharacterLogic.AnimationLogic.IsRevive;
            
            /// <summary>
            /// Used by IsRollAllowed and IsWeaponBlocked.
            /// </summary>
            public bool IsDashing => CharacterLogic.AnimationLogic.IsDashing;
            
            /// <summary>
            /// Returns NONE when no trigger effect is pending; otherwise it returns the key of the
            /// first entry the collection enumerates. With several pending, only that one is
            /// reported.
            /// </summary>
            [NProperty]
            public TriggerActionType TriggerActionType
            {
                get
                {
                    if (CharacterLogic.Damageable.TriggerStatusEffects.Count == 0)
                    {
                        return TriggerActionType.NONE;
                    }
                    
                    return CharacterLogic.Damageable.TriggerStatusEffects.First().Key;
                }
            }

            [NProperty]
            public bool IsDead => CharacterLogic.Damageable.IsDead;

            /// <summary>
            /// Any of these states blocks all weapon input through IsAllBlocked.
            /// </summary>
            [NProperty]
            public bool IsWeaponBlocked => IsKnockback || IsDead || IsRevive || IsRolling || IsInteracting || IsDashing;

            [NProperty]
            public bool IsTimeline => CharacterLogic.AnimationLogic.IsTimeline;

            [NProperty]
            public bool IsWeaponActive { get; private set; }

            /// <summary>
            /// True only while the active weapon is a PistolWeapon executing its skill; any other
            /// weapon type reports false.
            /// </summary>
            [NProperty]
            public bool IsExecutingSkill => CharacterLogic.WeaponLogic.HasActiveWeapon
                    && CharacterLogic.WeaponLogic.ActiveWeapon is PistolWeapon pistolWeapon
                    && pistolWeapon.IsExecutingSkill;
        }
    
        /// <summary>
        /// Recomputes combat stats whenever a combat-stats status effect is handled or disposed,
        /// then pushes the resulting move speed to movement logic.
        /// </summary>
        protected class PlayerStatusEffectHandler : BaseCharacterLogic.BaseStatusEffectHandler<BaseCharacterLogic>
        {
            public PlayerStatusEffectHandler(BaseCharacterLogic characterLogic) : base(characterLogic)
            {
            }

            protected override void Handle(CombatStatsStatusEffect effect)
            {
                RecalculateCombatStats();
            }

            protected override void Dispose(CombatStatsStatusEffect effect)
            {
                RecalculateCombatStats();
            }

            public override void RecalculateCombatStats()
            {
                base.RecalculateCombatStats();
                {
                    // The handler is created in Awake with this PlayerCharacterLogic, so the cast
                    // resolves to it.
                    var playerLogic = CharacterLogic as PlayerCharacterLogic;
                    var statsDataProvider = new CombatStatsDataProvider(playerLogic.CombatStats);
                    // Only speed is refreshed here; health, energy and roll limits change only
                    // through UpdateStats.
                    playerLogic.MovementLogic.SpeedMultiplier = statsDataProvider.GetMoveSpeed();
                }
            }
        }
    }
}
