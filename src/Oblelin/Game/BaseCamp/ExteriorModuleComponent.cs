/*
 * Fieldless component that acts as a tag on the entities carrying it.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct ExteriorModuleComponent : IComponentData
{
}
