/*
 * Holds only a type id, stored as a string for JSON and parsed to a cached long on first read; a
 * cached zero triggers parsing again.
 */
using Unity.Properties;

namespace Oblelin.Engine.Serialization.Codecs
{
    public struct Tag
    {
        [CreateProperty]
        private string m_typeId;
        
        private long m_parsedId;

        public long TypeId
        {
            get
            {
                if (m_parsedId == 0)
                    m_parsedId = long.Parse(m_typeId);
                return m_parsedId;
            }
            set
            {
                m_parsedId = value;
                m_typeId = value.ToString();
            }
        }
    }
}
