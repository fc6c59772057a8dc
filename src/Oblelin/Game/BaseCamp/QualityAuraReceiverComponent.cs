/*
 * A config that gives an entity an empty QualityProviderBufferElement dynamic buffer when applied.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    public class QualityAuraReceiverComponent : IEntityComponentConfig
    {
        public void AddComponentData(EntityManager entityManager, Entity entity)
        {
            entityManager.AddBuffer<QualityProviderBufferElement>(entity);
        }
    }
}
