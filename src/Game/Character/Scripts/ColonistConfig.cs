/*
 * Sets up a colonist entity from this config. After the base setup it attaches weapon mastery,
 * non-combat mastery, level and skill tree components, each built from its own sub-config. It then
 * adds combat stats and a roll component, an active skill buffer left empty, and a passive skill
 * buffer. The passive buffer gets one entry per configured passive skill.
 */
using Game.Character.Scripts.Base;
using Game.Character.Scripts.Equipment;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Character.Scripts.Settings.Base;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using UnityEngine;
using Unity.Entities;
using UnityEngine.Serialization;

namespace Game.Character.Scripts
{
    [CreateAssetMenu(fileName = "ColonistConfig", menuName = "Characters/ColonistConfig", order = 0)]
    public class ColonistConfig : BaseCharacterConfig<ColonistEquipmentLogicConfig>
    {
        /// <summary>
        /// Settings asset with layer masks, target bitmasks and damage text ranges. It is only
        /// exposed through SettingsConfig and is not read during entity setup.
        /// </summary>
        [SerializeField] private BaseSettingsConfig m_settingsConfig;

        public BaseSettingsConfig SettingsConfig => m_settingsConfig;
        
        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            
            ECS.EntityManager.AddComponentData(entity, new WeaponMastery(WeaponMasteryConfig.WeaponMastery));
            ECS.EntityManager.AddComponentData(entity, new NonCombatMastery(NonCombatMasteryConfig.NonCombatMastery));
            ECS.EntityManager.AddComponentData(entity, new BaseLevelData(LevelDataConfig.LevelData));
            ECS.EntityManager.AddComponentData(entity, new SkillTree(SkillTreeConfig.SkillTree));

            // Combat stats go in as a managed component object, unlike the value-type components
            // above, so they are read back as an object rather than as component data.
            ECS.EntityManager.AddComponentObject(entity, new CombatStatsComponent(CombatStatsConfig.CombatStatsComponent));
            ECS.EntityManager.AddComponentData(entity, new RollComponent());
            
            //active skills
            ECS.EntityManager.AddBuffer<ActiveSkillBufferData>(entity);
            // The passive buffer is added even when SkillConfig is null, so later code can rely on
            // it existing; in that case it simply stays empty.
            var passiveBuffer = ECS.EntityManager.AddBuffer<PassiveSkillBufferData>(entity);
            if (SkillConfig != null)
            {
                for (int i = 0; i < SkillConfig.PassiveSkillConfigs.Length; i++)
                {
                    // Index is the position in PassiveSkillConfigs, so three passive configs
                    // produce entries with Index 0, 1 and 2 and their matching config Ids.
                    passiveBuffer.Add(new PassiveSkillBufferData
                    {
                        Index = i,
                        ConfigID = SkillConfig.PassiveSkillConfigs[i].Id
                    });
                }
            }
        }
    }
}
