/*
 * Builds and evaluates one damage, heal or duration value through a fluent chain. Each Apply
 * method writes into a single DamageDataset and returns the same handler, and a Calculate method
 * then combines the stored values into FinalDamage. Call order matters: several Apply methods read
 * DamageStats, Level or Rarity already stored, and many fields are accumulated with += or *=
 * rather than set. Per-hit behaviour such as critical rolls, morale and armor piercing lives in
 * swappable delegates. Handlers come from ObjectPool, and Reset restores the defaults for reuse.
 * Damage affects receive the handler and can change it while it is being calculated.
 */
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Unity.Mathematics;
using UnityEngine;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.RandomUtils;
using Game.General.Scripts.Player.Base;
using Game.Combat.Scripts.Equipment;
using System.Collections.Generic;
using Sirenix.Serialization;
using System;
using Game.Combat.Scripts.Weapons_New.Damages;
using Oblelin.Game.Item;
using Game.AI.Scripts;
using General.DataStructures;

namespace Game.Combat.Scripts.Weapons_New
{
	public class DamageHandler
	{
		private DamageDataset m_data;
		/// <summary>
		/// One instance shared by every handler; each GetDamageEventArgs call overwrites it, so
		/// callers must read it before the next call.
		/// </summary>
		private static readonly BaseDamageEventArgs DAMAGE_EVENT_ARGS = new BaseDamageEventArgs();
		/// <summary>
		/// Static strategy delegates shared by all handlers, chosen per instance so CalculateDamage
		/// needs no flags for criticals or morale.
		/// </summary>
		private static Func<DamageDataset, bool> GetDisabledCritical { get; } = (data) => { return false; };
		private static Func<DamageDataset, bool> GetEnabledCritical { get; } = (data) => { return RandomExecuteUtils.ShouldExecute(data.CriticalChance); };
		private static Func<DamageDataset, float> GetDisabledMorale { get; } = (data) => { return 0; };
		private static Func<DamageDataset, float> GetEnabledMorale { get; } = (data) => { return data.DamageStats.MoraleAllSkillsPowerMultiplier; };
		private static Func<DamageDataset, float> GetDefaultArmorPiercingFunc { get; } = (data) => { return data.DamageStats.ArmorPiercing; };

		private Func<DamageDataset, bool> m_determineCritical;
		private Func<DamageDataset, float> m_attributeMultiplierMoraleBonus;
		/// <summary>
		/// Only consulted when EnableArmorPiercing is set, which ApplyWeaponType does; replace it
		/// to supply a different piercing fraction for this hit.
		/// </summary>
		public Func<DamageDataset, float> GetArmorPiercing { get; set; }


		/// <summary>
		/// Holds the last Calculate result, including any changes made by final damage affects.
		/// </summary>
		public float Damage { get => m_data.FinalDamage; }
		public DamageType DamageType { get => m_data.FinalDamageType; }
		public WeaponType WeaponType => m_data.WeaponType;
		public float OriginalDamage => m_data.Damage;
		public DamageType OriginalDamageType => m_data.DamageType;
		public IDamageSource DamageSource => m_data.Source;
		public Vector3 HitPoint => m_data.HitPoint;
		public BaseDamageable Damageable => m_data.Damageable;
		public ExplosionData ExplosionData => m_data.ExplosionData;
		public int Level => m_data.Level;
		public ItemRarity Rarity => m_data.Rarity;
		public bool IsIgnored => m_data.IsIgnored;

		public DamageHandler()
		{
			SetDefaultValue();
		}

		public void Reset()
		{
			SetDefaultValue();
		}

		/// <summary>
		/// Defaults: criticals never roll, morale is included and armor piercing reads
		/// DamageStats.ArmorPiercing.
		/// </summary>
		private void SetDefaultValue()
		{
			m_data = DamageDataset.DEFAULT;
			m_determineCritical = GetDisabledCritical;
			m_attributeMultiplierMoraleBonus = GetEnabledMorale;
			GetArmorPiercing = GetDefaultArmorPiercingFunc;
		}

		public DamageHandler Copy()
		{
			// The copy comes from the pool and takes the dataset and all three delegates, so it
			// keeps any critical or morale setting made on this handler.
			var instance = ObjectPool<DamageHandler>.Pop();
			instance.m_data = m_data;
			instance.m_determineCritical = m_determineCritical;
			instance.m_attributeMultiplierMoraleBonus = m_attributeMultiplierMoraleBonus;
			instance.GetArmorPiercing = GetArmorPiercing;

			return instance;
		}

		public BaseDamageEventArgs GetDamageEventArgs()
		{
			return SetDamageEventArgs(DAMAGE_EVENT_ARGS);
		}

		private BaseDamageEventArgs SetDamageEventArgs(BaseDamageEventArgs args)
		{
			args.Damage = m_data.FinalDamage;
			args.OriginalDamage = m_data.Damage;
			args.Damageable = m_data.Damageable;
			args.Source = m_data.Source;
			args.HitPoint = m_data.HitPoint;
			// Tested on FinalDamageType, so this is true only after CalculateDamage rolled a
			// critical.
			args.Critical = m_data.FinalDamageType.HasFlag(DamageType.Critical);
			args.DamageType = m_data.FinalDamageType;
			args.HealthBeforeDamage = m_data.HealthBeforeDamage;
			return args;
		}
		public DamageHandler ApplyDamageStats(DamageStats damageStats)
		{
			m_data.DamageStats = damageStats;
			return this;
		}

		public DamageHandler ApplyCharacterLevel(int level)
		{
			m_data.CharacterLevel = level;
			return this;
		}

		public DamageHandler ApplyAttributes(in CharacterAttributesComponent characterAttributes)
		{
			m_data.CharacterAttributes = characterAttributes;
			return this;
		}

		/// <summary>
		/// Reads DamageStats, so ApplyDamageStats must come first; types outside the switch get
		/// bonus 1 and no extra crit chance.
		/// </summary>
		public DamageHandler ApplyWeaponType(WeaponType weaponType)
		{
			m_data.EnableArmorPiercing = true;
			m_data.WeaponType = weaponType;
			m_data.WeaponTypeBonus = weaponType switch
			{
				WeaponType.PISTOL => m_data.DamageStats.PistolsDmgMultiplier,
				WeaponType.RIFLE => m_data.DamageStats.AutomaticWeaponsDmgMultiplier,
				WeaponType.PRECISION => m_data.DamageStats.PrecisionWeaponsDmgMultiplier,
				WeaponType.HEAVY => m_data.DamageStats.HeavyWeaponsDmgMultiplier,
				WeaponType.LAUNCHER => m_data.DamageStats.LaunchersDmgMultiplier,
				_ => 1,
			};

			// Added, not set, so calling this twice counts the weapon crit chance twice.
			m_data.CriticalChance += weaponType switch
			{
				WeaponType.PISTOL => m_data.DamageStats.PistolsCritChance,
				WeaponType.RIFLE => m_data.DamageStats.AutomaticWeaponsCritChance,
				WeaponType.PRECISION => m_data.DamageStats.PrecisionWeaponsCritChance,
				WeaponType.HEAVY => m_data.DamageStats.HeavyWeaponsCritChance,
				WeaponType.LAUNCHER => m_data.DamageStats.LaunchersCritChance,
				_ => 0,
			};

			return this;
		}
		public DamageHandler ApplyIsPrimaryAttack(bool isPrimary)
		{
			m_data.IsPrimaryAttack = isPrimary;
			return this;
		}
		/// <summary>
		/// Passing false leaves any earlier critical setup in place rather than disabling it.
		/// </summary>
		public DamageHandler ApplyCritical(bool canCritical)
		{
			if (!canCritical) return this;

			m_data.CanCritical = true;
			// Added onto the existing multiplier and read from DamageStats, so ApplyDamageStats
			// must come first.
			m_data.CriticalMultiplier += m_data.DamageStats.CritHitDmgMultiplier;
			m_determineCritical = GetEnabledCritical;
			return this;
		}

		public DamageHandler ApplyCriticalChanceBonus(float chanceBonus)
		{
			m_data.CriticalChance += chanceBonus;
			return this;
		}

		public DamageHandler ApplyCriticalMultiplierBonus(float multiplierBonus)
		{
			m_data.CriticalMultiplier += multiplierBonus;
			return this;
		}

		/// <summary>
		/// Snapshots the target's current health for the event args before any damage is applied.
		/// </summary>
		public DamageHandler ApplyDealTo(IDamageSource source, BaseDamageable to, Vector3 hitpoint)
		{
			m_data.HealthBeforeDamage = to.Health;
			m_data.Source = source;
			m_data.Damageable = to;
			m_data.HitPoint = hitpoint;
			return this;
		}

		public DamageHandler ApplyExplosionData(ExplosionData explosionData)
		{
			m_data.ExplosionData = explosionData;
			return this;
		}

		public DamageHandler ApplyDealingAffects(System.Collections.Generic.IReadOnlyList<BaseDamageAffect> affects)
		{
			m_data.DealingDamageAffects = affects;
			return this;
		}

		private DamageHandler ActivateAffects(System.Collections.Generic.IReadOnlyList<BaseDamageAffect> affects, HashSet<Type> ignoreTypes)
		{
			for (var i = 0; i < affects.Count; ++i)
			{
				var affect = affects[i];
				// Matches the exact runtime type, so a subclass of an ignored type still runs;
				// affects run in list order and may change this handler.
				if (ignoreTypes.Contains(affect.GetType())) continue;

				affect.Affect(this);
			}

			return this;
		}

		private DamageHandler ActivateAffects(System.Collections.Generic.IReadOnlyList<BaseDamageAffect> affects)
		{
			for (var i = 0; i < affects.Count; ++i)
			{
				var affect = affects[i];
				affect.Affect(this);
			}

			return this;
		}

		public DamageHandler ActivateDealingAffects(HashSet<Type> ignoreTypes)
		{
			return ActivateAffects(m_data.DealingDamageAffects, ignoreTypes);
		}

		public DamageHandler ActivateReceivingAffects(System.Collections.Generic.IReadOnlyList<BaseDamageAffect> affects, HashSet<Type> ignoreTypes)
		{
			return ActivateAffects(affects, ignoreTypes);
		}

		/// <summary>
		/// Uses the target's own list with no ignore filter, so ApplyDealTo or equivalent must have
		/// set Damageable.
		/// </summary>
		private DamageHandler ActivateFinalDamageAffect()
		{
			return ActivateAffects(m_data.Damageable.FinalDamageAffects);
		}

		public DamageHandler ApplyLevelRarity(int level, ItemRarity rarity)
		{
			m_data.Level = level;
			m_data.Rarity = rarity;
			return this;
		}

		/// <summary>
		/// Scales by the stored Level and Rarity, so ApplyLevelRarity must come first.
		/// </summary>
		public DamageHandler ApplyDamage(float damage, float levelScaleValue, float levelScaleMode)
		{
			m_data.Damage = GlobalEquipmentConfig.GetScaledValue(damage, levelScaleValue, levelScaleMode, m_data.Level, m_data.Rarity);
			return this;
		}

		public DamageHandler ApplyDamage(float minDamage, float minLevelScaleValue, float minLevelScaleMode, float maxDamage, float maxLevelScaleValue, float maxLevelScaleMode)
		{
			var minScaledDamage = GlobalEquipmentConfig.GetScaledValue(minDamage, minLevelScaleValue, minLevelScaleMode, m_data.Level, m_data.Rarity);
			var maxScaledDamage = GlobalEquipmentConfig.GetScaledValue(maxDamage, maxLevelScaleValue, maxLevelScaleMode, m_data.Level, m_data.Rarity);
			// A new random roll between the two scaled values on every call.
			m_data.Damage = UnityEngine.Random.Range(minScaledDamage, maxScaledDamage);
			return this;
		}

		/// <summary>
		/// Picks the primary or secondary multiplier from IsPrimaryAttack, so ApplyIsPrimaryAttack
		/// and ApplyDamageStats must come first.
		/// </summary>
		public DamageHandler ApplyDamage(float damage)
		{
			var minMaxMultiplier = m_data.IsPrimaryAttack ? m_data.DamageStats.PrimaryAttackMinMaxDamageMultiplier : m_data.DamageStats.SecondaryAttackMinMaxDamageMultiplier;
			m_data.Damage = damage * minMaxMultiplier;
			return this;
		}

		public DamageHandler ApplyDamageDefault()
		{
			m_data.Damage = 1;
			return this;
		}

		/// <summary>
		/// Multiplies into the running value, so calls compound: 2 then 1.5 gives three times the
		/// starting multiplier.
		/// </summary>
		public DamageHandler ApplyDamageMultiplier(float multiplier)
		{
			m_data.Multiplier *= multiplier;
			return this;
		}

		public DamageHandler ApplyDotDamageMultiplier()
		{
			m_data.IsDotDamageMultiplierApplied = true;
			return this;
		}

		/// <summary>
		/// Single types only; any other value, such as combined flags, gives a bonus of 0, and
		/// CalculateDamage then yields 0.
		/// </summary>
		public DamageHandler ApplyDamageType(DamageType damageType)
		{
			m_data.DamageType = damageType;
			m_data.DamageTypeBonus = damageType switch
			{
				DamageType.Physical => m_data.DamageStats.KineticDmgMultiplier,
				DamageType.Energy => m_data.DamageStats.EnergyDmgMultiplier,
				DamageType.Fire => m_data.DamageStats.FireDmgMultiplier,
				DamageType.Poison => m_data.DamageStats.PoisonDmgMultiplier,
				_ => 0,
			};
			return this;
		}

		public DamageHandler ApplyDamageable(BaseDamageable targetDamageable)
		{
			m_data.HealthBeforeDamage = targetDamageable.Health;

			// Without a mapped character the previous target stats stay unchanged.
			if (!Map<BaseDamageable, BaseCharacterLogic>.TryGetValue(targetDamageable, out var targetCharLogic))
			{
				return this;
			}

			ApplyTargetDamageStats(targetCharLogic.DamageStats);
			return this;
		}

		/// <summary>
		/// Lock-on bonuses are added to crit chance and multiplier, but they only matter if
		/// ApplyCritical enabled criticals.
		/// </summary>
		public DamageHandler ApplyTargetDamageStats(DamageStats damageStats)
		{
			m_data.TargetDamageStats = damageStats;
			m_data.CriticalChance += m_data.TargetDamageStats.LockOnChanceBonus;
			m_data.CriticalMultiplier += m_data.TargetDamageStats.LockOnDamageBonus;
			return this;
		}

		public DamageHandler ApplyFormulaMultiplier(float multiplier)
		{
			m_data.FormulaMultiplier *= multiplier;
			return this;
		}

		public DamageHandler ApplyAttributeFormula(BaseFormula attributeFormula, CharacterAttribute attribute)
		{
			m_data.Attribute = attribute;
			m_data.AttributeFormula = attributeFormula;
			return this;
		}

		public DamageHandler ApplyAttributeFormula(AttributeFormula attributeFormula)
		{
			return ApplyAttributeFormula(attributeFormula.Formula, attributeFormula.Attribute);
		}

		/// <summary>
		/// Overwrites Damage, so whichever of this and ApplyDamage runs last decides the base
		/// value.
		/// </summary>
		public DamageHandler ApplyLevelFormula(BaseFormula levelFormula)
		{
			m_data.Damage = levelFormula.Calculate(m_data.CharacterLevel);
			return this;
		}

		/// <summary>
		/// Replaces only the delegate; the morale value is added later, inside the Calculate
		/// methods.
		/// </summary>
		public DamageHandler DisableMorale()
		{
			m_attributeMultiplierMoraleBonus = GetDisabledMorale;
			return this;
		}

		public DamageHandler ApplyAttributeBonus(float attributeBonus)
		{
			m_data.SkillAttributeBonus += attributeBonus;
			return this;
		}

		public DamageHandler ApplyAttributeSkillPowerMultiplier(CharacterAttribute attribute)
		{
			var multiplier = GetAttributeSkillPowerMultiplier(m_data, attribute);
			m_data.AttributeMultiplier += multiplier;
			return this;
		}

		public DamageHandler ApplySkillPowerUpBonus(float bonus)
		{
			m_data.SkillAttributeBonus += bonus;
			return this;
		}

		/// <summary>
		/// NONE returns without touching earlier values. Flags combine additively: Grenade and
		/// Drone sum both power-ups and give 1 plus both multipliers.
		/// </summary>
		public DamageHandler ApplySkillCategory(SkillCategory category)
		{
			if (category == SkillCategory.NONE) return this;

			var amount = 0f;
			var multiplier = 1f;
			if (category.HasFlag(SkillCategory.DeployableSkill))
			{
				amount += m_data.DamageStats.DeployableSkillsPowerUp;
				multiplier += m_data.DamageStats.DeployableSkillsEfficiencyMultiplier;
			}
			if (category.HasFlag(SkillCategory.GrenadeSkill))
			{
				amount += m_data.DamageStats.GrenadeSkillsPowerUp;
				multiplier += m_data.DamageStats.GrenadeSkillsDmgMultiplier;
			}
			if (category.HasFlag(SkillCategory.HealingSkill))
			{
				amount += m_data.DamageStats.HealingSkillsPowerUp;
				multiplier += m_data.DamageStats.HealingSkillsEfficiencyMultiplier;
			}
			if (category.HasFlag(SkillCategory.DroneSkill))
			{
				amount += m_data.DamageStats.DroneSkillsPowerUp;
				multiplier += m_data.DamageStats.DroneSkillsDmgMultiplier;
			}

			m_data.SkillCategoryAttributeBonus = amount;
			m_data.SkillCategoryMultiplier = multiplier;
			return this;
		}

		public DamageHandler ApplyFinalDamage(float finalDamage)
		{
			m_data.FinalDamage = finalDamage;
			return this;
		}

		public DamageHandler SetIgnored(bool isIgnored)
		{
			m_data.IsIgnored = isIgnored;
			return this;
		}

		/// <summary>
		/// Needs Damageable and AttributeFormula set. Each call adds the morale bonus to
		/// AttributeMultiplier again, so a second call on the same handler raises it further.
		/// </summary>
		public float CalculateDamage()
		{
			// A critical adds the Critical flag to FinalDamageType, while DamageType stays as
			// applied and still drives resistance.
			var isCritical = m_determineCritical.Invoke(m_data);
			m_data.FinalDamageType = isCritical ? m_data.DamageType | DamageType.Critical : m_data.DamageType;
			m_data.AttributeMultiplier += m_attributeMultiplierMoraleBonus.Invoke(m_data);

			var weaponTypeMultiplier = m_data.WeaponTypeBonus;
			var dazeMultiplier = 1 + m_data.DamageStats.DazePenalty;
			var damageTypeMultiplier = m_data.DamageTypeBonus;
			// The attribute is the base attribute plus skill and category bonuses, scaled by the
			// multiplier that now includes morale.
			var attribute = (GetModifiedBaseAttribute(in m_data) + m_data.SkillAttributeBonus + m_data.SkillCategoryAttributeBonus) * m_data.AttributeMultiplier;
			var attributeFormulaResult = m_data.AttributeFormula.Calculate(attribute) * m_data.SkillCategoryMultiplier;
			var resistanceReductionMultiplier = GetArmorResistanceReductionMultiplier();
			var critMultiplier = isCritical ? m_data.CriticalMultiplier : 1;
			var dmgIncreaseByStatusEffect = DmgIncreaseByStatusEffect(in m_data);
			var dotMultiplier = m_data.IsDotDamageMultiplierApplied ? m_data.DamageStats.DotDamageMultiplier : 1;

			// Every factor multiplies, so any zero factor, such as an unmatched damage type bonus,
			// makes the whole result 0.
			m_data.FinalDamage = m_data.Damage * m_data.Multiplier * weaponTypeMultiplier * damageTypeMultiplier * dazeMultiplier * attributeFormulaResult * resistanceReductionMultiplier * critMultiplier * dmgIncreaseByStatusEffect * dotMultiplier;

			// Affects may overwrite FinalDamage via this handler, so the value returned is read
			// after they run.
			ActivateFinalDamageAffect();
			return m_data.FinalDamage;
		}

		/// <summary>
		/// A lighter path with no criticals, armor or weapon factors; it uses the buff or debuff
		/// bonus in place of the skill category bonus and FormulaMultiplier in place of Multiplier.
		/// </summary>
		public float CalculateAttributeFormula()
		{
			m_data.AttributeMultiplier += m_attributeMultiplierMoraleBonus.Invoke(m_data);
			var attribute = (GetModifiedBaseAttribute(in m_data) + m_data.SkillAttributeBonus + m_data.StatusEffectGroupTypeBonus) * m_data.AttributeMultiplier;
			var attributeFormulaResult = m_data.AttributeFormula.Calculate(attribute) * m_data.SkillCategoryMultiplier;
			m_data.FinalDamage = m_data.Damage * m_data.FormulaMultiplier * attributeFormulaResult;
			return m_data.FinalDamage;
		}

		public DamageHandler ApplyStatusEffectType(StatusEffectType type)
		{
			m_data.StatusEffectType = type;
			return this;
		}

		/// <summary>
		/// Types other than BUFF or DEBUFF leave the previous bonus unchanged.
		/// </summary>
		public DamageHandler ApplyStatusEffectGroupType(StatusEffectGroupType type)
		{
			m_data.StatusEffectGroupType = type;
			if (type == StatusEffectGroupType.BUFF)
			{
				m_data.StatusEffectGroupTypeBonus = m_data.DamageStats.BuffSkillsPowerUp;
			}
			else if (type == StatusEffectGroupType.DEBUFF)
			{
				m_data.StatusEffectGroupTypeBonus = m_data.DamageStats.DebuffSkillsPowerUp;
			}
			return this;
		}

		/// <summary>
		/// Scales the formula result by the target's shield durability multiplier, so target stats
		/// should be applied first.
		/// </summary>
		public float CalculateShieldDurability()
		{
			var formulaCalc = CalculateAttributeFormula();
			var shieldDurMult = m_data.TargetDamageStats.ShieldsDurabilityMultiplier;
			return formulaCalc * shieldDurMult;
		}

		public float CalculateStatusEffectDuration()
		{
			// Effects the source inflicts combine the source's target multiplier with the
			// receiver's self multiplier, e.g. 1.5 times 0.8 gives 1.2; unlisted types keep the
			// duration unchanged.
			var durationMultiplier = m_data.StatusEffectType switch
			{
				StatusEffectType.SHIELD => m_data.TargetDamageStats.ShieldsDurationMultiplier,
				StatusEffectType.STABILITY => m_data.TargetDamageStats.StabilityDurationMultiplier,
				StatusEffectType.MORALE => m_data.TargetDamageStats.MoraleDurationMultiplier,
				StatusEffectType.SLOW => m_data.DamageStats.TargetSlowDurationMultiplier * m_data.TargetDamageStats.SelfSlowDurationMultiplier,
				StatusEffectType.VULNERABLE => m_data.DamageStats.TargetVulnerableDurationMultiplier * m_data.TargetDamageStats.SelfVulnerableDurationMultiplier,
				StatusEffectType.DAZE => m_data.DamageStats.TargetDazeDurationMultiplier * m_data.TargetDamageStats.SelfDazeDurationMultiplier,
				StatusEffectType.FEAR => m_data.DamageStats.TargetFearDurationMultiplier * m_data.TargetDamageStats.SelfFearDurationMultiplier,
				StatusEffectType.LOCK_ON => m_data.DamageStats.TargetLockOnDurationMultiplier * m_data.TargetDamageStats.SelfLockOnDurationMultiplier,
				StatusEffectType.STUN => m_data.DamageStats.TargetStunDurationMultiplier * m_data.TargetDamageStats.SelfStunDurationMultiplier,
				StatusEffectType.CONFUSION => m_data.DamageStats.TargetConfusionDurationMultiplier,
				_ => 1,
			};

			var actualValue = m_data.Damage * durationMultiplier;
			// Stored as FinalDamage so the Damage property exposes the duration.
			m_data.FinalDamage = actualValue;
			return actualValue;
		}

		private static float DmgReduceByResistance(in DamageDataset data)
		{
			// The resistance is clamped to the range from zero to the target's maximum for that
			// type; other types get no resistance.
			var resist = data.DamageType switch
			{
				DamageType.Physical => Mathf.Clamp(data.TargetDamageStats.KineticResist, 0, data.TargetDamageStats.MaxKineticResist),
				DamageType.Fire => Mathf.Clamp(data.TargetDamageStats.FireResist, 0, data.TargetDamageStats.MaxFireResist),
				DamageType.Poison => Mathf.Clamp(data.TargetDamageStats.PoisonResist, 0, data.TargetDamageStats.MaxPoisonResist),
				DamageType.Energy => Mathf.Clamp(data.TargetDamageStats.EnergyResist, 0, data.TargetDamageStats.MaxEnergyResist),
				_ => 0,
			};
			return resist;
		}

		private static float GetAttributeSkillPowerMultiplier(in DamageDataset data, CharacterAttribute attribute)
		{
			return attribute switch
			{
				CharacterAttribute.Security => data.DamageStats.SecuritySkillsPowerMultiplier,
				CharacterAttribute.Engineering => data.DamageStats.EngineerSkillsPowerMultiplier,
				CharacterAttribute.Science => data.DamageStats.ScientistSkillsPowerMultiplier,
				CharacterAttribute.Medical => data.DamageStats.MedicSkillsPowerMultiplier,
				CharacterAttribute.Piloting => data.DamageStats.PilotSkillsPowerMultiplier,
				CharacterAttribute.Social => data.DamageStats.SocializerSkillsPowerMultiplier,
				_ => 0,
			};
		}

		/// <summary>
		/// Uses the x, y and z coefficients: with 100, 1 and 100 and armor 100, 10000 over 200 is
		/// 50, and dividing by 100 gives a 0.5 reduction.
		/// </summary>
		private static float DmgReduceByArmor(float targetArmor)
		{
			var coefficient = AttributesConfig.Instance.ArmorMultiplier;
			var multiplierA = coefficient.x * targetArmor;
			var multiplierB = (coefficient.y * targetArmor) + coefficient.z;
			return (multiplierA / multiplierB) / 100;
		}

		/// <summary>
		/// The bonuses add together: burning at 0.2 plus debuffed at 0.1 gives 1.3.
		/// </summary>
		private static float DmgIncreaseByStatusEffect(in DamageDataset data)
		{
			var additiveMultiplier = 1f;
			var statusEffectFlag = data.Damageable.StatusEffectTypeProvider.GetFlags();
			if (statusEffectFlag.HasFlag(StatusEffectType.BURNING))
				additiveMultiplier += data.DamageStats.DmgVsBurningMultiplier;
			if (statusEffectFlag.HasFlag(StatusEffectType.POISONED))
				additiveMultiplier += data.DamageStats.DmgVsPoisonedMultiplier;
			// DEBUFF is a mask, so any debuff bit present counts once.
			if ((statusEffectFlag & StatusEffectType.DEBUFF) != StatusEffectType.NONE)
				additiveMultiplier += data.DamageStats.DmgVsDebuffedMultiplier;

			return additiveMultiplier;
		}

		private static float GetModifiedBaseAttribute(in DamageDataset data)
		{
			return CharacterAttributesDataProvider.Get(data.CharacterAttributes, data.Attribute, data.DamageStats);
		}

		/// <summary>
		/// Example: armor 200 with 0.25 piercing becomes 150. With an armor reduction of 0.5,
		/// resist 0.2 and vulnerable 0.5, the result is (1 - 0.25) times (1 - 0.1), which is 0.675.
		/// </summary>
		private float GetArmorResistanceReductionMultiplier()
		{
			var armor = m_data.TargetDamageStats.Armor;
			if (m_data.EnableArmorPiercing)
			{
				var armorPiercingMultiplier = GetArmorPiercing.Invoke(m_data);
				armor -= (armor * armorPiercingMultiplier);
			}

			var armorMultiplier = DmgReduceByArmor(armor);
			var resist = DmgReduceByResistance(in m_data);

			// Vulnerability shrinks both the armor reduction and the resist reduction by the same
			// factor before they are multiplied.
			var vulnerableBonusMultiplier = 1 - m_data.TargetDamageStats.VulnerableBonus;
			var armorReductionMultiplier = (1 - armorMultiplier * vulnerableBonusMultiplier);
			var resistReductionMultiplier = (1 - resist * vulnerableBonusMultiplier);
			return armorReductionMultiplier * resistReductionMultiplier;
		}
	}
}
