using System;
using UnityEngine;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    /// <summary>
    ///     A BitMaskConfig contains informations about all value and name masks.
    ///     For a <see cref="BitMask{T}"/> to work, a <see cref="BitMaskConfig"/> file must be created
    ///     first instantiating a config of the same type.
    /// </summary>
    /// <seealso cref="ScriptableObjectSingleton{TInstance}" />
    /// <example>
    ///     Create in project:
    ///     <code language="asset">
    ///     <![CDATA[
    ///     [CreateAssetMenu(fileName = "FileName", menuName = "Directory/FileName", order = 0)]
    ///     public class ExampleBitMaskConfig : BitMaskConfig {}
    ///     ]]>
    ///     </code>
    ///     Create bit mask class:
    ///     <code language="csharp">
    ///     <![CDATA[
    ///     [Serializable]
    ///     public class ExampleBitMask : BitMask<ExampleBitMaskConfig> {}
    ///     ]]>
    ///     </code>
    /// </example>
    public abstract class BitMask
    {
        // Bit mask value.
        [SerializeField] private int m_mask;

        /// <summary>
        /// NONE has no bits set.
        /// </summary>
        public const int NONE = 0;
        /// <summary>
        /// int.MaxValue sets bits 0 to 30 only, not the sign bit.
        /// </summary>
        public const int EVERYTHING = int.MaxValue;

        public int Value
        {
            get => m_mask;
            set => m_mask = value;
        }

        /// <summary>
        ///     Performs the best and fastest check with another <see cref="BitMask"/>.
        ///     mask.Contains() returns true if this <see cref="BitMask"/> exits in the other <see cref="BitMask"/>.
        /// </summary>
        /// <param name="mask">
        ///     The mask.
        /// </param>
        /// <returns>
        ///     True or false based on intersection result.
        /// </returns>
        public virtual bool Contains(BitMask mask)
        {
            // An empty mask is never contained, not even in EVERYTHING.
            if (mask.m_mask == NONE) 
                return false;

            // True when every bit of the other mask is set here; extra bits here are ignored.
            // Example: this 0b0111 contains 0b0101.
            return (mask.m_mask & m_mask) == mask.m_mask;
        }

        /// <summary>
        ///     Inverse of Contains.
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        public virtual bool NotContains(BitMask mask)
        {
            return !Contains(mask);
        }

        /// <summary>
        /// The name and value lookups are defined by subclasses.
        /// </summary>
        public abstract int GetValue(string value);
        
        public abstract string GetName(int value);
        public abstract string[] GetNames();
        
        public abstract int[] GetValues();
    }
}
