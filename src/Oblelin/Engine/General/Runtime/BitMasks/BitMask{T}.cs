/*
 * Binds a mask to config type T. Every name or value lookup goes through the singleton of T, so
 * the first lookup loads and initializes that asset. The implicit conversions let an int and a
 * mask stand in for each other.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    [Serializable]
    public class BitMask<T> : BitMask where T : BitMaskConfig
    {
        public override int GetValue(string value)
        {
            return ScriptableObjectSingleton<T>.Get().GetValue(value);
        }

        public override int[] GetValues()
        {
            return ScriptableObjectSingleton<T>.Get().GetValues();
        }

        public override string GetName(int value)
        {
            return ScriptableObjectSingleton<T>.Get().GetName(value);
        }

        public override string[] GetNames()
        {
            return ScriptableObjectSingleton<T>.Get().GetNames();
        }

        public static implicit operator int(BitMask<T> value)
        {
            return value.Value;
        }
        
        public static implicit operator BitMask<T>(int value)
        {
            // Each conversion from int allocates a new mask object.
            return new BitMask<T>{ Value = value};
        }
    }
}
