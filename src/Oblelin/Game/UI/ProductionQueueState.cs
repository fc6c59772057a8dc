/*
 * Production queue flags; the only bit is IsLocked, with value 1.
 */
using System;

namespace Oblelin.Game.UI
{
    [Flags]
    public enum ProductionQueueState
    {
        IsLocked = 1 << 0
    }
}
