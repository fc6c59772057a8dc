/*
 * Bit mask type for attraction categories, with a ScriptableObject config asset that defines the
 * named values. GetMask looks a name up in the singleton config asset. The implicit conversions
 * let a mask be used as its int value and be built from one.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = "AttractionTypeMaskConfig", menuName = "BitMasks/AttractionTypeMaskConfig", order = 0)]
    public class AttractionTypeBitMaskConfig : BitMaskConfig
    {
        
    }

    [System.Serializable]
    public class AttractionTypeBitMask : BitMask<AttractionTypeBitMaskConfig>
    {
        public static AttractionTypeBitMask GetMask(string value)
        {
            return (AttractionTypeBitMask) ScriptableObjectSingleton<AttractionTypeBitMaskConfig>.Get().GetValue(value);
        }
        
        public static implicit operator int(AttractionTypeBitMask value)
        {
            return value.Value;
        }
        
        public static implicit operator AttractionTypeBitMask(int value)
        {
            return new AttractionTypeBitMask { Value = value };
        }
    }
}
