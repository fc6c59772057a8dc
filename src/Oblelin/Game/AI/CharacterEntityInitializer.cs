/*
 * Registers a scene-placed character GameObject as an ECS entity when it wakes, and removes that
 * entity when the GameObject is destroyed. Awake builds the entity from the serialized config and
 * class, copies the current transform, level and default attributes, then hands the entity to
 * every IEntityRefHandler in the hierarchy.
 */
using System.Collections.Concurrent;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.Character;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class CharacterEntityInitializer : MonoBehaviour
    {
        [SerializeField] private AICharacterEntityConfig m_config;
        [SerializeField] private AICharacterClass m_class;
        [SerializeField] private bool m_autoDestroyEntity = true;
        [SerializeField] private int m_level = 1;

        void Awake()
        {
            var entity = ECS.EntityManager.CreateEntity();
            ECS.EntityManager.AddSharedComponentData(entity,
                new ConfigComponent { Value = m_config });
            ECS.AddShared(entity, new AssetReferenceComponent { Reference = m_config.Prefab });
            ECS.EntityManager.AddComponentObject(entity, new UnityInstanceComponent { Instance = gameObject });
            ECS.EntityManager.AddComponentObject(entity, gameObject.transform);
            // ClassConfigs is indexed by the class enum value, so its order must follow
            // AICharacterClass.
            m_config.ClassConfigs[(int)m_class].InitializeEntity(entity);
            foreach (var entityComponentConfig in m_config.EntityComponentConfigs)
            {
                entityComponentConfig.AddComponentData(ECS.EntityManager, entity);
            }
            
            ECS.Add(entity, new LocalToWorld());
            // Translation and Rotation are taken from the transform as it stands during Awake.
            ECS.Add(entity, new Translation { Value = transform.position });
            ECS.Add(entity, new Rotation { Value = transform.rotation });
            ECS.Add(entity, new LevelComponent { Level = m_level });
            ECS.Add(entity, new AICharacterClassComponent { CharacterClass = m_class });
            ECS.Add(entity, new CharacterAttributesComponent{Engineering = 1, Medical = 1, Piloting = 1, Science = 1, Security = 1, Social = 1});
            
            // GetComponentsInChildren also returns handlers on this GameObject itself; they run
            // only after all components have been added.
            var refHandlers = GetComponentsInChildren<IEntityRefHandler>();
            foreach (var refHandler in refHandlers)
            {
                refHandler.Init(ECS.EntityManager, entity);
            }
        }

        void OnDestroy()
        {
            if (!m_autoDestroyEntity)
            {
                return;
            }

            var characterLogic = GetComponent<global::Game.General.Scripts.Player.Base.BaseCharacterLogic>();
            // Dead characters are skipped here; for creatures, CreatureCharacterLogic.OnDeath
            // destroys the entity itself.
            if (characterLogic.Damageable.IsDead || characterLogic.CharacterEntity == Entity.Null)
            {
                return;
            }

            // Uses the default injection world rather than ECS.EntityManager, and returns when
            // that world no longer exists.
            var world = World.DefaultGameObjectInjectionWorld;
            if (world == null)
            {
                return;
            }

            world.EntityManager.DestroyEntity(characterLogic.CharacterEntity);
        }
    }
}
