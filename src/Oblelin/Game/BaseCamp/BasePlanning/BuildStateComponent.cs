/*
 * Fieldless component; an entity either carries it or does not.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning;

public struct BuildStateComponent : IComponentData
{
}
