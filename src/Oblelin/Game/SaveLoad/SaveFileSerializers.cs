/*
 * Wraps a map from entry name to serializer so the save system can register, look up and iterate
 * entry serializers. Copy hands out an independent, empty set for each save or load.
 */
using System.Collections;
using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Encapsulation for multiple save data serializers.
    /// Makes it easier to iterate through all the serializers at once.
    /// It is also serializeable as a whole if you'd want to for debug.
    /// </summary>
    public class SaveFileSerializers : IEnumerable<KeyValuePair<string, ISaveFileEntrySerializer>>
    {
        /// <summary>
        /// Keys are entry names. Dictionary.Add throws on a duplicate key, which is why
        /// SaveFileStructure.Add checks for one first.
        /// </summary>
        private Dictionary<string, ISaveFileEntrySerializer> m_dictionary = new Dictionary<string, ISaveFileEntrySerializer>();

        public int Count => m_dictionary.Count;

        public Dictionary<string, ISaveFileEntrySerializer>.ValueCollection Values => m_dictionary.Values;

        /// <summary>
        /// Each serializer is replaced by the result of its Copy and then cleared. The new set
        /// keeps the same names but starts empty and shares no data with the prototypes.
        /// </summary>
        public SaveFileSerializers Copy()
        {
            var dict = new Dictionary<string, ISaveFileEntrySerializer>(m_dictionary.Count);

            foreach (var (name, serializer) in m_dictionary)
            {
                var copy = serializer.Copy();
                copy.Clear();

                dict.Add(name, copy);
            }

            return new SaveFileSerializers
            {
                m_dictionary = dict
            };
        }

        public bool TryGetValue(string key, out ISaveFileEntrySerializer value)
        {
            return m_dictionary.TryGetValue(key, out value);
        }

        public void Add(string key, ISaveFileEntrySerializer value)
        {
            m_dictionary.Add(key, value);
        }

        public IEnumerator<KeyValuePair<string, ISaveFileEntrySerializer>> GetEnumerator() => m_dictionary.GetEnumerator();
        
        IEnumerator IEnumerable.GetEnumerator() => m_dictionary.GetEnumerator();

        public void Clear()
        {
            m_dictionary.Clear();
        }
    }
}
