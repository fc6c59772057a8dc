// Stand-in for Unity.Serialization.Json.JsonStringBuffer: the raw text an adapter writes for one value.
using System.Globalization;
using System.Text;

namespace Unity.Serialization.Json
{
    public sealed class JsonStringBuffer
    {
        private readonly StringBuilder m_Buffer;

        internal JsonStringBuffer(StringBuilder buffer)
        {
            m_Buffer = buffer;
        }

        public void Write(string value)
        {
            m_Buffer.Append(value);
        }

        public void Write(int value)
        {
            m_Buffer.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(double value)
        {
            m_Buffer.Append(value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void WriteEncodedJsonString(string value)
        {
            JsonWriter.AppendEncoded(m_Buffer, value);
        }
    }
}
