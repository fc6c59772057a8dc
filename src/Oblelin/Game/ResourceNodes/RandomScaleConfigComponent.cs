/*
 * An entity config that, when added, gives the entity a Scale component with one uniform factor
 * drawn at random between the two serialized bounds.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [Serializable]
    public class RandomScaleConfigComponent : IEntityComponentConfig
    {
        [SerializeField] private float m_uniformScaleFrom;
        [SerializeField] private float m_uniformScaleTo;
        
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            // Both bounds default to 0, which gives zero scale if they are left unset.
            var scale = UnityEngine.Random.Range(m_uniformScaleFrom, m_uniformScaleTo);
            
            entityManager.AddComponentData(entity, new Scale()
            {
                Value = scale
            });
        }
    }
}
