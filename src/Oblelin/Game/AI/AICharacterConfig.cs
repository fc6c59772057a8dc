/*
 * Character config asset for AI characters. It adds AI settings, an archetype and an attribute
 * weight table to the base config, and gives each new entity a combat stats component.
 */
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts.Base;
using UnityEngine;
using Unity.Entities;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "AICharacterConfig", menuName = "Characters/AICharacterConfig", order = 0)]
    public class AICharacterConfig : BaseCharacterConfig<AIEquipmentLogicConfig>
    {
        [SerializeField]
        [NestedScriptableObject]
        private AISettingsConfig m_settingsConfigs;
        [SerializeField]
        private AIArchetype m_archetype;
        [SerializeField]
        [NestedScriptableObject]
        private AIAttributesDistributionConfig m_distributionConfig;

        public AIArchetype Archetype => m_archetype;

        public AISettingsConfig SettingsConfig => m_settingsConfigs;

        public AIAttributesDistributionConfig DistributionConfig => m_distributionConfig;

        public override void InitializeEntity(Entity entity)
        {
            // The base setup runs first, then a CombatStatsComponent built from the configured
            // combat stats is attached as a managed component object.
            base.InitializeEntity(entity);
            ECS.EntityManager.AddComponentObject(entity, new CombatStatsComponent(CombatStatsConfig.CombatStatsComponent));
        }
    }
}
