/*
 * Stores one value per processor, keyed by the processor's GUID, so processors that share a GUID
 * share one slot.
 */
using System.Collections.Generic;

namespace Engine.NGraph.Runtime
{
    public class NBuffer<T>
    {
        private Dictionary<long, T> m_buffer = new Dictionary<long, T>();

        public void Put(NProcessor processor, T data)
        {
            // Overwrites any value already stored for this GUID.
            m_buffer[processor.GUID] = data;
        }

        public T Pull(NProcessor processor)
        {
            // Throws KeyNotFoundException when nothing is stored, so call Contains first when in
            // doubt.
            return m_buffer[processor.GUID];
        }

        public bool Contains(NProcessor processor)
        {
            return m_buffer.ContainsKey(processor.GUID);
        }

        public T Pop(NProcessor processor)
        {
            T result = Pull(processor);
            m_buffer.Remove(processor.GUID);
            return result;
        }
    }
}
