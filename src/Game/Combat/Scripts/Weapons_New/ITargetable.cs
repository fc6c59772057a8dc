/*
 * Exposes a target bit mask.
 */
using Oblelin.Engine.General.Runtime.BitMasks;

namespace Game.Combat.Scripts.Weapons_New
{
    public interface ITargetable
    {
        TargetBitMask TargetMask { get; }
    }
}
