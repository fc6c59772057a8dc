/*
 * Moves the ECS world into and out of the savefile, under the entry name it registers when the
 * runtime loads. Saving runs CollectData to capture the world and an entity map, then Serialize
 * turns both into bytes. Loading runs Deserialize, which only keeps the raw bytes, then
 * RestoreData, which loads them into the world and patches older saves. The patches are chained by
 * the save version in the current savefile's metadata, and an equipment buffer resize follows on
 * every load. Copy hands out a fresh instance holding no state.
 */
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.Serialization.Codecs;
using Oblelin.Game.Production;
using Engine.GeneralECS.Runtime.Common;
using Game.Character.Scripts;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Equipment.Base;
using Game.General.Scripts.Player;
using Unity.Entities;
using Unity.Collections;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    internal class ECSDataEntrySerializer : ISaveFileEntrySerializer
    {
        /// <summary>
        /// Filled by CollectData and read by Value and Serialize; it stays default until
        /// CollectData runs, and again after Clear.
        /// </summary>
        private SerializedWorld m_serializedWorld;
        private EntityMap m_entityMap;
        /// <summary>
        /// Raw bytes kept between Deserialize and RestoreData.
        /// </summary>
        private byte[] m_bytes;
        
        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            SaveFileStructure.Add("ecssave.json", new ECSDataEntrySerializer());
        }
        
        public object Value => m_serializedWorld;

        public void Clear()
        {
            m_serializedWorld = default;
            m_entityMap = null;
            m_bytes = null;
        }

        public void CollectData()
        {
            ECSSaveLoadHelper.CollectData(out m_serializedWorld, out m_entityMap);
        }

        public void Deserialize(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public Task RestoreData()
        {
            ECSSaveLoadHelper.Load(m_bytes);
            
            OblelinSavefile savefile = Singleton<SaveManager>.Instance.CurrentSavefile;
            // These checks cascade rather than exclude each other: a version 1 save runs all four
            // migrations in order 2, 3, 4, 5. A version 3 save runs only 4 and 5, and a version 5
            // save runs none.
            if (savefile.Meta.Version < 2)
            {
                Version2Migration();
            }

            if (savefile.Meta.Version < 3)
            {
                Version3Migration();
            }

            if (savefile.Meta.Version < 4)
            {
                Version4Migration();
            }

            if (savefile.Meta.Version < 5)
            {
                Version5Migration();
            }
            
            // not migration but does the same thing
            EnsureEquipmentBufferSize();
            
            return Task.CompletedTask;
        }
        
        // Migrate Tenant Components
        private void Version2Migration()
        {
            // Removals are queued in a command buffer and applied by Playback after the loop, so
            // structural changes don't disturb the entity array while it is being walked.
            using var ecb = new EntityCommandBuffer(Allocator.Persistent);
            using var tenantQuery = ECS.CreateReadOnlyQuery<TenantComponent>();

            using NativeArray<Entity> tenants = tenantQuery.ToEntityArray(Allocator.Persistent);
            for (int i = 0; i < tenants.Length; i++)
            {
                var tenant = tenants[i];
                var tenantComponent = ECS.Get<TenantComponent>(tenant);
                // If TenantComponent doesn't references to valid Entity, then removes the component
                if (!ECS.Exists(tenantComponent.Tenant) || tenantComponent.Tenant == Entity.Null)
                {
                    ecb.RemoveComponent<TenantComponent>(tenant);
                }
            }

            ecb.Playback(ECS.EntityManager);
            
        }
        
        // Migrate Weapon Production Entity
        private void Version3Migration()
        {
            // Looks only at entities with a finished production component and reads each one's
            // Parent; if that parent no longer exists or is null, the whole entity is destroyed.
            using var ecb = new EntityCommandBuffer(Allocator.Persistent);
            using var productionQuery = ECS.CreateReadOnlyQuery<ProductionFinishedComponent>();
            
            using NativeArray<Entity> productions = productionQuery.ToEntityArray(Allocator.Persistent);
            for (int i = 0; i < productions.Length; i++)
            {
                Entity production = productions[i];
                Unity.Transforms.Parent parent = ECS.Get<Unity.Transforms.Parent>(production);
                // If Parent doesn't references to valid Entity, then removes the entity
                if (!ECS.Exists(parent.Value) || parent.Value == Entity.Null)
                {
                    ecb.DestroyEntity(production);
                }
            }
            
            ecb.Playback(ECS.EntityManager);
        }
        
        // Migrate sparkle Entity
        private void Version4Migration()
        {
            using (var ecb = new EntityCommandBuffer(Allocator.Persistent))
            {
                // Matches only entities that carry both sparkle components, so sparkle entities
                // without the init component are kept; every match is destroyed.
                using var initSparkleQuery = ECS.EntityManager.CreateEntityQuery(ComponentType.ReadOnly<Game.PrefabEntitySpawner.SparkleComponent>(), ComponentType.ReadOnly<Game.PrefabEntitySpawner.InitSparkleComponent>());
                using NativeArray<Entity> initSparkles = initSparkleQuery.ToEntityArray(Allocator.Persistent);
                for (int i = 0; i < initSparkles.Length; i++)
                {
                    ecb.DestroyEntity(initSparkles[i]);
                }
                
                ecb.Playback(ECS.EntityManager);
            }
        }
        
        // Migrate visitor entities when attribute was added
        private void Version5Migration()
        {
            using EntityQuery characterQuery = ECS.EntityManager.CreateEntityQuery(ComponentType.ReadOnly<EmployeeTagComponent>(), 
                                                                                   ComponentType.ReadOnly<ConfigComponent>(), 
                                                                                   ComponentType.ReadOnly<global::Game.Character.Scripts.Mastery.WeaponMastery>(), 
                                                                                   ComponentType.ReadOnly<global::Game.Character.Scripts.Mastery.NonCombatMastery>(), 
                                                                                   ComponentType.ReadWrite<global::Game.Character.Scripts.Level.BaseLevelData>(), 
                                                                                   ComponentType.ReadWrite<Oblelin.Game.Character.CharacterAttributesComponent>());
            using NativeArray<Entity> characters = characterQuery.ToEntityArray(Allocator.Persistent);
            CharacterLevelDataSystem levelDataSystem = ECS.GetExistingSystem<CharacterLevelDataSystem>();
            for (int i = 0; i < characters.Length; i++)
            {
                Entity character = characters[i];
                BaseLevelData levelData = ECS.GetObject<BaseLevelData>(character);
                ColonistConfig templateConfig = ECS.GetConfig<VisitorConfig>(character).ColonistConfig;
                // Characters whose level data grants fewer than three attribute points per level
                // get fresh level data built from their visitor config's colonist template and a
                // new, empty attributes component, then the level handler re-checks their level.
                // Characters already above that threshold only have any unspent points
                // distributed. Unlike the earlier migrations, these changes are applied directly,
                // not through a command buffer.
                if (levelData.AttributePointsPerLevel < 3)
                {
                    ECS.AddObject(character, new BaseLevelData(templateConfig.LevelDataConfig.LevelData));
                    ECS.Add(character, new Oblelin.Game.Character.CharacterAttributesComponent());
                    var luaContext = new CharacterLevelDataHandler(character);
                    luaContext.CheckLevelChanged();
                }
                else if (levelData.AttributePoints > 0)
                {
                    // give remaining points
                    levelDataSystem.DistributeAttributePoints(character);
                }
            }
        }

        private void EnsureEquipmentBufferSize()
        {
            using var equipmentQuery = ECS.CreateReadOnlyQuery<EquipmentBufferData>();
            using NativeArray<Entity> entities = equipmentQuery.ToEntityArray(Allocator.Persistent);
            for (int i = 0; i < entities.Length; i++)
            {
                DynamicBuffer<EquipmentBufferData> equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(entities[i]);
                // Sets every equipment buffer to exactly one element per EquipmentSlot value,
                // growing shorter buffers and cutting longer ones, so each buffer has a position
                // for every slot.
                equipmentBuffer.Length = EnumTraits<EquipmentSlot>.Count;
            }
        }

        public byte[] Serialize()
        {
            // Needs CollectData to have run first; after Clear, both inputs are empty.
            return ECSSaveLoadHelper.Serialize(m_serializedWorld, m_entityMap);
        }

        public ISaveFileEntrySerializer Copy()
        {
            // Returns a new, empty serializer rather than copying the collected data or bytes.
            return new ECSDataEntrySerializer();
        }
    }
}
