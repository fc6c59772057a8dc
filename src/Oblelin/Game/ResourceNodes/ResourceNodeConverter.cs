/*
 * Scene-placed marker that becomes a resource node entity the first time its zone finishes
 * loading. On that event it checks GameData for its UniqueId. If the id is already recorded, it
 * only destroys the GameObject. Otherwise it records the id, creates the entity from the
 * configured ResourceNodeConfig, flags it to spawn and stores its position, rotation, zone and
 * reference id, then destroys the GameObject. The recorded id is what stops one marker from
 * creating a second node on later loads.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Localization.Zone;
using UnityEngine;
using Unity.Entities;
using Oblelin.Engine.ZoneManagement;

namespace Oblelin.Game.ResourceNodes
{
    public class ResourceNodeConverter : MonoBehaviour
    {
        [SerializeField]
        [DatabaseId(ObjectType = typeof(ResourceNodeConfig))]
        ConfigId m_configId;

        [SerializeField] UniqueId m_id;

        void Reset()
        {
            // Reset runs when the component is added or reset in the editor, so each placed marker
            // gets a new id.
            m_id = UniqueId.CreateNew();
        }
        void Awake()
        {
            EventBus.AddListener<Zone>(
                ZoneEvents.ON_AFTER_ZONE_LOAD,
                OnZoneLoaded
            );
        }
        
        void OnDestroy()
        {
            EventBus.RemoveListener<Zone>(
                ZoneEvents.ON_AFTER_ZONE_LOAD,
                OnZoneLoaded
            );
        }

        void OnZoneLoaded(Zone zone)
        {
            // Remove if already converted
            if(Singleton<GameData>.Instance.IsConverted(m_id))
            {
                // The GameObject is destroyed in both branches, so each marker handles the load
                // event at most once.
                Destroy(gameObject);
                return;
            }
            
            Convert();
            Destroy(gameObject);
        }

        void Convert()
        {
            // Save that this object has been converted
            Singleton<GameData>.Instance.AddConvertedResource(m_id);
            
            ResourceNodeConfig resourceNodeConfig = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ResourceNodeConfig>(m_configId);
            Entity node = resourceNodeConfig.CreateEntity();
            
            ECS.Set(node, new ResourceNodeComponent()
            {
                ConvertedId = m_id
            });
            
            // Spawn it
            ECS.Add<SpawnComponent>(node);
            
            ECS.Add(node, new CreatedZoneObjectComponent
            {
                Position = transform.position,
                ReferenceId = m_id,
                Rotation = transform.rotation,
                ZoneId = Singleton<ZoneManager>.Instance.CurrentZone.Id
            });
        }
    }
}
