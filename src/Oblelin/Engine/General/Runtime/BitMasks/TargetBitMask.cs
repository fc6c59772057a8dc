/*
 * Mask over the target config's names, with its own int conversions so results are typed
 * TargetBitMask rather than the generic base mask.
 */
using System;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    [Serializable]
    public class TargetBitMask : BitMask<TargetBitMaskConfig>
    {
        public static TargetBitMask GetMask(string value)
        {
            // The cast goes through the int conversion below and wraps the name's flag in a new
            // mask.
            return (TargetBitMask)ScriptableObjectSingleton<TargetBitMaskConfig>.Get().GetValue(value);
        }

        public static implicit operator int(TargetBitMask value)
        {
            return value.Value;
        }

        public static implicit operator TargetBitMask(int value)
        {
            return new TargetBitMask { Value = value };
        }
    }
}
