/*
 * Sets up a housing entity by adding an empty activity buffer, a recalculate-activity-list marker
 * and a HousingComponent whose BasicPrice comes from the serialized m_basicPrice.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.BaseCamp
{
    public class HousingComponentConfig : IEntityComponentConfig
    {
        [SerializeField] private int m_basicPrice;
        
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddBuffer<ActivityComponent>(entity);
            entityManager.AddComponent<RecalculateActivityListComponent>(entity);
            entityManager.AddComponentData(entity, new HousingComponent
            {
                BasicPrice = m_basicPrice,
            });
        }
    }
}
