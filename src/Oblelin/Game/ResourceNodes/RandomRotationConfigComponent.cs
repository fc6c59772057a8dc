/*
 * An entity config that, when added, gives the entity a Rotation component turned about the Y axis
 * by a random angle between the two serialized bounds, in degrees.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [Serializable]
    public class RandomRotationConfigComponent : IEntityComponentConfig
    {
        [SerializeField] private float m_fromY;
        [SerializeField] private float m_toY;

        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            // Only yaw varies; X and Z stay zero.
            Vector3 randomRotation = new Vector3(0, UnityEngine.Random.Range(m_fromY, m_toY), 0);
            
            entityManager.AddComponentData(entity, new Rotation
            {
                Value = Quaternion.Euler(randomRotation)
            });
        }
    }
}
