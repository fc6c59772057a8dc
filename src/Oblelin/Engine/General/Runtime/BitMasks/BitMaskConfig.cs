/*
 * Gives each configured name its own power-of-two flag, so masks can combine names with bitwise
 * OR. Init rebuilds both lookup dictionaries and the value array from the serialized names. It
 * must run before any lookup, and ScriptableObjectSingleton.Get calls it when the asset first
 * loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    public abstract class BitMaskConfig : ScriptableObjectSingleton<BitMaskConfig>
    {
        private IDictionary<string, int> m_stringToInt = new Dictionary<string, int>();
        private IDictionary<int, string> m_intToString = new Dictionary<int, string>();

        // Configuration informations.
        [SerializeField] private string[] m_names;

        private int[] m_values;

        protected string[] Names
        {
            get => m_names;
            set => m_names = value;
        }

        public override void Init()
        {
            m_stringToInt.Clear();
            m_intToString.Clear();

            var length = m_names.Length;
            
            m_values = new int [length];

            if (length <= 0)
                return;

            var name = m_names[0];
            var n = 1;
            
            // The first name gets 1 and each later name doubles the previous value: names A, B, C
            // yield 1, 2, 4, so array order decides the bits.
            m_values[0] = n;
            m_stringToInt.Add(name, n);
            m_intToString.Add(n, name);

            for (int i = 1; i < length; i++)
            {
                name = m_names[i];
                
                n *= 2;
                
                m_values[i] = n;
                
                // Add throws on a repeated name, so every name in the array must be unique.
                m_stringToInt.Add(name, n);
                m_intToString.Add(n, name);
            }
        }

        public int GetValue(string value)
        {
            return m_stringToInt[value];
        }
        
        public string GetName(int value)
        {
            // The indexer throws KeyNotFoundException for any value that is not a single
            // configured flag, such as 3 (A and B combined).
            return m_intToString[value];
        }

        public int[] GetValues()
        {
            // Returns the internal array itself, so a caller that writes into it changes the
            // config.
            return m_values;
        }

        public string[] GetNames()
        {
            return m_names;
        }
    }
}
