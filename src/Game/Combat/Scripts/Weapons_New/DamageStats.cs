/*
 * A serializable holder of float combat modifiers: weapon-class damage multipliers and crit
 * chances, damage-type multipliers, skill power values, status-effect duration multipliers for
 * target and self, resistances with their caps, per-role attribute and skill multipliers, and a
 * few armor, morale and bonus values. Apply reads all of them in one pass from a
 * CombatStatsDataProvider wrapped around a CombatStatsComponent. ApplyDefault does the same from
 * one shared default component. A new instance holds 0 in every property until one of the two
 * runs. After that the values are plain copies that callers can edit through the public setters.
 */
using System;
using Oblelin.Game.Character;

namespace Game.Combat.Scripts.Weapons_New
{
    [Serializable]
    public class DamageStats
    {
        /// <summary>
        /// Created once when the class is first used and shared by every DamageStats. Every
        /// instance that calls ApplyDefault reads its values from this same component.
        /// </summary>
        private static readonly CombatStatsComponent DEFAULT_STATS = new();
        
        /// <summary>
        /// Each property below is filled by exactly one getter call in Apply, in the order declared
        /// here. A property added here keeps 0 after Apply unless a matching assignment is added
        /// there as well.
        /// </summary>
        public float PistolsDmgMultiplier { get; set; }
        public float AutomaticWeaponsDmgMultiplier { get; set; }
        public float PrecisionWeaponsDmgMultiplier { get; set; }
        public float HeavyWeaponsDmgMultiplier { get; set; }
        public float LaunchersDmgMultiplier { get; set; }
        /// <summary>
        /// The crit chances use the same five weapon classes, in the same order, as the damage
        /// multipliers above.
        /// </summary>
        public float PistolsCritChance { get; set; }
        public float AutomaticWeaponsCritChance { get; set; }
        public float PrecisionWeaponsCritChance { get; set; }
        public float HeavyWeaponsCritChance { get; set; }
        public float LaunchersCritChance { get; set; }
        /// <summary>
        /// A single crit damage multiplier serves all five weapon classes, unlike the per-class
        /// chances above.
        /// </summary>
        public float CritHitDmgMultiplier { get; set; }
        /// <summary>
        /// Primary and secondary attacks each get one MinMax damage multiplier. This class only
        /// stores it and applies it to nothing.
        /// </summary>
        public float PrimaryAttackMinMaxDamageMultiplier { get; set; }
        public float SecondaryAttackMinMaxDamageMultiplier { get; set; }
        /// <summary>
        /// Four damage types, each with its own multiplier. The resist group further down covers
        /// the same four types.
        /// </summary>
        public float KineticDmgMultiplier { get; set; }
        public float EnergyDmgMultiplier { get; set; }
        public float FireDmgMultiplier { get; set; }
        public float PoisonDmgMultiplier { get; set; }
        /// <summary>
        /// The skill families come in pairs of a PowerUp and a second multiplier. Buff and debuff
        /// skills are the exception, with only a PowerUp each.
        /// </summary>
        public float DeployableSkillsPowerUp { get; set; }
        public float DeployableSkillsEfficiencyMultiplier { get; set; }
        public float GrenadeSkillsPowerUp { get; set; }
        public float GrenadeSkillsDmgMultiplier { get; set; }
        public float HealingSkillsPowerUp { get; set; }
        public float HealingSkillsEfficiencyMultiplier { get; set; }
        public float DroneSkillsPowerUp { get; set; }
        public float DroneSkillsDmgMultiplier { get; set; }
        public float BuffSkillsPowerUp { get; set; }
        public float DebuffSkillsPowerUp { get; set; }
        /// <summary>
        /// Shields have both a durability and a duration multiplier. They come before the
        /// status-effect durations and are assigned in the same position in Apply.
        /// </summary>
        public float ShieldsDurabilityMultiplier { get; set; }
        public float ShieldsDurationMultiplier { get; set; }
        /// <summary>
        /// The duration multipliers are split into Target and Self variants. Confusion has only a
        /// Target variant, and stability and morale have a single value each.
        /// </summary>
        public float StabilityDurationMultiplier { get; set; }
        public float MoraleDurationMultiplier { get; set; }
        public float TargetSlowDurationMultiplier { get; set; }
        public float SelfSlowDurationMultiplier { get; set; }
        public float TargetVulnerableDurationMultiplier { get; set; }
        public float SelfVulnerableDurationMultiplier { get; set; }
        public float TargetDazeDurationMultiplier { get; set; }
        public float SelfDazeDurationMultiplier { get; set; }
        public float TargetFearDurationMultiplier { get; set; }
        public float SelfFearDurationMultiplier { get; set; }
        public float TargetLockOnDurationMultiplier { get; set; }
        public float SelfLockOnDurationMultiplier { get; set; }
        public float TargetConfusionDurationMultiplier { get; set; }
        public float TargetStunDurationMultiplier { get; set; }
        public float SelfStunDurationMultiplier { get; set; }
        /// <summary>
        /// Each resistance is paired with a Max value. Apply copies the two separately, and nothing
        /// in this class clamps a resistance to its Max.
        /// </summary>
        public float KineticResist { get; set; }
        public float MaxKineticResist { get; set; }
        public float FireResist { get; set; }
        public float MaxFireResist { get; set; }
        public float PoisonResist { get; set; }
        public float MaxPoisonResist { get; set; }
        public float EnergyResist { get; set; }
        public float MaxEnergyResist { get; set; }
        /// <summary>
        /// Six roles, each with an attribute multiplier here and a skills power multiplier in the
        /// next group, listed in the same role order.
        /// </summary>
        public float SecurityAttributeMultiplier { get; set; }
        public float EngineerAttributeMultiplier { get; set; }
        public float ScientistAttributeMultiplier { get; set; }
        public float MedicSAttributeMultiplier { get; set; }
        public float PilotAttributeMultiplier { get; set; }
        public float SocializerAttributeMultiplier { get; set; }
        public float SecuritySkillsPowerMultiplier { get; set; }
        public float EngineerSkillsPowerMultiplier { get; set; }
        public float ScientistSkillsPowerMultiplier { get; set; }
        public float MedicSkillsPowerMultiplier { get; set; }
        public float PilotSkillsPowerMultiplier { get; set; }
        public float SocializerSkillsPowerMultiplier { get; set; }
        /// <summary>
        /// Damage multipliers that depend on the target's current state rather than on the weapon
        /// or the damage type.
        /// </summary>
        public float DmgVsBurningMultiplier { get; set; }
        public float DmgVsPoisonedMultiplier { get; set; }
        public float DmgVsDebuffedMultiplier { get; set; }
        /// <summary>
        /// Armor, DazePenalty and ArmorPiercing are stored side by side. This class does not
        /// combine them; it only holds what the provider returns.
        /// </summary>
        public float Armor { get; set; }
        public float DazePenalty { get; set; }
        public float ArmorPiercing { get; set; }
        public float MoraleAllSkillsPowerMultiplier { get; set; }
        /// <summary>
        /// MoraleCount is a float like every other value here and is copied exactly as the provider
        /// returns it, with no rounding.
        /// </summary>
        public float MoraleCount { get; set; }
        public float LockOnChanceBonus { get; set; }
        public float LockOnDamageBonus { get; set; }
        public float VulnerableBonus { get; set; }
        /// <summary>
        /// This is the last property and the last assignment in Apply. Keeping new properties and
        /// assignments in matching order keeps the two lists easy to compare.
        /// </summary>
        public float DotDamageMultiplier { get; set; }

        /// <summary>
        /// Fills this instance from DEFAULT_STATS and returns it, so a ready instance can be made
        /// in one expression, for example new DamageStats().ApplyDefault().
        /// </summary>
        public DamageStats ApplyDefault()
        {
            Apply(DEFAULT_STATS);
            return this;
        }

        /// <summary>
        /// Overwrites all 76 properties from the given component. The values are read at call time,
        /// so later changes to the component are not seen until Apply is called again.
        /// </summary>
        public void Apply(CombatStatsComponent combatStats)
        {
            // A new provider is built on each call and is not stored. After Apply returns, this
            // instance keeps no reference to the component or the provider.
            CombatStatsDataProvider combatStatsDataProvider = new CombatStatsDataProvider(combatStats);
            PistolsDmgMultiplier = combatStatsDataProvider.GetPistolsDmgMultiplier();
            AutomaticWeaponsDmgMultiplier = combatStatsDataProvider.GetAutomaticWeaponsDmgMultiplier();
            PrecisionWeaponsDmgMultiplier = combatStatsDataProvider.GetPrecisionWeaponsDmgMultiplier();
            HeavyWeaponsDmgMultiplier = combatStatsDataProvider.GetHeavyWeaponsDmgMultiplier();
            LaunchersDmgMultiplier = combatStatsDataProvider.GetLaunchersDmgMultiplier();
            PistolsCritChance = combatStatsDataProvider.GetPistolsCritChance();
            AutomaticWeaponsCritChance = combatStatsDataProvider.GetAutomaticWeaponsCritChance();
            PrecisionWeaponsCritChance = combatStatsDataProvider.GetPrecisionWeaponsCritChance();
            HeavyWeaponsCritChance = combatStatsDataProvider.GetHeavyWeaponsCritChance();
            LaunchersCritChance = combatStatsDataProvider.GetLaunchersCritChance();
            CritHitDmgMultiplier = combatStatsDataProvider.GetCritHitDmgMultiplier();
            PrimaryAttackMinMaxDamageMultiplier = combatStatsDataProvider.GetPrimaryAttackMinMaxDamageMultiplier();
            SecondaryAttackMinMaxDamageMultiplier = combatStatsDataProvider.GetSecondaryAttackMinMaxDamageMultiplier();
            KineticDmgMultiplier = combatStatsDataProvider.GetKineticDmgMultiplier();
            EnergyDmgMultiplier = combatStatsDataProvider.GetEnergyDmgMultiplier();
            FireDmgMultiplier = combatStatsDataProvider.GetFireDmgMultiplier();
            PoisonDmgMultiplier = combatStatsDataProvider.GetPoisonDmgMultiplier();
            DeployableSkillsPowerUp = combatStatsDataProvider.GetDeployableSkillsPowerUp();
            DeployableSkillsEfficiencyMultiplier = combatStatsDataProvider.GetDeployableSkillsEfficiencyMultiplier();
            GrenadeSkillsPowerUp = combatStatsDataProvider.GetGrenadeSkillsPowerUp();
            GrenadeSkillsDmgMultiplier = combatStatsDataProvider.GetGrenadeSkillsDmgMultiplier();
            HealingSkillsPowerUp = combatStatsDataProvider.GetHealingSkillsPowerUp();
            HealingSkillsEfficiencyMultiplier = combatStatsDataProvider.GetHealingSkillsEfficiencyMultiplier();
            DroneSkillsPowerUp = combatStatsDataProvider.GetDroneSkillsPowerUp();
            DroneSkillsDmgMultiplier = combatStatsDataProvider.GetDroneSkillsDmgMultiplier();
            BuffSkillsPowerUp = combatStatsDataProvider.GetBuffSkillsPowerUp();
            DebuffSkillsPowerUp = combatStatsDataProvider.GetDebuffSkillsPowerUp();
            ShieldsDurabilityMultiplier = combatStatsDataProvider.GetShieldsDurabilityMultiplier();
            ShieldsDurationMultiplier = combatStatsDataProvider.GetShieldsDurationMultiplier();
            StabilityDurationMultiplier = combatStatsDataProvider.GetStabilityDurationMultiplier();
            MoraleDurationMultiplier = combatStatsDataProvider.GetMoraleDurationMultiplier();
            TargetSlowDurationMultiplier = combatStatsDataProvider.GetTargetSlowDurationMultiplier();
            SelfSlowDurationMultiplier = combatStatsDataProvider.GetSelfSlowDurationMultiplier();
            TargetVulnerableDurationMultiplier = combatStatsDataProvider.GetTargetVulnerableDurationMultiplier();
            SelfVulnerableDurationMultiplier = combatStatsDataProvider.GetSelfVulnerableDurationMultiplier();
            TargetDazeDurationMultiplier = combatStatsDataProvider.GetTargetDazeDurationMultiplier();
            SelfDazeDurationMultiplier = combatStatsDataProvider.GetSelfDazeDurationMultiplier();
            TargetFearDurationMultiplier = combatStatsDataProvider.GetTargetFearDurationMultiplier();
            SelfFearDurationMultiplier = combatStatsDataProvider.GetSelfFearDurationMultiplier();
            TargetLockOnDurationMultiplier = combatStatsDataProvider.GetTargetLockOnDurationMultiplier();
            SelfLockOnDurationMultiplier = combatStatsDataProvider.GetSelfLockOnDurationMultiplier();
            TargetConfusionDurationMultiplier = combatStatsDataProvider.GetTargetConfusionDurationMultiplier();
            TargetStunDurationMultiplier = combatStatsDataProvider.GetTargetStunDurationMultiplier();
            SelfStunDurationMultiplier = combatStatsDataProvider.GetSelfStunDurationMultiplier();
            // Each Resist and its Max are read by separate getters, so any relation between the
            // two comes from the provider.
            KineticResist = combatStatsDataProvider.GetKineticResist();
            MaxKineticResist = combatStatsDataProvider.GetMaxKineticResist();
            FireResist = combatStatsDataProvider.GetFireResist();
            MaxFireResist = combatStatsDataProvider.GetMaxFireResist();
            PoisonResist = combatStatsDataProvider.GetPoisonResist();
            MaxPoisonResist = combatStatsDataProvider.GetMaxPoisonResist();
            EnergyResist = combatStatsDataProvider.GetEnergyResist();
            MaxEnergyResist = combatStatsDataProvider.GetMaxEnergyResist();
            SecurityAttributeMultiplier = combatStatsDataProvider.GetSecurityAttributeMultiplier();
            EngineerAttributeMultiplier = combatStatsDataProvider.GetEngineerAttributeMultiplier();
            ScientistAttributeMultiplier = combatStatsDataProvider.GetScientistAttributeMultiplier();
            MedicSAttributeMultiplier = combatStatsDataProvider.GetMedicAttributeMultiplier();
            PilotAttributeMultiplier = combatStatsDataProvider.GetPilotAttributeMultiplier();
            SocializerAttributeMultiplier = combatStatsDataProvider.GetSocializerAttributeMultiplier();
            SecuritySkillsPowerMultiplier = combatStatsDataProvider.GetSecuritySkillsPowerMultiplier();
            EngineerSkillsPowerMultiplier = combatStatsDataProvider.GetEngineerSkillsPowerMultiplier();
            ScientistSkillsPowerMultiplier = combatStatsDataProvider.GetScientistSkillsPowerMultiplier();
            MedicSkillsPowerMultiplier = combatStatsDataProvider.GetMedicSkillsPowerMultiplier();
            PilotSkillsPowerMultiplier = combatStatsDataProvider.GetPilotSkillsPowerMultiplier();
            SocializerSkillsPowerMultiplier = combatStatsDataProvider.GetSocializerSkillsPowerMultiplier();
            DmgVsBurningMultiplier = combatStatsDataProvider.GetDmgVsBurningMultiplier();
            DmgVsPoisonedMultiplier = combatStatsDataProvider.GetDmgVsPoisonedMultiplier();
            DmgVsDebuffedMultiplier = combatStatsDataProvider.GetDmgVsDebuffedMultiplier();
            Armor = combatStatsDataProvider.GetArmor();
            DazePenalty = combatStatsDataProvider.GetDazePenalty();
            ArmorPiercing = combatStatsDataProvider.GetArmorPiercing();
            MoraleAllSkillsPowerMultiplier = combatStatsDataProvider.GetMoraleAllSkillsPowerMultiplier();
            MoraleCount = combatStatsDataProvider.GetMoraleCount();
            LockOnChanceBonus = combatStatsDataProvider.GetLockOnChanceBonus();
            LockOnDamageBonus = combatStatsDataProvider.GetLockOnDamageBonus();
            VulnerableBonus = combatStatsDataProvider.GetVulnerableBonus();
            DotDamageMultiplier = combatStatsDataProvider.GetDotDamageMultiplier();
        }
    }
}
