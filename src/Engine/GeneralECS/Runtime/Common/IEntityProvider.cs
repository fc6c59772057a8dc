/*
 * Lets an implementer expose the ECS Entity it stands for.
 */
using Unity.Entities;

namespace Engine.GeneralECS.Runtime.Common
{
    public interface IEntityProvider
    {
        Entity Entity { get; }
    }
}
