/*
 * Carries every input and intermediate value of one damage calculation in a single value: the
 * attacker and target stats, source, hit point, damage and damage types, bonuses, multipliers,
 * critical settings, attribute formula, status effect grouping, and item level and rarity.
 * GetDefault fills it with neutral starting values. Multipliers, weapon type bonus and level start
 * at 1 and rarity at Common, while other numbers, flags and enums keep their zero defaults.
 */
using System.Collections.Generic;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.Damages;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    /// <summary>
    /// As a struct it is copied on each assignment and call, so a callee's property changes don't
    /// reach the caller unless it is passed by ref or returned.
    /// </summary>
    public struct DamageDataset
    {
        public DamageStats DamageStats { get; set; }
        public DamageStats TargetDamageStats { get; set; }
        public CharacterAttributesComponent CharacterAttributes { get; set; }
        public int CharacterLevel { get; set; }
        public IReadOnlyList<BaseDamageAffect> DealingDamageAffects { get; set; }
        public IDamageSource Source { get; set; }
        public bool IsDotDamageMultiplierApplied { get; set; }
        public Vector3 HitPoint { get; set; }
        public BaseDamageable Damageable { get; set; }
        public ExplosionData ExplosionData { get; set; }
        public bool IsIgnored { get; set; }
        public float Damage { get; set; }
        public DamageType DamageType { get; set; }
        public WeaponType WeaponType { get; set; }
        public float DamageTypeBonus { get; set; }
        public float FinalDamage { get; set; }
        public DamageType FinalDamageType { get; set; }
        public bool IsPrimaryAttack { get; set; }
        public float HealthBeforeDamage { get; set; }
        public float Multiplier { get; set; }
        public float FormulaMultiplier { get; set; }
        public float WeaponTypeBonus { get; set; }
        public bool EnableArmorPiercing { get; set; }
        public bool CanCritical { get; set; }
        public float CriticalChance { get; set; }
        public float CriticalMultiplier { get; set; }
        public CharacterAttribute Attribute { get; set; }
        public float SkillAttributeBonus { get; set; }
        public float SkillCategoryAttributeBonus { get; set; }
        public float AttributeMultiplier { get; set; }
        public float SkillCategoryMultiplier { get; set; }
        public BaseFormula AttributeFormula { get; set; }
        public StatusEffectType StatusEffectType { get; set; }
        public StatusEffectGroupType StatusEffectGroupType { get; set; }
        public float StatusEffectGroupTypeBonus { get; set; }
        public int Level { get; set; }
        public ItemRarity Rarity { get; set; }

        /// <summary>
        /// Built once. Copies of DEFAULT share the same DealingDamageAffects list, because copying
        /// the struct copies only the reference, so call GetDefault when a separate list is needed.
        /// </summary>
        public static readonly DamageDataset DEFAULT = GetDefault();

        public static DamageDataset GetDefault()
        {
            // Fills multiplicative fields with 1 so that multiplying them leaves the damage
            // unchanged until a step sets them.
            return new DamageDataset
            {
                DamageStats = new DamageStats().ApplyDefault(),
                TargetDamageStats = new DamageStats(),
                DealingDamageAffects = new List<BaseDamageAffect>(),
                AttributeFormula = new FormulaReturnsOne(),
                Multiplier = 1,
                FormulaMultiplier = 1,
                WeaponTypeBonus = 1,
                CriticalMultiplier = 1,
                AttributeMultiplier = 1,
                SkillCategoryMultiplier = 1,
                Level = 1,
                Rarity = ItemRarity.Common
            };
        }
    }
}
