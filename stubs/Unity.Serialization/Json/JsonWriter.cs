// Stand-in for Unity.Serialization.Json.JsonWriter: writes JSON text, placing commas, colons and indentation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Unity.Collections;

namespace Unity.Serialization.Json
{
    public sealed class JsonWriter : IDisposable
    {
        private readonly StringBuilder m_Buffer;
        private readonly bool m_Minified;
        private readonly List<int> m_Counts = new List<int>();
        private bool m_AfterKey;

        public JsonWriter() : this(16, Allocator.None)
        {
        }

        public JsonWriter(Allocator label) : this(16, label)
        {
        }

        public JsonWriter(Allocator label, JsonWriterOptions options) : this(16, label, options)
        {
        }

        /// <summary>
        /// The Allocator label is ignored in this stub, and the text goes to a managed
        /// StringBuilder, while the library's JsonWriter takes its buffer from that allocator.
        /// </summary>
        public JsonWriter(int initialCapacity, Allocator label, JsonWriterOptions options = default)
        {
            m_Buffer = new StringBuilder(Math.Max(16, initialCapacity));
            m_Minified = options.Minified;
        }

        internal StringBuilder Buffer => m_Buffer;

        public void WriteBeginObject()
        {
            WritePrefix();
            m_Buffer.Append('{');
            m_Counts.Add(0);
        }

        public void WriteEndObject()
        {
            WriteEnd('}');
        }

        public void WriteBeginArray()
        {
            WritePrefix();
            m_Buffer.Append('[');
            m_Counts.Add(0);
        }

        public void WriteEndArray()
        {
            WriteEnd(']');
        }

        public void WriteKey(string key)
        {
            WriteSeparator();
            WriteString(key);
            m_Buffer.Append(m_Minified ? ":" : ": ");
            m_AfterKey = true;
        }

        public void WriteValue(int value)
        {
            WriteValue((long)value);
        }

        public void WriteValue(long value)
        {
            WritePrefix();
            m_Buffer.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteValue(uint value)
        {
            WriteValue((ulong)value);
        }

        public void WriteValue(ulong value)
        {
            WritePrefix();
            m_Buffer.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteValue(float value)
        {
            WritePrefix();
            m_Buffer.Append(value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void WriteValue(double value)
        {
            WritePrefix();
            m_Buffer.Append(value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void WriteValue(bool value)
        {
            WritePrefix();
            m_Buffer.Append(value ? "true" : "false");
        }

        public void WriteValue(char value)
        {
            WriteValue(value.ToString());
        }

        public void WriteValue(string value)
        {
            if (value == null)
            {
                WriteNull();
                return;
            }
            WritePrefix();
            WriteString(value);
        }

        public void WriteNull()
        {
            WritePrefix();
            m_Buffer.Append("null");
        }

        public void Clear()
        {
            m_Buffer.Clear();
            m_Counts.Clear();
            m_AfterKey = false;
        }

        /// <summary>
        /// Dispose here only empties the buffer, while the library's writer frees the memory it
        /// took from its allocator.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }

        public override string ToString()
        {
            return m_Buffer.ToString();
        }

        internal void WritePrefix()
        {
            if (m_AfterKey)
            {
                m_AfterKey = false;
                return;
            }
            if (m_Counts.Count > 0)
            {
                WriteSeparator();
            }
        }

        internal static void AppendEncoded(StringBuilder buffer, string value)
        {
            buffer.Append('"');
            foreach (var c in value)
            {
                switch (c)
                {
                    case '"': buffer.Append("\\\""); break;
                    case '\\': buffer.Append("\\\\"); break;
                    case '\n': buffer.Append("\\n"); break;
                    case '\r': buffer.Append("\\r"); break;
                    case '\t': buffer.Append("\\t"); break;
                    case '\b': buffer.Append("\\b"); break;
                    case '\f': buffer.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            buffer.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            buffer.Append(c);
                        }
                        break;
                }
            }
            buffer.Append('"');
        }

        private void WriteString(string value)
        {
            AppendEncoded(m_Buffer, value);
        }

        private void WriteSeparator()
        {
            var depth = m_Counts.Count - 1;
            if (m_Counts[depth]++ > 0)
            {
                m_Buffer.Append(',');
            }
            WriteNewLine(depth + 1);
        }

        private void WriteEnd(char bracket)
        {
            var depth = m_Counts.Count - 1;
            if (m_Counts[depth] > 0)
            {
                WriteNewLine(depth);
            }
            m_Counts.RemoveAt(depth);
            m_Buffer.Append(bracket);
        }

        private void WriteNewLine(int depth)
        {
            if (!m_Minified)
            {
                m_Buffer.Append('\n').Append(' ', depth * 4);
            }
        }
    }
}
