/*
 * Dialog priority: Instant is -1, then High 0, Medium 1, Low 2.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using I2.Loc;

namespace Oblelin.Game.Dialog
{
    public enum DialogPriority
    {
        Instant = -1,
        High = 0,
        Medium,
        Low
    }
}
