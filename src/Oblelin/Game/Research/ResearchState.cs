using System;
using UnityEngine;

namespace Oblelin.Game.Research
{
    /// <summary>
    /// Flags start at bit 1, so default(ResearchState) is 0 and matches no named state.
    /// </summary>
    [Flags]
    public enum ResearchState
    {
        NotUnlocked = 1 << 1,
        Unlocked = 1 << 2,
        Started = 1 << 3,
        Queued = 1 << 4,
        Done = 1 << 5,
    }
}
