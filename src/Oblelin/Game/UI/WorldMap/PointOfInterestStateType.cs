/*
 * Point-of-interest state flags in bits 20 to 25; New is 1048576, and no member is zero.
 */
using System;

namespace Oblelin.Game.UI.WorldMap
{
    [Flags]
    public enum PointOfInterestStateType
    {
        New = 1 << 20,
        Available = 1 << 21,
        Quest = 1 << 22,
        Complete = 1 << 23,
        InProgress = 1 << 24,
        HasNoTime = 1 << 25
    }
}
