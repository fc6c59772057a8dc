// Stand-in for Unity.Serialization.Json.SerializedObjectReader: parses a JSON stream into views.
using System;
using System.IO;
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    public sealed class SerializedObjectReader : IDisposable
    {
        private readonly StreamReader m_Reader;

        /// <summary>
        /// The configuration, UseReadAsync included, is ignored in this stub, unlike the library's
        /// reader, which reads its stream as that configuration sets.
        /// </summary>
        public SerializedObjectReader(Stream input, SerializedObjectReaderConfiguration configuration)
        {
            m_Reader = new StreamReader(input);
        }

        public SerializedObjectView ReadObject()
        {
            return new SerializedValueView(JsonParser.Parse(m_Reader.ReadToEnd())).AsObjectView();
        }

        public void Dispose()
        {
            m_Reader.Dispose();
        }
    }
}
