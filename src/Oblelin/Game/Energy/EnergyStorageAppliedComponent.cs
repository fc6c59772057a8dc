/*
 * Empty ECS tag with no fields; only its presence is read.
 */
using Unity.Entities;

namespace Oblelin.Game.Energy;

public struct EnergyStorageAppliedComponent : IComponentData
{
}
