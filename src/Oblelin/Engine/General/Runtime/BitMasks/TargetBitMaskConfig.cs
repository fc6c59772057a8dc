/*
 * Config asset whose flag names come from its serialized array.
 */
using UnityEngine;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    [CreateAssetMenu(fileName = "TargetBitMaskConfig", menuName = "BitMasks/TargetBitMaskConfig", order = 0)]
    public class TargetBitMaskConfig : BitMaskConfig
    { }
}
