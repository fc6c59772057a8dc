/*
 * Turns the raw fields of a CombatStatsComponent into final combat values for other systems. A
 * provider wraps one component, and every getter reads only that component's fields plus any
 * argument the caller passes in; none of them writes anything back. Most getters take one of a few
 * shapes. Multiplier getters return 1 plus summed bonuses, so no bonus gives a neutral 1. Many add
 * a shared all-types bonus to a type-specific one. A few scale a base by bonuses and an
 * encumbrance term, and the rest return a single field unchanged.
 */
using Game.Character.Scripts.Level;
using UnityEngine;

namespace Oblelin.Game.Character
{
    /// <summary>
    /// Provides easier access to stats data getters.
    /// We need avoid access to CombatStatsComponent manually for every use in numerous systems and components, because some getters may have additional call and modifiers
    /// </summary>
    public struct CombatStatsDataProvider
    {
        /// <summary>
        /// Source of every value returned here; only the constructor assigns it, and no getter
        /// changes it.
        /// </summary>
        private CombatStatsComponent m_stats;
        
        public CombatStatsDataProvider(CombatStatsComponent statsComponent)
        {
            m_stats = statsComponent;
        }

        public float GetHP()
        {
            // HP is HPBonus scaled by 1 plus HPMultiplier, with no separate base term: HPBonus 200
            // and HPMultiplier 0.25 give 250.
            return m_stats.HPBonus * (1 + m_stats.HPMultiplier);
        }

        public float GetHPReg()
        {
            // Flat sum: regeneration bonuses add to the base rather than scale it as in GetHP.
            return m_stats.BaseHPReg + m_stats.HPRegBonus;
        }

        public float GetHPRegBoostBonus()
        {
            return m_stats.HPRegBoostBonus;
        }

        public float GetEnergy()
        {
            return m_stats.BaseEnergy + m_stats.EnergyBonus;
        }

        public float GetEnergyReg()
        {
            // Base regen is raised by the bonus and lowered by encumbrance, and
            // EncumbrancePenaltyDeduction cancels a fraction of that penalty. Base 2, bonus 0.5,
            // penalty 0.4 and deduction 0.25 give 2 × 1.5 × (1 − 0.3) = 2.1. Nothing here clamps
            // the result, so a penalty above 1 with no deduction gives a negative value.
            return m_stats.BaseEnergyReg * (1 + m_stats.EnergyRegBonus) * (1 - m_stats.EncumbrancePenalty * (1 - m_stats.EncumbrancePenaltyDeduction));
        }

        public float GetPlayerStamina(BaseLevelData levelData)
        {
            // Stamina grows linearly with levelData.Level: base 100, research bonus 10 and 5 per
            // level at level 4 give 100 + 10 + 20 = 130.
            return m_stats.BasePlayerStamina + m_stats.PlayerStaminaResearchBonus + m_stats.PlayerStaminaBonusPerLevel * levelData.Level;
        }

        public float GetMoveSpeed()
        {
            // The multiplier is floored at MinMoveSpeedMultiplier, so slows cannot push speed
            // below that fraction of the base. Base 5, bonus −0.9 and minimum 0.3 give 5 ×
            // max(0.3, 0.1) = 1.5. The floor only works from below, and positive bonuses pass
            // through uncapped.
            return m_stats.BaseMoveSpeed * Mathf.Max(m_stats.MinMoveSpeedMultiplier, 1f + m_stats.MoveSpeedMultiplierBonus);
        }

        public float GetNumberOfRolls()
        {
            // Plain sum of the piloting-derived and item-granted roll counts, returned as float.
            return m_stats.NumberOfRollsFromPiloting + m_stats.ItemBonusForNumberOfRolls;
        }

        public float GetRollCooldown()
        {
            // Encumbrance works the other way here than in GetEnergyReg: it lengthens the cooldown
            // by a factor of (1 + penalty × (1 − deduction)). A negative RollCooldownMultiplier
            // shortens it: base 2, multiplier −0.2, penalty 0.4 and deduction 0.25 give 2 × 0.8 ×
            // 1.3 = 2.08.
            return m_stats.RollCooldownFromPiloting * (1 + m_stats.RollCooldownMultiplier) * (1 + m_stats.EncumbrancePenalty * (1 - m_stats.EncumbrancePenaltyDeduction));
        }

        public float GetArmor()
        {
            // Same bonus × (1 + multiplier) shape as GetHP.
            return m_stats.BaseArmorBonus * (1 + m_stats.ArmorMultiplier);
        }
        
        public float GetKineticResist()
        {
            return m_stats.KineticResistBonus;
        }
        
        public float GetMaxKineticResist()
        {
            // Cap for kinetic resistance is the X field plus its max bonus. The current value
            // comes separately from GetKineticResist, and no clamping between the two is done
            // here. The energy, fire and poison pairs below follow the same split.
            return m_stats.KineticResistX + m_stats.MaxKineticResistBonus;
        }
        
        public float GetEnergyResist()
        {
            return m_stats.EnergyResistBonus;
        }
        
        public float GetMaxEnergyResist()
        {
            return m_stats.EnergyResistX + m_stats.MaxEnergyResistBonus;
        }

        public float GetFireResist()
        {
            return m_stats.FireResistBonus;
        }
        
        public float GetMaxFireResist()
        {
            return m_stats.FireResistX + m_stats.MaxFireResistBonus;
        }

        public float GetPoisonResist()
        {
            return m_stats.PoisonResistBonus;
        }

        public float GetMaxPoisonResist()
        {
            return m_stats.PoisonResistX + m_stats.MaxPoisonResistBonus;
        }
        
        public float GetKineticDmgMultiplier()
        {
            // Damage-type multipliers add the type-specific bonus and the shared
            // AllDmgTypesMultiplierBonus to 1, so kinetic 0.2 and all-types 0.1 give 1.3. The
            // energy, fire and poison getters below follow the same pattern.
            return 1 + m_stats.KineticDmgMultiplierBonus + m_stats.AllDmgTypesMultiplierBonus;
        }

        public float GetEnergyDmgMultiplier()
        {
            return 1 + m_stats.EnergyDmgMultiplierBonus + m_stats.AllDmgTypesMultiplierBonus;
        }
        
        public float GetFireDmgMultiplier()
        {
            return 1 + m_stats.FireDmgMultiplierBonus + m_stats.AllDmgTypesMultiplierBonus;
        }
        
        public float GetPoisonDmgMultiplier()
        {
            return 1 + m_stats.PoisonDmgMultiplierBonus + m_stats.AllDmgTypesMultiplierBonus;
        }

        public float GetDmgVsBurningMultiplier()
        {
            // These three return the raw bonus with no 1 + offset, unlike the damage-type
            // multipliers above, so a result of 0 means no bonus rather than a neutral factor.
            return m_stats.DmgVsBurningMultiplierBonus;
        }
        
        public float GetDmgVsPoisonedMultiplier()
        {
            return m_stats.DmgVsPoisonedMultiplierBonus;
        }
        
        public float GetDmgVsDebuffedMultiplier()
        {
            return m_stats.DmgVsDebuffedMultiplierBonus;
        }

        public float GetScientistSkillsPowerMultiplier()
        {
            // Skill-power getters also return raw bonuses, while the attribute multipliers that
            // follow are offset by 1.
            return m_stats.ScientistSkillsPowerMultiplierBonus;
        }
        
        public float GetEngineerSkillsPowerMultiplier()
        {
            return m_stats.EngineerSkillsPowerMultiplierBonus;
        }
        
        public float GetSecuritySkillsPowerMultiplier()
        {
            return m_stats.SecuritySkillsPowerMultiplierBonus;
        }
        
        public float GetPilotSkillsPowerMultiplier()
        {
            return m_stats.PilotSkillsPowerMultiplierBonus;
        }
        
        public float GetMedicSkillsPowerMultiplier()
        {
            return m_stats.MedicSkillsPowerMultiplierBonus;
        }
        
        public float GetSocializerSkillsPowerMultiplier()
        {
            return m_stats.SocializerSkillsPowerMultiplierBonus;
        }

        public float GetSecurityAttributeMultiplier()
        { 
            return 1 + m_stats.SecurityAttributeMultiplierBonus;
        }
        
        public float GetEngineerAttributeMultiplier()
        {
            return 1 + m_stats.EngineerAttributeMultiplierBonus;
        }

        public float GetScientistAttributeMultiplier()
        {
            return 1 + m_stats.ScientistAttributeMultiplierBonus;
        }

        public float GetMedicAttributeMultiplier()
        {
            return 1 + m_stats.MedicAttributeMultiplierBonus;
        }

        public float GetSocializerAttributeMultiplier()
        {
            return 1 + m_stats.SocializerAttributeMultiplierBonus;
        }

        public float GetPilotAttributeMultiplier()
        {
            return 1 + m_stats.PilotAttributeMultiplierBonus;
        }
        
        public float GetShieldsDurabilityMultiplier()
        {
            return 1 + m_stats.ShieldsDurabilityMultiplierBonus;
        }
        
        public float GetShieldsDurationMultiplier()
        {
            // Buff durations stack their own bonus with AllBuffsDurationMultiplierBonus, as do the
            // stability and morale getters. GetShieldsDurabilityMultiplier above does not take
            // that shared term.
            return 1 + m_stats.ShieldsDurationMultiplierBonus + m_stats.AllBuffsDurationMultiplierBonus;
        }

        public float GetStabilityDurationMultiplier()
        {
            return 1 + m_stats.StabilityDurationMultiplierBonus + m_stats.AllBuffsDurationMultiplierBonus;
        }
        
        public float GetMoraleDurationMultiplier()
        {
            return 1 + m_stats.MoraleDurationMultiplierBonus + m_stats.AllBuffsDurationMultiplierBonus;
        }

        public float GetSelfSlowDurationMultiplier()
        {
            // Self-debuff durations pair each specific bonus with
            // SelfAllDebuffsDurationMultiplierBonus, so one shared value moves every self-debuff
            // duration at once. The burning and poison variants further down follow the same rule.
            return 1 + m_stats.SelfSlowDurationMultiplierBonus + m_stats.SelfAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetSelfVulnerableDurationMultiplier()
        {
            return 1 + m_stats.SelfVulnerableDurationMultiplierBonus + m_stats.SelfAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetSelfDazeDurationMultiplier()
        {
            return 1 + m_stats.SelfDazeDurationMultiplierBonus + m_stats.SelfAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetSelfFearDurationMultiplier()
        {
            return 1 + m_stats.SelfFearDurationMultiplierBonus + m_stats.SelfAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetSelfLockOnDurationMultiplier()
        {
            return 1 + m_stats.SelfLockOnDurationMultiplierBonus + m_stats.SelfAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetSelfStunDurationMultiplier()
        {
            return 1 + m_stats.SelfStunDurationMultiplier + m_stats.SelfAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetTargetSlowDurationMultiplier()
        {
            // Target-debuff durations use TargetAllDebuffsDurationMultiplierBonus instead, which
            // keeps them independent of the Self* duration getters.
            return 1 + m_stats.TargetSlowDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetTargetVulnerableDurationMultiplier()
        {
            return 1 + m_stats.TargetVulnerableDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetTargetDazeDurationMultiplier()
        {
            return 1 + m_stats.TargetDazeDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetTargetFearDurationMultiplier()
        {
            return 1 + m_stats.TargetFearDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetTargetLockOnDurationMultiplier()
        {
            return 1 + m_stats.TargetLockOnDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetTargetConfusionDurationMultiplier()
        {
            return 1 + m_stats.TargetConfusionDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }
        
        public float GetTargetStunDurationMultiplier()
        {
            return 1 + m_stats.TargetStunDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }

        public float GetArmorPiercing()
        {
            return m_stats.ArmorPiercingBonus;
        }

        public float GetWeaponsMasteryXPMultiplier()
        {
            return 1 + m_stats.WeaponsMasteryXPMultiplierBonus;
        }
        
        public float GetReloadSpeedMultiplier()
        {
            return 1 + m_stats.ReloadSpeedMultiplierBonus;
        }

        public float GetCritHitDmgMultiplier()
        {
            // Crit damage adds its bonus to a base multiplier field rather than to 1.
            return m_stats.BaseCritHitDmgMultiplier + m_stats.CritHitDmgMultiplierBonus;
        }

        public float GetPistolsDmgMultiplier()
        {
            // Weapon-class multipliers add AllWeaponTypesDmgMultiplierBonus, a different field
            // from the damage-type AllDmgTypesMultiplierBonus. The caller decides how a
            // weapon-class multiplier and a damage-type multiplier combine on one hit.
            return 1 + m_stats.PistolsDmgMultiplierBonus + m_stats.AllWeaponTypesDmgMultiplierBonus;
        }

        public float GetPistolsCritChance()
        {
            // Crit chance is a plain sum of the class bonus and AllWeaponsCritChanceBonus, with no
            // base and no clamp to a 0–1 range.
            return m_stats.PistolsCritChanceBonus + m_stats.AllWeaponsCritChanceBonus;
        }

        public float GetAutomaticWeaponsDmgMultiplier()
        {
            return 1 + m_stats.AutomaticWeaponsDmgMultiplierBonus + m_stats.AllWeaponTypesDmgMultiplierBonus;
        }

        public float GetAutomaticWeaponsCritChance()
        {
            return m_stats.AutomaticWeaponsCritChanceBonus + m_stats.AllWeaponsCritChanceBonus;
        }

        public float GetPrecisionWeaponsDmgMultiplier()
        {
            return 1 + m_stats.PrecisionWeaponsDmgMultiplierBonus + m_stats.AllWeaponTypesDmgMultiplierBonus;
        }

        public float GetPrecisionWeaponsCritChance()
        {
            return m_stats.PrecisionWeaponsCritChanceBonus + m_stats.AllWeaponsCritChanceBonus;
        }

        public float GetHeavyWeaponsDmgMultiplier()
        {
            return 1 + m_stats.HeavyWeaponsDmgMultiplierBonus + m_stats.AllWeaponTypesDmgMultiplierBonus;
        }

        public float GetHeavyWeaponsCritChance()
        {
            return m_stats.HeavyWeaponsCritChanceBonus + m_stats.AllWeaponsCritChanceBonus;
        }

        public float GetLaunchersDmgMultiplier()
        {
            return 1 + m_stats.LaunchersDmgMultiplierBonus + m_stats.AllWeaponTypesDmgMultiplierBonus;
        }

        public float GetLaunchersCritChance()
        {
            return m_stats.LaunchersCritChanceBonus + m_stats.AllWeaponsCritChanceBonus;
        }

        public float GetTargetBurningDurationMultiplier()
        {
            return 1 + m_stats.TargetBurningDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }

        public float GetTargetPoisonDurationMultiplier()
        {
            return 1 + m_stats.TargetPoisonDurationMultiplierBonus + m_stats.TargetAllDebuffsDurationMultiplierBonus;
        }

        public float GetSelfBurningDurationMultiplier()
        {
            return 1 + m_stats.SelfBurningDurationMultiplierBonus + m_stats.SelfAllDebuffsDurationMultiplierBonus;
        }

        public float GetSelfPoisonDurationMultiplier()
        {
            return 1 + m_stats.SelfPoisonDurationMultiplierBonus + m_stats.SelfAllDebuffsDurationMultiplierBonus;
        }

        public float GetGrenadeSkillsPowerUp()
        {
            // The grenade, healing, deployable, drone, buff and debuff skill getters all return
            // their fields unchanged.
            return m_stats.GrenadeSkillsPowerUpBonus;
        }
        
        public float GetGrenadeSkillsDmgMultiplier()
        {
            return m_stats.GrenadeSkillsDmgMultiplierBonus;
        }

        public float GetHealingSkillsPowerUp()
        {
            return m_stats.HealingSkillsPowerUpBonus;
        }

        public float GetHealingSkillsEfficiencyMultiplier()
        {
            return m_stats.HealingSkillsEfficiencyMultiplierBonus;
        }

        public float GetDeployableSkillsPowerUp()
        {
            return m_stats.DeployableSkillsPowerUpBonus;
        }

        public float GetDeployableSkillsEfficiencyMultiplier()
        {
            return m_stats.DeployableSkillsEfficiencyMultiplierBonus;
        }

        public float GetDroneSkillsPowerUp()
        {
            return m_stats.DroneSkillsPowerUpBonus;
        }

        public float GetDroneSkillsDmgMultiplier()
        {
            return m_stats.DroneSkillsDmgMultiplierBonus;
        }

        public float GetBuffSkillsPowerUp()
        {
            return m_stats.BuffSkillsPowerUpBonus;
        }

        public float GetDebuffSkillsPowerUp()
        {
            return m_stats.DebuffSkillsPowerUpBonus;
        }

        public float GetSelfPushPullResist()
        {
            // The self resistance getters likewise return raw bonuses with no offset.
            return m_stats.SelfPushPullResistBonus;
        }

        public float GetSelfDazeResist()
        {
            return m_stats.SelfDazeResistBonus;
        }

        public float GetSelfFearResist()
        {
            return m_stats.SelfFearResistBonus;
        }

        public float GetSelfVulnerableResist()
        {
            return m_stats.SelfVulnerableResistBonus;
        }

        public float GetSelfSlowResist()
        {
            return m_stats.SelfSlowResistBonus;
        }

        public float GetMerchantsPricesReduction()
        {
            return m_stats.MerchantsPricesReductionBonus;
        }

        public int GetAmmoCapacity(int capacity)
        {
            // Scales a base capacity the caller supplies. The cast truncates toward zero, so 30
            // with multiplier 0.25 gives 37.5, which becomes 37.
            return (int)(capacity * (1 + m_stats.AmmoCapacityMultiplier));
        }

        public float GetPrimaryAttackCooldown(float cooldown)
        {
            // Scales the caller's cooldown: a multiplier of −0.25 turns 2 seconds into 1.5. A
            // multiplier at or below −1 gives zero or a negative cooldown.
            return cooldown * (1 + m_stats.PrimaryAttackCooldownMultiplier);
        }

        public float GetSecondaryAttackCooldown(float cooldown)
        {
            return cooldown * (1 + m_stats.SecondaryAttackCooldownMultiplier);
        }

        public float GetPrimaryAttackMinMaxDamageMultiplier()
        {
            return 1 + m_stats.PrimaryAttackMinMaxDamageMultiplier;
        }

        public float GetSecondaryAttackMinMaxDamageMultiplier()
        {
            return 1 + m_stats.SecondaryAttackMinMaxDamageMultiplier;
        }

        public float GetDazePenalty()
        {
            return m_stats.DazePenalty;
        }

        public float GetMoraleAllSkillsPowerMultiplier()
        {
            // The morale skill-power field is scaled by 1 plus the efficiency bonus: 0.2 with
            // bonus 0.5 gives 0.3.
            return m_stats.AllSkillsPowerMultiplierMorale * (1 + m_stats.MoraleEfficiencyMultiplierBonus);
        }

        public float GetMoraleCount()
        {
            return m_stats.MoraleCountBonus;
        }

        public float GetLockOnChanceBonus()
        {
            return m_stats.LockOnChanceBonus;
        }

        public float GetLockOnDamageBonus()
        {
            return m_stats.LockOnDamageBonus;
        }
        
        public float GetVulnerableBonus()
        {
            return m_stats.VulnerableBonus;
        }

        public float GetSkillCooldownReduction()
        {
            return m_stats.SkillCooldownReduction;
        }

        public float GetDotDamageMultiplier()
        {
            // 1 + bonus form, so a zero bonus leaves DoT damage unchanged.
            return 1 + m_stats.DotDamageMultiplierBonus;
        }
    }
}
