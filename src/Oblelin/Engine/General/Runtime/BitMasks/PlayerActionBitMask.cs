/*
 * Serializable mask whose names and bits come from the player action config.
 */
using System;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    [Serializable]
    public class PlayerActionBitMask : BitMask<PlayerActionBitMaskConfig>
    { }
}
