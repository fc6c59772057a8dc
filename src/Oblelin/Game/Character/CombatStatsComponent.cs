/*
 * Holds a character's combat and non-combat numbers as a sparse map from StatKey to float, where
 * any key that is absent reads as zero. Unity stores the map through the m_stats array of StatData
 * pairs, and both serialization callbacks rebuild Data from that array; no member here writes Data
 * back into m_stats. Stat sets combine through Add, which sums matching keys and inserts new ones,
 * and through Multiply and Scale, with optional per-key scaling by level and rarity through
 * GlobalEquipmentConfig. The Apply* methods overwrite fixed groups of keys with values worked out
 * from attributes, weapon mastery, non-combat mastery and research, so calling one again replaces
 * its keys instead of stacking them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Research;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Equipment;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
namespace Oblelin.Game.Character
{
    /// <summary>
    /// An ECS component that Unity can also serialize as a plain field, for example inside
    /// CombatStatsConfig. All of its state is the Data dictionary plus the m_stats array that Unity
    /// serializes.
    /// </summary>
    [Serializable]
        public class CombatStatsComponent : IComponentData, ISerializationCallbackReceiver, ICloneable
        {
            /// <summary>
            /// Serialized form of the stats. UpdateData copies it into Data on both serialization
            /// callbacks. It defaults to an empty array, so the loop in UpdateData has something to
            /// walk even when nothing has been assigned.
            /// </summary>
            [SerializeField] private StatData[] m_stats = Array.Empty<StatData>();
            /// <summary>
            /// Live stat values read by the indexer, every named property and all arithmetic. The
            /// setter is public, and Add(float) and both instance Scale overloads replace this with
            /// a new Dictionary. Code that keeps the old reference will not see later changes.
            /// </summary>
            public IDictionary<StatKey, float> Data { get; set; } =
                new Dictionary<StatKey, float>();

            /// <summary>
            /// normal
            /// </summary>
            public float HPBonus
            {
                // Reads go through the indexer, so a character with no HPBonus entry gets 0.
                // Writes insert the key or overwrite it.
                get => this[StatKey.HPBonus];
                set => this[StatKey.HPBonus] = value;
            }

            /// <summary>
            /// Each read-only property below is a plain indexer lookup on its StatKey and returns 0
            /// when the key is absent. None of them combines or clamps values.
            /// </summary>
            public float HPMultiplier => this[StatKey.HPMultiplier];
            public float BaseHPReg => this[StatKey.BaseHPReg];
            public float HPRegBonus => this[StatKey.HPRegBonus];
            public float HPRegBoostBonus => this[StatKey.HPRegBoostBonus];

            public float BaseEnergy
            {
                // Settable like HPBonus. Assigning a value adds the key to Data if it was absent.
                get => this[StatKey.BaseEnergy];
                set => this[StatKey.BaseEnergy] = value;
            }

            public float EnergyBonus => this[StatKey.EnergyBonus];
            public float BaseEnergyReg => this[StatKey.BaseEnergyReg];
            public float EnergyRegBonus => this[StatKey.EnergyRegBonus];
            public float EncumbrancePenalty => this[StatKey.EncumbrancePenalty];
            public float EncumbrancePenaltyDeduction => this[StatKey.EncumbrancePenaltyDeduction];
            public float BasePlayerStamina => this[StatKey.BasePlayerStamina];

            public float PlayerStaminaBonusPerLevel => this[StatKey.PlayerStaminaBonusPerLevel];
            public float PlayerStaminaResearchBonus => this[StatKey.PlayerStaminaResearchBonus];
            public float NumberOfRollsFromPiloting => this[StatKey.NumberOfRollsFromPiloting];
            public float ItemBonusForNumberOfRolls => this[StatKey.ItemBonusForNumberOfRolls];
            public float RollCooldownFromPiloting => this[StatKey.RollCooldownFromPiloting];
            public float RollCooldownMultiplier => this[StatKey.RollCooldownMultiplier];
            public float BaseMoveSpeed => this[StatKey.BaseMoveSpeed];
            public float MoveSpeedMultiplierBonus => this[StatKey.MoveSpeedMultiplierBonus];
            public float MinMoveSpeedMultiplier => this[StatKey.MinMoveSpeedMultiplier];
            public float BaseCritHitDmgMultiplier => this[StatKey.BaseCritHitDmgMultiplier];
            public float CritHitDmgMultiplierBonus => this[StatKey.CritHitDmgMultiplierBonus];
            public float AllWeaponTypesDmgMultiplierBonus => this[StatKey.AllWeaponTypesDmgMultiplierBonus];
            public float AllWeaponsCritChanceBonus => this[StatKey.AllWeaponsCritChanceBonus];
            public float PistolsDmgMultiplierBonus => this[StatKey.PistolsDmgMultiplierBonus];
            public float PistolsCritChanceBonus => this[StatKey.PistolsCritChanceBonus];
            public float AutomaticWeaponsDmgMultiplierBonus => this[StatKey.AutomaticWeaponsDmgMultiplierBonus];
            public float AutomaticWeaponsCritChanceBonus => this[StatKey.AutomaticWeaponsCritChanceBonus];
            public float PrecisionWeaponsDmgMultiplierBonus => this[StatKey.PrecisionWeaponsDmgMultiplierBonus];
            public float PrecisionWeaponsCritChanceBonus => this[StatKey.PrecisionWeaponsCritChanceBonus];
            public float HeavyWeaponsDmgMultiplierBonus => this[StatKey.HeavyWeaponsDmgMultiplierBonus];
            public float HeavyWeaponsCritChanceBonus => this[StatKey.HeavyWeaponsCritChanceBonus];
            public float LaunchersDmgMultiplierBonus => this[StatKey.LaunchersDmgMultiplierBonus];
            public float LaunchersCritChanceBonus => this[StatKey.LaunchersCritChanceBonus];
            public float BaseArmorBonus => this[StatKey.BaseArmorBonus];
            public float ArmorMultiplier => this[StatKey.ArmorMultiplier];
            public float KineticResistBonus => this[StatKey.KineticResistBonus];
            public float KineticResistX => this[StatKey.KineticResistX];
            public float MaxKineticResistBonus => this[StatKey.MaxKineticResistBonus];
            public float FireResistBonus => this[StatKey.FireResistBonus];
            public float FireResistX => this[StatKey.FireResistX];
            public float MaxFireResistBonus => this[StatKey.MaxFireResistBonus];
            public float PoisonResistBonus => this[StatKey.PoisonResistBonus];
            public float PoisonResistX => this[StatKey.PoisonResistX];
            public float MaxPoisonResistBonus => this[StatKey.MaxPoisonResistBonus];
            public float EnergyResistBonus => this[StatKey.EnergyResistBonus];
            public float EnergyResistX => this[StatKey.EnergyResistX];
            public float MaxEnergyResistBonus => this[StatKey.MaxEnergyResistBonus];
            public float AllDmgTypesMultiplierBonus => this[StatKey.AllDmgTypesMultiplierBonus];
            public float KineticDmgMultiplierBonus => this[StatKey.KineticDmgMultiplierBonus];
            public float EnergyDmgMultiplierBonus => this[StatKey.EnergyDmgMultiplierBonus];
            public float FireDmgMultiplierBonus => this[StatKey.FireDmgMultiplierBonus];
            public float PoisonDmgMultiplierBonus => this[StatKey.PoisonDmgMultiplierBonus];
            public float DmgVsBurningMultiplierBonus => this[StatKey.DmgVsBurningMultiplierBonus];
            public float DmgVsPoisonedMultiplierBonus => this[StatKey.DmgVsPoisonedMultiplierBonus];
            public float DmgVsDebuffedMultiplierBonus => this[StatKey.DmgVsDebuffedMultiplierBonus];
            public float ScientistSkillsPowerMultiplierBonus => this[StatKey.ScientistSkillsPowerMultiplierBonus];
            public float EngineerSkillsPowerMultiplierBonus => this[StatKey.EngineerSkillsPowerMultiplierBonus];
            public float SecuritySkillsPowerMultiplierBonus => this[StatKey.SecuritySkillsPowerMultiplierBonus];
            public float PilotSkillsPowerMultiplierBonus => this[StatKey.PilotSkillsPowerMultiplierBonus];
            public float MedicSkillsPowerMultiplierBonus => this[StatKey.MedicSkillsPowerMultiplierBonus];
            public float SocializerSkillsPowerMultiplierBonus => this[StatKey.SocializerSkillsPowerMultiplierBonus];
            public float ScientistAttributeMultiplierBonus => this[StatKey.ScientistAttributeMultiplierBonus];
            public float EngineerAttributeMultiplierBonus => this[StatKey.EngineerAttributeMultiplierBonus];
            public float SecurityAttributeMultiplierBonus => this[StatKey.SecurityAttributeMultiplierBonus];
            public float PilotAttributeMultiplierBonus => this[StatKey.PilotAttributeMultiplierBonus];
            public float MedicAttributeMultiplierBonus => this[StatKey.MedicAttributeMultiplierBonus];
            public float SocializerAttributeMultiplierBonus => this[StatKey.SocializerAttributeMultiplierBonus];
            public float ReloadSpeedMultiplierBonus => this[StatKey.ReloadSpeedMultiplierBonus];
            public float MinReloadSpeedMultiplier => this[StatKey.MinReloadSpeedMultiplier];
            public float AllBuffsDurationMultiplierBonus => this[StatKey.AllBuffsDurationMultiplierBonus];
            public float SelfAllDebuffsDurationMultiplierBonus => this[StatKey.SelfAllDebuffsDurationMultiplierBonus];
            public float TargetAllDebuffsDurationMultiplierBonus => this[StatKey.TargetAllDebuffsDurationMultiplierBonus];
            public float DazePenalty => this[StatKey.DazePenalty];
            public float VulnerableBonus => this[StatKey.VulnerableBonus];
            public float LockOnDamageBonus => this[StatKey.LockOnDamageBonus];
            public float LockOnChanceBonus => this[StatKey.LockOnChanceBonus];
            /// <summary>
            /// Reads StatKey.AllSkillsPowerMultiplierMoraleBonus even though the property name has
            /// no Bonus suffix.
            /// </summary>
            public float AllSkillsPowerMultiplierMorale => this[StatKey.AllSkillsPowerMultiplierMoraleBonus];
            public float MoraleEfficiencyMultiplierBonus => this[StatKey.MoraleEfficiencyMultiplierBonus];
            public float MoraleCountBonus => this[StatKey.MoraleCountBonus];
            public float ShieldsDurabilityMultiplierBonus => this[StatKey.ShieldsDurabilityMultiplierBonus];
            public float ShieldsDurationMultiplierBonus => this[StatKey.ShieldsDurationMultiplierBonus];
            public float StabilityDurationMultiplierBonus => this[StatKey.StabilityDurationMultiplierBonus];
            public float MoraleDurationMultiplierBonus => this[StatKey.MoraleDurationMultiplierBonus];
            public float SelfSlowDurationMultiplierBonus => this[StatKey.SelfSlowDurationMultiplierBonus];
            public float SelfVulnerableDurationMultiplierBonus => this[StatKey.SelfVulnerableDurationMultiplierBonus];
            public float SelfDazeDurationMultiplierBonus => this[StatKey.SelfDazeDurationMultiplierBonus];
            public float SelfFearDurationMultiplierBonus => this[StatKey.SelfFearDurationMultiplierBonus];
            public float SelfLockOnDurationMultiplierBonus => this[StatKey.SelfLockOnDurationMultiplierBonus];
            public float SelfStunDurationMultiplier => this[StatKey.SelfStunDurationMultiplier];
            public float TargetSlowDurationMultiplierBonus => this[StatKey.TargetSlowDurationMultiplierBonus];
            public float TargetVulnerableDurationMultiplierBonus => this[StatKey.TargetVulnerableDurationMultiplierBonus];
            public float TargetDazeDurationMultiplierBonus => this[StatKey.TargetDazeDurationMultiplierBonus];
            public float TargetFearDurationMultiplierBonus => this[StatKey.TargetFearDurationMultiplierBonus];
            public float TargetLockOnDurationMultiplierBonus => this[StatKey.TargetLockOnDurationMultiplierBonus];
            public float TargetConfusionDurationMultiplierBonus => this[StatKey.TargetConfusionDurationMultiplierBonus];
            public float TargetStunDurationMultiplierBonus => this[StatKey.TargetStunDurationMultiplierBonus];
            public float ArmorPiercingBonus => this[StatKey.ArmorPiercingBonus];
            public float WeaponsMasteryXPMultiplierBonus => this[StatKey.WeaponsMasteryXPMultiplierBonus];
            public float MerchantsPricesReductionBonus => this[StatKey.MerchantsPricesReductionBonus];
            public float GrenadeSkillsPowerUpBonus => this[StatKey.GrenadeSkillsPowerUpBonus];
            public float GrenadeSkillsDmgMultiplierBonus => this[StatKey.GrenadeSkillsDmgMultiplierBonus];
            public float HealingSkillsPowerUpBonus => this[StatKey.HealingSkillsPowerUpBonus];
            public float HealingSkillsEfficiencyMultiplierBonus => this[StatKey.HealingSkillsEfficiencyMultiplierBonus];
            public float DeployableSkillsPowerUpBonus => this[StatKey.DeployableSkillsPowerUpBonus];
            public float DeployableSkillsEfficiencyMultiplierBonus => this[StatKey.DeployableSkillsEfficiencyMultiplierBonus];
            public float DroneSkillsPowerUpBonus => this[StatKey.DroneSkillsPowerUpBonus];
            /// <summary>
            /// Reads StatKey.DronesDmgMultiplierBonus, which is spelled differently from this
            /// property's name.
            /// </summary>
            public float DroneSkillsDmgMultiplierBonus => this[StatKey.DronesDmgMultiplierBonus];
            public float BuffSkillsPowerUpBonus => this[StatKey.BuffSkillsPowerUpBonus];
            public float DebuffSkillsPowerUpBonus => this[StatKey.DebuffSkillsPowerUpBonus];
            public float SelfPushPullResistBonus => this[StatKey.SelfPushPullResistBonus];
            public float SelfDazeResistBonus => this[StatKey.SelfDazeResistBonus];
            public float SelfFearResistBonus => this[StatKey.SelfFearResistBonus];
            public float SelfVulnerableResistBonus => this[StatKey.SelfVulnerableResistBonus];
            public float SelfSlowResistBonus => this[StatKey.SelfSlowResistBonus];
            public float TargetBurningDurationMultiplierBonus => this[StatKey.TargetBurningDurationMultiplierBonus];
            public float TargetPoisonDurationMultiplierBonus => this[StatKey.TargetPoisonDurationMultiplierBonus];
            public float SelfBurningDurationMultiplierBonus => this[StatKey.SelfBurningDurationMultiplierBonus];
            public float SelfPoisonDurationMultiplierBonus => this[StatKey.SelfPoisonDurationMultiplierBonus];
            //weapon system
            public float PrimaryAttackMinMaxDamageMultiplier => this[StatKey.PrimaryAttackMinMaxDamageMultiplier];
            public float SecondaryAttackMinMaxDamageMultiplier => this[StatKey.SecondaryAttackMinMaxDamageMultiplier];
            public float PrimaryAttackCooldownMultiplier => this[StatKey.PrimaryAttackCooldownMultiplier];
            public float SecondaryAttackCooldownMultiplier => this[StatKey.SecondaryAttackCooldownMultiplier];
            public float AmmoCapacityMultiplier => this[StatKey.AmmoCapacityMultiplier];
            //NON COMBAT MASTERY STATS
            public float ProductionMasteryBonus => this[StatKey.ProductionMasteryBonus];
            public float ResearchMasteryBonus => this[StatKey.ResearchMasteryBonus];
            public float ExtractionMasteryBonus => this[StatKey.ExtractionMasteryBonus];
            public float GatheringMasteryBonus => this[StatKey.GatheringMasteryBonus];
            public float ServiceMasteryBonus => this[StatKey.ServiceMasteryBonus];
            
            //SKILLS SYSTEM
            public float SkillCooldownReduction => this[StatKey.SkillCooldownReduction];
            public float DotDamageMultiplierBonus => this[StatKey.DotDamageMultiplierBonus];
            /// <summary>
            /// Runs once, before the type is first used, and checks that no two StatKey names share
            /// one numeric value. Enum.GetValues returns one element per name, so an aliased value
            /// appears twice and fails HashSet.Add on its second occurrence. The
            /// ConstraintException then reaches callers wrapped in a TypeInitializationException,
            /// and every later use of the type fails the same way.
            /// </summary>
            static CombatStatsComponent()
            {
                var keys = Enum.GetValues(typeof(StatKey));
                var values = new HashSet<StatKey>();
                foreach (var key in keys)
                {
                    var isNew = values.Add((StatKey)key);

                    if (!isNew)
                        throw new ConstraintException(
                            $"VALUE DUPLICATION: {nameof(StatKey)}.{key} = {(int)key}");
                }
            }
            /// <summary>
            /// Starts with the empty Data dictionary from the field initializer and an empty
            /// m_stats.
            /// </summary>
            public CombatStatsComponent(){}


// -----------------------------------------------------------------------------------------

            public CombatStatsComponent(CombatStatsComponent prototype)
            {
                // Copies each entry of the prototype into this instance's own dictionary. Later
                // changes to either object do not affect the other. m_stats is not copied, so the
                // new object's serialized array stays empty.
                foreach (var kv in prototype.Data)
                {
                    Data[kv.Key] = kv.Value;
                }
            }

            public CombatStatsComponent(CombatStatsComponent prototype, int level, ItemRarity rarity)
            {
                // Builds a copy in which each value goes through
                // GlobalEquipmentConfig.GetStatValue with its own key and the given level and
                // rarity. The prototype itself is left unchanged.
                foreach (var kv in prototype.Data)
                {
                    Data[kv.Key] =
                        GlobalEquipmentConfig.GetStatValue(kv.Value, kv.Key, level, rarity);
                }
            }


            public void Add(CombatStatsComponent stats, int level, ItemRarity rarity)
            {
                // Scales each incoming value with GlobalEquipmentConfig.GetStatValue before
                // merging it. The merge sums into an existing key and inserts a missing one. For
                // example, if this object holds 5 for a key and GetStatValue returns 3 for the
                // incoming entry, the key ends at 8.
                var keyValuePairs = stats.Data;
                foreach (var keyValuePair in keyValuePairs)
                {
                    float statValue = GlobalEquipmentConfig.GetStatValue(keyValuePair.Value, keyValuePair.Key, level,
                        rarity);
                    // Branches because += on a missing key would throw KeyNotFoundException.
                    if (Data.ContainsKey(keyValuePair.Key))
                    {
                        Data[keyValuePair.Key] += statValue;
                        continue;
                    }

                    Data[keyValuePair.Key] = statValue;
                }

            }

            public void Add(CombatStatsComponent stats)
            {
                // Merges without scaling. Keys present only in this object keep their values. For
                // example, {HPBonus: 10} plus {HPBonus: 5, ArmorMultiplier: 1} gives {HPBonus: 15,
                // ArmorMultiplier: 1}.
                var keyValuePairs = stats.Data;

                foreach (var keyValuePair in keyValuePairs)
                {
                    if (Data.ContainsKey(keyValuePair.Key))
                    {
                        Data[keyValuePair.Key] += keyValuePair.Value;
                        continue;
                    }

                    Data[keyValuePair.Key] = keyValuePair.Value;
                }


            }

            public void Multiply(CombatStatsComponent value)
            {
                // Only keys present in both sets change. A key missing from value leaves this
                // object's entry as it was, as if multiplied by 1. A key missing from this object
                // is not added. For example, {A: 2, B: 3} times {A: 4, C: 5} gives {A: 8, B: 3}.
                var keyValuePairs = value.Data;

                foreach (var keyValuePair in keyValuePairs)
                {
                    if (Data.ContainsKey(keyValuePair.Key))
                    {
                        Data[keyValuePair.Key] *= keyValuePair.Value;
                    }
                }


            }


            public void Add(float value)
            {
                // Adds value to every key already in Data and adds no new keys. ToDictionary
                // builds the new map before it is assigned, so the old one is never changed while
                // it is being enumerated.
                Data = Data.ToDictionary(kv => kv.Key, kv => kv.Value + value);

            }

            public void Scale(float value)
            {
                // Multiplies every existing entry by value into a new dictionary. Keys that are
                // absent stay absent and keep reading as 0.
                Data = Data.ToDictionary(kv => kv.Key, kv => kv.Value * value);
            }

            public void Scale(int level, ItemRarity rarity)
            {
                // Rescales every existing entry in place through
                // GlobalEquipmentConfig.GetStatValue, using each entry's key with the given level
                // and rarity, and replaces Data with the result.
                Data = Data.ToDictionary(kv => kv.Key,
                    kv => GlobalEquipmentConfig.GetStatValue(kv.Value, kv.Key, level, rarity));
            }


        
            public static CombatStatsComponent Scale(CombatStatsComponent a, float b)
            {
                // Works on a copy, so a is unchanged, and the result has exactly a's keys.
                var result = new CombatStatsComponent(a);
                result.Scale(b);
                return result;
            }
            
            public static CombatStatsComponent Multiply(CombatStatsComponent a, CombatStatsComponent b)
            {
                // The result has only a's keys. Keys that appear only in b are dropped, following
                // the instance Multiply rules.
                var result = new CombatStatsComponent(a);
                result.Multiply(b);
                return result;
            }
        
            public static CombatStatsComponent Add(CombatStatsComponent a, CombatStatsComponent b)
            {
                // The result holds the union of both key sets, with values summed where a key
                // appears in both. Neither argument is modified.
                var result = new CombatStatsComponent(a);
                result.Add(b);
                return result;
            }

            public float this[StatKey key]
            {
                // An absent key reads as 0 and is not inserted, so reading a stat never grows
                // Data.
                get => !Data.ContainsKey(key) ? default : Data[key];
                set => Data[key] = value;
            }

// -----------------------------------------------------------------------------------------

            public void ApplyAttributeData(in CharacterAttributesComponent attributeData, CombatStatsComponent bonusStats)
            { 
                // Turns the character's attributes, together with bonusStats, into one value per
                // attribute, which the AttributeUtils formulas then use. Every key below is
                // assigned with =, so calling this again replaces earlier results. Any values
                // placed on these keys by Add are overwritten.
                var attributesDataProvider = new CharacterAttributesDataProvider(attributeData, bonusStats);
                
                //Engineering
                var engineering = attributesDataProvider.Get(CharacterAttribute.Engineering);

                // Engineering drives two stats: reload speed and damage-over-time damage.
                Data[StatKey.ReloadSpeedMultiplierBonus] = AttributeUtils.CalculateReloadSpeedMultiplierBonus(engineering);
                Data[StatKey.DotDamageMultiplierBonus] = AttributeUtils.CalculateDotDamageMultiplierBonus(engineering);
                //Medical
                var medical = attributesDataProvider.Get(CharacterAttribute.Medical);

                Data[StatKey.HPBonus] = AttributeUtils.CalculateHPBonus(medical);

                //Piloting
                var piloting = attributesDataProvider.Get(CharacterAttribute.Piloting);
                Data[StatKey.MoveSpeedMultiplierBonus] = AttributeUtils.CalculateMoveSpeedMultiplierBonus(piloting);
                // The roll count and roll cooldown come from tier thresholds in AttributesConfig,
                // not from an AttributeUtils formula.
                UpdateRollStats(piloting);


                //Science
                var science = attributesDataProvider.Get(CharacterAttribute.Science);

                // Science drives both the crit chance bonus for all weapons and the crit damage
                // multiplier bonus.
                Data[StatKey.AllWeaponsCritChanceBonus] =
                    AttributeUtils.CalculateAllWeaponsCritChanceBonus(science);
                Data[StatKey.CritHitDmgMultiplierBonus] =
                    AttributeUtils.CalculateCritHitDmgMultiplierBonus(science);
                
                //Security
                var security = attributesDataProvider.Get(CharacterAttribute.Security);

                // Security drives weapon damage and also the amount deducted from the encumbrance
                // penalty.
                Data[StatKey.AllWeaponTypesDmgMultiplierBonus] =
                    AttributeUtils.CalculateAllWeaponTypesDamageMultiplierBonus(security);

                Data[StatKey.EncumbrancePenaltyDeduction] =
                    AttributeUtils.CalculateEncumbrancePenaltyDeduction(security);

                //Social
                var social = attributesDataProvider.Get(CharacterAttribute.Social);

                // Social drives skill cooldown reduction and merchant price reduction.
                Data[StatKey.SkillCooldownReduction] = AttributeUtils.CalculateSkillCooldownReduction(social);
                Data[StatKey.MerchantsPricesReductionBonus] =
                    AttributeUtils.CalculateMerchantsPricesReductionBonus(social);

            }

            private void UpdateRollStats(float piloting)
            {
                // Walks every piloting tier in list order. Each tier whose AttributePointRequired
                // is met overwrites both roll keys, so the last qualifying tier in the list wins.
                // For example, with thresholds 0, 5 and 10 and a piloting value of 7, tiers 0 and
                // 5 match and the 5 tier's RollCount and RollRecharge remain. If no tier matches,
                // both keys keep whatever values they held before.
                var pilotingSettings = SingletonScriptableObject<AttributesConfig>.Instance.PilotingSettings;
                foreach (var pilotingAttributeSettings in pilotingSettings)
                {
                    if (piloting >= pilotingAttributeSettings.AttributePointRequired)
                    {
                        Data[StatKey.NumberOfRollsFromPiloting] = pilotingAttributeSettings.RollCount;
                        Data[StatKey.RollCooldownFromPiloting] = pilotingAttributeSettings.RollRecharge;
                    }
                }
            }
            
            public void ApplyWeaponMasteryData(WeaponMastery masteryData)
            {
                // Overwrites the five weapon-class damage bonuses with the mastery multipliers.
                // WeaponType.RIFLE feeds the AutomaticWeapons key.
                Data[StatKey.PistolsDmgMultiplierBonus] = masteryData.GetMultiplier(WeaponType.PISTOL);
                Data[StatKey.AutomaticWeaponsDmgMultiplierBonus] = masteryData.GetMultiplier(WeaponType.RIFLE);
                Data[StatKey.PrecisionWeaponsDmgMultiplierBonus] = masteryData.GetMultiplier(WeaponType.PRECISION);
                Data[StatKey.HeavyWeaponsDmgMultiplierBonus] = masteryData.GetMultiplier(WeaponType.HEAVY);
                Data[StatKey.LaunchersDmgMultiplierBonus] = masteryData.GetMultiplier(WeaponType.LAUNCHER);
            }
            
            // Non combat mastery
            public void ApplyNonCombatMasteryData(NonCombatMastery masteryData)
            {
                // Overwrites the five non-combat mastery keys with the current mastery
                // multipliers. Earlier values are replaced, not added to.
                Data[StatKey.ProductionMasteryBonus] =
                    masteryData.GetMultiplier(NonCombatMasteryType.Production);
                Data[StatKey.ResearchMasteryBonus] = masteryData.GetMultiplier(NonCombatMasteryType.Research);
                Data[StatKey.ExtractionMasteryBonus] =
                    masteryData.GetMultiplier(NonCombatMasteryType.Extraction);
                Data[StatKey.GatheringMasteryBonus] = masteryData.GetMultiplier(NonCombatMasteryType.Gathering);
                Data[StatKey.ServiceMasteryBonus] = masteryData.GetMultiplier(NonCombatMasteryType.Service);
                
            }


            public void ApplyResearchData()
            {
                // Overwrites the stamina research bonus with the current modifier for
                // PlayerStaminaModifierComponent, so the key reflects the research state at the
                // time of the call.
                Data[StatKey.PlayerStaminaResearchBonus] =
                    ResearchEffectGetter<PlayerStaminaModifierComponent>.GetModifier();
            }
            

            #region Serialization
            /// <summary>
            /// A key and value pair stored in m_stats. Unity does not serialize dictionaries, so
            /// the stats are kept as an array of these pairs.
            /// </summary>
            [Serializable]
            internal struct StatData
            {
                [SerializeField] private StatKey m_key;
                [SerializeField] private float m_value;

                public StatKey Key => m_key;
                public float Value => m_value;

                /// <summary>
                /// The only way to set a pair from code. The fields are private, and Key and Value
                /// are read-only.
                /// </summary>
                public StatData(StatKey key, float value)
                {
                    m_key = key;
                    m_value = value;
                }
            }

            public void OnBeforeSerialize()
            {
                // Refreshes Data from m_stats; it does not copy Data into m_stats. Entries added
                // to Data at runtime are not part of what gets serialized.
                UpdateData();
            }

            public void OnAfterDeserialize()
            {
                // Rebuilds Data from the freshly loaded m_stats, so the indexer and properties
                // reflect the serialized values.
                UpdateData();
            }

            private void UpdateData()
            {
                // Data has a public setter and may have been set to null, so a new dictionary is
                // created before Clear is called.
                if (Data == null)
                {
                    IDictionary<StatKey, float> data = new Dictionary<StatKey, float>();
                    Data = data;
                }
                // Discards every current entry, including values written by Add or the Apply
                // methods, before the array is copied back in.
                Data.Clear();
                foreach (var stat in m_stats)
                {
                    // If m_stats holds the same key twice, the later entry wins.
                    Data[stat.Key] = stat.Value;
                }
            }


            #endregion

            public object Clone()
            {
                // The clone gets its own copy of Data, built by the copy constructor, and an empty
                // m_stats.
                return new CombatStatsComponent(this);
            }
        }
    }
