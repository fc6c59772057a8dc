/*
 * Serializable list of stat identifiers whose implicit values count up from zero in declaration
 * order: 224 keys, from HPBonus at 0 to Skill_TimerBonus at 223. The section comments group the
 * earlier keys by category, but the keys from DazePenalty onward are appended without regard to
 * those sections. Because each value is just the key's position, inserting or removing a key
 * anywhere but the end shifts every later value. For example, adding one before HPRegBonus would
 * move Skill_TimerBonus from 223 to 224, so any stored or serialized integers would then name
 * different stats.
 */
using System;

namespace Oblelin.Game.Character;

[Serializable]
public enum StatKey
{
    //GeneralStats
    HPBonus,
    /// <summary>
    /// HPBonus, the first key, is 0, so this key is 1; the general stats run up to
    /// EncumbrancePenaltyDeduction at 21.
    /// </summary>
    HPBonusMultiplier,
    HPMultiplier,
    BaseHPReg,
    HPRegBonus,
    BasePlayerStamina,
    PlayerStaminaBonusPerLevel,

    BaseEnergy,
    EnergyBonus,
    BaseEnergyReg,
    EnergyRegBonus,

    BaseArmorBonus,
    BaseArmorBonusMultiplier,
    ArmorMultiplier,


    BaseMoveSpeed,
    MoveSpeedMultiplierBonus,

    NumberOfRollsFromPiloting,
    ItemBonusForNumberOfRolls,
    RollCooldownFromPiloting,
    RollCooldownMultiplier,

    EncumbrancePenalty,
    EncumbrancePenaltyDeduction,


    //DamageStats
    AllWeaponTypesDmgMultiplierBonus,
    /// <summary>
    /// AllWeaponTypesDmgMultiplierBonus, just above, is 22, the first damage stat; the damage stats
    /// run up to StabilityDurationMultiplierBonus at 67.
    /// </summary>
    AllWeaponsCritChanceBonus,

    AllDmgTypesMultiplierBonus,

    AllBuffsDurationMultiplierBonus,
    SelfAllDebuffsDurationMultiplierBonus,
    TargetAllDebuffsDurationMultiplierBonus,

    AllSkillsPowerMultiplierMoraleBonus,


    PistolsDmgMultiplierBonus,
    PistolsCritChanceBonus,
    AutomaticWeaponsDmgMultiplierBonus,
    AutomaticWeaponsCritChanceBonus,
    PrecisionWeaponsDmgMultiplierBonus,
    PrecisionWeaponsCritChanceBonus,
    HeavyWeaponsDmgMultiplierBonus,
    HeavyWeaponsCritChanceBonus,
    LaunchersDmgMultiplierBonus,
    LaunchersCritChanceBonus,
    ReloadSpeedMultiplierBonus,
    CritHitDmgMultiplierBonus,
    ArmorPiercingBonus,

    /// <summary>
    /// Kinetic, Energy, Fire and Poison each take four consecutive keys in the same order,
    /// ResistBonus, ResistX, Max and DmgMultiplier: Kinetic holds 42 to 45 and Poison holds 54 to
    /// 57.
    /// </summary>
    KineticResistBonus,
    KineticResistX,
    MaxKineticResistBonus,
    KineticDmgMultiplierBonus,

    EnergyResistBonus,
    EnergyResistX,
    MaxEnergyResistBonus,
    EnergyDmgMultiplierBonus,

    FireResistBonus,
    FireResistX,
    MaxFireResistBonus,
    FireDmgMultiplierBonus,

    PoisonResistBonus,
    PoisonResistX,
    MaxPoisonResistBonus,
    PoisonDmgMultiplierBonus,

    DmgVsBurningMultiplierBonus,
    DmgVsPoisonedMultiplierBonus,
    DmgVsDebuffedMultiplierBonus,

    DronesDmgMultiplierBonus,

    GrenadeSkillsDmgMultiplierBonus,

    HealingSkillsEfficiencyMultiplierBonus,

    ShieldsDurationMultiplierBonus,
    ShieldsDurabilityMultiplierBonus,
    MoraleDurationMultiplierBonus,
    StabilityDurationMultiplierBonus,


    //Resists
    SelfBurningDurationMultiplierBonus,
    /// <summary>
    /// The Self keys in this section run from 68 to 79, and the Target keys that follow run from 80
    /// to 88.
    /// </summary>
    SelfPoisonDurationMultiplierBonus,
    SelfSlowDurationMultiplierBonus,
    SelfVulnerableDurationMultiplierBonus,
    SelfDazeDurationMultiplierBonus,
    SelfFearDurationMultiplierBonus,
    SelfLockOnDurationMultiplierBonus,
    SelfPushPullResistBonus,
    SelfDazeResistBonus,
    SelfFearResistBonus,
    SelfVulnerableResistBonus,
    SelfSlowResistBonus,
    
    TargetBurningDurationMultiplierBonus,
    TargetPoisonDurationMultiplierBonus,
    TargetSlowDurationMultiplierBonus,
    TargetVulnerableDurationMultiplierBonus,
    TargetDazeDurationMultiplierBonus,
    TargetFearDurationMultiplierBonus,
    TargetLockOnDurationMultiplierBonus,
    TargetConfusionDurationMultiplierBonus,
    TargetStunDurationMultiplierBonus,
    

    //Skills
    GrenadeSkillsPowerUpBonus,
    /// <summary>
    /// GrenadeSkillsPowerUpBonus, just above, is 89; this section ends with
    /// SocializerSkillsPowerMultiplierBonus at 99.
    /// </summary>
    DroneSkillsPowerUpBonus,
    DeployableSkillsPowerUpBonus,
    BuffSkillsPowerUpBonus,
    DebuffSkillsPowerUpBonus,
    
    ScientistSkillsPowerMultiplierBonus,
    EngineerSkillsPowerMultiplierBonus,
    SecuritySkillsPowerMultiplierBonus,
    PilotSkillsPowerMultiplierBonus,
    MedicSkillsPowerMultiplierBonus,
    SocializerSkillsPowerMultiplierBonus,


    //NonCombat
    WeaponsMasteryXPMultiplierBonus,

    /// <summary>
    /// WeaponsMasteryXPMultiplierBonus, just above, is 100; the attribute multipliers hold 101 to
    /// 106.
    /// </summary>
    SecurityAttributeMultiplierBonus,
    EngineerAttributeMultiplierBonus,
    ScientistAttributeMultiplierBonus,
    MedicAttributeMultiplierBonus,
    SocializerAttributeMultiplierBonus,
    PilotAttributeMultiplierBonus,
    
    
    CraftingEfficiencyBonus,
    ResearchEfficiencyBonus,
    CookingEfficiencyBonus,
    HarvestingEfficiencyBonus,
    PlantingEfficiencyBonus,
    
    MerchantsPricesReductionBonus,
    
    //Power ups for every skill
    SecuritySkill11PowerUp, 
    /// <summary>
    /// Each of the six skill trees takes thirteen keys, 11, then 21 to 23, 31 to 33, 41 to 43 and
    /// 51 to 53. Security holds 113 to 125, and each later tree takes the next thirteen, ending
    /// with SocializerSkill53PowerUp at 190.
    /// </summary>
    SecuritySkill21PowerUp, 
    SecuritySkill22PowerUp, 
    SecuritySkill23PowerUp, 
    SecuritySkill31PowerUp, 
    SecuritySkill32PowerUp, 
    SecuritySkill33PowerUp, 
    SecuritySkill41PowerUp, 
    SecuritySkill42PowerUp, 
    SecuritySkill43PowerUp, 
    SecuritySkill51PowerUp, 
    SecuritySkill52PowerUp, 
    SecuritySkill53PowerUp, 
    
    EngineerSkill11PowerUp, 
    EngineerSkill21PowerUp, 
    EngineerSkill22PowerUp, 
    EngineerSkill23PowerUp, 
    EngineerSkill31PowerUp, 
    EngineerSkill32PowerUp, 
    EngineerSkill33PowerUp, 
    EngineerSkill41PowerUp, 
    EngineerSkill42PowerUp, 
    EngineerSkill43PowerUp, 
    EngineerSkill51PowerUp, 
    EngineerSkill52PowerUp, 
    EngineerSkill53PowerUp, 
    
    ScientistSkill11PowerUp, 
    ScientistSkill21PowerUp, 
    ScientistSkill22PowerUp, 
    ScientistSkill23PowerUp, 
    ScientistSkill31PowerUp, 
    ScientistSkill32PowerUp, 
    ScientistSkill33PowerUp, 
    ScientistSkill41PowerUp, 
    ScientistSkill42PowerUp, 
    ScientistSkill43PowerUp, 
    ScientistSkill51PowerUp, 
    ScientistSkill52PowerUp, 
    ScientistSkill53PowerUp, 
    
    MedicSkill11PowerUp, 
    MedicSkill21PowerUp, 
    MedicSkill22PowerUp, 
    MedicSkill23PowerUp, 
    MedicSkill31PowerUp, 
    MedicSkill32PowerUp, 
    MedicSkill33PowerUp, 
    MedicSkill41PowerUp, 
    MedicSkill42PowerUp, 
    MedicSkill43PowerUp, 
    MedicSkill51PowerUp, 
    MedicSkill52PowerUp, 
    MedicSkill53PowerUp, 
    
    PilotingSkill11PowerUp,
    PilotingSkill21PowerUp, 
    PilotingSkill22PowerUp, 
    PilotingSkill23PowerUp, 
    PilotingSkill31PowerUp, 
    PilotingSkill32PowerUp, 
    PilotingSkill33PowerUp, 
    PilotingSkill41PowerUp, 
    PilotingSkill42PowerUp, 
    PilotingSkill43PowerUp, 
    PilotingSkill51PowerUp, 
    PilotingSkill52PowerUp, 
    PilotingSkill53PowerUp, 
    
    SocializerSkill11PowerUp, 
    SocializerSkill21PowerUp, 
    SocializerSkill22PowerUp, 
    SocializerSkill23PowerUp, 
    SocializerSkill31PowerUp, 
    SocializerSkill32PowerUp, 
    SocializerSkill33PowerUp, 
    SocializerSkill41PowerUp, 
    SocializerSkill42PowerUp, 
    SocializerSkill43PowerUp, 
    SocializerSkill51PowerUp, 
    SocializerSkill52PowerUp,
    SocializerSkill53PowerUp,
    
    /// <summary>
    /// DazePenalty is 191, the first key after the per-skill blocks.
    /// </summary>
    DazePenalty,
    LockOnChanceBonus,
    LockOnDamageBonus,
    VulnerableBonus,
    
    
    FreeCraftingChance,
    FreeResearchChance,
    FreeCookingChance,
    FreeHarvestingChance,
    FreePlantingChance,
    
    PlayerStaminaResearchBonus,
    
    /// <summary>
    /// SelfStunDurationMultiplier is 201, outside the Self resist block that runs from 68 to 79.
    /// </summary>
    SelfStunDurationMultiplier,
    MinMoveSpeedMultiplier,
    MinReloadSpeedMultiplier,
    
    DeployableSkillsEfficiencyMultiplierBonus,
    HealingSkillsPowerUpBonus,


    PrimaryAttackMinMaxDamageMultiplier,
    SecondaryAttackMinMaxDamageMultiplier,
    PrimaryAttackCooldownMultiplier,
    SecondaryAttackCooldownMultiplier,
    
    AmmoCapacityMultiplier,
    BaseCritHitDmgMultiplier,
    
    ProductionMasteryBonus,
    ResearchMasteryBonus,
    ExtractionMasteryBonus,
    GatheringMasteryBonus,
    ServiceMasteryBonus,
    MoraleEfficiencyMultiplierBonus,
    MoraleCountBonus,
    HPRegBoostBonus,
    /// <summary>
    /// SkillCooldownReduction is 220; DotDamageMultiplierBonus follows at 221 and
    /// AssaultLance_TimerSlow at 222.
    /// </summary>
    SkillCooldownReduction,
    /// <summary>
    /// New keys go at the end, to keep existing numbers.
    /// </summary>
    DotDamageMultiplierBonus,
    /// <summary>
    /// The skill power-up bonus keys run from AssaultLance_TimerSlow to Skill_TimerBonus: the
    /// equipment views list this range as skill bonuses rather than as stats.
    /// </summary>
    AssaultLance_TimerSlow,
    /// <summary>
    /// Skill_TimerBonus is 223, the last key; a key appended after it falls outside the
    /// AssaultLance_TimerSlow to Skill_TimerBonus range.
    /// </summary>
    Skill_TimerBonus
}
