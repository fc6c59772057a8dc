/*
 * Turns mastery points into mastery levels and character levels for an ECS character entity. The
 * system listens for two mastery-point events and builds a short-lived CharacterLevelDataHandler
 * for the entity in each payload. The handler adds the points, broadcasts one level-up event per
 * mastery level gained, flags the entity with UpdateStatsComponent and recomputes the overall
 * level from the summed mastery levels. A character level-up grants attribute and skill points.
 * For employees, OnEmployeeLevelUp spends the attribute points by class weights, then refreshes
 * stats through the character's PlayerCharacterLogic and clears the flag.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.RandomUtils;
using Game.Outposts.Scripts.Visitors.VisitorGenerator;
using General.DataStructures;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    /// <summary>
    /// Holds only the entity; every mastery, level and stats property reads its object from ECS on
    /// each access, so a handler can be created per event and nothing is cached between calls.
    /// </summary>
    public struct CharacterLevelDataHandler
    {
        Entity CharacterEntity { get; }

        NonCombatMastery NonCombatMastery
        {
            get => ECS.GetObject<NonCombatMastery>(CharacterEntity);
        }

        WeaponMastery WeaponMastery
            => ECS.GetObject<WeaponMastery>(CharacterEntity);

        BaseLevelData LevelData 
            => ECS.GetObject<BaseLevelData>(CharacterEntity);

        CombatStatsComponent CombatStats 
            => ECS.GetObject<CombatStatsComponent>(CharacterEntity);

        public CharacterLevelDataHandler(Entity characterEntity)
        {
            CharacterEntity = characterEntity;
        }
        public void NonCombatMasteryPointsReceived((NonCombatMasteryType type, float value) args)
        {
            var (type, value) = args;

            // Levels are compared before and after adding, so one grant can cross several levels;
            // going from 2 to 4 broadcasts level-up events for 3 and then 4, in ascending order.
            var oldLevel = NonCombatMastery.GetLevel(type);

            NonCombatMastery[type] += value;

            var newLevel = NonCombatMastery.GetLevel(type);

            // When no mastery level was gained, stats are not flagged and the character level is
            // not rechecked.
            if(oldLevel >= newLevel)
                return;
            
            for (int i = oldLevel + 1; i <= newLevel; i++)
            {
                var eventArgs = (CharacterEntity, type, i);
                EventBus.Broadcast(MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP, eventArgs, CharacterEntity);
            }

            ECS.Add<UpdateStatsComponent>(CharacterEntity);
            CheckLevelChanged();
        }   

        public void CombatTimeWeaponMasteryReceived((WeaponType type, float value) args)
        {
            var (type, value) = args;

            var combatStatsProvider = new CombatStatsDataProvider(CombatStats);
            // Combat-time points are scaled by the character's combat-stats multiplier before
            // being added, so 10 points at a multiplier of 1.5 add 15.
            var multiplier = combatStatsProvider.GetWeaponsMasteryXPMultiplier();
            
            var oldLevel = WeaponMastery.GetLevel(type);
            WeaponMastery[type] += value * multiplier;
            var newLevel = WeaponMastery.GetLevel(type);

            if(oldLevel >= newLevel)
                return;
            
            for (int i = oldLevel + 1; i <= newLevel; i++)
            {
                var eventArgs = (CharacterEntity, type, i);
                EventBus.Broadcast(MasteryEvents.WEAPON_MASTERY_LEVEL_UP, eventArgs, CharacterEntity);
            }

            ECS.Add<UpdateStatsComponent>(CharacterEntity);
            CheckLevelChanged();
        }

        /// <summary>
        /// Applies the same multiplier to every pair, flags stats once if any type levelled, and
        /// always rechecks the character level even when none did.
        /// </summary>
        public void WeaponMasteryPointsReceived(WeaponMasteryPointsReceivedEventArgs args)
        {
            bool statsInvalidated = false;
            var combatStatsProvider = new CombatStatsDataProvider(CombatStats);
            var multiplier = combatStatsProvider.GetWeaponsMasteryXPMultiplier();
            
            foreach (var (type, value) in args.Points)
            {
                var oldLevel = WeaponMastery.GetLevel(type);
                WeaponMastery[type] += value * multiplier;
                var newLevel = WeaponMastery.GetLevel(type);

                if (oldLevel < newLevel)
                {
                    statsInvalidated = true;
                    for (int i = oldLevel + 1; i <= newLevel; i++)
                    {
                        var eventArgs = (CharacterEntity, type, i);
                        EventBus.Broadcast(MasteryEvents.WEAPON_MASTERY_LEVEL_UP, eventArgs, CharacterEntity);
                    }
                }
            }

            if(statsInvalidated)
                ECS.Add<UpdateStatsComponent>(CharacterEntity);

            CheckLevelChanged();
        }
        
        public void CheckLevelChanged()
        {
            var oldValue = LevelData.Level;
            var newValue = WeaponMastery.GetLevelSum() + NonCombatMastery.GetLevelSum();

            // The level is one plus the floored number of whole MasteryToLevel blocks in the
            // summed mastery levels; a sum of 7 with MasteryToLevel 3 gives floor(2.33) + 1 = 3.
            var newLevel = Mathf.FloorToInt(newValue / LevelData.MasteryToLevel) + 1;
            
            // The level only rises here; a lower computed level is ignored.
            if(oldValue >= newLevel)
                return;
            
            // Runs once per level gained, so a jump from 1 to 3 grants the per-level attribute and
            // skill points twice and broadcasts LEVEL_CHANGED twice, each after Level is
            // incremented.
            for (int i = oldValue; i < newLevel; i++)
            {
                LevelData.AttributePoints += LevelData.AttributePointsPerLevel;
                LevelData.SkillPoints += LevelData.SkillPointsPerLevel;
                LevelData.Level++;
                EventBus.Broadcast(CharacterEvents.LEVEL_CHANGED, CharacterEntity, CharacterEntity);
            }
            
            // LevelUp = true is what lets OnEmployeeLevelUp tell a character level-up apart from a
            // mastery-only stats refresh.
            ECS.Add<UpdateStatsComponent>(CharacterEntity, new UpdateStatsComponent {LevelUp = true});
        }
    }

    public partial class CharacterLevelDataSystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            EventBus.AddListener<(Entity character, NonCombatMasteryType type, float points)>
                (MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, NonCombatMasteryPointsReceived);
            EventBus.AddListener<(Entity character, WeaponType type, float points)>
                (MasteryEvents.COMBAT_TIME_WEAPON_MASTERY_RECEIVED, CombatTimeWeaponMasteryReceived);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<(Entity character, NonCombatMasteryType type, float points)>
                (MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, NonCombatMasteryPointsReceived);
            EventBus.RemoveListener<(Entity character, WeaponType type, float points)>
                (MasteryEvents.COMBAT_TIME_WEAPON_MASTERY_RECEIVED, CombatTimeWeaponMasteryReceived);
        }

        void NonCombatMasteryPointsReceived((Entity character, NonCombatMasteryType type, float value) args)
        {
            var levelDataHandler = new CharacterLevelDataHandler(args.character);
            levelDataHandler.NonCombatMasteryPointsReceived((args.type, args.value));
        }

        void CombatTimeWeaponMasteryReceived((Entity character, WeaponType type, float value) args)
        {
            var levelDataHandler = new CharacterLevelDataHandler(args.character);
            levelDataHandler.CombatTimeWeaponMasteryReceived((args.type, args.value));
        }

        /// <summary>
        /// Spends all unspent attribute points at once, split across attributes by the weight table
        /// for the character's class in the visitor generator config.
        /// </summary>
        public void DistributeAttributePoints(Entity character)
        {
            VisitorGeneratorConfig visitorGeneratorConfig = SingletonScriptableObject<VisitorGeneratorConfig>.Instance;
            CharacterClass characterClass = EntityManager.GetComponentData<CharacterClassComponent>(character).Class;
            CharacterClassData classData = visitorGeneratorConfig.CharacterClassData[characterClass];
            
            BaseLevelData levelData = EntityManager.GetComponentObject<BaseLevelData>(character);
            CharacterAttributesComponent attributes = EntityManager.GetComponentData<CharacterAttributesComponent>(character);
            
            float amount = levelData.AttributePoints;

            // Zero or negative points leave both the attributes and the counter untouched.
            if (amount <= 0)
                return;
            
            var dictionary = RandomUtils<CharacterAttribute>.GetDistribution(classData.AttributeWeightTable, amount);

            foreach (var attribute in EnumTraits<CharacterAttribute>.Values)
            {
                float previousValue = attributes.Get(attribute);
                attributes.Set(attribute, previousValue + dictionary[attribute]);
            }

            // Points are zeroed so a later call cannot spend them twice.
            levelData.AttributePoints = 0;
            
            // GetComponentData returned a copy of the attributes struct, so the changes take
            // effect only once written back here.
            EntityManager.SetComponentData(character, attributes);
        }

        void OnEmployeeLevelUp(Entity entity, UnityInstanceComponent instanceComponent, in UpdateStatsComponent updateStatsComponent)
        {
            // Only employees get their attribute points spent automatically, and only when the
            // flag came from a character level-up.
            if (EntityManager.HasComponent<EmployeeTagComponent>(entity))
            {
                if (updateStatsComponent.LevelUp)
                {
                    DistributeAttributePoints(entity);
                }
            }

            var characterLogic = Map<GameObject, PlayerCharacterLogic>.Get(instanceComponent.Instance);
            
            characterLogic.UpdateStats();
            
            // Removing the flag means the refresh runs once per flagging; a later mastery gain
            // adds it again.
            EntityManager.RemoveComponent<UpdateStatsComponent>(entity);
        }
    }
}
