/*
 * Flags for unmet visitor needs; None is 0, and the bits start at 1 << 1.
 */
using System;

namespace Oblelin.Game.Visitor.Needs
{
    [Serializable, Flags]
    public enum NeedsEvent
    {
        None = 0,
        Homeless = 1 << 1,
        Hungry = 1 << 2,
        Unemployed = 1 << 3
    }
}
