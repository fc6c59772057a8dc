/*
 * Sets up an ECS-backed AI character once its entity exists. Setup picks the class config from the
 * entity's class, spends attribute points by level, and derives combat stats and health from them.
 * It then arms and enables the weapon and subscribes to damage, death and status-effect events.
 * Confusion swaps the active weapon's masks, while stun, fear and knockback compete for the single
 * slot exposed as CurrentStatusEffect. Setup also registers the character with the combat manager
 * and in two shared maps, and OnDeath and OnDestroy undo those registrations.
 */
#nullable disable
namespace Oblelin.Game.AI
{
  using System.Collections;
  using System.Collections.Generic;
  using Oblelin.Game.Character;
  using global::Game.General.Scripts.RandomUtils;
  using global::Game.AI.Scripts;
  using global::Game.Character.Scripts.Level;
  using global::Game.Character.Scripts.Settings.Base;
  using global::Game.Combat.Scripts.Weapons_New;
  using global::Game.Combat.Scripts.Weapons_New.Weapons;
  using global::Game.Combat.Scripts.Weapons_New.StatusEffects;
  using global::Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
  using global::General.DataStructures;
  using global::Game.General.Scripts.Player.Base;
  using Oblelin;
  using Oblelin.Engine;
  using Oblelin.Engine.Events;
  using Oblelin.Engine.GeneralECS.Common;
  using Unity.Entities;
  using UnityEngine;

  [SelectionBase]
  public abstract class AICharacterLogic : BaseCharacterLogic<AIInputLogic, AICharacterConfig>
  {
    [SerializeField]
    protected Animator m_animator;

    [SerializeField]
    bool m_isBoss;

    [SerializeField]
    bool m_isChampion;

    [SerializeField]
    protected SteeringLogic m_steeringLogic;

    [SerializeField]
    protected BaseWeaponLogic m_weaponLogic;

    [SerializeField]
    protected DamageableSearch m_damageableSearch;

    [SerializeField]
    protected Collider m_collider;

    [SerializeField]
    protected LootSpawnerLogic m_lootSpawnerLogic;

    protected ThreatManager m_threatManager;

    public AICharacterClass CharacterClass { get; private set; }

    public AICharacterEntityConfig EntityConfig { get; private set; }

    public bool IsBoss => m_isBoss;

    public bool IsChampion => m_isChampion;

    public bool AutoEnableAI { get; set; } = true;

    public Animator Animator => m_animator;

    /// <summary>
    /// Read live from the damageable's status flags rather than from the confusion events handled
    /// below, so it is true whenever the CONFUSION bit is set.
    /// </summary>
    public bool Confused => Damageable.StatusEffectTypeProvider.HasFlag(StatusEffectType.CONFUSION);

    /// <summary>
    /// Reads and writes go straight to the entity's component; DistributeAttributes reads it,
    /// changes the result and assigns it back so the entity holds the new values.
    /// </summary>
    public CharacterAttributesComponent AttributeData
    {
      get => ECS.Get<CharacterAttributesComponent>(this.CharacterEntity);
      set => ECS.Set(this.CharacterEntity, value);
    }

    public AICombatSettingsComponent CombatSettings
    {
      get => ECS.Get<AICombatSettingsComponent>(this.CharacterEntity);
      private set => ECS.Set(this.CharacterEntity, value);
    }

    /// <summary>
    /// One list per custom-handled type, keyed in Setup with KNOCKBACK, STUN and FEAR;
    /// OnStatusDeattached promotes the most recently added entry from these lists when the current
    /// effect ends.
    /// </summary>
    private Dictionary<StatusEffectType, List<IStatusEffect>> ActiveStatusEffects =
      new Dictionary<StatusEffectType, List<IStatusEffect>>();

    public override BaseSettingsConfig SettingsConfig => Config.SettingsConfig;

    public StatusEffectType CurrentStatusEffectType { get; private set; }

    public IStatusEffect CurrentStatusEffect { get; private set; }

    public DamageableSearch DamageableSearch => m_damageableSearch;

    public ThreatManager ThreatManager => m_threatManager;

    /// <summary>
    /// Effects whose type lies inside this mask compete for the single CurrentStatusEffect slot;
    /// apart from confusion, other types are ignored by this class.
    /// </summary>
    const StatusEffectType CUSTOM_HANDLED_STATUS_EFFECT = StatusEffectType.KNOCKBACK | StatusEffectType.STUN |
                                                                                      StatusEffectType.FEAR;

    /// <summary>
    /// Each override mask lists the current types an incoming effect of that kind may replace:
    /// knockback only replaces NONE, fear replaces knockback or fear, and stun replaces all three,
    /// which ranks stun over fear over knockback.
    /// </summary>
    const StatusEffectType KNOCKBACK_OVERRIDE = StatusEffectType.NONE;

    const StatusEffectType FEAR_OVERRIDE = StatusEffectType.KNOCKBACK | StatusEffectType.FEAR;

    const StatusEffectType STUN_OVERRIDE = StatusEffectType.KNOCKBACK | StatusEffectType.STUN |
                                                                        StatusEffectType.FEAR;

    /// <summary>
    /// True only for a non-NONE type whose bits all lie inside CUSTOM_HANDLED_STATUS_EFFECT: STUN
    /// passes, while STUN combined with CONFUSION fails because the AND drops the CONFUSION bit.
    /// </summary>
    private static bool IsCustomHandledStatusEffect(StatusEffectType statusEffectType) =>
      statusEffectType != StatusEffectType.NONE && (statusEffectType & CUSTOM_HANDLED_STATUS_EFFECT) == statusEffectType;

    protected override void Update()
    {
      base.Update();
    }

    /// <summary>
    /// Order matters: Config must be chosen before anything reads it, and DistributeAttributes must
    /// set LevelData.Level before the weapon loop copies that level into each weapon.
    /// </summary>
    protected override void Setup()
    {
      CharacterClass = ECS.Get<AICharacterClassComponent>(CharacterEntity).CharacterClass;

      EntityConfig = ECS.GetConfig<AICharacterEntityConfig>(CharacterEntity);
      // The class enum value is used as an array index, so ClassConfigs needs an entry at every
      // class value this entity can carry.
      Config = EntityConfig.ClassConfigs[(int)CharacterClass];

      m_threatManager = GetComponent<ThreatManager>();

      Damageable.DeathEvent += OnDeath;
      Damageable.DamageEvent += OnDamage;
      Damageable.TargetMask = Config.SettingsConfig.OwnTargetBitMask;

      // The level data is cloned so that setting Level on it in DistributeAttributes works on this
      // character's own object rather than on Config.LevelDataConfig.LevelData.
      LevelData = (BaseLevelData)Config.LevelDataConfig.LevelData.Clone();

      DistributeAttributes();

      m_weaponLogic.TargetBitMask = Config.SettingsConfig.DamageBitMask;
      m_weaponLogic.LayerMask = Config.SettingsConfig.DamageLayerMask;
      m_weaponLogic.Owner = this;

      m_weaponLogic.Add(Config.EquipmentConfig.WeaponConfigs);

      // Each index is checked with TryGetWeapon, and only the weapons it returns receive the
      // character's level and the config's weapon rarity.
      for (var i = 0; i < Config.EquipmentConfig.WeaponConfigs.Length; i++)
      {
        if (m_weaponLogic.TryGetWeapon(i, out var weapon))
        {
          weapon.Level = LevelData.Level;
          weapon.Rarity = Config.SettingsConfig.WeaponRarity;
        }
      }

      m_weaponLogic.Enable();

      Damageable.AttachedTriggerStatusEffectEvent += OnStatusEffectAttached;
      // The three lists must exist before any status event arrives, since both handlers index
      // ActiveStatusEffects directly and would throw on a missing key.
      ActiveStatusEffects.Add(StatusEffectType.KNOCKBACK, new List<IStatusEffect>());
      ActiveStatusEffects.Add(StatusEffectType.STUN, new List<IStatusEffect>());
      ActiveStatusEffects.Add(StatusEffectType.FEAR, new List<IStatusEffect>());

      EventBus.WithContext(Damageable).AddListener<BaseStatusEffectEventArgs>(
        StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnStatusAttached);
      EventBus.WithContext(Damageable).AddListener<BaseStatusEffectEventArgs>(
        StatusEffectEvents.STATUS_EFFECT_DEATTACHED, OnStatusDeattached);

      MonoSingleton<CombatManager>.Instance?.EnterCombat(this);

      EventBus.Dispatch(CharacterEvents.READY, this as BaseCharacterLogic);

      // Both map entries are removed again in OnDestroy; the new set is where the confusion
      // handlers add and remove this character's own Damageable.
      Map<Collider, ThreatManager>.Add(m_collider, m_threatManager);

      Map<BaseCharacterLogic, HashSet<BaseDamageable>>.Add(this, new HashSet<BaseDamageable>());
    }

    private void OnStatusAttached(BaseStatusEffectEventArgs evt)
    {
      // Confusion points only the active weapon at the confusion masks from the settings config
      // and adds this character's own damageable to its set; OnStatusDeattached restores the
      // normal masks and removes it.
      if (evt.StatusEffectType == StatusEffectType.CONFUSION)
      {
        m_weaponLogic.ActiveWeapon.LayerMask = Config.SettingsConfig.ConfusionDamageLayerMask;
        m_weaponLogic.ActiveWeapon.TargetMask = Config.SettingsConfig.ConfusionDamageBitMask;

        Map<BaseCharacterLogic, HashSet<BaseDamageable>>.Get(this).Add(Damageable);

        EventBus.WithContext(gameObject).Dispatch(AICharacterEvents.ON_CONFUSION, true);
      }
      else if (IsCustomHandledStatusEffect(evt.StatusEffectType))
      {
        // Example: with FEAR current, an incoming STUN gives STUN_OVERRIDE & FEAR == FEAR, so stun
        // takes over; with STUN current, an incoming FEAR gives FEAR_OVERRIDE & STUN, which lacks
        // the STUN bit, so fear only goes into its list.
        switch (evt.StatusEffectType)
        {
          case StatusEffectType.STUN:
            if ((STUN_OVERRIDE & CurrentStatusEffectType) == CurrentStatusEffectType)
              SetCurrentStatusEffect(evt);

            break;
          case StatusEffectType.KNOCKBACK:
            if ((KNOCKBACK_OVERRIDE & CurrentStatusEffectType) == CurrentStatusEffectType)
              SetCurrentStatusEffect(evt);

            break;
          case StatusEffectType.FEAR:
            if ((FEAR_OVERRIDE & CurrentStatusEffectType) == CurrentStatusEffectType)
              SetCurrentStatusEffect(evt);

            break;
        }

        // The effect is listed whether or not it became current, so each list records its type's
        // effects in arrival order.
        ActiveStatusEffects[evt.StatusEffectType].Add(evt.StatusEffect);
      }
    }

    void SetCurrentStatusEffect(BaseStatusEffectEventArgs evt)
    {
      CurrentStatusEffectType = evt.StatusEffectType;
      CurrentStatusEffect = evt.StatusEffect;
    }

    void OnStatusDeattached(BaseStatusEffectEventArgs evt)
    {
      if (evt.StatusEffectType == StatusEffectType.CONFUSION)
      {
        m_weaponLogic.ActiveWeapon.LayerMask = Config.SettingsConfig.DamageLayerMask;
        m_weaponLogic.ActiveWeapon.TargetMask = Config.SettingsConfig.DamageBitMask;

        Map<BaseCharacterLogic, HashSet<BaseDamageable>>.Get(this).Remove(Damageable);

        EventBus.WithContext(gameObject).Dispatch(AICharacterEvents.ON_CONFUSION, false);
      }
      else if (IsCustomHandledStatusEffect(evt.StatusEffectType))
      {
        // Removal comes first so the ending effect cannot be promoted again below.
        ActiveStatusEffects[evt.StatusEffectType].Remove(evt.StatusEffect);

        // When the current effect ends, the next one is taken from the lists in stun, fear,
        // knockback order; with all three empty the slot is cleared to NONE.
        if (evt.StatusEffect == CurrentStatusEffect)
        {
          if (GetNextStatusEffect(StatusEffectType.STUN))
            return;

          if (GetNextStatusEffect(StatusEffectType.FEAR))
            return;

          if (GetNextStatusEffect(StatusEffectType.KNOCKBACK))
            return;

          CurrentStatusEffect = null;
          CurrentStatusEffectType = StatusEffectType.NONE;
        }
      }
    }

    /// <summary>
    /// Promotes the most recently added effect of the given type and takes it out of its list,
    /// returning false on an empty list so the caller can try the next type.
    /// </summary>
    bool GetNextStatusEffect(StatusEffectType statusEffectType)
    {
      var list = ActiveStatusEffects[statusEffectType];

      if (list.Count > 0)
      {
        var index = list.Count - 1;
        CurrentStatusEffect = list[index];
        CurrentStatusEffectType = statusEffectType;
        list.RemoveAt(index);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Example: level 4 with 3 attribute points per level gives 12 points, which are split across
    /// attributes by the distribution weights and added on top of the entity's existing values.
    /// </summary>
    void DistributeAttributes()
    {
      // The level comes from the entity's LevelComponent and overwrites whatever level the cloned
      // level data held.
      var level = ECS.Get<Game.Building.LevelComponent>(CharacterEntity).Level;
      LevelData.Level = level;

      // A separate copy of the config's level data supplies AttributePointsPerLevel.
      var levelData = new BaseLevelData(Config.LevelDataConfig.LevelData);

      var points = level * levelData.AttributePointsPerLevel;
      var attributes =
        RandomUtils<CharacterAttribute>.GetDistribution(Config.DistributionConfig.Weights, points);

      var characterAttributes = AttributeData;

      foreach (var attribute in attributes)
        characterAttributes.Set(attribute.Key, characterAttributes.Get(attribute.Key) + attribute.Value);

      AttributeData = characterAttributes;

      // Weapon stats come only from the first configured weapon, with both its Stats and BaseStats
      // scaled by level and the settings' weapon rarity; with no weapons configured they stay a
      // default component.
      var weaponCombatStats = new CombatStatsComponent();

      if (Config.EquipmentConfig.WeaponConfigs.Length > 0)
      {
        var firstWeaponConfig = Config.EquipmentConfig.WeaponConfigs[0];
        weaponCombatStats.Add(firstWeaponConfig.Stats, level, Config.SettingsConfig.WeaponRarity);
        weaponCombatStats.Add(firstWeaponConfig.BaseStats, level, Config.SettingsConfig.WeaponRarity);
      }

      InitialCombatStats = new CombatStatsComponent(Config.CombatStatsConfig.CombatStatsComponent);
      // Attributes are applied with the weapon stats passed in before those weapon stats are
      // added, and CombatStats then starts as a separate instance built from the result.
      InitialCombatStats.ApplyAttributeData(in characterAttributes, weaponCombatStats);
      InitialCombatStats.Add(weaponCombatStats);

      CombatStats = new CombatStatsComponent(InitialCombatStats);
      var combatStatsProvider = new CombatStatsDataProvider(CombatStats);

      // Health starts full: current and maximum both take the HP derived from the fresh
      // CombatStats.
      HealthLogic.Value = combatStatsProvider.GetHP();
      HealthLogic.MaxValue = combatStatsProvider.GetHP();
    }

    /// <summary>
    /// Only triggers whose action is KNOCKBACK are handled here: the activation is broadcast, is
    /// also dispatched to the effect owner's context when there is an owner, and a coroutine then
    /// drives the knockback.
    /// </summary>
    void OnStatusEffectAttached(TriggerStatusEffect statusEffect, IDamageSource damageSource)
    {
      if (statusEffect.ActionType == TriggerActionType.KNOCKBACK)
      {
        var statusEffectEvent = new BaseStatusEffectEventArgs()
        {
          BaseDamageable = Damageable,
          StatusEffect = statusEffect,
          StatusEffectType = statusEffect.Config.StatusEffectType,
          StatusEffectGroupType = statusEffect.Config.GroupType
        };

        EventBus.Broadcast(StatusEffectEvents.STATUS_EFFECT_ACTIVATED, statusEffectEvent, Damageable);

        if (!statusEffect.Owner.IsNull())
          EventBus.WithContext(statusEffect.Owner).Dispatch(StatusEffectEvents.STATUS_EFFECT_ACTIVATED,
            statusEffectEvent);

        StartCoroutine(TickKnockback(statusEffect));
      }
    }

    /// <summary>
    /// Calls Tick once per physics step until it returns false, then detaches the effect from the
    /// damageable.
    /// </summary>
    IEnumerator TickKnockback(TriggerStatusEffect statusEffect)
    {
      while (statusEffect.Tick())
        yield return new WaitForFixedUpdate();

      Damageable.Deattach(statusEffect);
    }

    /// <summary>
    /// Undoes Setup's listeners and map entries. A character destroyed while not dead raises
    /// CharacterEvents.DEATH and leaves combat here, whereas a dead one did both in OnDeath.
    /// </summary>
    protected override void OnDestroy()
    {
      base.OnDestroy();

      EventBus.WithContext(Damageable).RemoveListener<BaseStatusEffectEventArgs>(
        StatusEffectEvents.STATUS_EFFECT_ACTIVATED, OnStatusAttached);
      EventBus.WithContext(Damageable).RemoveListener<BaseStatusEffectEventArgs>(
        StatusEffectEvents.STATUS_EFFECT_DEATTACHED,
        OnStatusDeattached);

      Damageable.DeathEvent -= OnDeath;
      Damageable.DamageEvent -= OnDamage;
      Damageable.AttachedTriggerStatusEffectEvent -= OnStatusEffectAttached;

      if (!Damageable.IsDead)
        EventBus.Dispatch(CharacterEvents.DEATH, this as BaseCharacterLogic);

      if (!Damageable.IsDead)
      {
        MonoSingleton<CombatManager>.Instance?.LeaveCombat(this);
      }

      Map<BaseCharacterLogic, HashSet<BaseDamageable>>.Remove(this);

      Map<Collider, ThreatManager>.Remove(m_collider);
    }

    /// <summary>
    /// Places the GameObject at the zone object's stored pose when the entity has one, otherwise at
    /// its Translation and Rotation components, then takes the current CombatStats as the initial
    /// stats.
    /// </summary>
    public override void Init(EntityManager entityManager, Entity entity)
    {
      base.Init(entityManager, entity);

      if (entityManager.HasComponent<Oblelin.Localization.Zone.CreatedZoneObjectComponent>(entity))
      {
        var zoneObjectComponent = entityManager.GetComponentData<Oblelin.Localization.Zone.CreatedZoneObjectComponent>(entity);
        transform.position = zoneObjectComponent.Position;
        transform.rotation = zoneObjectComponent.Rotation;
      }
      else
      {
        var translationComponent = entityManager.GetComponentData<Unity.Transforms.Translation>(entity);
        var rotationComponent = entityManager.GetComponentData<Unity.Transforms.Rotation>(entity);
        transform.position = translationComponent.Value;
        transform.rotation = rotationComponent.Value;
      }

      InitialCombatStats = CombatStats;
    }

    public abstract void EnableAI();

    public abstract void DisableAI();

    /// <summary>
    /// The creature death event carries the entity's unique id, or UniqueId.Empty when it has none,
    /// together with the config. The main collider and every child DamageAffectProxy collider are
    /// then disabled so they no longer take part in collisions.
    /// </summary>
    protected virtual void OnDeath()
    {
      EventBus.Dispatch(CharacterEvents.DEATH, this as BaseCharacterLogic);
      EventBus.Dispatch(CreatureEvents.DEATH, new AICharacterDeathData(
        ECS.Has<UniqueIdComponent>(CharacterEntity) ? ECS.Get<UniqueIdComponent>(CharacterEntity).Value : UniqueId.Empty, Config));

      MonoSingleton<CombatManager>.Instance?.LeaveCombat(this);

      m_collider.enabled = false;

      var affectProxies = GetComponentsInChildren<DamageAffectProxy>();

      foreach (var proxy in affectProxies)
        proxy.Collider.enabled = false;

      m_lootSpawnerLogic?.DropLoot();

      Singleton<Oblelin.Game.Handbook.HandbookManager>.Instance.UnlockHandbookCreatureEntry(Config.Archetype);
    }

    protected virtual void OnDamage(float damage, IDamageSource source)
    {
    }

    /// <summary>
    /// Starts from the base handler, then layers this character's attributes and finally its level
    /// and weapon rarity onto it.
    /// </summary>
    public override DamageHandler GetDamageHandler()
    {
      var damageHandler = base.GetDamageHandler();
      var attributes = AttributeData;
      return damageHandler.ApplyAttributes(in attributes)
        .ApplyLevelRarity(LevelData.Level, Config.SettingsConfig.WeaponRarity);
    }

    public virtual void ResetTarget()
    {
    }
  }
}
