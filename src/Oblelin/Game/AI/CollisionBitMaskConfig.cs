/*
 * BitMaskConfig subtype with no members, creatable from the BitMasks asset menu.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "CollisionBitMaskConfig", menuName = "BitMasks/CollisionBitMaskConfig", order = 0)]
    public class CollisionBitMaskConfig : BitMaskConfig
    {
    }
}
