/*
 * Defines the skill model shared by active and passive skills. BaseSkill holds owner, targeting
 * and cooldown state. BaseSkill<T> adds a typed config, cooldown ticking and damage-handler
 * building. BaseSkillConfig is the database asset that creates skills and works out their damage
 * modifiers. BaseSkillLogic keeps skills in indexed slots. Adding to a slot creates the skill,
 * copies the logic's owner, masks and collaborators into it in Setup, stores config and skill
 * under the same index, and raises SkillsChanged. Removal destroys the skill first. The logic's
 * Update counts every cooldown down toward zero each frame.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Character;
using Oblelin.Game.General.UI;
using Oblelin.Game.Item;
using Game.Combat.Scripts.Base;
using Game.Combat.Scripts.Equipment;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using I2.Loc;
using I2.Loc.Game.Combat.Scripts.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Combat.Scripts.Skills.Base
{
    public abstract class BaseSkill : IDamageSource, IOwner
    {
        /// <summary>
        /// Level and Rarity are applied last to every damage handler this skill builds, through
        /// ApplyLevelRarity.
        /// </summary>
        public int Level { get; set; } = 1;
        public ItemRarity Rarity { get; set; } = ItemRarity.Common;

        /// <summary>
        /// Public setters with protected getters: BaseSkillLogic.Setup injects these, and only the
        /// skill itself reads them.
        /// </summary>
        public BaseWeaponLogic WeaponLogic { protected get; set; }
        public EnergyLimiterLogic EnergyLogic { protected get; set; }
        public virtual Animator Animator { get; set; }

        public TargetLogic TargetLogic { protected get; set; }
        public MapNullable<BaseCharacterLogic> Owner { get; set; }
        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }

        public float Cooldown { get; protected set; }
        /// <summary>
        /// Remaining time above zero means on cooldown; ResetCooldown starts the countdown from
        /// MaxCooldown.
        /// </summary>
        public bool IsCooldown => Cooldown > 0.0f;
        public virtual float EnergyCost => 0f;

        public abstract float MaxCooldown { get; }

        public abstract BaseSkillConfig BaseConfig { get; }

        protected BaseSkill()
        {
        }

        public abstract bool CanExecute();

        public abstract void AfterCreated();
        public abstract void Init();

        public abstract bool Execute();
        public abstract void Update(float deltaTime);

        public abstract void ResetCooldown();
        public abstract void ReduceCooldown(float percent);
        public abstract void ReduceEnergy();

        public abstract DamageHandler GetSkillDamageHandler();
        public abstract void Destroy();
    }

    public abstract class BaseSkill<T> : BaseSkill where T : BaseSkillConfig
    {
        public T Config { get; }

        public override BaseSkillConfig BaseConfig => Config;

        public BaseSkill(T config)
        {
            Config = config;
        }

        public override void AfterCreated() { }

        public override void Init() { }

        public override void Destroy() { }

        public override void Update(float deltaTime)
        {
            // Counts down only while on cooldown. The clamp turns an overshooting frame into
            // exactly 0. It also trims the remaining time if MaxCooldown has shrunk, for example
            // after the owner's reduction stat rose.
            if (IsCooldown)
            {
                Cooldown -= deltaTime;
                Cooldown = Mathf.Clamp(Cooldown, 0.0f, MaxCooldown);
            }
        }

        public override float MaxCooldown
        {
            get
            {
                // Without an owner there is no reduction. The factor is clamped to 0..1: a
                // Cooldown of 10 with a 0.25 reduction gives 7.5, a 1.2 reduction gives 0, and a
                // -0.5 reduction clamps to 1, giving 10.
                var reduction = Owner.IsNull() ? 1.0f : 1.0f - Owner.Value.CombatStats.SkillCooldownReduction;
                return Config.Cooldown * Mathf.Clamp(reduction, 0f, 1f);
            }
        }

        public override void ResetCooldown()
        {
            Cooldown = MaxCooldown;
        }

        public override void ReduceCooldown(float percent)
        {
            if (!IsCooldown)
                return;

            // percent is a fraction of MaxCooldown. With a max of 8 and percent 0.25, 2 s are
            // removed: 5 s left becomes 3, and 1 s left clamps to 0.
            Cooldown -= MaxCooldown * percent;
            Cooldown = Mathf.Clamp(Cooldown, 0.0f, MaxCooldown);
        }

        public override DamageHandler GetSkillDamageHandler()
        {
            // The config builds the owner-based handler first, and this skill's level and rarity
            // are applied on top.
            return Config
                .GetSkillDamageHandler(Owner)
                .ApplyLevelRarity(Level, Rarity);
        }

        /// <summary>
        /// Same as the overload above, but uses the given category instead of the config's own.
        /// </summary>
        public DamageHandler GetSkillDamageHandler(SkillCategory category)
        {
            return Config
                .GetSkillDamageHandler(Owner, category)
                .ApplyLevelRarity(Level, Rarity);
        }

        protected float GetSkillPowerUpBonus()
        {
            // Always 0 for general skills; otherwise the owner's stat is named by
            // PowerUpBonusStat.
            return Config.GetSkillPowerUpBonus(Owner);
        }
    }

    public abstract class BaseSkillConfig : DatabaseObject, ILocalizedDescription<CharacterAttributesComponent?>
    {
        [SerializeField] private LocalizedString m_name;
        [SerializeField] private LocalizedString m_description;
        [SerializeField] private Sprite m_icon;
        [SerializeField] private UiDataCollection m_uiData;
        [SerializeField] private float m_cooldown;
        [SerializeField] private SkillAttribute m_skillAttribute;
        [SerializeField] private StatKey m_powerUpBonusStat;
        [SerializeField] private SkillCategory m_skillCategory;

        public string Name => m_name;
        public string Description => m_description;
        public float Cooldown => m_cooldown;
        public Sprite Icon => m_icon;
        public UiDataCollection UiData => m_uiData;
        public SkillAttribute SkillAttribute => m_skillAttribute;
        public StatKey PowerUpBonusStat => m_powerUpBonusStat;
        public SkillCategory SkillCategory => m_skillCategory;
        /// <summary>
        /// A skill counts as general when its attribute is None. General skills skip the power-up
        /// bonus, the attribute multiplier and the category step.
        /// </summary>
        public bool IsGeneralSkill => m_skillAttribute == SkillAttribute.None;
        /// <summary>
        /// Looked up in the static map on every access, keyed by the config's skill attribute.
        /// </summary>
        public CharacterAttribute CharacterAttribute => SkillToCharacterAttributeMap.Map[m_skillAttribute];

        public abstract BaseSkill Create();

        public virtual string GetLocalizedDescription(CharacterAttributesComponent? paramProvider)
        {
            // Returns the raw localized text and ignores paramProvider; overrides can fill in
            // values from it.
            return m_description.GetRawString();
        }

        public float GetSkillPowerUpBonus(MapNullable<BaseCharacterLogic> owner)
        {
            if (IsGeneralSkill)
                return 0f;
            // Non-general skills read owner.Value, so they need an owner present.
            return owner.Value.CombatStats[PowerUpBonusStat];
        }

        public DamageHandler GetSkillDamageHandler(MapNullable<BaseCharacterLogic> owner)
        {
            return GetSkillDamageHandler(owner, SkillCategory);
        }

        public DamageHandler GetSkillDamageHandler(MapNullable<BaseCharacterLogic> owner, SkillCategory category)
        {
            // The owner's handler is the starting point. For attribute skills, the steps apply in
            // order: power-up bonus, attribute multiplier, then category.
            var handler = owner.Value.GetDamageHandler();
            if (IsGeneralSkill) // universal skills already receive bonuses from powerups
                return handler;

            return handler
                .ApplySkillPowerUpBonus(GetSkillPowerUpBonus(owner))
                .ApplyAttributeSkillPowerMultiplier(CharacterAttribute)
                .ApplySkillCategory(category);
        }

        public void RegisterBonus(Dictionary<StatKey, List<BaseSkillConfig>> skillsUnderBonus)
        {
            // Groups configs by their bonus stat and creates a list the first time a stat is seen.
            // Registering the same config twice adds it twice.
            var statKey = PowerUpBonusStat;
            if (skillsUnderBonus.TryGetValue(statKey, out var list))
                list.Add(this);
            else
                skillsUnderBonus[statKey] = new List<BaseSkillConfig> {this};
        }
    }

    public abstract class BaseSkillLogic<T> : BaseTargetingLogic, ISkillLogic<T>, IConfigCollection<T> where T : BaseSkillConfig
    {
        /// <summary>
        /// Skills and Configs share slot indexes; Add and RemoveAt change both, keeping them in
        /// step.
        /// </summary>
        protected IndexedCollection<BaseSkill> Skills { get; } = new();
        protected IDictionary<int, T> Configs { get; } = new Dictionary<int, T>();

        public EnergyLimiterLogic EnergyLogic { protected get; set; }
        public TargetLogic TargetLogic { protected get; set; }
        public BaseWeaponLogic WeaponLogic { protected get; set; }
        public Animator Animator { protected get; set; }

        /// <summary>
        /// Raised with the slot index after a skill is stored and again after one is removed.
        /// </summary>
        public event Action<int> SkillsChanged;

        public System.Collections.Generic.IReadOnlyList<BaseSkill> GetSkills() => Skills.Values;

        public void OnDestroy()
        {
            // The keys are copied to a list first, because RemoveAt changes the collection being
            // enumerated.
            var keys = Skills.Map.Keys.ToList();
            foreach (var index in keys)
            {
                RemoveAt(index);
            }
        }

        protected virtual void Update()
        {
            var deltaTime = Time.deltaTime;
            // Walks the skills by position in Values, passing the same frame time to each.
            for (var i = 0; i < Skills.Count; i++)
            {
                var skill = Skills.Values[i];
                skill.Update(deltaTime);
            }
        }

        public BaseSkill Get(int index)
        {
            return Skills[index];
        }

        public virtual void Replace(int index, T config)
        {
            // A replace raises SkillsChanged twice for the slot: once for the removal and once for
            // the new skill.
            RemoveAt(index);
            Add(index, config);
        }

        public bool Contains(int index)
        {
            return Skills.ContainsKey(index);
        }

        public bool TryGet(int index, out BaseSkill skill, out T config)
        {
            // Non-short-circuit & ensures both out values are always assigned; the result is true
            // only when the slot holds both a skill and a config.
            return Skills.TryGetValue(index, out skill) & Configs.TryGetValue(index, out config);
        }

        public virtual void Add(T[] configs)
        {
            // Configs fill slots 0..n-1 in array order, so these slots must not already be in use.
            var numConfigs = configs.Length;
            for (var i = 0; i < numConfigs; ++i)
            {
                var config = configs[i];
                Add(i, config);
            }
        }

        public virtual void Add(int index, T config)
        {
            BaseSkill skill = config.Create();
            Add(index, skill, config);
        }

        public abstract bool InputUpdate();

        public virtual void Add(int index, BaseSkill skill, T config)
        {
            // Setup runs before the skill is stored, so SkillsChanged listeners see it fully
            // wired. Configs.Add throws for an occupied slot after Setup has already run on the
            // new skill.
            Setup(skill);
            Configs.Add(index, config);
            Skills.Add(index, skill);
            SkillsChanged?.Invoke(index);
        }

        protected virtual void Setup(BaseSkill skill)
        {
            // These values are copied at setup; changing them on the logic later does not reach
            // skills that are already added.
            skill.Owner = OwnerNullable;
            skill.LayerMask = LayerMask;
            skill.TargetMask = TargetBitMask;
            skill.WeaponLogic = WeaponLogic;
            skill.Animator = Animator;
            skill.EnergyLogic = EnergyLogic;
            skill.TargetLogic = TargetLogic;
        }

        public virtual void RemoveAt(int index)
        {
            // The skill is destroyed before its slot is cleared, and listeners are told only after
            // the slot is empty.
            Skills[index].Destroy();
            Configs.Remove(index);
            Skills.Remove(index);
            SkillsChanged?.Invoke(index);
        }

        public virtual void RemoveAll()
        {
            // Same as OnDestroy: removes every slot through RemoveAt, working from a copied key
            // list.
            var keys = Skills.Map.Keys.ToList();
            foreach (var index in keys)
            {
                RemoveAt(index);
            }
        }
    }
}
