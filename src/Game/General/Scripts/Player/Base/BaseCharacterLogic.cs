/*
 * Shared base for character components: it holds the health, energy and shield limiters and the
 * damage stats, hands the limiters to the sibling BaseDamageable in Awake, and registers the
 * character and its combat stats in static Map lookups from Start until OnDestroy. Combat stats
 * are cached from the ECS entity that Init assigns, and assigning them pushes the value to damage
 * stats, the entity and, while registered, the maps. The nested status effect handlers subscribe
 * to the damageable's attach and detach events and rebuild disallowed actions, shield maximum and
 * combat stats from the whole set of active effects on every event instead of applying deltas.
 */
using Oblelin.Engine.GeneralECS.Common;
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Character.Scripts.Base;

using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

using Game.Character.Scripts.Mastery;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.Character.Scripts.Settings.Base;
using Oblelin.Game.Character;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Events;

namespace Game.General.Scripts.Player.Base
{
    public abstract class BaseCharacterLogic : MonoBehaviour, IEntityRefHandler, IBaseCharacterSettings
    {
        [SerializeField] SoundEvent.Type m_soundType;

        /// <summary>
        /// Serialized starting flags; once a status effect handler recalculates, this is
        /// overwritten with the OR of the active disallow effects.
        /// </summary>
        [SerializeField] ActionType m_disallowedActions;

        /// <summary>
        /// The limiters are created with the component so Awake can hand the same instances to
        /// Damageable; replacing one through its protected setter after Awake does not update the
        /// reference Damageable already holds.
        /// </summary>
        private HealthLimiterLogic m_healthLogic = new HealthLimiterLogic();
        private EnergyLimiterLogic m_energyLogic = new EnergyLimiterLogic();
        private ShieldLimiterLogic m_shieldLogic = new ShieldLimiterLogic();
        
        private Game.Combat.Scripts.Weapons_New.DamageStats m_damageStats = new Game.Combat.Scripts.Weapons_New.DamageStats();
        
        WeaponMastery m_weaponMastery;
        NonCombatMastery m_nonCombatMastery;
        BaseLevelData m_levelData;
        SkillTree m_skillTree;

        CombatStatsComponent m_combatStatsCache;
        /// <summary>
        /// True only between Start and OnDestroy, so a CombatStats assignment outside that window
        /// leaves the maps untouched and Start adds the entries itself.
        /// </summary>
        bool m_statsMapsRegistered;

        public abstract BaseCharacterConfig CharacterConfig { get; }
        public abstract BaseSettingsConfig SettingsConfig { get;}

        public Entity CharacterEntity { get; protected set; }

        public event System.Action OnDisableEvent;
        public event System.Action OnEnableEvent;

        public ActionType DisallowedActions { get { return m_disallowedActions; } protected set { m_disallowedActions = value; } }
        public CombatStatsComponent CombatStats
        {
            get
            {
                // The first non-null ECS lookup is cached; later changes to the entity's object
                // are seen only if they go through the setter, while a null result is looked up
                // again on the next read.
                return m_combatStatsCache ??= ECS.GetObject<CombatStatsComponent>(CharacterEntity);
            }
            set
            {
                // Order matters: the cache is updated first so later reads return the new value,
                // then damage stats and the ECS object follow.
                m_combatStatsCache = value;
                DamageStats.Apply(value);
                ECS.AddObject(CharacterEntity, value);
                if (m_statsMapsRegistered)
                {
                    // Entries are removed before being added again so each key points at the new
                    // stats object rather than the replaced one.
                    Map<int, CombatStatsComponent>.Remove(GetHashCode());
                    Map<int, CombatStatsComponent>.Add(GetHashCode(), value);
                    Map<GameObject, CombatStatsComponent>.Remove(gameObject);
                    Map<GameObject, CombatStatsComponent>.Add(gameObject, value);
                }
            }
        }
        /// <summary>
        /// Baseline that Recalculate adds effect values to; subclasses must set it before any
        /// combat stats effect fires.
        /// </summary>
        public CombatStatsComponent InitialCombatStats { get; protected set; }
        public virtual WeaponMastery WeaponMastery { get { return m_weaponMastery; } protected set { m_weaponMastery = value; } }
        public virtual NonCombatMastery NonCombatMastery { get { return m_nonCombatMastery; } protected set { m_nonCombatMastery = value; } }
        public virtual BaseLevelData LevelData { get { return m_levelData; } protected set { m_levelData = value; } }
        public virtual SkillTree SkillTree { get { return m_skillTree; } protected set { m_skillTree = value; } }
        
        public BaseDamageable Damageable { get; protected set; }
        
        protected BaseStatusEffectHandler StatusEffectHandler { get; set; }
        
        public HealthLimiterLogic HealthLogic
        {
            get => m_healthLogic;
            protected set => m_healthLogic = value;
        }
        public ShieldLimiterLogic ShieldLogic
        {
            get => m_shieldLogic;
            protected set => m_shieldLogic = value;
        }
        
        public EnergyLimiterLogic EnergyLogic
        {
            get => m_energyLogic;
            protected set => m_energyLogic = value;
        }

        public Game.Combat.Scripts.Weapons_New.DamageStats DamageStats
        {
            get => m_damageStats;
            protected set => m_damageStats = value;
        }

        public SoundEvent.Type SoundType { get { return m_soundType; } }



        /// <summary>
        /// Requires a BaseDamageable on the same GameObject; without one GetComponent returns null
        /// and the next line throws.
        /// </summary>
        protected virtual void Awake()
        {
            Damageable = GetComponent<BaseDamageable>();
            Damageable.HealthLogic = HealthLogic;
            Damageable.ShieldLogic = ShieldLogic;
        }

        /// <summary>
        /// Reading CombatStats here performs the ECS lookup, so CharacterEntity has to be valid by
        /// the time Start runs.
        /// </summary>
        protected virtual void Start()
        {
            Map<int, BaseCharacterLogic>.Add(GetHashCode(), this);

            Map<BaseDamageable, BaseCharacterLogic>.Add(Damageable, this);

            Map<int, CombatStatsComponent>.Add(GetHashCode(), CombatStats);

            Map<GameObject, CombatStatsComponent>.Add(gameObject, CombatStats);
            m_statsMapsRegistered = true;
        }

        protected virtual void OnEnable()
        {
            OnEnableEvent?.Invoke();
        }

        protected virtual void OnDisable()
        {
            OnDisableEvent?.Invoke();
        }

        /// <summary>
        /// Mirrors Start, removing every key it added, and clears the flag so late stat assignments
        /// stop touching the maps.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Map<int, BaseCharacterLogic>.Remove(GetHashCode());

            Map<BaseDamageable, BaseCharacterLogic>.Remove(Damageable);

            Map<int, CombatStatsComponent>.Remove(GetHashCode());

            Map<GameObject, CombatStatsComponent>.Remove(gameObject);
            m_statsMapsRegistered = false;
        }

        protected virtual void Update() { }

        /// <summary>
        /// The entity is stored before the SPAWN event is dispatched, so listeners receiving the
        /// (entity, character) tuple can already read entity-backed properties.
        /// </summary>
        public virtual void Init(EntityManager entityManager, Entity entity)
        {
            CharacterEntity = entity;
            EventBus.Dispatch(CharacterEvents.SPAWN, (entity, this));
        }

        /// <summary>
        /// Takes a handler from the pool and layers damage stats, character level and the
        /// damageable's dealing affects onto it; LevelData must be set or this throws.
        /// </summary>
        public virtual DamageHandler GetDamageHandler()
        {
            return ObjectPool<DamageHandler>.Pop().ApplyDamageStats(DamageStats).ApplyCharacterLevel(LevelData.Level).ApplyDealingAffects(Damageable.DealingDamageAffects);
        }

        /// <summary>
        /// Non-generic contract so the StatusEffectHandler property can hold a handler for any
        /// character subclass.
        /// </summary>
        protected abstract class BaseStatusEffectHandler
        {
            protected abstract void Handle(DisallowStatusEffect effect);
            protected abstract void Dispose(DisallowStatusEffect effect);
            
            protected abstract void Handle(CombatStatsStatusEffect effect);
            protected abstract void Dispose(CombatStatsStatusEffect effect);

            
            protected abstract void Handle(ShieldStatusEffect effect);
            protected abstract void Dispose(ShieldStatusEffect effect);

            protected abstract void HandleShieldBroken();

            public abstract void RecalculateCombatStats();
        }
        
        protected abstract class BaseStatusEffectHandler<T> : BaseStatusEffectHandler where T : BaseCharacterLogic
        {
            protected T CharacterLogic { get; }

            /// <summary>
            /// Subscribes to every attach, detach and shield-broken event on the character's
            /// damageable, so it must be built after Awake has set Damageable.
            /// </summary>
            public BaseStatusEffectHandler(T characterLogic)
            {
                CharacterLogic = characterLogic;
                
                CharacterLogic.Damageable.AttachedDisallowStatusEffectEvent += Handle;
                CharacterLogic.Damageable.DeattachedDisallowStatusEffectEvent += Dispose;
                
                CharacterLogic.Damageable.AttachedCombatStatsStatusEffectEvent += Handle;
                CharacterLogic.Damageable.DeattachedCombatStatsStatusEffectEvent += Dispose;
                
                CharacterLogic.Damageable.AttachedShieldStatusEffectEvent += Handle;
                CharacterLogic.Damageable.DeattachedShieldStatusEffectEvent += Dispose;
                
                CharacterLogic.Damageable.ShieldBrokenEvent += HandleShieldBroken;
            }

            /// <summary>
            /// Sums every effect's Value and Multiplier across all groups, adds the initial stats
            /// to the values and scales by the summed multipliers; if Add and Multiply work per
            /// stat, an initial 10 with one buff of value 2 and multiplier 0.5 gives (10 + 2) × 1.5
            /// = 18.
            /// </summary>
            protected void Recalculate(params IEnumerable<CombatStatsStatusEffect>[] statusEffects)
            {
                CombatStatsComponent newCombatStatsComponent = new CombatStatsComponent();
                CombatStatsComponent statsMultipliers = new CombatStatsComponent();

                foreach (var group in statusEffects)
                {
                    foreach (var effect in group)
                    {
                        newCombatStatsComponent.Add(effect.Value);
                        statsMultipliers.Add(effect.Multiplier);
                    }
                }
                
                // Offsetting by one makes multipliers act as bonuses, so with no effects the stats
                // equal the initial stats unscaled.
                statsMultipliers.Add(1f);

                newCombatStatsComponent.Add(CharacterLogic.InitialCombatStats);
                newCombatStatsComponent.Multiply(statsMultipliers);

                // Assigning through the property setter pushes the result to damage stats, the ECS
                // entity and the maps in one step.
                CharacterLogic.CombatStats = newCombatStatsComponent;
            }
            
            /// <summary>
            /// With no active effects the result is NONE, replacing whatever the serialized field
            /// held.
            /// </summary>
            protected void Recalculate(IEnumerable<DisallowStatusEffect> statusEffects)
            {
                ActionType disallowedActions = ActionType.NONE;
                
                foreach (var effect in statusEffects)
                {
                    disallowedActions |= effect.Config.Status;
                }
                
                CharacterLogic.DisallowedActions = disallowedActions;
            }

            /// <summary>
            /// The shield maximum is the sum of all active shield effects' HP, for example 30 and
            /// 20 give 50; with none it becomes 0.
            /// </summary>
            protected void Recalculate(IEnumerable<ShieldStatusEffect> statusEffects)
            {
                float maxValue = 0;

                foreach (var statusEffect in statusEffects)
                {
                    maxValue += statusEffect.ShieldHP;
                }
                
                CharacterLogic.ShieldLogic.SetShieldMaxValue(maxValue);
                
            }

            /// <summary>
            /// The effect argument is ignored; each attach or detach recomputes from the
            /// damageable's full collection.
            /// </summary>
            protected override void Handle(DisallowStatusEffect effect)
            {
                Recalculate(CharacterLogic.Damageable.DisallowStatusEffects.Collection);
            }
            
            protected override void Dispose(DisallowStatusEffect effect)
            {
                Recalculate(CharacterLogic.Damageable.DisallowStatusEffects.Collection);
            }

            protected override void Handle(CombatStatsStatusEffect effect)
            {
                RecalculateCombatStats();
            }
            
            protected override void Dispose(CombatStatsStatusEffect effect)
            {
                RecalculateCombatStats();
            }

            protected override void Handle(ShieldStatusEffect effect)
            {
                Recalculate(CharacterLogic.Damageable.ShieldStatusEffects.Collection);
            }

            protected override void Dispose(ShieldStatusEffect effect)
            {
                Recalculate(CharacterLogic.Damageable.ShieldStatusEffects.Collection);
            }

            /// <summary>
            /// Detaches shield effects one at a time until TryGet finds none, so the loop ends only
            /// once Deattach removes each effect from the provider.
            /// </summary>
            protected override void HandleShieldBroken()
            {
                IStatusEffect effect;
                
                var statusEffectsDataProvider = CharacterLogic.Damageable;
                
                while (statusEffectsDataProvider.StatusEffectTypeProvider.TryGet(StatusEffectType.SHIELD, out effect))
                {
                    statusEffectsDataProvider.Deattach(effect as ShieldStatusEffect);
                }
            }

            /// <summary>
            /// Rebuilds from buffs and debuffs, then derives the limiters from the new stats; HP
            /// regeneration and the regeneration boost are fractions of max HP (HP 200 with rate
            /// 0.01 gives 2), while energy regeneration is used as is.
            /// </summary>
            public override void RecalculateCombatStats()
            {

                Recalculate(CharacterLogic.Damageable.CombatStatsStatusEffects[StatusEffectGroupType.BUFF], CharacterLogic.Damageable.CombatStatsStatusEffects[StatusEffectGroupType.DEBUFF]);
                
                var combatStatsProvider = new CombatStatsDataProvider(CharacterLogic.CombatStats);
                
                CharacterLogic.HealthLogic.MaxValue = combatStatsProvider.GetHP();
                CharacterLogic.EnergyLogic.MaxValue = combatStatsProvider.GetEnergy();
                
                CharacterLogic.HealthLogic.Regeneration = combatStatsProvider.GetHPReg() * combatStatsProvider.GetHP();
                
                CharacterLogic.EnergyLogic.Regeneration = combatStatsProvider.GetEnergyReg();
                
                CharacterLogic.HealthLogic.RegBoostBonus = combatStatsProvider.GetHPRegBoostBonus() * combatStatsProvider.GetHP();
            }
        }
    }
}
