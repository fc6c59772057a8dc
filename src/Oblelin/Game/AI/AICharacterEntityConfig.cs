/*
 * ScriptableObject that builds AI character entities in the ECS world. CreateEntity makes a bare
 * entity, tags it with its AICharacterClassComponent and calls InitializeEntity. InitializeEntity
 * runs the base character setup, then the per-class AICharacterConfig, then adds the transform,
 * zone, spawn, unload-on-zone-change and level components. Zone entities take a shorter path that
 * adds only the spawn marker after the base setup.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Building;
using Oblelin.Game.Character;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Serialization;



namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "AICharacterEntityConfig", menuName = "Oblelin/Characters/AICharacterEntityConfig")]
    public class AICharacterEntityConfig : CharacterEntityConfig
    {
        [FormerlySerializedAs("m_config")] 
        [SerializeField]
        private AICharacterConfig m_defaultConfig;
        
        /// <summary>
        /// Indexed by casting AICharacterClass to int, so entries must follow the enum order; a
        /// class past the array end throws in InitializeEntity.
        /// </summary>
        [SerializeField]
        [EnumArray(typeof(AICharacterClass))]
        private AICharacterConfig[] m_classConfigs;
        public AICharacterConfig[] ClassConfigs => m_classConfigs;



        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            
            AICharacterClass aiCharacterClass = ECS.Get<AICharacterClassComponent>(entity).CharacterClass;
            
            m_classConfigs[(int)aiCharacterClass].InitializeEntity(entity);
            
            EntityManager.AddComponentData(entity, new LocalToWorld());
            // The zone is the one current when the entity is initialized, not one passed in.
            EntityManager.AddSharedComponentData(entity,
                new ZoneComponent() { Zone = Singleton<ZoneManager>.Instance.CurrentZone.Id });
            EntityManager.AddComponent<SpawnComponent>(entity);
            EntityManager.AddComponent<DestroyOnZoneUnloadComponent>(entity);
            EntityManager.AddComponentData(entity, new LevelComponent { Level = 1 });
        }

        public override void InitializeZoneEntity(Entity entity)
        {
            base.InitializeZoneEntity(entity);
            EntityManager.AddComponent<SpawnComponent>(entity);
        }

        public AICharacterEntityConfig()
        {
            // Seeds the base class's component config list with the combat settings config, and
            // starts an empty data list.
            m_entityComponentConfigs = new ()
            {
                new AICombatSettingsConfig(),
            };

            m_configComponentDatas = new();
        }
        
        public Entity CreateEntity(AICharacterClass aiCharacterClass)
        {
            Entity result = EntityManager.CreateEntity();
            // Must be added before InitializeEntity, which reads this component to pick the class
            // config.
            ECS.Add(result, new AICharacterClassComponent()
            {
                CharacterClass = aiCharacterClass
            });
            
            InitializeEntity(result);
            
            return result;
        }
    }
}
