using Unity.Entities;
using UnityEngine;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Properties;

namespace Oblelin.Engine.Serialization.Codecs
{
    /// <summary>
    /// Pairs a type id with the payload; the id is kept as a decimal string for JSON and parsed
    /// into a cached long.
    /// </summary>
    public struct DataContainer
    {
        //JSON didn't like long values.
        [CreateProperty]
        private string m_typeId;

        public object Data;

        private long m_parsedId;

        public long TypeId
        {
            get
            {
                // Zero means not yet parsed, so an id of zero is parsed again on each read.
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
