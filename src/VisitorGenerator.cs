/*
 * Builds a randomized visitor or passenger NPC entity scaled to the player's progress.
 * GenerateVisitor takes the player's mastery sum, spreads it over the visitor's own masteries, and
 * derives a level capped at the player's level. From that level it sets attributes, skill points,
 * fee, wealth, food and shop preferences and the weapon level. It also adds appearance,
 * rarity-driven proficiencies and job preferences. The player entity must carry WeaponMastery,
 * NonCombatMastery and BaseLevelData. ConvertFromPassengerToVisitor later queues the tag swap that
 * turns a passenger into a visitor.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Game.BaseCamp.Cantina;
using Oblelin.Game.Character;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Game.Dialog;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.Visitor;
using Oblelin.Game.Visitor.Needs;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using UnityEngine;
using Random = UnityEngine.Random;
using Game.General.Scripts.CharacterCustomization.Runtime;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.General.Scripts.RandomUtils;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;
using Game.Character.Scripts.Level;
using Game.Drone;

public static class VisitorGenerator
 {
     private const int LEVELTOITEMTIER = 10;
     /// <summary>
     /// Added to each attribute's distributed share, so an attribute that receives no points from
     /// the distribution still holds 1.
     /// </summary>
     private const int DEFAULT_ATTRIBUTE_VALUE = 1;
     public static Entity GenerateVisitor(bool passenger = false)
     {
         var config = SingletonScriptableObject<VisitorGeneratorConfig>.Instance;
         var economyConfig = SingletonScriptableObject<EconomyConfig>.Instance;

         // Create entity
         var entity = ECS.EntityManager.CreateEntity();
         ECS.Add<SaveEntityComponent>(entity);
         ECS.Add<BaseNPCComponent>(entity);
         ECS.AddShared(entity, new ZoneComponent()
         {
             Zone = SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone
         });

         // Set name
         var name = NameGenerator.GetName();
         ECS.AddObject(entity, new EntityNameComponent()
         {
             Name = name
         });

         // Generate gameplay components
         ECS.Add<BaseNPCComponent>(entity);
         ECS.AddObject(entity, new LiteDialogActorComponent()
         {
             LiteDialogActor = config.LiteDialogActor
         });
         // Passengers get VisitorInSpaceshipComponent instead of the visitor tag;
         // ConvertFromPassengerToVisitor removes it and adds VisitorTagComponent later.
         if (!passenger)
         {
             ECS.Add<VisitorTagComponent>(entity);
         }
         else
         {
             ECS.Add<VisitorInSpaceshipComponent>(entity);
         }
         ECS.Add<HousingNeedComponent>(entity);
         ECS.Add<FoodNeedComponent>(entity);
         ECS.Add(entity, new SalaryComponent() { Salary = 0 });
         ECS.Add(entity, new VisitorRecruitmentFeeComponent() { RecruitmentFee = 100 });
         ECS.Add(entity, new VisitorBuyFoodComponent());
         ECS.Add(entity, new HappinessComponent() { Value = SingletonScriptableObject<GameConfiguration>.Instance.HappinessBonusConfig.EmployeeInitHappiness });
         ECS.AddDynamicBuffer<HappinessChangeData>(entity);
         ECS.Add(entity, new SpentMoneyComponent() { Value = 0 });
         ECS.AddDynamicBuffer<SpentMoneyChangeData>(entity);

         // Add mesh component
         ECS.AddShared(entity, new AssetReferenceComponent() { Reference = config.Prefab });

         var characterClassData = config.CharacterClassData;
         // The class is drawn by each class's WeightToBeSelected, with Scout given as the second
         // argument.
         var @class = RandomUtils<CharacterClass>.SelectFromWeight(
             characterClassData.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.WeightToBeSelected),
             CharacterClass.Scout);
         ECS.Add(entity, new CharacterClassComponent() { Class = @class });

         var classData = characterClassData[@class];
         var archetype = classData.Archetype;
         ECS.Add(entity, new CharacterArchetypeComponent() { Archetype = archetype });

         // The mastery sum must be computed before the level, since the level is derived from it
         // and DistributeMastery spreads the same sum.
         var masterySum = GetSumMasteryLevel();
         var playerLevel = GetPlayerLevel();
         DistributeMastery(classData, entity, config, masterySum);

         var levelData = new BaseLevelData(config.LevelDataConfig.LevelData);

         // Because masterySum is a float, the division is not truncated. Example: sum 45 with
         // MasteryToLevel 10 gives 5.5. A LevelReduction of 0.2 cuts it to 4.4, and a deviation
         // roll of +0.5 makes it 4.9.
         var level = masterySum / levelData.MasteryToLevel + 1;
         level -= level * config.LevelReduction;
         level += Random.Range(-config.LevelDeviation, config.LevelDeviation);

         // Floors and clamps to at least 1 and at most the player's level. For example, 4.9
         // becomes 4, or 3 if the player is level 3.
         var levelInt = Mathf.Max(1, Mathf.Min(playerLevel, Mathf.FloorToInt(level)));
         levelData.Level = levelInt;

         // Attribute points grow linearly with level (level 4 with 3 per level gives 12), split
         // across attributes by the class weight table.
         var attributePoints = levelInt * levelData.AttributePointsPerLevel;
         var attributeWeightDistribution = RandomUtils<CharacterAttribute>.GetDistribution(classData.AttributeWeightTable, attributePoints);

         var attributes = new CharacterAttributesComponent();

         // Fee and wealth scale linearly with level. For example, BasicHireFee 50 plus 10 per
         // level at level 4 gives 90.
         ECS.Add(entity, new VisitorRecruitmentFeeComponent() { RecruitmentFee = economyConfig.BasicHireFee + economyConfig.HireFeePerLevel * levelInt });
         ECS.Add(entity, new WealthComponent() { Value = levelInt * economyConfig.WealthPerLevel + economyConfig.BasicWealth });

         foreach (var attributeType in EnumTraits<CharacterAttribute>.Values)
         {
             attributes.Set(attributeType, attributeWeightDistribution[attributeType] + DEFAULT_ATTRIBUTE_VALUE);
         }

         var skillPoints = levelInt * levelData.SkillPointsPerLevel;

         ECS.Add(entity, attributes);
         // Level data must be on the entity before DistributeSkillPoints, which reads
         // BaseLevelData back from the entity and adds to its SkillPoints.
         ECS.AddObject(entity, levelData);

         var skillTree = new SkillTree(config.SkillTreeConfig.SkillTree);
         ECS.AddObject(entity, skillTree);
         ECS.AddDynamicBuffer<PassiveSkillBufferData>(entity);

         // Skill points are split with the same attribute weight table but a separate random draw.
         // Each skill tree root receives the share of the attribute it is tied to.
         var skillPointWeightDistribution = RandomUtils<CharacterAttribute>.GetDistribution(classData.AttributeWeightTable, skillPoints);
         foreach (var rootNodeConfig in config.SkillTreeConfig.RootNodes)
         {
             var skillPointsAlloc = skillPointWeightDistribution[rootNodeConfig.Attribute];
             DistributeSkillPoints(entity, rootNodeConfig, skillPointsAlloc);
         }

         // The HashSet drops repeated draws, so the buffer can end up with fewer than
         // FoodPreferenceCount entries.
         var foods = new HashSet<ItemConfig>();
         for (var i = 0; i < config.FoodPreferenceCount; i++)
             foods.Add(config.PreferredFoodItems.GetRandomItem(levelInt));

         var foodElements = ECS.AddDynamicBuffer<FoodPreferenceComponent>(entity);
         foreach (var item in foods)
             foodElements.Add(new FoodPreferenceComponent() { ItemId = item.Id });

         // The same set is reused for the shop wishlist, so it is cleared first to keep food picks
         // out of the wishlist.
         foods.Clear();
         for (var i = 0; i < config.ShopItemPreferenceCount; i++)
             foods.Add(config.PreferredSellItems.GetRandomItem(levelInt));

         var wishlistElements = ECS.AddDynamicBuffer<VisitorWishListElementData>(entity);
         foreach (var item in foods)
             wishlistElements.Add(new VisitorWishListElementData() { Id = item.Id });

         // One empty entry per equipment slot. AddPrimaryWeapon later overwrites element 0, so
         // this buffer must exist before that call.
         var equipmentElements = ECS.AddDynamicBuffer<EquipmentBufferData>(entity);
         foreach (var slot in EnumTraits<EquipmentSlot>.Values)
         {
             equipmentElements.Add(new EquipmentBufferData()
             {
                 ConfigID = ConfigId.Empty,
                 ContainerIndex = EquipmentUtil.GetContainerIndex(slot)
             });
         }

         // One empty active-skill entry per SkillSlot value.
         var skillsElements = ECS.EntityManager.AddBuffer<ActiveSkillBufferData>(entity);
         foreach (var slot in EnumTraits<SkillSlot>.Values)
         {
             skillsElements.Add(new ActiveSkillBufferData()
             {
                 ConfigID = ConfigId.Empty
             });
         }

         ECS.Add(entity, new DroneWeaponComponent() { WeaponConfig = ConfigId.Empty });

         ECS.EntityManager.AddComponentData(entity, new RollComponent());

         ECS.EntityManager.AddBuffer<PassiveSkillBufferData>(entity);

         var genders = new[] { Gender.Female, Gender.Male };
         // Integer Random.Range excludes the upper bound, so this yields index 0 or 1 with equal
         // chance.
         var gender = genders[Random.Range(0, genders.Length)];
         ECS.Add(entity, new GenderComponent() { Gender = gender });

         var customizificationParts = new List<CustomizationPartConfig>();
         // Hair and head parts are chosen per gender, and their color schemes are applied once the
         // component is built.
         config.GetHairStyle(gender, out var hairPart, out var hairColorScheme);
         config.GetHeadStyle(gender, out var headPart, out var headColorScheme);
         customizificationParts.Add(hairPart);
         customizificationParts.Add(headPart);

         var customizationSets = new List<CustomizationSetConfig>();
         customizationSets.Add(config.GetSetConfig(archetype));

         var customizationComponent = new CustomizationComponent()
         {
             Parts = customizificationParts,
             Sets = customizationSets,
         };
         customizationComponent.SetColorScheme(CustomizationPartType.HAIR, hairColorScheme);
         customizationComponent.SetColorScheme(CustomizationPartType.HEAD, headColorScheme);
         ECS.AddObject(entity, customizationComponent);

         // Rarity is picked uniformly among all enum values. Its integer value indexes
         // ProficiencyCountPerRarity, so that array follows the enum's order.
         var rarity = EnumTraits<VisitorRarityType>.Values[Random.Range(0, EnumTraits<VisitorRarityType>.Count)];
         ECS.Add(entity, new VisitorRarityComponent() { Value = rarity });

         var maximumProficiencyCount = config.ProficiencyCountPerRarity[(int)rarity];
         // Copying the class's list lets picks be removed without touching the config. Each
         // proficiency therefore appears at most once, and running out logs an error and stops
         // with fewer entries.
         var proficiencies = new List<ProficiencyType>(config.ProficienciesPerClass[@class]);
         var proficiencyElements = ECS.AddDynamicBuffer<VisitorProficiencyElementData>(entity);

         for (var i = 0; i < maximumProficiencyCount; i++)
         {
             if (proficiencies.Count == 0)
             {
                 Debug.LogError($"Class '{@class}' does not have {maximumProficiencyCount} proficiencies in the configs. Update configs");
                 break;
             }

             var index = UnityEngine.Random.Range(0, proficiencies.Count);
             var randomProf = proficiencies[index];
             proficiencies.RemoveAt(index);
             proficiencyElements.Add(new VisitorProficiencyElementData() { Value = randomProf });
         }

         var jobPreference = config.JobPreference[@class];
         // Job slots use the same draw-without-replacement pattern as proficiencies, storing each
         // slot's Id.
         var jobSlots = new List<JobSlotConfig>(jobPreference.JobSlots);
         var jobPreferenceCount = jobPreference.JobPreferenceCount;
         var jobPreferenceElements = ECS.AddDynamicBuffer<VisitorJobPreferenceElementData>(entity);

         for (var i = 0; i < jobPreferenceCount; i++)
         {
             if (jobSlots.Count == 0)
             {
                 Debug.LogError($"Class '{@class}' does not have {jobPreferenceCount} job preferences in the configs. Update configs");
                 break;
             }

             var index = UnityEngine.Random.Range(0, jobSlots.Count);
             var randomSlot = jobSlots[index];
             jobSlots.RemoveAt(index);
             jobPreferenceElements.Add(new VisitorJobPreferenceElementData() { Value = randomSlot.Id });
         }

         // The weapon is taken at random from the generator config and stored at the visitor's
         // level.
         AddPrimaryWeapon(entity, SingletonScriptableObject<VisitorGeneratorConfig>.Instance.GetRandomWeapon(), levelInt);

         return entity;
     }

     /// <summary>
     /// Replaces element 0 of the equipment buffer entirely with this weapon at container index 0.
     /// The buffer must already hold at least one element, as GenerateVisitor ensures.
     /// </summary>
     public static void AddPrimaryWeapon(Entity entity, EquipmentItemConfig weaponItemConfig, int level)
     {
         var equipments = ECS.GetDynamicBuffer<EquipmentBufferData>(entity);
         equipments[0] = new EquipmentBufferData()
         {
             ConfigID = weaponItemConfig.Id,
             ContainerIndex = 0,
             Level = level
         };
     }

     /// <summary>
     /// Changes are only queued on the command buffer, while the merchant check reads the entity's
     /// current state. Merchants lose the spaceship marker without gaining the visitor tag.
     /// </summary>
     public static void ConvertFromPassengerToVisitor(Entity passenger, EntityCommandBuffer ecb)
     {
         ecb.RemoveComponent<VisitorInSpaceshipComponent>(passenger);
         if (!ECS.Has<MerchantTagComponent>(passenger))
         {
             ecb.AddComponent<VisitorTagComponent>(passenger);
         }
     }

     /// <summary>
     /// Returns the player's combined weapon and non-combat mastery level sums plus a random
     /// offset. Example: a sum of 40 with MasteryOffset 0.1 gives a bound of 4. The integer
     /// Random.Range then adds -4 to 3, since its upper bound is excluded.
     /// </summary>
     private static float GetSumMasteryLevel()
     {
         var player = Singleton<GameData>.Instance.PlayerEntity;

         var weaponMastery = ECS.GetObject<WeaponMastery>(player);
         var nonCombatMastery = ECS.GetObject<NonCombatMastery>(player);
         var masterySum = (float)(weaponMastery.GetLevelSum() + nonCombatMastery.GetLevelSum());

         var maximumMasteryDifference = Mathf.RoundToInt(masterySum * SingletonScriptableObject<VisitorGeneratorConfig>.Instance.MasteryOffset);
         var minimumMasteryDifference = -maximumMasteryDifference;

         var masteryDifference = Random.Range(minimumMasteryDifference, maximumMasteryDifference);

         return masterySum + masteryDifference;
     }

     private static int GetPlayerLevel()
     {
         return ECS.GetObject<BaseLevelData>(Singleton<GameData>.Instance.PlayerEntity).Level;
     }

     /// <summary>
     /// Splits masterySum between combat and non-combat mastery in proportion to the summed weights
     /// of each table. Each part is then spread over its types by that table, and both mastery
     /// objects are attached to the visitor.
     /// </summary>
     private static void DistributeMastery(CharacterClassData data, Entity visitor, VisitorGeneratorConfig config, float masterySum)
     {
         var combatMasterySum = data.CombatMasteryWeightTable.Sum(kvp => kvp.Value);
         var nonCombatMasterySum = data.NonCombatMasteryWeightTable.Sum(kvp => kvp.Value);

         var masteryDistribution = RandomUtils<System.Type>.GetDistribution(new Dictionary<System.Type, float>()
         {
             { typeof(WeaponType), combatMasterySum },
             { typeof(NonCombatMasteryType),  nonCombatMasterySum}
         }, masterySum);

         var combatMasteryPoints = masteryDistribution[typeof(WeaponType)];

         var weaponMastery = new WeaponMastery(config.WeaponMasteryConfig.WeaponMastery);
         var combatWeightDistribution = RandomUtils<WeaponType>.GetDistribution(data.CombatMasteryWeightTable, combatMasteryPoints);
         foreach (var type in EnumTraits<WeaponType>.Values)
         {
             // NONE is not a real weapon type, so it gets no mastery level.
             if (type == WeaponType.NONE)
                 continue;

             weaponMastery.SetLevel(type, combatWeightDistribution[type]);
         }
         ECS.AddObject(visitor, weaponMastery);

         var nonCombatMasteryPoints = masteryDistribution[typeof(NonCombatMasteryType)];
         var nonCombatMastery = new NonCombatMastery(config.NonCombatMasteryConfig.NonCombatMastery);
         var nonCombatWeightDistribution = RandomUtils<NonCombatMasteryType>.GetDistribution(data.NonCombatMasteryWeightTable, nonCombatMasteryPoints);
         foreach (var type in EnumTraits<NonCombatMasteryType>.Values)
         {
             nonCombatMastery.SetLevel(type, nonCombatWeightDistribution[type]);
         }
         ECS.AddObject(visitor, nonCombatMastery);
     }

     /// <summary>
     /// Grants the skill points and then walks the tree breadth-first from the root. Children are
     /// queued only when their parent is learned, so a branch stops at the first node TryLearn
     /// rejects.
     /// </summary>
     private static void DistributeSkillPoints(Entity target, SkillTreeNodeConfig root, float skillPoints)
     {
         var levelData = ECS.GetObject<BaseLevelData>(target);
         levelData.SkillPoints += skillPoints;
         // Stores the added points on the entity before any TryLearn call runs.
         ECS.SetObject(target, levelData);

         var nodesQueue = new Queue<SkillTreeNodeConfig>();
         nodesQueue.Enqueue(root);

         while (nodesQueue.Count > 0)
         {
             var node = nodesQueue.Dequeue();
             if (SkillTreeHandler.TryLearn(target, node))
             {
                 foreach (var child in node.ChildSkillNodeConfigs)
                 {
                     nodesQueue.Enqueue(child);
                 }
             }
         }
     }
 }
