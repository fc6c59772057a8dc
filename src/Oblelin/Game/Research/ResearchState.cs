using System;
using UnityEngine;

namespace Oblelin.Game.Research
{
    /// <summary>
    /// One bit per state, so default(ResearchState) is 0 and matches no named state.
    /// </summary>
    [Flags]
    public enum ResearchState
    {
        Paused = 1 << 0,
        NotUnlocked = 1 << 1,
        Unlocked = 1 << 2,
        Started = 1 << 3,
        Queued = 1 << 4,
        Done = 1 << 5,
    }
}
