/*
 * Config that tags an entity with ProductionStopComponent when applied; the HasComponent check
 * keeps an already stopped entity from getting the tag a second time.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public struct ProductionPreStopComponent : IEntityComponentConfig
    {
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            if (entityManager.HasComponent<ProductionStopComponent>(entity))
            {
                return;
            }
            
            entityManager.AddComponent<ProductionStopComponent>(entity);
        }
    }
}
