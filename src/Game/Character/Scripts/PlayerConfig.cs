/*
 * Sets up the player entity and exposes player-only assets: settings, a behaviour graph, a drone
 * config, and Wwise combat and non-combat states with a delay. InitializeEntity adds the same
 * mastery, level, skill tree and combat stat components as colonists. It also fills an active
 * skill buffer with one entry per SkillSlot value and a passive skill buffer with one entry per
 * passive config. Finally it attaches drone weapon and drone skill components with empty config
 * ids.
 */
using Engine.NGraph.Runtime;
using Game.Character.Scripts.Base;
using Game.Character.Scripts.Equipment;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Character.Scripts.Settings;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.Drone;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using UnityEngine;
using Unity.Entities;

namespace Game.Character.Scripts
{
    [CreateAssetMenu(fileName = "PlayerConfig", menuName = "Characters/PlayerConfig", order = 0)]
    public class PlayerConfig : BaseCharacterConfig<PlayerEquipmentLogicConfig>
    {
        [SerializeField] private PlayerSettingsConfig m_settingsConfig;
        [SerializeField] private NGraphConfig m_behaviourGraphConfig;
        [SerializeField] private DroneConfig m_droneConfig;
        [SerializeField] private bool m_loadDefault;
        [SerializeField] private AK.Wwise.State m_combatState;
        [SerializeField] private AK.Wwise.State m_nonCombatState;

        /// <summary>
        /// Defaults to 2 and is exposed as NonCombatStateDelay next to the two Wwise states.
        /// </summary>
        [SerializeField] private float m_nonCombatStateDelay = 2f;

        public PlayerSettingsConfig SettingsConfig => m_settingsConfig;
        public NGraphConfig BehaviourGraphConfig => m_behaviourGraphConfig;
        public DroneConfig DroneConfig => m_droneConfig;
        public AK.Wwise.State CombatState => m_combatState;
        public AK.Wwise.State NonCombatState => m_nonCombatState;
        public float NonCombatStateDelay => m_nonCombatStateDelay;
        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            ECS.EntityManager.AddComponentData(entity, new WeaponMastery(WeaponMasteryConfig.WeaponMastery));
            ECS.EntityManager.AddComponentData(entity, new NonCombatMastery(NonCombatMasteryConfig.NonCombatMastery));
            ECS.EntityManager.AddComponentData(entity, new BaseLevelData(LevelDataConfig.LevelData));
            ECS.EntityManager.AddComponentData(entity, new SkillTree(SkillTreeConfig.SkillTree));

            // Combat stats are a managed component object, unlike the value-type components added
            // above.
            ECS.EntityManager.AddComponentObject(entity, new CombatStatsComponent(CombatStatsConfig.CombatStatsComponent));

            //active skills
            var activeSkillBuffer = ECS.EntityManager.AddBuffer<ActiveSkillBufferData>(entity);
            // The active buffer gets one entry per SkillSlot value, in enum order; with four slot
            // values it holds four entries.
            var skillSlotLength = EnumTraits<SkillSlot>.Values.Count;
            var skillSlots = EnumTraits<SkillSlot>.Values;
            for (int i = 0; i < skillSlotLength; i++)
            {
                var slot = skillSlots[i];
                // Each entry is built from its slot and the whole ActiveSkillConfigs array.
                // SkillConfig is dereferenced here without a null check, so a player config must
                // have a skill config assigned.
                activeSkillBuffer.Add(CreateActiveSkill(slot, SkillConfig.ActiveSkillConfigs));
            }

            //passive skills
            var passiveBuffer = ECS.EntityManager.AddBuffer<PassiveSkillBufferData>(entity);
            // A passive entry's Index is its position in PassiveSkillConfigs, so three configs
            // give Index 0, 1 and 2.
            for (int i = 0; i < SkillConfig.PassiveSkillConfigs.Length; i++)
            {
                passiveBuffer.Add(new PassiveSkillBufferData
                {
                    Index = i,
                    ConfigID = SkillConfig.PassiveSkillConfigs[i].Id
                });
            }

            //drone components
            ECS.Add<DroneWeaponComponent>(entity,new DroneWeaponComponent{WeaponConfig = ConfigId.Empty});
            // Both drone components start with ConfigId.Empty instead of any configured drone
            // weapon or skill.
            ECS.Add<DroneSkillComponent>(entity,new DroneSkillComponent{SkillConfig = ConfigId.Empty});
        }
    }
}
