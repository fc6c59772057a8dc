/*
 * Adapts a generic dictionary to a flat writer by naming each entry after the member name and its
 * position. A count of -1 marks a null dictionary, which keeps it distinct from an empty
 * dictionary with count 0.
 */
using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    internal struct DictionarySerializer<TKey, TValue> : IExternalSerializer
    {
        /// <summary>
        /// The setter casts, so an object that is not an IDictionary&lt;TKey, TValue&gt; throws;
        /// null is accepted.
        /// </summary>
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = (IDictionary<TKey, TValue>)value;
            }
        }

        /// <summary>
        /// For name "scores" holding two entries, it writes "scores.$count" = 2, then
        /// "scores.$key0", "scores.$value0", "scores.$key1" and "scores.$value1", in the
        /// dictionary's enumeration order.
        /// </summary>
        public void Serialize(IDataWriter writer, string name)
        {
            if (m_value == null)
            {
                writer.Write(-1, name + ".$count");
                return;
            }
            int index = 0;
            writer.Write(m_value.Count, name + ".$count");
            foreach (KeyValuePair<TKey, TValue> keyValuePair in m_value)
            {
                writer.Write(keyValuePair.Key, string.Format("{0}.$key{1}", name, index));
                writer.Write(keyValuePair.Value, string.Format("{0}.$value{1}", name, index));
                index++;
            }
        }

        /// <summary>
        /// Fills the dictionary already assigned through Value rather than creating one, so Value
        /// must be set first. Entries are stored with the indexer, so a repeated key keeps the last
        /// value, and existing keys that are absent from the file stay.
        /// </summary>
        public void Deserialize(IDataReader reader, string name)
        {
            int count = 0;
            reader.Read(ref count, name + ".$count");
            if (count == -1)
            {
                m_value = null;
                return;
            }
            for (int i = 0; i < count; i++)
            {
                TKey key = default(TKey);
                TValue value = default(TValue);
                reader.Read(ref key, string.Format("{0}.$key{1}", name, i));
                reader.Read(ref value, string.Format("{0}.$value{1}", name, i));
                m_value[key] = value;
            }
        }

        private IDictionary<TKey, TValue> m_value;
    }
}
