/*
 * Stores a list as a count followed by elements named "{name}.$value{i}". A count of -1 stands for
 * a null list, so it reads back as null rather than empty.
 */
using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    public class ListSerializer<TElement> : IExternalSerializer
    {
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = (IList<TElement>)value;
            }
        }

        /// <summary>
        /// Appends each element it reads to the list assigned through Value, so items already in
        /// that list stay ahead of the loaded ones. Value must be set before this is called.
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
                TElement item = default(TElement);
                reader.Read(ref item, string.Format("{0}.$value{1}", name, i));
                m_value.Add(item);
            }
        }

        /// <summary>
        /// For name "path" with three elements, the keys are "path.$count" = 3, then "path.$value0"
        /// through "path.$value2".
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
            foreach (TElement element in m_value)
            {
                writer.Write(element, string.Format("{0}.$value{1}", name, index));
                index++;
            }
        }

        private IList<TElement> m_value;
    }
}
