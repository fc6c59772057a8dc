/*
 * Empty tag component; entities are matched only by whether they carry it.
 */
using Unity.Entities;

namespace Oblelin.Game.Phase;

public struct ChangePhaseComponent : IComponentData
{
}
