/*
 * One bit per PointOfInterestType, so the mask equals 1 << (int)type; Dungeon, value 2, maps to 4.
 */
using System;

namespace Oblelin.Game.WorldMap
{
    [Flags]
    public enum PointOfInterestTypeMask
    {
        BasePoint = 1 << 0,
        Mission = 1 << 1,
        Dungeon = 1 << 2,
        Story = 1 << 3,
        Outpost = 1 << 4,
        ResourceCollect = 1 << 5,
        Dilemma = 1 << 6,
    }
}
