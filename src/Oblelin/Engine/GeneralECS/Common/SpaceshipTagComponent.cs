/*
 * Empty marker component placed on spaceship entities.
 */
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    public struct SpaceshipTagComponent : IComponentData
    {
    }
}
