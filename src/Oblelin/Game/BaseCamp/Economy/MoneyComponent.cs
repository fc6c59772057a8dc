/*
 * Money stored as an unsigned 64-bit value; subtracting more than is held wraps to a huge number
 * in unchecked code.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.Economy;

public struct MoneyComponent : IComponentData
{
    public ulong Value;
}
