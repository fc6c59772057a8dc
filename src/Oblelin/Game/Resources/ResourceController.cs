/*
 * MonoBehaviour that reports current resource amounts from the default ECS world. Start caches
 * that world's EntityManager, so AllResources needs Start to have run first. Each read builds a
 * new dictionary that maps each resource's config ID, as a string, to its amount.
 */
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;

using UnityEngine;

namespace Oblelin.Game.Resources
{
    public class ResourceController : MonoBehaviour
    {
        private EntityManager m_entityManager;

        public Dictionary<string, int> AllResources
        {
            get
            {
                var result = new Dictionary<string, int>();
                var query = m_entityManager.CreateEntityQuery(
                    ComponentType.ReadOnly<ResourceComponent>()
                );
                var entities = query.ToEntityArray(Allocator.TempJob);
                foreach (var entity in entities)
                {
                    var com = m_entityManager.GetComponentData<ResourceComponent>(entity);
                    // Dictionary.Add throws on a repeated key, so two resource entities with the
                    // same config ID make the read throw.
                    result.Add(com.ResourceConfigId.ToString(), com.Amount);
                }
                entities.Dispose();
                return result;
            }
        }

        void Start()
        {
            m_entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
        }

        void Update()
        {
        }
    }
}
