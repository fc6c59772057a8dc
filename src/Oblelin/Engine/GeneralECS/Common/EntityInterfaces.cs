/*
 * Hooks to add configured component data to an entity or bind a handler to one.
 */
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    public interface IEntityComponentConfig
    {
        void AddComponentData(EntityManager entityManager, Entity entity);
    }

    public interface IEntityRefHandler
    {
        void Init(EntityManager entityManager, Entity entity);
    }
}
