/*
 * Gives a Unity object health and shield pools, applies damage and healing to them, and keeps the
 * status effects and damage sources attached to it, raising events as each changes.
 * Damage(DamageHandler) goes through the shield first, then health, then dispatches bus events and
 * C# events, and raises the shield-broken and death events last. Attach overloads filter effects
 * by the ignore mask and, for some kinds, a random resist roll. Update ticks every collection and
 * detaches whatever reports it has finished. Awake must run before any attach, tick or clear,
 * because it creates the collections those calls use, and OnEnable/OnDisable register and
 * unregister the object in static maps keyed by its collider.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.Character;
using General.DataStructures;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Damages.Ailments;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Base for anything that can be damaged or targeted; subclasses may override most members but
    /// share the private bookkeeping for sources, effects and resist rolls.
    /// </summary>
    public abstract class BaseDamageable : MonoBehaviour, IDamageable, ITargetable
    {
        public event Action DeathEvent;
        public event Action ShieldBrokenEvent;
        /// <summary>
        /// Same moment as DeathEvent, but passes this instance so one handler can serve many
        /// damageables.
        /// </summary>
        public event Action<BaseDamageable> DeathOfEvent;
        /// <summary>
        /// Receives the damage value from the handler, not the part that reached health, plus the
        /// source that dealt it.
        /// </summary>
        public event Action<float, IDamageSource> DamageEvent;

        public event Action<DisallowStatusEffect> AttachedDisallowStatusEffectEvent;
        public event Action<DisallowStatusEffect> DeattachedDisallowStatusEffectEvent;

        public event Action<CombatStatsStatusEffect> AttachedCombatStatsStatusEffectEvent;
        public event Action<CombatStatsStatusEffect> DeattachedCombatStatsStatusEffectEvent;

        public event Action<TriggerStatusEffect, IDamageSource> AttachedTriggerStatusEffectEvent;

        public event Action<ShieldStatusEffect> AttachedShieldStatusEffectEvent;
        public event Action<ShieldStatusEffect> DeattachedShieldStatusEffectEvent;



        public virtual HealthLimiterLogic HealthLogic { get; set; } = new HealthLimiterLogic();
        public virtual ShieldLimiterLogic ShieldLogic { get; set; } = new ShieldLimiterLogic();

        public virtual Collider Collider { get; protected set; }

        /// <summary>
        /// For each attached damage source, the original damage types it has already dealt here; a
        /// key exists only between Attach(source) and Deattach(source).
        /// </summary>
        private Dictionary<IDamageSource, HashSet<DamageType>> m_sourceToDamageType = new Dictionary<IDamageSource, HashSet<DamageType>>();
        private StatusEffectsData m_statusEffectsData = new StatusEffectsData();

        [SerializeField]
        private TargetBitMask m_targetMask;

        /// <summary>
        /// Receiving affects; this list is also published in a collider-keyed map in OnEnable.
        /// </summary>
        public IReadOnlyList<BaseDamageAffect> DamageAffects => m_damageAffects;
        private DamageAffectCollection m_damageAffects = new DamageAffectCollection();

        public IReadOnlyList<BaseDamageAffect> DealingDamageAffects => m_dealingDamageAffects;
        private DamageAffectCollection m_dealingDamageAffects = new DamageAffectCollection();

        public IReadOnlyList<BaseDamageAffect> FinalDamageAffects => m_finalDamageAffects;

        private DamageAffectCollection m_finalDamageAffects = new DamageAffectCollection();

        public IStatusEffectTypeProvider StatusEffectTypeProvider => m_statusEffectsData;

        public RefreshableCollection<IAttachableDamageSource> AttachedDamageSources { get; private set; }
        public RefreshableCollection<DisallowStatusEffect> DisallowStatusEffects { get; private set; }
        public RefreshableCollection<TypeStatusEffect> TypeStatusEffects { get; private set; }
        public RefreshableCollection<ShieldStatusEffect> ShieldStatusEffects { get; private set; }
        public RefreshableCollection<StatusEffectGroupType, CombatStatsStatusEffect> CombatStatsStatusEffects { get; private set; }

        public virtual float Health
        {
            get { return HealthLogic.Value; }
            set { HealthLogic.Value = value; }
        }
        public virtual float Shield
        {
            get { return ShieldLogic.Value; }
            set { ShieldLogic.Value = value; }
        }
        /// <summary>
        /// Zero counts as dead, so a Damage call that leaves Health at exactly 0 raises the death
        /// events.
        /// </summary>
        public virtual bool IsDead => Health <= 0;
        public virtual bool HasShield => Shield > 0;
        public TargetBitMask TargetMask { get => m_targetMask; set => m_targetMask = value; }
        /// <summary>
        /// Flag mask tested by IsStatusEffectIgnored; the default of 0 ignores nothing.
        /// </summary>
        public StatusEffectType IgnoredStatusEffects { get; set; }

        private void ResetHealthRegBoostCooldown()
        {
            // Restarts the regeneration-boost cooldown; called on every hit and, from Update,
            // every frame while a flagged status effect is active.
            HealthLogic.ResetRegBoostCooldown(GlobalHealthRegenerationConfig.Cooldown);
        }

        /// <summary>
        /// No death events will dispatch
        /// </summary>
        /// Returns amount of health taken
        public virtual float Heal(float heal)
        {
            // A dead object cannot be healed back, and no heal event fires for it.
            if (Health <= 0) return 0;

            // The value HealthLogic reports as applied, not the requested amount, decides whether
            // an event fires and what is returned.
            var healProceeded = HealthLogic.HealByValue(heal);
            if (healProceeded <= 0) return 0;

            var @event = new BaseHealEventArgs()
            {
                Damageable = this,
                Healing = healProceeded
            };

            EventBus.Dispatch(HealEvent.HEAL_EVENT, @event);

            return healProceeded;
        }

        /// <summary>
        /// No death events will dispatch
        /// </summary>
        /// Returns damage to health 
        private float ReceiveDamage(float damage)
        {
            // The shield absorbs the hit first; whatever ShieldLogic.TakeDamage returns is passed
            // on to HealthLogic and also returned, so callers treat it as the amount that reached
            // health.
            var damageForShield = ShieldLogic.TakeDamage(damage);
            HealthLogic.TakeDamage(damageForShield);

            return damageForShield;
        }

        public virtual float Damage(float damage)
        {
            // The early return stops a second death event for an object that is already dead; the
            // death events fire only on the hit that crosses into death.
            if (IsDead) return 0;

            ResetHealthRegBoostCooldown();

            ReceiveDamage(damage);

            if (IsDead)
                RaiseOnDeathEvents();

            // Returns the requested damage even when the shield absorbed part of it.
            return damage;
        }
        private void RaiseOnDeathEvents()
        {
            // DeathEvent fires before DeathOfEvent, in that order on every death path.
            DeathEvent?.Invoke();
            DeathOfEvent?.Invoke(this);
        }
        public virtual float Damage(DamageHandler damageHandler)
        {
            if (IsDead) return 0;

            // Recorded before the hit so the shield-broken event fires only when a shield existed
            // and this hit emptied it.
            bool isShieldBefore = HasShield;

            var damage = damageHandler.Damage;
            var source = damageHandler.DamageSource;
            var ogDamageType = damageHandler.OriginalDamageType;

            // HashSet.Add returns false for a type already recorded, so a source activates the
            // matching debuff event once per damage type, not once per hit; sources never passed
            // to Attach are skipped.
            if (m_sourceToDamageType.ContainsKey(source) && m_sourceToDamageType[source].Add(ogDamageType))
            {
                if (StatusEffectsData.TryCastDamageTypeToStatusEffectType(ogDamageType, out var type))
                {
                    // The source is passed through an "as" cast, so the event carries the source
                    // only when it also implements IStatusEffect.
                    OnStatusEffectAttached(type, StatusEffectGroupType.DEBUFF, source as IStatusEffect);
                }
            }

            ResetHealthRegBoostCooldown();
            float damageForHealth = ReceiveDamage(damage);

            // Death is decided from the state right after the hit, so death events still fire even
            // if a damage-event handler heals the object.
            bool isDead = IsDead;
            bool isShieldAfter = (isShieldBefore && !HasShield);

            {
                var args = damageHandler.GetDamageEventArgs();


                args.DamageToHealth = damageForHealth;

                // The global deal and receive events go out first; the owner-context and
                // self-context copies follow, all sharing the same args instance.
                EventBus.Dispatch(Oblelin.Game.AI.DamageEvent.DEAL_DAMAGE_EVENT, args);
                EventBus.Dispatch(Oblelin.Game.AI.DamageEvent.RECEIVE_DAMAGE_EVENT, args);

                // Owner-scoped listeners hear about the hit only when the source has a non-null
                // owner.
                if (!damageHandler.DamageSource.Owner.IsNull())
                {
                    EventBus.WithContext(damageHandler.DamageSource.Owner).Dispatch(Oblelin.Game.AI.DamageEvent.DEAL_DAMAGE_EVENT, args);
                }

                EventBus.WithContext(this).Dispatch(Oblelin.Game.AI.DamageEvent.RECEIVE_DAMAGE_EVENT, args);

                // The C# event sends the damage value from the handler rather than
                // damageForHealth.
                DamageEvent?.Invoke(damage, source);
            }
            if (isShieldAfter)
            {
                ShieldBrokenEvent?.Invoke();
            }
            if (isDead)
            {
                RaiseOnDeathEvents();
            }

            return damage;
        }

        /// <summary>
        /// The three affect lists are kept separate so receiving, dealing and final affects can be
        /// read independently.
        /// </summary>
        public virtual void AttachReceivingAffect(BaseDamageAffect affect)
        {
            m_damageAffects.Add(affect);
        }
        public virtual void AttachDealingAffect(BaseDamageAffect affect)
        {
            m_dealingDamageAffects.Add(affect);
        }
        public virtual void AttachFinalAffect(BaseDamageAffect affect)
        {
            m_finalDamageAffects.Add(affect);
        }

        /// <summary>
        /// Dictionary.Add throws if the same source is attached twice, so a source must be detached
        /// before it is attached again.
        /// </summary>
        public virtual void Attach(IAttachableDamageSource source)
        {
            m_sourceToDamageType.Add(source, new HashSet<DamageType>());
            AttachedDamageSources.Add(source);
        }
        private void OnStatusEffectAttached(StatusEffectType type, StatusEffectGroupType groupType, IStatusEffect statusEffect)
        {
            var eventData = new BaseStatusEffectEventArgs
            {
                BaseDamageable = this,
                StatusEffect = statusEffect,
                StatusEffectType = type,
                StatusEffectGroupType = groupType
            };

            // Broadcast with this object as context, then sent again to the effect owner's context
            // so both sides' listeners are notified.
            EventBus.Broadcast(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, eventData, this);

            if (!statusEffect.Owner.IsNull())
            {
                EventBus.WithContext(statusEffect.Owner).Dispatch(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, eventData);
            }
        }

        /// <summary>
        /// Unlike activation, detachment is broadcast only in this object's context; the effect
        /// owner is not notified separately.
        /// </summary>
        private void OnStatusEffectDeattached(StatusEffectType type, StatusEffectGroupType groupType, IStatusEffect statusEffect)
        {
            var eventData = new BaseStatusEffectEventArgs
            {
                BaseDamageable = this,
                StatusEffect = statusEffect,
                StatusEffectType = type,
                StatusEffectGroupType = groupType
            };

            EventBus.Broadcast(StatusEffectEvents.STATUS_EFFECT_DEATTACHED, eventData, this);
        }

        public virtual void Attach(DamageHandler damageHandler, DisallowStatusEffect statusEffect)
        {
            // Disallow and shield effects are filtered only by the ignore mask; they get no resist
            // roll.
            if (IsStatusEffectIgnored(statusEffect.BaseConfig.StatusEffectType)) return;

            DisallowStatusEffects.Add(statusEffect);

            OnStatusEffectAttached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);

            AttachedDisallowStatusEffectEvent?.Invoke(statusEffect);
        }
        public virtual void Attach(DamageHandler damageHandler, TypeStatusEffect statusEffect)
        {
            if (IsStatusEffectIgnored(statusEffect.BaseConfig.StatusEffectType)) return;

            // A true result means the resist roll succeeded and the effect is dropped without
            // events.
            if (CheckStatusEffectResistChance(statusEffect.Config.StatusEffectType)) return;

            TypeStatusEffects.Add(statusEffect);

            OnStatusEffectAttached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);
        }
        public virtual void Attach(DamageHandler damageHandler, ShieldStatusEffect statusEffect)
        {
            if (IsStatusEffectIgnored(statusEffect.BaseConfig.StatusEffectType)) return;

            ShieldStatusEffects.Add(statusEffect);

            OnStatusEffectAttached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);

            AttachedShieldStatusEffectEvent?.Invoke(statusEffect);
        }
        public virtual void Attach(DamageHandler damageHandler, CombatStatsStatusEffect statusEffect)
        {
            // The ignore check here reads Config.StatusEffectType, while the activation event
            // reads BaseConfig.StatusEffectType.
            if (IsStatusEffectIgnored(statusEffect.Config.StatusEffectType)) return;

            if (CheckStatusEffectResistChance(statusEffect.Config.StatusEffectType)) return;

            // Stored under the effect's group, so BUFF and DEBUFF lists are kept apart.
            CombatStatsStatusEffects.Add(statusEffect.Config.GroupType, statusEffect);

            OnStatusEffectAttached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);

            AttachedCombatStatsStatusEffectEvent?.Invoke(statusEffect);
        }

        public IReadOnlyDictionary<TriggerActionType, TriggerStatusEffect> TriggerStatusEffects => m_triggerStatusEffects;
        private Dictionary<TriggerActionType, TriggerStatusEffect> m_triggerStatusEffects;
        public virtual void Attach(DamageHandler damageHandler, TriggerStatusEffect statusEffect)
        {
            // Only one trigger effect may exist per action type; a later one for an occupied type
            // is dropped, and the first stays until detached.
            if (m_triggerStatusEffects.ContainsKey(statusEffect.ActionType)) return;

            if (IsStatusEffectIgnored(statusEffect.Config.StatusEffectType)) return;

            if (CheckStatusEffectResistChance(statusEffect.Config.StatusEffectType)) return;

            m_triggerStatusEffects.Add(statusEffect.ActionType, statusEffect);

            // Trigger effects raise only this C# event, not the bus activation event the other
            // Attach overloads send.
            AttachedTriggerStatusEffectEvent?.Invoke(statusEffect, damageHandler.DamageSource);
        }

        /// <summary>
        /// Passes the live collections straight to the list overloads, which walk them from the end
        /// so removals during the loop do not shift indices still to be visited; trigger effects
        /// are not included.
        /// </summary>
        public void DeattachAll()
        {
            Deattach(AttachedDamageSources.Collection);
            Deattach(DisallowStatusEffects.Collection);

            Deattach(TypeStatusEffects.Collection);

            Deattach(ShieldStatusEffects.Collection);

            Deattach(CombatStatsStatusEffects[StatusEffectGroupType.BUFF]);
            Deattach(CombatStatsStatusEffects[StatusEffectGroupType.DEBUFF]);
        }

        public virtual void DeattachReceivingAffect(BaseDamageAffect affect)
        {
            m_damageAffects.Remove(affect);
        }
        public virtual void DeattachDealingAffect(BaseDamageAffect affect)
        {
            m_dealingDamageAffects.Remove(affect);
        }
        public virtual void DeattachFinalAffect(BaseDamageAffect affect)
        {
            m_finalDamageAffects.Remove(affect);
        }

        public virtual void Deattach(TriggerStatusEffect statusEffect)
        {
            // Dictionary.Remove returns false rather than throwing for an action type with nothing
            // attached.
            m_triggerStatusEffects.Remove(statusEffect.ActionType);

            OnStatusEffectDeattached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);
        }
        public virtual void Deattach(IAttachableDamageSource source)
        {
            // Raises one debuff-detached event for each recorded damage type that maps to a status
            // effect type, mirroring the activations raised in Damage(DamageHandler).
            foreach (var d in m_sourceToDamageType[source])
            {
                if (StatusEffectsData.TryCastDamageTypeToStatusEffectType(d, out var type))
                {
                    OnStatusEffectDeattached(type, StatusEffectGroupType.DEBUFF, source);
                }
            }

            m_sourceToDamageType.Remove(source);

            AttachedDamageSources.Remove(source);
            // The source is destroyed only after its mapping and collection entry are gone.
            source.Destroy();
        }

        public virtual void Deattach(IReadOnlyList<IAttachableDamageSource> sources)
        {
            // Walks from the last item to the first so the list can shrink as each item is
            // detached without skipping any.
            for (int i = sources.Count - 1; i >= 0; i--)
            {
                IAttachableDamageSource source = sources[i];
                Deattach(source);
            }
        }

        protected virtual void Deattach(IReadOnlyList<DisallowStatusEffect> effects)
        {
            for (int i = effects.Count - 1; i >= 0; i--)
            {
                DisallowStatusEffect effect = effects[i];
                Deattach(effect);
            }
        }
        public virtual void Deattach(DisallowStatusEffect statusEffect)
        {
            DisallowStatusEffects.Remove(statusEffect);
            // Destroy runs before the detach events, so handlers see an effect that has already
            // been destroyed.
            statusEffect.Destroy();

            OnStatusEffectDeattached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);

            DeattachedDisallowStatusEffectEvent?.Invoke(statusEffect);
        }

        protected virtual void Deattach(IReadOnlyList<TypeStatusEffect> effects)
        {
            for (int i = effects.Count - 1; i >= 0; i--)
            {
                TypeStatusEffect effect = effects[i];
                Deattach(effect);
            }
        }
        public virtual void Deattach(TypeStatusEffect statusEffect)
        {
            TypeStatusEffects.Remove(statusEffect);
            statusEffect.Destroy();

            OnStatusEffectDeattached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);
        }

        protected virtual void Deattach(IReadOnlyList<ShieldStatusEffect> effects)
        {
            for (int i = effects.Count - 1; i >= 0; i--)
            {
                ShieldStatusEffect effect = effects[i];
                Deattach(effect);
            }
        }
        public virtual void Deattach(ShieldStatusEffect statusEffect)
        {
            ShieldStatusEffects.Remove(statusEffect);
            statusEffect.Destroy();

            OnStatusEffectDeattached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);

            DeattachedShieldStatusEffectEvent?.Invoke(statusEffect);
        }

        protected virtual void Deattach(IReadOnlyList<CombatStatsStatusEffect> effects)
        {
            for (int i = effects.Count - 1; i >= 0; i--)
            {
                CombatStatsStatusEffect effect = effects[i];
                Deattach(effect);
            }
        }
        public virtual void Deattach(CombatStatsStatusEffect statusEffect)
        {
            // Removal uses the effect's own group type, which must match the group it was added
            // under in Attach.
            CombatStatsStatusEffects.Remove(statusEffect.Config.GroupType, statusEffect);
            statusEffect.Destroy();

            OnStatusEffectDeattached(statusEffect.BaseConfig.StatusEffectType, statusEffect.Config.GroupType, statusEffect);

            DeattachedCombatStatsStatusEffectEvent?.Invoke(statusEffect);
        }

        /// <summary>
        /// Ticks every effect once and collects those whose Tick returns false, meaning finished;
        /// removal happens afterwards so the collection is not changed while it is being iterated.
        /// </summary>
        private static List<T> Iterate<T>(IReadOnlyList<T> statusEffect, ref List<T> result) where T : IStatusEffect
        {
            var count = statusEffect.Count;
            for (int i = 0; i < count; i++)
            {
                var effect = statusEffect[i];

                if (effect.Tick() == false)
                    result.Add(effect);
            }

            return result;
        }

        protected virtual void Update()
        {
            {
                // Lists come from ListPool and go back through ClearPush, so no list is allocated
                // per frame; each finished batch is detached before its list is returned.
                var effects = ListPool<IAttachableDamageSource>.Pop();
                Deattach(Iterate(AttachedDamageSources.Collection, ref effects));
                ListPool<IAttachableDamageSource>.ClearPush(effects);
            }
            {
                var effects = ListPool<DisallowStatusEffect>.Pop();
                Deattach(Iterate(DisallowStatusEffects.Collection, ref effects));
                ListPool<DisallowStatusEffect>.ClearPush(effects);
            }
            {
                var effects = ListPool<TypeStatusEffect>.Pop();
                Deattach(Iterate(TypeStatusEffects.Collection, ref effects));
                ListPool<TypeStatusEffect>.ClearPush(effects);
            }
            {
                var effects = ListPool<ShieldStatusEffect>.Pop();
                Deattach(Iterate(ShieldStatusEffects.Collection, ref effects));
                ListPool<ShieldStatusEffect>.ClearPush(effects);
            }
            {
                var effects = ListPool<CombatStatsStatusEffect>.Pop();
                Deattach(Iterate(CombatStatsStatusEffects[StatusEffectGroupType.BUFF], ref effects));
                // One pooled list serves both groups, so it is cleared after the BUFF pass;
                // otherwise BUFF effects would be detached a second time in the DEBUFF pass.
                effects.Clear();
                Deattach(Iterate(CombatStatsStatusEffects[StatusEffectGroupType.DEBUFF], ref effects));
                ListPool<CombatStatsStatusEffect>.ClearPush(effects);
            }

            // While any status type in the global regeneration flags is active, the cooldown is
            // restarted every frame, so it cannot run out until all such effects are gone.
            if (StatusEffectTypeProvider.HasAny(GlobalHealthRegenerationConfig.Flags))
            {
                ResetHealthRegBoostCooldown();
            }
        }

        /// <summary>
        /// Unlike DeattachAll, copies each collection into a pooled list first and detaches from
        /// the copy, so the live collections are never walked while they change; both CombatStats
        /// groups are merged into one list.
        /// </summary>
        public void ClearStatusEffects()
        {
            {
                var effects = ListPool<IAttachableDamageSource>.Pop();
                effects.AddRange(AttachedDamageSources.Collection);
                Deattach(effects);
                ListPool<IAttachableDamageSource>.ClearPush(effects);
            }
            {
                var effects = ListPool<DisallowStatusEffect>.Pop();
                effects.AddRange(DisallowStatusEffects.Collection);
                Deattach(effects);
                ListPool<DisallowStatusEffect>.ClearPush(effects);
            }
            {
                var effects = ListPool<TypeStatusEffect>.Pop();
                effects.AddRange(TypeStatusEffects.Collection);
                Deattach(effects);
                ListPool<TypeStatusEffect>.ClearPush(effects);
            }
            {
                var effects = ListPool<ShieldStatusEffect>.Pop();
                effects.AddRange(ShieldStatusEffects.Collection);
                Deattach(effects);
                ListPool<ShieldStatusEffect>.ClearPush(effects);
            }
            {
                var effects = ListPool<CombatStatsStatusEffect>.Pop();
                effects.AddRange(CombatStatsStatusEffects[StatusEffectGroupType.BUFF]);
                effects.AddRange(CombatStatsStatusEffects[StatusEffectGroupType.DEBUFF]);
                Deattach(effects);
                ListPool<CombatStatsStatusEffect>.ClearPush(effects);
            }
        }

        protected virtual void Awake()
        {
            // Every collection is created here rather than at declaration; attach, tick and clear
            // calls before Awake would hit null references.
            AttachedDamageSources = new RefreshableCollection<IAttachableDamageSource>();
            DisallowStatusEffects = new RefreshableCollection<DisallowStatusEffect>();
            TypeStatusEffects = new RefreshableCollection<TypeStatusEffect>();
            ShieldStatusEffects = new RefreshableCollection<ShieldStatusEffect>();
            CombatStatsStatusEffects = new RefreshableCollection<StatusEffectGroupType, CombatStatsStatusEffect>(StatusEffectGroupType.BUFF, StatusEffectGroupType.DEBUFF);
            m_triggerStatusEffects = new Dictionary<TriggerActionType, TriggerStatusEffect>();
        }
        protected virtual void OnEnable()
        {
            // The collider is fetched again on each enable, so it is the key for both the map
            // registration here and the removal in OnDisable.
            Collider = GetComponent<Collider>();

            // Registers this object and its receiving-affect list in static maps keyed by the
            // collider, so code holding the collider can look either one up.
            Map<Collider, BaseDamageable>.Add(Collider, this);
            Map<Collider, IReadOnlyList<BaseDamageAffect>>.Add(Collider, DamageAffects);

            m_statusEffectsData.RegisterDamageable(this);
        }
        protected virtual void OnDisable()
        {
            Map<Collider, BaseDamageable>.Remove(Collider);
            Map<Collider, IReadOnlyList<BaseDamageAffect>>.Remove(Collider);

            m_statusEffectsData.UnregisterDamageable(this);
        }

        private bool IsStatusEffectIgnored(StatusEffectType statusEffect)
        {
            if (IgnoredStatusEffects == 0) return false; // Most common situation 
            // True only when every bit of the type is set in the mask; with a mask of SLOW|FEAR,
            // SLOW is ignored but a value combining SLOW and DAZE is not.
            return (IgnoredStatusEffects & statusEffect) == statusEffect;
        }

        /// <summary>
        /// Returns true when the effect should be dropped.
        /// </summary>
        private bool CheckStatusEffectResistChance(StatusEffectType type) // True - ignore
        {
            // Without a character-logic entry for this object every roll fails, so such objects
            // drop every effect that goes through this check.
            if (!Map<BaseDamageable, BaseCharacterLogic>.TryGetValue(this, out var logic)) return true;
            var dataProvider = new CombatStatsDataProvider(logic.CombatStats);

            // UnityEngine.Random.value lies in [0, 1]; with a slow resist of 0.3 the effect is
            // dropped when the roll is below 0.3, about 30% of the time.
            float random = UnityEngine.Random.value;
            float statusEffectResist =
                type switch
                {
                    StatusEffectType.SLOW => dataProvider.GetSelfSlowResist(),
                    StatusEffectType.DAZE => dataProvider.GetSelfDazeResist(),
                    StatusEffectType.FEAR => dataProvider.GetSelfFearResist(),
                    StatusEffectType.VULNERABLE => dataProvider.GetSelfVulnerableResist(),
                    StatusEffectType.KNOCKBACK => dataProvider.GetSelfPushPullResist(),
                    StatusEffectType.PULL => dataProvider.GetSelfPushPullResist(),
                    _ => 0f,
                };
            return random < statusEffectResist;
        }
    }
}
