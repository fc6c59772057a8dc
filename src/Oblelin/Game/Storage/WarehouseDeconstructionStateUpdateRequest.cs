/*
 * An empty marker component; it holds no data, so only its presence on an entity counts.
 */
using Unity.Entities;

namespace Oblelin.Game.Storage;

public struct WarehouseDeconstructionStateUpdateRequest : IComponentData
{
}
