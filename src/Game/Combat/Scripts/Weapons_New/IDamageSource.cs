/*
 * Owned damage source that exposes a physics layer mask and a target bit mask.
 */
using UnityEngine;
using Oblelin.Engine.General.Runtime.BitMasks;

namespace Game.Combat.Scripts.Weapons_New
{
    public interface IDamageSource : IOwner
    {
        LayerMask LayerMask { get; }
        TargetBitMask TargetMask { get; }
    }
}
