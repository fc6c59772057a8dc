/*
 * Reputation stored as an unsigned 64-bit value; subtracting past zero wraps to a huge number in
 * unchecked code.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.Economy;

public struct GlobalReputationComponent : IComponentData
{
    public ulong Value;
}
