/*
 * No fields; an entity either carries this tag or it does not.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct CantinaFoodProviderComponent : IComponentData
{
}
